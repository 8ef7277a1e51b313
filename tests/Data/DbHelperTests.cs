using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using ElreNex.Common.Data;
using ElreNex.Common.Data.Entity;
using Xunit;

namespace Tests.Data
{
    public class DbHelperTests
    {
        private const string Script = "create table Goods (Id int identity(1,1) primary key, Name nvarchar(50) not null, Qty decimal(18,4));";
        private readonly DbHelper db = DbHelper.Instance;

        public DbHelperTests()
        {
            TestDb.Fresh("dbhelper.db", Script);
        }

        private long Count(string where)
        {
            // The "where 1=1 " prefix lets callers append " and ..." clauses, or nothing at all.
            // The scalar is converted so the test does not depend on which integer type the
            // provider returns.
            return Convert.ToInt64(db.ExecuteScalar("select count(*) from Goods where 1=1 " + where));
        }

        private DbParameter Param(string name, object value)
        {
            // Parameters come from the configured provider's factory so they match the commands
            // the helper creates.
            DbParameter p = DbProviderFactories.GetFactory(TestDb.Provider).CreateParameter();
            p.ParameterName = name;
            p.Value = value;
            return p;
        }

        [Fact]
        public void QueriesAndCommandsRunOnTheConfiguredDatabase()
        {
            Assert.Equal(1, db.ExecuteNonQuery("insert into Goods(Name, Qty) values (N'阿莫西林', 2)"));
            Assert.Equal(1, db.ExecuteNonQuery("insert into Goods(Name, Qty) values (@name, @qty)", true, Param("@name", "维生素C"), Param("@qty", 3.5m)));
            db.ExecuteNonQuery(cmd => { cmd.CommandText = "update Goods set Qty = isnull(Qty, 0) + 1"; cmd.ExecuteNonQuery(); }, true);

            // Qty starts as 2 and 3.5, and the update adds 1 to each, so the sum is 3 + 4.5 = 7.5.
            // Convert(decimal(18,4), ...) reaches SQLite as a cast.
            Assert.Equal(7.5m, Convert.ToDecimal(db.ExecuteScalar("select Convert(decimal(18,4), sum(Qty)) from Goods")));

            var names = new List<string>();
            db.ExecuteReader("select Name from Goods order by Id", reader => { while (reader.Read()) names.Add(reader.GetString(0)); });
            Assert.Equal(new[] { "阿莫西林", "维生素C" }, names);

            var set = new DataSet();
            db.ExecuteDataSet("select * from Goods", set);
            Assert.Equal(2, set.Tables[0].Rows.Count);
            var table = new DataTable();
            db.ExecuteDataTable("select Id, Name from Goods where Name = N'阿莫西林'", table);
            Assert.Equal(1L, Convert.ToInt64(table.Rows[0]["Id"]));

            var schema = new DataTable();
            db.GetDataSchema("select * from Goods", schema);
            Assert.True(schema.Rows.Count > 0);
        }

        [Fact]
        public void OwnTransactionRollsBackLogsAndRethrows()
        {
            string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DbHelper.log");
            string sql = "insert into Goods(Name) values ('kept'); insert into Missing(Name) values ('x')";

            // The first statement succeeds and the second fails on a missing table. The count of 0
            // that follows shows the kept row was rolled back with it. The log must name the
            // failing SQL.
            Assert.ThrowsAny<Exception>(() => db.ExecuteNonQuery(sql, true));
            Assert.Equal(0, Count(""));
            Assert.Contains("insert into Missing", File.ReadAllText(log));

            Assert.ThrowsAny<Exception>(() => db.ExecuteNonQuery(cmd => { cmd.CommandText = sql; cmd.ExecuteNonQuery(); }, true));
            Assert.Equal(0, Count(""));
        }

        [Fact]
        public void HeldTransactionWaitsForSaveOrRejectSave()
        {
            db.ExecuteNonQueryEx("insert into Goods(Name) values ('a')", true);
            db.ExecuteNonQueryEx("insert into Goods(Name) values ('b')", true);
            // The test expects queries to see none of the held rows until Save commits them.
            Assert.Equal(0, Count(""));
            db.Save();
            Assert.Equal(2, Count(""));

            db.ExecuteNonQueryEx("delete from Goods", true);
            db.RejectSave();
            Assert.Equal(2, Count(""));

            db.ExecuteNonQueryEx("insert into Goods(Name) values ('c')", true);
            // The null Name breaks "not null". After this failure Save keeps nothing, so row 'c'
            // is lost with the failed held command.
            Assert.ThrowsAny<Exception>(() => db.ExecuteNonQueryEx("insert into Goods(Name) values (null)", true));
            db.Save();
            Assert.Equal(0, Count(" and Name = 'c'"));

            db.ExecuteNonQueryEx("insert into Goods(Name) values ('d')", true);
            // With false as well as true, both rows are expected to be present after Save.
            db.ExecuteNonQueryEx("insert into Goods(Name) values ('e')", false);
            db.Save();
            Assert.Equal(2, Count(" and Name in ('d', 'e')"));
        }

