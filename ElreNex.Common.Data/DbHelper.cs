/*
 * Runs SQL through ADO.NET provider factories, either on the default connection fixed when the
 * single shared instance is built or on a Connection passed with each call. Most methods open a
 * fresh connection for one call. They may wrap the call in a local transaction, committed or
 * rolled back before returning, and they log failures through Log and rethrow. ExecuteNonQueryEx
 * and SqlServerBulkCopyEx instead use connections kept in the instance: DbConn/DbTrans for the
 * default, NewDbConn/NewDbTrans for a Connection. With a transaction, that connection stays open
 * across calls until Save commits or RejectSave rolls back. This state lives in the one shared
 * instance, so every caller shares the same pending transaction.
 */
using System.Data.Common;
using System.Windows.Forms;
using System.Data.SqlClient;
using System;
using System.Data;

using System.Configuration;
using ElreNex.Common.Data.Entity;

namespace ElreNex.Common.Data
{
    /// <summary>
    /// 数据库访问类DbHelper
    /// </summary>
    public class DbHelper
    {
        /// <summary>
        /// 定义委托调用SqlCommand委托  
        /// </summary>
        /// <param name="sqlcmd"></param>
        public delegate void DBCommandHander(DbCommand sqlcmd);

        /// <summary>
        /// 定义委托调用Reader委托
        /// </summary>
        /// <param name="dr"></param>
        public delegate void DBReaderHander(DbDataReader dr);

        /// <summary>
        /// Built on first use of the type, so DbConnetionString values must be set before any
        /// access to Instance. An exception from the constructor surfaces as a
        /// TypeInitializationException, and every later use of the type fails the same way for the
        /// rest of the process.
        /// </summary>
        private static readonly DbHelper _instance = new DbHelper();


        /// <summary>
        /// 返回当前连接数据库的驱动包
        /// </summary>
        public string dbProviderName
        {
            // Set by the constructor and changed only by ResetDbConnectString. Reading it never
            // touches the database.
            get { return _dbProviderName; }
        }

        /// <summary>
        /// 返回当前连接数据库的连接字符串
        /// </summary>
        public string dbConnectionString
        {
            // This is the string the per-call methods hand to each new connection, so a change
            // made by ResetDbConnectString is seen by the next call.
            get { return _dbConnectionString; }
        }

        /// <summary>
        /// 获取当前连接的数据库服务器名称
        /// </summary>
        public string dbServer
        {
            get
            {
                // Returned unchanged when no connection string is set.
                string dbserver = "未知";
                if (!string.IsNullOrEmpty(this._dbConnectionString))
                {
                    // Only position counts, not the key name: "Server=srv;Database=db" gives "srv"
                    // from the first segment, just as "Data Source=srv;..." would.
                    string[] serconnstr = this._dbConnectionString.Split(';');
                    dbserver = serconnstr[0].Split('=')[1];
                }
                return dbserver;

            }

        }

        /// <summary>
        /// 获取当前连接的数据库名称
        /// </summary>
        public string dbDataBase
        {
            get
            {
                string dataBase = "未知";
                if (!string.IsNullOrEmpty(this._dbConnectionString))
                {
                    string[] serconnstr = this._dbConnectionString.Split(';');
                    // Takes the value of the second ';' segment, so the database key must come
                    // second; "Data Source=srv;Initial Catalog=db" gives "db". Without a second
                    // key the name stays unknown.
                    if (serconnstr.Length > 1 && serconnstr[1].Contains("="))
                    {
                        dataBase = serconnstr[1].Split('=')[1];
                    }
                }
                return dataBase;
            }

        }

        /// <summary>
        /// Invariant provider name given to DbProviderFactories.GetFactory in the constructor.
        /// After that, only ResetDbConnectString changes it.
        /// </summary>
        private string _dbProviderName = string.Empty;

        /// <summary>
        /// Default connection string. The per-call methods read it on each call, and
        /// ResetDbConnectString copies it into DbConn.
        /// </summary>
        private string _dbConnectionString = string.Empty;

        /// <summary>
        /// DbHelper实例变量
        /// </summary>
        public static DbHelper Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// 初始化DbHelper类构造
        /// </summary>
        private DbHelper()
        {
            try
            {
                // Values set in DbConnetionString win over the "dbconn" entry of the application
                // config. The string and the provider are chosen separately, so a string set in
                // code with an empty provider name still takes the provider from config.
                if (!String.IsNullOrEmpty(DbConnetionString.SetConnectingString))
                {
                    this._dbConnectionString = DbConnetionString.SetConnectingString;
                }
                else
                {
                    // ConnectionStrings["dbconn"] returns null when the entry is missing, so this
                    // throws NullReferenceException, which the catch below shows in a message box
                    // and rethrows.
                    this._dbConnectionString = ConfigurationManager.ConnectionStrings["dbconn"].ConnectionString;
                }
                if (!String.IsNullOrEmpty(DbConnetionString.SetProviderName))
                {
                    this._dbProviderName = DbConnetionString.SetProviderName;
                }
                else
                {
                    this._dbProviderName = ConfigurationManager.ConnectionStrings["dbconn"].ProviderName;
                }
                // Reached when neither source yields a value, e.g. a config entry with an empty
                // providerName. It is thrown inside the try, so it also goes through the message
                // box before leaving.
                if (string.IsNullOrEmpty(_dbProviderName) || string.IsNullOrEmpty(_dbConnectionString))
                {

                    throw new ConfigurationErrorsException("数据接口错误->缺少数据访问连接配置！");
                }
                // GetFactory throws when the provider name is not registered; the catch below
                // reports that and rethrows.
                DbFactory = DbProviderFactories.GetFactory(_dbProviderName);
                // DbConn is created but not opened here. Only the Ex methods and the transaction
                // helpers use it; every other method makes its own connection from DbFactory.
                DbConn = DbFactory.CreateConnection();
                DbConn.ConnectionString = _dbConnectionString;

            }
            catch (Exception error)
            {
                // Shown, then rethrown: DbHelper is not left half built with DbFactory and DbConn null.
                MessageBox.Show("数据接口错误->" + error.Message);
                throw;
            }

        }

