/*
 * Reads and writes the HeBei_Goods table and reads Base_Goods by building SQL text and passing it
 * to the BaseService methods QuerySingle, QueryList and Execute. Read and delete methods append
 * the caller's where fragment after "where 1=1 ", so the fragment must begin with a connective
 * such as " and ". Write methods pass each value through Esc, which doubles single quotes, before
 * formatting it into the statement.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using SR.Common;
using fensaLio.Models;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;

namespace fensaLio.Services
{
    public class HeBei_GoodsService : BaseService<HeBei_Goods>
    {
        #region 查询
        /// <summary>
        /// 获取对象
        /// </summary>
        /// <param name="where">条件</param>
        /// <returns></returns>
        public HeBei_Goods GetObject(string where)
        {
            // With an empty where, this matches every row; " and Id=3" yields "... where 1=1  and
            // Id=3".
            string sql = "select * from HeBei_Goods where 1=1 " + where;
            return base.QuerySingle(sql);
        }
        /// <summary>
        /// 获取对象(指定连接)
        /// </summary>
        /// <param name="conn">连接</param>
        /// <param name="where">条件</param>
        /// <returns></returns>
        public HeBei_Goods GetObject(string conn,string where)
        {
            string sql = "select * from HeBei_Goods where 1=1 " + where;
            return base.QuerySingle(conn,sql);
        }

        /// <summary>
        /// 查询列表
        /// </summary>
        /// <param name="where">条件</param>
        /// <returns></returns>
        public List<HeBei_Goods> GetList(string where)
        {
            string sql = "select * from HeBei_Goods where 1=1 " + where;
            return base.QueryList(sql);
        }

        /// <summary>
        /// 查询列表(指定连接)
        /// </summary>
        /// <param name="conn">连接</param>
        /// <param name="where">条件</param>
        /// <returns></returns>
        public List<HeBei_Goods> GetList(string conn,string where)
        {
            string sql = "select * from HeBei_Goods where 1=1 " + where;
            return base.QueryList(conn,sql);
        }

        /// <summary>
        /// 获取商品列表
        /// </summary>
        /// <param name="where">条件</param>
        /// <returns></returns>
        public List<HeBei_Goods> GetGoodsList(string where)
        {
            // Reads Base_Goods and aliases its columns to HeBei_Goods property names such as 商品编码
            // and 商品类别; the where fragment can name columns through t2.
            string sql = "select t2.YaoPinLB as 商品类别,t2.Code as 商品编码,t2.TongYongMC as 通用名称,t2.JiXing as 剂型,t2.GuiGe as 规格,t2.ShengChanCS as 生产企业,t2.PiZhunWH as 批准文号,t2.CreateUserName as 创建人,t2.CreateTime as 创建时间 from Base_Goods t2 where 1=1 " + where;
            return base.QueryList(sql);
        }

        #endregion

        #region 增改删

        /// <summary>
        /// 添加一个对象
        /// </summary>
        /// <param name="model">对象实体</param>
        /// <returns></returns>
        public int Insert(HeBei_Goods model)
        {
            // Id is in the column list, so model.Id (0 when never set) is written too, and every
            // value is quoted: a 序号 of 5 is written as '5'.
            string sql = @"insert into HeBei_Goods(Id,序号,中心品种编码,药品通用名称,英文名称,商品名称,商品英文名称,产品类别,剂型,规格,生产企业,批准文号,批准日期,药品本位码,创建人编码,创建人,创建时间)
                values('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}','{10}','{11}','{12}','{13}','{14}','{15}','{16}')";
            sql = String.Format(sql, Esc(model.Id), Esc(model.序号), Esc(model.中心品种编码), Esc(model.药品通用名称), Esc(model.英文名称), Esc(model.商品名称), Esc(model.商品英文名称), Esc(model.产品类别), Esc(model.剂型), Esc(model.规格), Esc(model.生产企业), Esc(model.批准文号), Esc(model.批准日期), Esc(model.药品本位码), Esc(model.创建人编码), Esc(model.创建人), Esc(model.创建时间));
            return base.Execute(false, sql);
        }
        /// <summary>
        /// 批量添加
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public int InsertList(List<HeBei_Goods> list)
        {
            // These are read once before the loop, so every row gets the same 创建人编码, 创建人 and 创建时间,
            // and the list items' own creator fields are ignored.
            string userCode = BaseParams.UserCode;
            string userName = BaseParams.Name;
            string date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            for(int i=0;i<list.Count;i++)
            {
                // The insert ... select form lets a where clause follow the values; the N prefix
                // makes each literal Unicode, and Id is left out of the column list.
                string sql = @"insert into HeBei_Goods(序号,中心品种编码,药品通用名称,英文名称,商品名称,商品英文名称,产品类别,剂型,规格,生产企业,批准文号,批准日期,药品本位码,创建人编码,创建人,创建时间) select N'{0}',N'{1}',N'{2}',N'{3}',N'{4}',N'{5}',N'{6}',N'{7}',N'{8}',N'{9}',N'{10}',N'{11}',N'{12}',N'{13}',N'{14}',N'{15}'" + Environment.NewLine;
                sql = String.Format(sql, Esc(list[i].序号), Esc(list[i].中心品种编码), Esc(list[i].药品通用名称), Esc(list[i].英文名称), Esc(list[i].商品名称), Esc(list[i].商品英文名称), Esc(list[i].产品类别), Esc(list[i].剂型), Esc(list[i].规格), Esc(list[i].生产企业), Esc(list[i].批准文号), Esc(list[i].批准日期), Esc(list[i].药品本位码), Esc(userCode), Esc(userName), date);
                // This is appended after String.Format, so braces in the code can't upset
                // formatting. Each row runs as its own statement, so a code already in the table,
                // or repeated earlier in the same list, is skipped.
                sql += " where not exists(select 中心品种编码 from HeBei_Goods where 中心品种编码='" + Esc(list[i].中心品种编码)+"')";
                base.Execute(sql);
            }
            // Returns 1 for any list, including an empty one.
            return 1;
        }

        /// <summary>
        /// 更新一个对象
        /// </summary>
        /// <param name="model">对象实体</param>
        /// <param name="where">条件</param>
        /// <returns></returns>
        public int Update(HeBei_Goods model, string where)
        {
            // Overwrites every column, including Id and the creator fields. The where fragment is
            // added after formatting, and when it is empty every row receives these values.
            string sql = string.Format("update HeBei_Goods set Id='{0}', 序号='{1}', 中心品种编码='{2}', 药品通用名称='{3}', 英文名称='{4}', 商品名称='{5}', 商品英文名称='{6}', 产品类别='{7}', 剂型='{8}', 规格='{9}', 生产企业='{10}', 批准文号='{11}', 批准日期='{12}', 药品本位码='{13}', 创建人编码='{14}', 创建人='{15}', 创建时间='{16}' where 1=1 ", Esc(model.Id), Esc(model.序号), Esc(model.中心品种编码), Esc(model.药品通用名称), Esc(model.英文名称), Esc(model.商品名称), Esc(model.商品英文名称), Esc(model.产品类别), Esc(model.剂型), Esc(model.规格), Esc(model.生产企业), Esc(model.批准文号), Esc(model.批准日期), Esc(model.药品本位码), Esc(model.创建人编码), Esc(model.创建人), Esc(model.创建时间)) + where;
            return base.Execute(false, sql);
        }

        /// <summary>
        ///  删除一个对象
        /// </summary>
        /// <param name="where">条件</param>
        /// <returns></returns>
        public int Delete(string where)
        {
            // An empty where removes every row.
            string sql = "delete from HeBei_Goods where 1=1 " + where;
            return base.Execute(false, sql);
        }
        #endregion

        /// <summary>
        /// 转义SQL字符串值中的单引号
        /// </summary>
        private static string Esc(object value)
        {
            // Null, including an empty Nullable<int> once boxed, becomes ""; other values go
            // through ToString, so a'b becomes a''b.
            return value == null ? "" : value.ToString().Replace("'", "''");
        }
    }
}
