/*
 * Reads and writes HeBei_GoodsDZ rows, which pair a 商品编码 with the 中心品种编码 that the bill upload
 * queries join on. SQL is built here and run by the base class. The caller's where text follows
 * "where 1=1 " and must be empty or start with "and". Model values pass through EscapeText before
 * they are quoted.
 */
using SR.Common;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using fensaLio.Models;

namespace fensaLio.Services
{
    public class HeBei_GoodsDZService : BaseService<HeBei_GoodsDZ>
    {
        public HeBei_GoodsDZ GetObject(string where)
        {
            string sql = "select * from HeBei_GoodsDZ where 1=1 " + where;
            return QuerySingle(sql);
        }


        public List<HeBei_GoodsDZ> GetList(string where)
        {
            string sql = "select * from HeBei_GoodsDZ where 1=1 " + where;
            return QueryList(sql);
        }


        public List<HeBei_GoodsDZ> GetDetailList(string where)
        {
            // The left join to Base_Goods adds 通用名称, 规格 and 剂型. Mapping rows with no matching
            // goods code return those three as null.
            string sql = "select t1.*,t2.TongYongMC as 通用名称,t2.GuiGe as 规格,t2.JiXing as 剂型 from HeBei_GoodsDZ t1 left join Base_Goods t2 on t1.商品编码=t2.Code  where 1=1 " + where;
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
        public int Insert(HeBei_GoodsDZ model)
        {
            string sql = "insert into HeBei_GoodsDZ(中心品种编码,商品编码,创建人编码,创建人,创建时间) values('{0}','{1}','{2}','{3}','{4}')";
            // Id is not written, and the creator fields are stored exactly as the caller set them
            // on model.
            sql = string.Format(sql, EscapeText(model.中心品种编码), EscapeText(model.商品编码), EscapeText(model.创建人编码), EscapeText(model.创建人), EscapeText(model.创建时间));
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
        public int Update(HeBei_GoodsDZ model, string where)
        {
            // Also overwrites Id. where is appended after Format, and an empty where updates every
            // row.
            string sql = string.Format("update HeBei_GoodsDZ set Id='{0}', 中心品种编码='{1}', 商品编码='{2}', 创建人编码='{3}', 创建人='{4}', 创建时间='{5}' where 1=1 ", EscapeText(model.Id), EscapeText(model.中心品种编码), EscapeText(model.商品编码), EscapeText(model.创建人编码), EscapeText(model.创建人), EscapeText(model.创建时间)) + where;
            return Execute(false, sql);
        }

        public int Delete(string where)
        {
            string sql = "delete from HeBei_GoodsDZ where 1=1 " + where;
            return Execute(false, sql);
        }

        private static string EscapeText(object value)
        {
            // Doubles single quotes. A null becomes empty text once formatted.
            return value == null ? null : value.ToString().Replace("'", "''");
        }
    }
}