        /// <summary>
        /// 调试模式，记录所有执行过的SQL语句到日志中
        /// </summary>
        private bool isDebug;

        /// <summary>
        /// 调试模式，记录所有执行过的SQL语句到日志中
        /// </summary>
        public bool IsDebug { get { return isDebug; } set { isDebug = value; } }


        /// <summary>
        /// 打开数据库
        /// </summary>
        private void Open()
        {
            this.Open(false);
        }

        /// <summary>
        /// 打开数据库,如果isTrans为true，开启事务处理
        /// </summary>
        /// <param name="isTrans"></param>
        private void Open(bool isTrans)
        {
            this.Open(isTrans, null);
        }

        /// <summary>
        /// 数据库驱动工厂
        /// </summary>
        private DbProviderFactory DbFactory;

        /// <summary>
        /// 事务对象
        /// </summary>
        private IDbTransaction DbTrans;

        /// <summary>
        /// 连接对象
        /// </summary>
        private IDbConnection DbConn;

        /// <summary>
        /// 新事务对象
        /// </summary>
        private IDbTransaction NewDbTrans;

        /// <summary>
        /// 新连接对象的连接字符串; kept apart from NewDbConn.ConnectionString, which SqlConnection
        /// returns without the password once it has been opened.
        /// </summary>
        private string NewConnectionString;

        /// <summary>
        /// 新连接对象
        /// </summary>
        private IDbConnection NewDbConn;

        /// <summary>
        /// 打开数据库,isTrans为true事务处理
        /// </summary>
        /// <param name="isTrans"></param>
        private void Open(bool isTrans, Connection connection)
        {
            // A null connection uses the shared DbConn and DbTrans; any other uses NewDbConn and
            // NewDbTrans. NewDbConn is built again when a Connection with another connection
            // string is given and no transaction is pending on it.
            if (connection == null)
            {

                // Only a closed connection is opened. While a pending transaction keeps DbConn
                // open, a repeated call changes nothing here.
                if (DbConn.State == ConnectionState.Closed)
                {
                    DbConn.Open();
                }
                //开启事务处理
                if (isTrans)
                {
                    // An existing DbTrans is kept, so repeated Ex calls with isTrans true all join
                    // one transaction, the first of them starting it.
                    if (DbTrans == null)
                    {
                        DbTrans = DbConn.BeginTransaction();
                    }
                }
            }
            else
            {
                if (NewDbConn == null || (NewDbTrans == null && NewConnectionString != connection.ConnectionString))
                {
                    // When NewDbConn already exists, this branch is reached only with NewDbTrans
                    // null, so replacing the connection drops no pending transaction. The old
                    // connection is released first.
                    if (NewDbConn != null) NewDbConn.Dispose();
                    DbProviderFactory newDbFactory = DbProviderFactories.GetFactory(connection.ProviderName);
                    NewDbConn = newDbFactory.CreateConnection();
                    NewDbConn.ConnectionString = connection.ConnectionString;
                    // Compared on the next call: an equal string reuses this connection and any
                    // transaction on it, a different one rebuilds it.
                    NewConnectionString = connection.ConnectionString;
                }
                if (NewDbConn.State == ConnectionState.Closed)
                {
                    NewDbConn.Open();
                }
                //开启事务处理
                if (isTrans)
                {
                    // While NewDbTrans is pending, a Connection with a different string still gets
                    // this NewDbConn, because the rebuild above is skipped. Its commands then run
                    // on the connection opened first.
                    if (NewDbTrans == null)
                    {
                        NewDbTrans = NewDbConn.BeginTransaction();
                    }
                }

            }


        }

        /// <summary>
        /// 关闭数据库
        /// </summary>
        private void Close()
        {
            this.Close(null);
        }

        /// <summary>
        /// 关闭数据库
        /// </summary>
        private void Close(Connection connection)
        {
            if (connection == null)
            {
                // While DbTrans is pending the connection is left open, since closing it would end
                // the transaction. CommitTransaction or RollbackTransaction closes it later.
                if (DbTrans == null)
                {
                    DbConn.Close();
                }
            }
            else
            {
                // Same rule for the connection opened from a Connection: it stays open while
                // NewDbTrans is pending.
                if (NewDbTrans == null)
                {
                    NewDbConn.Close();
                }
            }

        }

