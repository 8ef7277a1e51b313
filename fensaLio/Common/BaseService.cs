/*
 * Generic data-access base class. Queries run through DbHelper.Instance into a DataTable, and each
 * row becomes a new T whose writable properties are set from columns of the same name. Statements
 * run through the same helper, optionally in transaction mode, which ends with one Save call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using ElreNex.Common.Data;
using ElreNex.Common.Data.Entity;

namespace SR.Common
{
    /// <summary>
    /// 服务基类：通过 DbHelper 查询与执行，查询结果按列名=属性名填充为 T
    /// </summary>
    public class BaseService<T> where T : new()
    {
        /// <summary>
        /// 查询单个对象，无记录时返回 null
        /// </summary>
        public T QuerySingle(string sql)
        {
            return First(QueryList(sql));
        }

        /// <summary>
        /// 查询单个对象(指定连接字符串)
        /// </summary>
        public T QuerySingle(string conn, string sql)
        {
            return First(QueryList(conn, sql));
        }

        public List<T> QueryList(string sql)
        {
            return Query(null, sql);
        }

        /// <summary>
        /// 查询列表(指定连接字符串，驱动与默认连接相同)
        /// </summary>
        public List<T> QueryList(string conn, string sql)
        {
            return Query(new Connection { ConnectionString = conn, ProviderName = DbHelper.Instance.dbProviderName }, sql);
        }

        public int Execute(string sql)
        {
            return DbHelper.Instance.ExecuteNonQuery(sql);
        }

        public int Execute(bool isTransaction, params string[] sqls)
        {
            return Execute(isTransaction, new List<string>(sqls));
        }

        /// <summary>
        /// 执行多条语句；isTransaction 为 true 时全部成功才提交，任一失败全部回滚
        /// </summary>
        public int Execute(bool isTransaction, List<string> sqls)
        {
            int rows = 0;
            foreach (string sql in sqls)
            {
                // In transaction mode each statement goes through ExecuteNonQueryEx, and Save runs
                // once after all of them have returned. If any statement throws, the loop stops
                // and Save is never reached. The return value is the sum of the affected-row
                // counts.
                rows += isTransaction ? DbHelper.Instance.ExecuteNonQueryEx(sql, true) : DbHelper.Instance.ExecuteNonQuery(sql);
            }
            if (isTransaction)
            {
                DbHelper.Instance.Save();
            }
            return rows;
        }

        private static T First(List<T> list)
        {
            // An empty result gives default(T), which is null only when T is a class.
            return list.Count > 0 ? list[0] : default(T);
        }

        private static List<T> Query(Connection connection, string sql)
        {
            DataTable table = new DataTable();
            DbHelper.Instance.ExecuteDataTable(connection, sql, table);
            List<T> list = new List<T>();
            foreach (DataRow row in table.Rows)
            {
                T model = new T();
                foreach (DataColumn column in table.Columns)
                {
                    // GetProperty matches the column name exactly, including case. Unmatched
                    // columns, read-only properties and NULL cells are skipped, so those
                    // properties keep their constructor values.
                    PropertyInfo property = typeof(T).GetProperty(column.ColumnName);
                    if (property == null || !property.CanWrite || row.IsNull(column))
                    {
                        continue;
                    }
                    // For a Nullable property the underlying type is the target, so a decimal 3
                    // column fills an int? property with 3. A value that Convert.ChangeType cannot
                    // convert throws and aborts the whole query.
                    Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                    property.SetValue(model, Convert.ChangeType(row[column], type), null);
                }
                list.Add(model);
            }
            return list;
        }
    }
}
