/*
 * Reads and writes HeBei_AreaDZ rows, which pair a 客户编码 with a 区域编码. SQL text is built here and
 * run by the base class's QuerySingle, QueryList and Execute. Every statement ends in "where 1=1 "
 * followed by the caller's where text exactly as given. That text must therefore be empty or begin
 * with a connective such as "and". An empty one matches every row, for Update and Delete as well
 * as for the queries. Model values go through EscapeText before they are placed inside quotes.
 */
using SR.Common;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using fensaLio.Models;

namespace fensaLio.Services
{
    public class HeBei_AreaDZService : BaseService<HeBei_AreaDZ>
    {
        public HeBei_AreaDZ GetObject(string where)
        {
            string sql = "select * from HeBei_AreaDZ where 1=1 " + where;
            return QuerySingle(sql);
        }


        public List<HeBei_AreaDZ> GetList(string where)
        {
            string sql = "select * from HeBei_AreaDZ where 1=1 " + where;
            return QueryList(sql);
        }

        public List<HeBei_AreaDZ> GetDetailList(string where)
        {
            // The left join keeps mapping rows whose 客户编码 has no Base_Customer match, and their
            // 客户名称 comes back null. The caller's filter may refer to either t1 or t2.
            string sql = "select t1.*,t2.Name as 客户名称 from HeBei_AreaDZ t1 left join Base_Customer t2 on t1.客户编码=t2.Code  where 1=1 " + where;
            return QueryList(sql);
        }

        public List<HeBei_AreaDZ> GetCustomerList(string where)
        {
            // Reads only Base_Customer and renames its columns to HeBei_AreaDZ column names, so
            // the caller's filter has to use the alias t2.
            string sql = "select t2.Code as 客户编码,t2.Name as 客户名称,t2.LiuTongM as 统一社会信用代码,t2.CreateUserName as 创建人,t2.CreateTime as 创建时间 from Base_Customer t2 where 1=1 " + where;
            return QueryList(sql);
        }

        //
        // 方法摘要:
        //     增加一个对象
        //
        // 参数:
        //   model:
        //     要增加的实体
        //
        // 返回结果:
        //     增加行数
        public int Insert(HeBei_AreaDZ model)
        {
            string sql = "insert into HeBei_AreaDZ(区域编码,客户编码,统一社会信用代码,创建人编码,创建人,创建时间) values('{0}','{1}','{2}','{3}','{4}','{5}')";
            // Id is not written here.
            sql = string.Format(sql, EscapeText(model.区域编码), EscapeText(model.客户编码), EscapeText(model.统一社会信用代码), EscapeText(model.创建人编码), EscapeText(model.创建人), EscapeText(model.创建时间));
            return Execute(false, sql);
        }

        //
        // 方法摘要:
        //     更新一个对象
        //
        // 参数:
        //   model:
        //     要更新的实体
        //
        // 返回结果:
        //     更新行数
        public int Update(HeBei_AreaDZ model, string where)
        {
            // where is appended after string.Format, so braces in it are never read as format
            // items. This statement also overwrites Id with model.Id.
            string sql = string.Format("update HeBei_AreaDZ set Id='{0}', 区域编码='{1}', 客户编码='{2}', 统一社会信用代码='{3}', 创建人编码='{4}', 创建人='{5}', 创建时间='{6}' where 1=1 ", EscapeText(model.Id), EscapeText(model.区域编码), EscapeText(model.客户编码), EscapeText(model.统一社会信用代码), EscapeText(model.创建人编码), EscapeText(model.创建人), EscapeText(model.创建时间)) + where;
            return Execute(false, sql);
        }

        public int Delete(string where)
        {
            string sql = "delete from HeBei_AreaDZ where 1=1 " + where;
            return Execute(false, sql);
        }

        private static string EscapeText(object value)
        {
            // Doubles each single quote so the value stays inside its quotes, so O'Hara becomes
            // O''Hara. A null stays null, and string.Format and + both turn it into empty text, so
            // a null field is stored as ''.
            return value == null ? null : value.ToString().Replace("'", "''");
        }
    }
}