        /// <summary>
        /// 提交并且关闭数据库事务对象
        /// </summary>
        private void CommitTransaction(Connection connection)
        {
            if (connection == null)
            {
                // Committing and then clearing DbTrans lets the next Ex call with a transaction
                // begin a fresh one. With nothing pending, only the close below runs.
                if (DbTrans != null)
                {
                    DbTrans.Commit();
                    DbTrans = null;
                }
                //关闭数据库
                if (DbConn.State != ConnectionState.Closed)
                {
                    DbConn.Close();
                }
            }
            else
            {
                // Connection only chooses between the two pairs; its strings are not read here, so
                // any non-null Connection commits NewDbTrans.
                if (NewDbTrans != null)
                {
                    NewDbTrans.Commit();
                    NewDbTrans = null;
                }
                //关闭数据库
                if (NewDbConn.State != ConnectionState.Closed)
                {
                    NewDbConn.Close();
                }
            }

        }

        /// <summary>
        /// 回滚并且关闭数据库事务对象
        /// </summary>
        private void RollbackTransaction(Connection connection)
        {
            if (connection == null)
            {
                //判断事务是否为空，不为空则回滚撤销事务
                if (DbTrans != null)
                {
                    // Clearing DbTrans after the rollback lets Close and the next Open treat the
                    // connection as free again.
                    DbTrans.Rollback();
                    DbTrans = null;
                }

                //关闭数据库
                if (DbConn.State != ConnectionState.Closed)
                {
                    DbConn.Close();
                }
            }
            else
            {
                //判断事务是否为空，不为空则回滚撤销事务
                if (NewDbTrans != null)
                {
                    // Cleared for the same reason, so a later Ex call with a transaction starts a
                    // new NewDbTrans.
                    NewDbTrans.Rollback();
                    NewDbTrans = null;
                }

                //关闭数据库
                if (NewDbConn.State != ConnectionState.Closed)
                {
                    NewDbConn.Close();
                }
            }

        }

        /// <summary>
        /// 添加SQL语句参数
        /// </summary>
        private void SetParameters(DbCommand cmd, params DbParameter[] sqlParams)
        {
            // A null or empty array adds nothing, which lets the params overloads pass null.
            // Parameters are added as given, so their names must match the placeholders in the SQL
            // text.
            if ((sqlParams != null) && (sqlParams.Length > 0))
            {
                cmd.Parameters.AddRange(sqlParams);
            }
        }

        /// <summary>
        /// 添加SQL语句参数
        /// </summary>
        private void SetParameterEx(IDbCommand cmd, params IDbDataParameter[] sqlParams)
        {
            if (sqlParams != null)
            {
                int i = sqlParams.Length;
            }
        }

        /// <summary>
        /// 提交事务对象
        /// </summary>
        public void Save()
        {
            // Commits work left pending by ExecuteNonQueryEx or SqlServerBulkCopyEx on the default
            // connection and closes it. The per-call methods have already committed their own
            // transactions and are not affected.
            this.Save(null);
        }

        /// <summary>
        /// 提交事务对象
        /// </summary>
        public void Save(Connection connection)
        {
            this.CommitTransaction(connection);
        }

        /// <summary>
        /// 回滚并且关闭事务对象
        /// </summary>
        public void RejectSave(Connection connection)
        {
            // Rolls back the pending transaction of the pair chosen by whether connection is null,
            // then closes that connection.
            this.RollbackTransaction(connection);
        }

        /// <summary>
        /// 回滚并且关闭事务对象
        /// </summary>
        public void RejectSave()
        {
            this.RejectSave(null);
        }

        /// <summary>
        /// 测试连接
        /// </summary>
        public string TestConnect()
        {
            return TestConnect(null);
        }

        /// <summary>
        /// Opens a throwaway connection, runs select getdate() and returns the server's current
        /// time as text. A failure to open or query is logged and rethrown, not returned.
        /// CommandTimeout is left unset here, so the provider default applies.
        /// </summary>
        public string TestConnect(Connection connection)
        {
            string timestr = string.Empty;

            // A null connection uses the default factory and string. Otherwise the Connection's
            // provider and string are used, with the factory looked up again on each call. The
            // same choice opens every per-call method below.
            DbProviderFactory tempFactory = connection == null ? DbFactory : DbProviderFactories.GetFactory(connection.ProviderName);

            string tempConnection = connection == null ? _dbConnectionString : connection.ConnectionString;

            using (DbConnection conn = tempFactory.CreateConnection())
            {

                conn.ConnectionString = tempConnection;

                try
                {

                    conn.Open();

                    using (DbCommand command = conn.CreateCommand())
                    {


                        command.CommandText = "select getdate()";

                        // ExecuteScalar yields the single cell; ToString formats the date with the
                        // current culture.
                        timestr = command.ExecuteScalar().ToString();
                    }

                }
                catch (Exception error)
                {
                    Log.WriteLog(error.Message + "\r\n");
                    throw error;
                }
                finally
                {
                    // The finally block runs on success and on failure, so with IsDebug set the
                    // statement reaches the debug log even when it threw.
                    if (isDebug)
                    {
                        Log.WriteDebugLog("select getdate()\r\n");
                    }

                    if (conn.State != ConnectionState.Closed)
                    {
                        conn.Close();
                    }

                }

            }

            return timestr;
        }

