/*
 * Reads and writes HeBei_Area region rows through SQL text built here and run by the base class.
 * GetObject and GetList come in pairs: the overloads that take conn pass it to the base query
 * together with the same SQL. InsertList fills each item's 拼音码 and stamps the creator fields from
 * BaseParams and the current time. It then hands Execute one statement per item, skipping any 区域编码
 * already in the table. Filters follow "where 1=1 " plus the caller's text, which must be empty or
 * start with "and".
 */
using SR.Common;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using fensaLio.Models;

namespace fensaLio.Services
{
    public class HeBei_AreaService : BaseService<HeBei_Area>
    {

        public HeBei_Area GetObject(string where)
        {
            string sql = "select * from HeBei_Area where 1=1 " + where;
            return QuerySingle(sql);
        }

        public HeBei_Area GetObject(string conn, string where)
        {
            string sql = "select * from HeBei_Area where 1=1 " + where;
            return QuerySingle(conn, sql);
        }

        public List<HeBei_Area> GetList(string where)
        {
            string sql = "select * from HeBei_Area where 1=1 " + where;
            return QueryList(sql);
        }

        public List<HeBei_Area> GetList(string conn, string where)
        {
            string sql = "select * from HeBei_Area where 1=1 " + where;
            return QueryList(conn, sql);
        }

        /// <summary>
        /// Writes 拼音码 back into the caller's objects, so the list comes back changed even for items
        /// whose row is skipped.
        /// </summary>
        public int InsertList(List<HeBei_Area> list)
        {
            List<string> sqlList = new List<string>();

            string code = BaseParams.UserCode;
            string name = BaseParams.Name;
            // One timestamp, taken before the loop, is shared by every row of the batch, in
            // yyyy-MM-dd HH:mm:ss form.
            string time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            for (int a = 0; a < list.Count; a++)
            {
                // 拼音码 is derived from 区域全称 on every call, so any value the caller set is replaced.
                list[a].拼音码 = SR.Common.Common.GetPym(list[a].区域全称);
                //增加
                string sql = "insert into HeBei_Area(区域编码,区域名称,区域全称,拼音码,创建人编码,创建人,创建时间) ";
                // Uses insert…select instead of values, so that the not-exists condition on the
                // next line can suppress the row.
                sql += "  select '" + EscapeText(list[a].区域编码) + "', '" + EscapeText(list[a].区域名称) + "', '" + EscapeText(list[a].区域全称) + "', '" + EscapeText(list[a].拼音码) + "', '" + EscapeText(code) + "', '" + EscapeText(name) + "', '" + time + "'";
                // A row is added only when no row with the same 区域编码 exists at the moment this
                // statement runs, and existing rows are never updated. An empty list builds no
                // statements.
                sql += " where not exists(select * from HeBei_Area where 区域编码 = '" + EscapeText(list[a].区域编码) + "')";
                sqlList.Add(sql);



            }

            return Execute(true,  sqlList);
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
        public int Insert(HeBei_Area model)
        {
            // Unlike InsertList, this writes Id, 拼音码 and the creator fields exactly as they are
            // set on model, and it does no existence check.
            string sql = "insert into HeBei_Area(Id,区域编码,区域名称,区域全称,拼音码,创建人编码,创建人,创建时间) values('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}')";
            sql = string.Format(sql, EscapeText(model.Id), EscapeText(model.区域编码), EscapeText(model.区域名称), EscapeText(model.区域全称), EscapeText(model.拼音码), EscapeText(model.创建人编码), EscapeText(model.创建人), EscapeText(model.创建时间));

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
        public int Update(HeBei_Area model, string where)
        {
            // where is appended after Format, so braces in it are harmless. An empty where updates
            // every row, including its Id.
            string sql = string.Format("update HeBei_Area set Id='{0}', 区域编码='{1}', 区域名称='{2}', 区域全称='{3}', 拼音码='{4}', 创建人编码='{5}', 创建人='{6}', 创建时间='{7}' where 1=1 ", EscapeText(model.Id), EscapeText(model.区域编码), EscapeText(model.区域名称), EscapeText(model.区域全称), EscapeText(model.拼音码), EscapeText(model.创建人编码), EscapeText(model.创建人), EscapeText(model.创建时间)) + where;
            return Execute(false, sql);
        }

        public int Delete(string where)
        {
            string sql = "delete from HeBei_Area where 1=1 " + where;
            return Execute(false, sql);
        }

        private static string EscapeText(object value)
        {
            // Doubles single quotes. A null becomes empty text once formatted, so the column
            // receives ''.
            return value == null ? null : value.ToString().Replace("'", "''");
        }
    }
}