        [Fact]
        public void ConnectionDetailsAndReset()
        {
            // TestConnect is expected to return the database's current time, within a minute of
            // local time.
            Assert.True(DateTime.Now.Subtract(Convert.ToDateTime(db.TestConnect())).Duration() < TimeSpan.FromMinutes(1));
            Assert.Equal("dbhelper.db", db.dbServer);
            Assert.Equal("dbhelper", db.dbDataBase);
            // Without Initial Catalog, dbDataBase falls back to a fixed text. After the reset
            // below, the helper shows the same fallback.
            Assert.Equal("未知", new Connection { ConnectionString = "Data Source=one.db" }.dbDataBase);
            DbConnetionString.SetConnectingString = "Data Source=dbhelper.db";
            db.ResetDbConnectString();
            Assert.Equal("未知", db.dbDataBase);

            TestDb.Fresh("other.db", Script + "insert into Goods(Name) values ('other');");
            Assert.Equal("other.db", db.dbServer);
            db.ExecuteNonQueryEx("insert into Goods(Name) values ('held')", false);
            // Two rows: 'other' from the script and 'held'. So the insert made with false is
            // counted without a Save.
            Assert.Equal(2, Count(""));
        }

        [Fact]
        public void ConfigurationErrorIsNotHiddenBehindAHalfBuiltHelper()
        {
            string config = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "noprovider.config");
            File.WriteAllText(config, "<configuration><connectionStrings><add name=\"dbconn\" connectionString=\"Data Source=x.db\" /></connectionStrings></configuration>");
            // A separate AppDomain is used because a type whose static initializer has thrown
            // stays unusable in its domain, and the failure must not break DbHelper for the other
            // tests.
            AppDomain domain = AppDomain.CreateDomain("noprovider", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config });
            try
            {
                domain.DoCallBack(FirstUseAnsweringTheMessageBox);
                // The configuration error is expected to surface as the
                // TypeInitializationException of the first use, with the helper's message as its
                // inner message.
                Assert.Equal("TypeInitializationException 数据接口错误->缺少数据访问连接配置！", domain.GetData("error"));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        private static void FirstUseAnsweringTheMessageBox()
        {
            // The failing first use shows a message box. The timer closes every open form every
            // 100 ms so the call can return.
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) => { foreach (var form in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().ToList()) form.Close(); };
            timer.Start();
            try
            {
                DbHelper.Instance.ExecuteScalar("select 1");
            }
            catch (Exception e)
            {
                // The result is passed back as a string through AppDomain data, which the test
                // domain reads with GetData.
                AppDomain.CurrentDomain.SetData("error", e.GetType().Name + " " + (e.InnerException == null ? e.Message : e.InnerException.Message));
            }
            timer.Stop();
        }

        [Fact]
        public void SecondDatabaseThroughConnection()
        {
            // Deleting the file makes the script's create table start from an empty database on
            // every run.
            File.Delete("second.db");
            var second = new Connection { ConnectionString = "Data Source=second.db;Initial Catalog=Second", ProviderName = TestDb.Provider };
            db.ExecuteNonQuery(second, Script, false);
            db.ExecuteNonQueryEx(second, "insert into Goods(Name) values ('s')", true);
            db.Save(second);

            Assert.Equal("Second", second.dbDataBase);
            Assert.Equal(1L, Convert.ToInt64(db.ExecuteScalar(second, "select count(*) from Goods")));
            // The main database must stay untouched by work done through another Connection.
            Assert.Equal(0, Count(""));
            Assert.NotEmpty(db.TestConnect(second));

            File.Delete("third.db");
            var third = new Connection { ConnectionString = "Data Source=third.db;Initial Catalog=Third", ProviderName = TestDb.Provider };
            db.ExecuteNonQuery(third, Script, false);
            db.ExecuteNonQueryEx(third, "insert into Goods(Name) values ('t')", false);
            // The insert made with false is counted without a Save, and the second database still
            // holds its single row.
            Assert.Equal(1L, Convert.ToInt64(db.ExecuteScalar(third, "select count(*) from Goods")));
            Assert.Equal(1L, Convert.ToInt64(db.ExecuteScalar(second, "select count(*) from Goods")));
        }
    }
}