        /// <summary>
        /// 重新设置连接字符串
        /// </summary>
        public void ResetDbConnectString()
        {
            // Only a non-empty DbConnetionString.SetConnectingString changes the stored values.
            // When it does, the provider name is replaced as well, even by an empty one.
            if (!String.IsNullOrEmpty(DbConnetionString.SetConnectingString))
            {
                this._dbConnectionString = DbConnetionString.SetConnectingString;
                this._dbProviderName = DbConnetionString.SetProviderName;

            }
            // DbFactory is not rebuilt, so new connections still come from the constructor's
            // provider. Per-call methods pick up the new string on their next call. DbConn gets it
            // here, and SqlClient throws if DbConn is held open by a pending transaction.
            DbConn.ConnectionString = _dbConnectionString;
        }

        /// <summary>
        /// 返回查询第一行第一列值的执行方法
        /// </summary>
        public object ExecuteScalar(string sqlCommand)
        {
            return ExecuteScalar(null, sqlCommand);
        }

        /// <summary>
        /// 返回查询第一行第一列值的执行方法
        /// </summary>
        public object ExecuteScalar(Connection connection, string sqlCommand)
        {
            // A query with no rows leaves null, and a NULL cell comes back as DBNull.Value; both
            // are returned as they are.
            object result = null;

            DbProviderFactory tempFactory = connection == null ? DbFactory : DbProviderFactories.GetFactory(connection.ProviderName);

            string tempConnection = connection == null ? _dbConnectionString : connection.ConnectionString;

            using (DbConnection conn = tempFactory.CreateConnection())
            {

                conn.ConnectionString = tempConnection;

                try
                {

                    conn.Open();

                    using (DbCommand command = conn.CreateCommand())
                    {

                        // SetCommandTimeout starts at 0, which SqlClient takes as no time limit.
                        // The value is read for every command, so a later change applies to the
                        // next call.
                        command.CommandTimeout = DbConnetionString.SetCommandTimeout;

                        command.CommandText = sqlCommand;

                        result = command.ExecuteScalar();
                    }

                }
                catch (Exception error)
                {
                    Log.WriteLog(error.Message + "\r\n" + sqlCommand);
                    throw error;
                }
                finally
                {
                    if (isDebug)
                    {
                        Log.WriteDebugLog(sqlCommand);
                    }

                    if (conn.State != ConnectionState.Closed)
                    {
                        conn.Close();
                    }

                }

            }

            return result;

        }

        /// <summary>
        /// 执行非查询执行方法-适用于没有参数传递执行语句
        /// </summary>
        public int ExecuteNonQuery(string sqlCommand)
        {
            // Every overload ends in the five-argument one; false here means the statement runs
            // without a transaction.
            return ExecuteNonQuery(null, sqlCommand, false, null);
        }

        /// <summary>
        /// 执行非查询执行方法-适用于单循环执行语句
        /// </summary>
        public int ExecuteNonQuery(string sqlCommand, bool isTranscation)
        {
            return ExecuteNonQuery(null, sqlCommand, isTranscation, null);
        }

        /// <summary>
        /// 执行非查询执行方法-适用于循环有参数传递执行语句
        /// </summary>
        public int ExecuteNonQuery(string sqlCommand, bool isTranscation, params DbParameter[] sqlParams)
        {
            return ExecuteNonQuery(null, sqlCommand, isTranscation, sqlParams);
        }

        /// <summary>
        /// 执行非查询执行方法-适用于单循环执行语句
        /// </summary>
        public int ExecuteNonQuery(Connection connection, string sqlCommand, bool isTranscation)
        {
            return ExecuteNonQuery(connection, sqlCommand, isTranscation, null);
        }

        /// <summary>
        /// 执行非查询执行方法
        /// </summary>
        public int ExecuteNonQuery(Connection connection, string sqlCommand, bool isTranscation, params DbParameter[] sqlParams)
        {
            int result = 0;

            // Each call gets its own connection from the factory, so it never joins DbTrans or
            // NewDbTrans left pending by the Ex methods.
            DbProviderFactory tempFactory = connection == null ? DbFactory : DbProviderFactories.GetFactory(connection.ProviderName);

            string tempConnection = connection == null ? _dbConnectionString : connection.ConnectionString;

            using (DbConnection conn = tempFactory.CreateConnection())
            {

                DbTransaction tempDbTrans = null;

                conn.ConnectionString = tempConnection;

                try
                {

                    conn.Open();

                    if (isTranscation)
                    {
                        // With isTranscation true, the statement runs in a local transaction
                        // committed before this method returns. Several statements batched in
                        // sqlCommand then succeed or fail together.
                        tempDbTrans = conn.BeginTransaction();
                    }

                    using (DbCommand command = conn.CreateCommand())
                    {
                        if (isTranscation && tempDbTrans != null)
                        {
                            command.Transaction = tempDbTrans;
                        }
                        command.CommandTimeout = DbConnetionString.SetCommandTimeout;
                        command.CommandType = CommandType.Text;
                        command.CommandText = sqlCommand;
                        //赋予参数
                        this.SetParameters(command, sqlParams);

                        // Returns the provider's affected-row count; SqlClient gives -1 for
                        // statements other than INSERT, UPDATE and DELETE, e.g. CREATE TABLE.
                        result = command.ExecuteNonQuery();

                        // Detaches the caller's DbParameter objects from this command. SqlClient
                        // refuses a parameter still held by another command's collection, so the
                        // same objects can then be passed to the next call.
                        command.Parameters.Clear();

                        if (isTranscation && tempDbTrans != null)
                        {
                            tempDbTrans.Commit();
                        }
                    }
                }
                catch (Exception error)
                {
                    Log.WriteLog(error.Message + "\r\n" + sqlCommand);
                    // The rollback runs before the exception leaves, so nothing from this call
                    // remains in the database.
                    if (isTranscation && tempDbTrans != null)
                    {
                        tempDbTrans.Rollback();
                        tempDbTrans = null;
                    }

                    throw error;
                }
                finally
                {
                    if (isDebug)
                    {
                        Log.WriteDebugLog(sqlCommand);
                    }

                    if (conn.State != ConnectionState.Closed)
                    {
                        conn.Close();
                    }

                }

            }

            return result;
        }

        /// <summary>
        /// 执行非查询执行方法,使用委托调用的SqlCommand语法调用对象
        /// </summary>
        public void ExecuteNonQuery(DBCommandHander sqlcmdMethod, bool isTranscation)
        {
            this.ExecuteNonQuery(null, sqlcmdMethod, isTranscation);
        }

        /// <summary>
        /// 执行非查询执行方法,使用委托调用的SqlCommand语法调用对象
        /// </summary>
        public void ExecuteNonQuery(Connection connection, DBCommandHander sqlcmdMethod, bool isTranscation)
        {

            // The handler gets a command already bound to the open connection, the transaction and
            // the timeout. It must set CommandText and execute the command itself, since this
            // method runs nothing on its own.
            DbProviderFactory tempFactory = connection == null ? DbFactory : DbProviderFactories.GetFactory(connection.ProviderName);

            string tempConnection = connection == null ? _dbConnectionString : connection.ConnectionString;

            string tempResult = string.Empty;

            using (DbConnection conn = tempFactory.CreateConnection())
            {

                DbTransaction tempDbTrans = null;

                conn.ConnectionString = tempConnection;

                try
                {

                    conn.Open();

                    //是否启用Transaction
                    if (isTranscation)
                    {
                        tempDbTrans = conn.BeginTransaction();
                    }

                    using (DbCommand command = conn.CreateCommand())
                    {
                        if (isTranscation && tempDbTrans != null)
                        {
                            command.Transaction = tempDbTrans;
                        }
                        command.CommandTimeout = DbConnetionString.SetCommandTimeout;
                        //增加一个委托实例
                        sqlcmdMethod.Invoke(command);
                        // CommandText is read after the handler returns, so the logs show the last
                        // statement it set. If the handler throws first, the logs get an empty
                        // string.
                        tempResult = command.CommandText;
                        if (isTranscation && tempDbTrans != null)
                        {
                            // Committed only after the handler returns, so every command it
                            // executed on this command object succeeds or rolls back together.
                            tempDbTrans.Commit();
                        }
                    }

                }
                catch (Exception error)
                {
                    Log.WriteLog(error.Message + "\r\n" + tempResult);
                    if (isTranscation && tempDbTrans != null)
                    {
                        tempDbTrans.Rollback();
                        tempDbTrans = null;
                    }
                    throw error;
                }
                finally
                {

                    if (isDebug)
                    {
                        Log.WriteDebugLog(tempResult);
                    }

                    if (conn.State != ConnectionState.Closed)
                    {
                        conn.Close();
                    }
                }

            }
        }

        /// <summary>
        /// 执行非查询执行方法-适用于没有参数传递执行语句
        /// </summary>
        public int ExecuteNonQueryEx(string sqlCommand, bool isTranscation)
        {
            return ExecuteNonQueryEx(null, sqlCommand, isTranscation);
        }

        /// <summary>
        /// 执行非查询执行方法
        /// </summary>
        public int ExecuteNonQueryEx(Connection connection, string sqlCommand, bool isTranscation)
        {
            int result = 0;

            try
            {
                // Opens the kept connection for the pair chosen by connection, and with
                // isTranscation starts a transaction or joins the pending one. If a transaction is
                // pending afterwards, the connection stays open when this method returns.
                this.Open(isTranscation, connection);

                if (connection == null)
                {
                    using (IDbCommand command = DbConn.CreateCommand())
                    {
                        command.CommandTimeout = DbConnetionString.SetCommandTimeout;
                        command.Connection = DbConn;
                        //判断是否事务处理
                        // A pending transaction is joined even without isTranscation: the
                        // provider refuses a command without it on that connection.
                        if (DbTrans != null)
                        {
                            command.Transaction = DbTrans;
                        }
                        //以下设置为文件语句
                        command.CommandType = CommandType.Text;
                        command.CommandText = sqlCommand;
                        // Example: ExecuteNonQueryEx(sql1, true), then ExecuteNonQueryEx(sql2,
                        // true), then Save() runs both in one DbTrans and commits at Save. A
                        // failure in sql2 rolls back sql1 as well.
                        result = command.ExecuteNonQuery();
                    }
                }
                else
                {
                    using (IDbCommand command = NewDbConn.CreateCommand())
                    {
                        command.CommandTimeout = DbConnetionString.SetCommandTimeout;
                        command.Connection = NewDbConn;
                        //判断是否事务处理
                        // A pending transaction is joined even without isTranscation: the
                        // provider refuses a command without it on that connection.
                        if (NewDbTrans != null)
                        {
                            command.Transaction = NewDbTrans;
                        }
                        //以下设置为文件语句
                        command.CommandType = CommandType.Text;
                        command.CommandText = sqlCommand;
                        result = command.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception e)
            {
                //回滚并且关闭事务对象
                this.RollbackTransaction(connection);
                // By this point the whole pending transaction, earlier Ex calls included, has been
                // rolled back and the connection closed.
                Log.WriteLog(sqlCommand, e);
                throw;
            }
            finally
            {
                //关闭数据库
                this.Close(connection);
            }

            // Row count of this statement only, not of the whole pending transaction.
            return result;
        }

        /// <summary>
        /// 执行读表数据执行方法
        /// </summary>
        public void ExecuteReader(string sqlCommand, DBReaderHander readerMethod)
        {
            this.ExecuteReader(null, sqlCommand, readerMethod);
        }

        /// <summary>
        /// 执行读表数据执行方法
        /// </summary>
        public void ExecuteReader(Connection connection, string sqlCommand, DBReaderHander readerMethod)
        {

            // A null handler returns before any connection is opened.
            if (readerMethod == null)
            {
                return;
            }

            DbProviderFactory tempFactory = connection == null ? DbFactory : DbProviderFactories.GetFactory(connection.ProviderName);

            string tempConnection = connection == null ? _dbConnectionString : connection.ConnectionString;

            using (DbConnection conn = tempFactory.CreateConnection())
            {

                conn.ConnectionString = tempConnection;

                try
                {

                    conn.Open();

                    using (DbCommand command = conn.CreateCommand())
                    {

                        command.CommandTimeout = DbConnetionString.SetCommandTimeout;
                        command.CommandText = sqlCommand;

                        // The reader is valid only inside the handler; it is closed before the
                        // connection, so the handler must read everything it needs and must not
                        // keep the reader.
                        using (DbDataReader reader = command.ExecuteReader())
                        {
                            readerMethod.Invoke(reader);

                            reader.Close();
                        }

                    }

                }
                catch (Exception error)
                {
                    Log.WriteLog(error.Message + "\r\n" + sqlCommand);
                    throw error;
                }
                finally
                {
                    if (isDebug)
                    {
                        Log.WriteDebugLog(sqlCommand);
                    }

                    if (conn.State != ConnectionState.Closed)
                    {
                        conn.Close();
                    }

                }

            }

        }

        /// <summary>
        /// 执行读表数据执行方法:可带SqlParameter参数的方法
        /// </summary>
        public void ExecuteReader(DBReaderHander readerMethod, string StoredProcedureName, string[] ParamsName, params object[] ParamsValue)
        {
            this.ExecuteReader((Connection)null, readerMethod, StoredProcedureName, ParamsName, ParamsValue);
        }

        /// <summary>
        /// 执行读表数据执行方法:利用存储过程，并带SqlParameter参数的方法
        /// </summary>
        public void ExecuteReader(Connection connection, DBReaderHander readerMethod, string StoredProcedureName, string[] ParamsName, params object[] ParamsValue)
        {
            if (readerMethod == null)
            {
                return;
            }

            DbProviderFactory tempFactory = connection == null ? DbFactory : DbProviderFactories.GetFactory(connection.ProviderName);

            string tempConnection = connection == null ? _dbConnectionString : connection.ConnectionString;

            using (DbConnection conn = tempFactory.CreateConnection())
            {

                conn.ConnectionString = tempConnection;

                try
                {

                    conn.Open();

                    using (DbCommand command = conn.CreateCommand())
                    {

                        command.CommandTimeout = DbConnetionString.SetCommandTimeout;
                        command.CommandType = CommandType.StoredProcedure;
                        command.CommandText = StoredProcedureName;
                        // Names and values are paired by index, and the loop runs over ParamsName.
                        // ParamsValue must have at least as many items, and extras are ignored:
                        // names {"@id"} with values {5} adds the single parameter @id = 5. If
                        // either array is null, no parameters are sent.
                        if (ParamsName != null && ParamsValue != null)
                        {
                            for (int i = 0; i < ParamsName.Length; i++)
                            {
                                // Parameters come from the same factory as the connection, so they
                                // match its provider.
                                DbParameter tempDbParameters = tempFactory.CreateParameter();
                                tempDbParameters.ParameterName = ParamsName[i];
                                tempDbParameters.Value = ParamsValue[i];
                                command.Parameters.Add(tempDbParameters);
                            }
                        }
                        using (DbDataReader reader = command.ExecuteReader())
                        {
                            readerMethod.Invoke(reader);

                            reader.Close();
                        }


                    }

                }
                catch (Exception error)
                {
                    // Unlike the other methods, this catch writes nothing to the error log; only
                    // the debug log in the finally block records the procedure name.
                    throw error;
                }
                finally
                {
                    if (isDebug)
                    {
                        Log.WriteDebugLog(StoredProcedureName);
                    }

                    if (conn.State != ConnectionState.Closed)
                    {
                        conn.Close();
                    }

                }

            }
        }

        /// <summary>
        /// 执行查询得到DataSet数据集方法
        /// </summary>
        public void ExecuteDataSet(string sqlCommand, DataSet returnDataSet)
        {
            this.ExecuteDataSet(null, sqlCommand, returnDataSet);
        }

        /// <summary>
        /// 执行查询得到DataSet数据集方法
        /// </summary>
        public void ExecuteDataSet(Connection connection, string sqlCommand, DataSet returnDataSet)
        {
            DbProviderFactory tempFactory = connection == null ? DbFactory : DbProviderFactories.GetFactory(connection.ProviderName);

            string tempConnection = connection == null ? _dbConnectionString : connection.ConnectionString;

            using (DbConnection conn = tempFactory.CreateConnection())
            {

                conn.ConnectionString = tempConnection;

                try
                {

                    conn.Open();

                    using (DbCommand command = conn.CreateCommand())
                    {

                        command.CommandTimeout = DbConnetionString.SetCommandTimeout;
                        command.CommandText = sqlCommand;

                        // Fill uses the already open connection and leaves it open for the finally
                        // block to close. Result tables are added to the caller's DataSet, which
                        // is never replaced.
                        using (DbDataAdapter reader = tempFactory.CreateDataAdapter())
                        {
                            reader.SelectCommand = command;

                            reader.Fill(returnDataSet);
                        }

                    }

                }
                catch (Exception error)
                {
                    Log.WriteLog(error.Message + "\r\n" + sqlCommand);
                    throw error;
                }
                finally
                {
                    if (isDebug)
                    {
                        Log.WriteDebugLog(sqlCommand);
                    }

                    if (conn.State != ConnectionState.Closed)
                    {
                        conn.Close();
                    }

                }

            }

        }

        /// <summary>
        /// 执行查询得到DataTable数据集方法
        /// </summary>
        public void ExecuteDataTable(string sqlCommand, DataTable returnDataTable)
        {
            this.ExecuteDataTable(null, sqlCommand, returnDataTable);
        }

        /// <summary>
        /// 执行查询得到DataTable数据集方法
        /// </summary>
        public void ExecuteDataTable(Connection connection, string sqlCommand, DataTable returnDataTable)
        {
            DbProviderFactory tempFactory = connection == null ? DbFactory : DbProviderFactories.GetFactory(connection.ProviderName);

            string tempConnection = connection == null ? _dbConnectionString : connection.ConnectionString;

            using (DbConnection conn = tempFactory.CreateConnection())
            {

                conn.ConnectionString = tempConnection;

                try
                {

                    conn.Open();

                    using (DbCommand command = conn.CreateCommand())
                    {

                        command.CommandTimeout = DbConnetionString.SetCommandTimeout;
                        command.CommandText = sqlCommand;

                        using (DbDataAdapter reader = tempFactory.CreateDataAdapter())
                        {
                            reader.SelectCommand = command;
                            // Rows are appended to the caller's table. Existing rows stay, and
                            // where the table has a primary key, Fill updates matching rows
                            // instead of adding duplicates.
                            reader.Fill(returnDataTable);
                        }

                    }

                }
                catch (Exception error)
                {
                    Log.WriteLog(error.Message + "\r\n" + sqlCommand);
                    throw error;
                }
                finally
                {
                    if (isDebug)
                    {
                        Log.WriteDebugLog(sqlCommand);
                    }

                    if (conn.State != ConnectionState.Closed)
                    {
                        conn.Close();
                    }

                }

            }

        }

        /// <summary>
        /// 执行查询得到DataTable数据集架构方法
        /// </summary>
        public void GetDataSchema(string sqlCommand, DataTable returnTable)
        {
            this.GetDataSchema(null, sqlCommand, returnTable);
        }

        /// <summary>
        /// 执行查询得到DataTable数据集架构方法
        /// </summary>
        public void GetDataSchema(Connection connection, string sqlCommand, DataTable returnTable)
        {
            DbProviderFactory tempFactory = connection == null ? DbFactory : DbProviderFactories.GetFactory(connection.ProviderName);

            string tempConnection = connection == null ? _dbConnectionString : connection.ConnectionString;

            using (DbConnection conn = tempFactory.CreateConnection())
            {

                conn.ConnectionString = tempConnection;

                try
                {
                    conn.Open();

                    // GetSchema with no argument returns the list of metadata collections the
                    // provider offers. sqlCommand is never executed and only appears in the logs.
                    DataTable schemaTable = conn.GetSchema();
                    // A null returnTable still opens the connection, so the call then only proves
                    // that a connection can be made.
                    if (returnTable != null)
                    {
                        returnTable.Merge(schemaTable);
                    }


                }
                catch (Exception error)
                {
                    Log.WriteLog(error.Message + "\r\n" + sqlCommand);
                    throw error;
                }
                finally
                {
                    if (isDebug)
                    {
                        Log.WriteDebugLog(sqlCommand);
                    }

                    if (conn.State != ConnectionState.Closed)
                    {
                        conn.Close();
                    }

                }

            }

        }

        /// <summary>
        /// 从数据源中将大量数据高效的复制到目标SQLServer中的数据表
        /// </summary>
        public void SqlServerBulkCopy(DataTable sourceTable, string tableName, bool isTranscation)
        {
            this.SqlServerBulkCopy(null, sourceTable, tableName, isTranscation);
        }

        /// <summary>
        /// 从数据源中将大量数据高效的复制到目标SQLServer中的数据表
        /// </summary>
        public void SqlServerBulkCopy(Connection connection, DataTable sourceTable, string tableName, bool isTranscation)
        {

            if (connection != null)
            {
                DbProviderFactory tempFactory = DbProviderFactories.GetFactory(connection.ProviderName);
            }

            // The bulk copy always goes through a SqlConnection, whatever the provider name says;
            // only the connection string is taken.
            string tempConnection = connection == null ? _dbConnectionString : connection.ConnectionString;

            using (SqlConnection conn = new SqlConnection(tempConnection))
            {

                conn.Open();
                SqlTransaction sqltrans = null;

                if (isTranscation)
                {
                    sqltrans = conn.BeginTransaction();

                }

                SqlBulkCopy bulk;

                if (isTranscation && sqltrans != null)
                {
                    // With a transaction the bulk copy joins it, so a failure in any batch undoes
                    // every row written by this call.
                    bulk = new SqlBulkCopy(conn, SqlBulkCopyOptions.Default, sqltrans);
                }
                else
                {
                    // Without a transaction, rows from batches already sent stay in the table when
                    // a later batch fails.
                    bulk = new SqlBulkCopy(conn);
                }

                try
                {
                    // Rows go in batches of 2000, so 5000 rows are sent as 2000, 2000 and 1000.
                    // The 50-second timeout covers the whole operation.
                    bulk.BatchSize = 2000;

                    bulk.BulkCopyTimeout = 50;

                    bulk.DestinationTableName = tableName;

                    bulk.WriteToServer(sourceTable);

                    if (isTranscation && sqltrans != null)
                    {
                        sqltrans.Commit();
                    }
                }
                catch (Exception error)
                {
                    Log.WriteLog(error.Message + "\r\n" + tableName + "\r\n");
                    //回滚事务
                    if (isTranscation && sqltrans != null)
                    {
                        sqltrans.Rollback();
                        sqltrans = null;
                    }

                    throw error;
                }
                finally
                {
                    if (isDebug)
                    {
                        Log.WriteDebugLog(tableName + "\r\n");
                    }

                    // Closed in finally so the bulk copy is released even after a failure, before
                    // the connection is closed.
                    bulk.Close();

                    if (conn.State != ConnectionState.Closed)
                    {
                        conn.Close();
                    }

                }

            }

        }

        /// <summary>
        /// 从数据源中将大量数据高效的复制到目标SQLServer中的数据表
        /// </summary>
        public void SqlServerBulkCopyEx(DataTable sourceTable, string tableName, bool isTranscation)
        {
            this.SqlServerBulkCopyEx(null, sourceTable, tableName, isTranscation);
        }

        /// <summary>
        /// 从数据源中将大量数据高效的复制到目标SQLServer中的数据表
        /// </summary>
        public void SqlServerBulkCopyEx(Connection connection, DataTable sourceTable, string tableName, bool isTranscation)
        {
            // Works on the kept connection like ExecuteNonQueryEx. The rows can therefore join a
            // transaction begun by earlier Ex calls, and they are kept until Save or undone by
            // RejectSave or by a failure here.
            SqlBulkCopy bulk = null;
            try
            {
                // DbConn and NewDbConn are cast to SqlConnection below, so this method needs the
                // SqlClient provider. With another provider the cast throws InvalidCastException,
                // which rolls back and rethrows.
                this.Open(isTranscation, connection);

                if (connection == null)
                {
                    if (DbTrans != null)
                    {
                        // CheckConstraints is set only here with a transaction, also one left
                        // pending by an earlier Ex call; the plain constructor uses the default
                        // options.
                        bulk = new SqlBulkCopy((SqlConnection)DbConn, SqlBulkCopyOptions.CheckConstraints, (SqlTransaction)DbTrans);
                    }
                    else
                    {
                        bulk = new SqlBulkCopy((SqlConnection)DbConn);
                    }
                }
                else
                {
                    if (NewDbTrans != null)
                    {
                        bulk = new SqlBulkCopy((SqlConnection)NewDbConn, SqlBulkCopyOptions.CheckConstraints, (SqlTransaction)NewDbTrans);
                    }
                    else
                    {
                        bulk = new SqlBulkCopy((SqlConnection)NewDbConn);
                    }
                }
                // The whole table is sent as one batch, e.g. 10000 rows in a single batch of
                // 10000. An empty table gives 0, which SqlBulkCopy also treats as a single batch.
                bulk.BatchSize = sourceTable.Rows.Count;
                // Timeout of 300 seconds for the whole write, longer than the 50 used by
                // SqlServerBulkCopy.
                bulk.BulkCopyTimeout = 300;
                bulk.DestinationTableName = tableName;
                bulk.WriteToServer(sourceTable);
            }
            catch (Exception e)
            {
                //回滚并且关闭事务对象
                this.RollbackTransaction(connection);
                Log.WriteLog(tableName, e);
                throw;
            }
            finally
            {
                // bulk is still null when Open or a cast failed, hence the check. Close then
                // leaves the connection open only while a transaction remains pending, and after a
                // failure none does.
                if (bulk != null) bulk.Close();
                //关闭数据库
                this.Close(connection);
            }
        }

    }
}
