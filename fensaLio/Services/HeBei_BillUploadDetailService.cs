/*
 * Builds and stores the detail rows used for upload. The In, Out and PD queries read warehouse
 * bill tables and alias their columns to the HeBei_BillUploadDetail column names. They take 中心品种编码
 * from HeBei_GoodsDZ and customer data from HeBei_AreaDZ. GetGoodsStockList sums batch stock for
 * the current month. Each query ends in "where 1=1 " or a date range, followed by the caller's
 * where text, which must be empty or begin with "and" and may use that query's table aliases.
 */
using SR.Common;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using fensaLio.Models;

namespace fensaLio.Services
{
    public class HeBei_BillUploadDetailService :BaseService<HeBei_BillUploadDetail>
    {
        public HeBei_BillUploadDetail GetObject(string where)
        {
            string sql = "select * from HeBei_BillUploadDetail where 1=1 " + where;
            return QuerySingle(sql);
        }


        public List<HeBei_BillUploadDetail> GetList(string where)
        {
            string sql = "select * from HeBei_BillUploadDetail where 1=1 " + where;
            return QueryList(sql);
        }



        public List<HeBei_BillUploadDetail> GetBillList(string where)
        {
            // Joins each detail to its header row on 单号 to add 业务编码 and 业务类型. Details without a
            // header row still appear, with those two columns null.
            string sql = "select t1.*,t2.业务编码,t2.业务类型 from HeBei_BillUploadDetail t1 left join HeBei_BillUploadList t2 on t1.单号=t2.单号 where 1=1 " + where;
            return QueryList(sql);
        }


        /// <summary>
        /// InType is an int placed into the select as a quoted literal, so every row carries the
        /// same 入出库类型; for example, 1 gives '1'. The format runs before the joins and the where are
        /// appended, so braces in where are never parsed.
        /// </summary>
        public List<HeBei_BillUploadDetail> GetIn1DetailList(string where, int InType)
        {
            string sql = string.Format(@"select t5.YaoPinLB as 类型,t1.ShengChanRQ AS 生产日期,t1.DanHao as 单号,t2.RiQi as 日期,t1.HangHao as 行号,t3.中心品种编码,t1.PiHao as 生产批号,t1.YouXiaoQ as 有效期限,t1.GuiGe as 包装规格,t1.DanWei as 计量单位,t1.ShuLiang as 数量,t2.JiZhangSJ as 时间,t4.统一社会信用代码,t2.KeHuMC as 客户名称,t4.区域编码 as 客户区域编码,'{0}' as 入出库类型,t1.ShangPinBM as 商品编码,t1.TongYongMC as 通用名称" , InType);
            
            // Each clause starts with a space and ends with a newline, which keeps the appended
            // pieces from running together.
            sql += " from Bill_IntoWarehouseDetail t1 " + Environment.NewLine;
            sql += " left join Bill_IntoOutWarehouse t2 on t1.DanHao =t2.DanHao " + Environment.NewLine;
            // A 商品编码 with no HeBei_GoodsDZ entry still yields a row, with 中心品种编码 null. Because t5
            // is reached through t3, that row's 类型 is null too.
            sql += " left join HeBei_GoodsDZ t3 on t1.ShangPinBM=t3.商品编码 " + Environment.NewLine;
            // The credit code and region come from HeBei_AreaDZ through the header's KeHuBM, so a
            // customer with no mapping row gives nulls in both.
            sql += " left join HeBei_AreaDZ t4 on t2.KeHuBM=t4.客户编码 " + Environment.NewLine;
            sql += " LEFT JOIN Base_Goods t5 on t3.[商品编码]=t5.Code " + Environment.NewLine;

            sql += " where 1=1 " + where;
            return QueryList(sql);
        }

        public List<HeBei_BillUploadDetail> GetIn2DetailList(string where)
        {
            // Quantity and date come from the outbound line t1. Batch, expiry, spec, unit, goods
            // code and supplier name come from the inbound batch record matched by RuKuID. 入出库类型
            // is always '2'.
            string sql = @"select t6.YaoPinLB as 类型,t1.ShengChanRQ AS 生产日期,t1.DanHao as 单号,t1.RiQi as 日期,t1.HangHao as 行号,t3.中心品种编码,t2.PiHao as 生产批号,t2.YouXiaoQ as 有效期限,t2.GuiGe as 包装规格,t2.DanWei as 计量单位,t1.ShuLiang as 数量,t5.JiZhangSJ as 时间,t4.统一社会信用代码,t2.GongHuoDWMC as 客户名称,t4.区域编码 as 客户区域编码,'2' as 入出库类型,t2.ShangPinBM as 商品编码,t2.TongYongMC as 通用名称";

            sql += " from Bill_OutWarehouseDetail t1 " + Environment.NewLine;
            sql += " left join Bill_IntoWarehouseID t2 on t1.RuKuID =t2.RuKuID " + Environment.NewLine;
            sql += " left join HeBei_GoodsDZ t3 on t2.ShangPinBM=t3.商品编码 " + Environment.NewLine;
            // Here the mapping is looked up by the batch's supplier code GongHuoDWBM, not by a
            // customer on the header.
            sql += " left join HeBei_AreaDZ t4 on t2.GongHuoDWBM=t4.客户编码 " + Environment.NewLine;
            sql += " left join Bill_IntoOutWarehouse t5 on t1.DanHao =t5.DanHao " + Environment.NewLine;
            sql += " LEFT JOIN Base_Goods t6 on t3.[商品编码]=t6.Code " + Environment.NewLine;

            sql += " where 1=1 " + where;
            return QueryList(sql);
        }

        public List<HeBei_BillUploadDetail> GetOut1DetailList(string where, int OutType)
        {
            // When t1.ShiFouSFDJ is 1, the 统一社会信用代码 column carries ShenFenZH from the ID-card row.
            // Any other value, including null, gives '0'. 客户名称 and 客户区域编码 are always empty
            // strings.
            string sql = string.Format(@"select t6.YaoPinLB as 类型,t2.ShengChanRQ AS 生产日期,t1.DanHao as 单号,t1.RiQi as 日期,t1.HangHao as 行号,t3.中心品种编码,t2.PiHao as 生产批号,t2.YouXiaoQ as 有效期限,t2.GuiGe as 包装规格,t2.DanWei as 计量单位,t1.ShuLiang as 数量,t5.JiZhangSJ as 时间,case when t1.ShiFouSFDJ=1 then t4.ShenFenZH else '0' end as 统一社会信用代码,'' as 客户名称,'' as 客户区域编码,'{0}' as 入出库类型,t2.ShangPinBM as 商品编码,t2.TongYongMC as 通用名称", OutType);

            sql += " from Bill_OutWarehouseDetail t1 " + Environment.NewLine;
            sql += " left join Bill_IntoWarehouseID t2 on t1.RuKuID =t2.RuKuID " + Environment.NewLine;
            sql += " left join HeBei_GoodsDZ t3 on t2.ShangPinBM=t3.商品编码 " + Environment.NewLine;
            // Matched on both DanHao and HangHao, so each card row found for a line yields its own
            // copy of that line.
            sql += " left join Bill_OutWarehouseIdCard t4 on t1.DanHao=t4.DanHao and t1.HangHao=t4.HangHao " + Environment.NewLine;
            sql += " left join Bill_IntoOutWarehouse t5 on t1.DanHao =t5.DanHao " + Environment.NewLine;
            sql += " left join Base_Goods t6 on t3.[商品编码]=t6.Code " + Environment.NewLine;
            
            sql += " where 1=1 " + where;
            return QueryList(sql);
        }

        public List<HeBei_BillUploadDetail> GetPD1DetailList(string where)
        {
            // Unlike the in and out queries, this select has no 入出库类型 column, and its three
            // customer columns are empty strings.
            string sql = @"select t5.YaoPinLB as 类型,t1.ShengChanRQ AS 生产日期,t1.DanHao as 单号,t1.RiQi as 日期,t1.HangHao as 行号,t3.中心品种编码,t2.PiHao as 生产批号,t2.YouXiaoQ as 有效期限,t2.GuiGe as 包装规格,t2.DanWei as 计量单位,t1.ShuLiang as 数量,t4.JiZhangSJ as 时间,'' as 统一社会信用代码,'' as 客户名称,'' as 客户区域编码,t2.ShangPinBM as 商品编码,t2.TongYongMC as 通用名称";

            sql += " from Bill_PanDianDetail t1 " + Environment.NewLine;
            sql += " left join Bill_IntoWarehouseID t2 on t1.RuKuID =t2.RuKuID " + Environment.NewLine;
            sql += " left join HeBei_GoodsDZ t3 on t2.ShangPinBM=t3.商品编码 " + Environment.NewLine;
            sql += " left join Bill_IntoOutWarehouse t4 on t1.DanHao=t4.DanHao" + Environment.NewLine;
            sql += " left join Base_Goods t5 on t3.[商品编码]=t5.Code" + Environment.NewLine;

            sql += " where 1=1 " + where;
            return QueryList(sql);
        }


        public List<HeBei_BillUploadDetail> GetGoodsStockList(string where)        {
            // The stock of each batch is sum(RuKuSL - ChuKuSL) over the matching Bill_StockList
            // rows, converted to decimal(18,4). For example, rows of 10 in / 3 out and 5 in / 0
            // out give 12.0000.
            string sql = @"select t6.YaoPinLB as 类型,t2.ShengChanRQ AS 生产日期,t1.JiGouBM,t1.BenFangCK,Convert(decimal(18,4),sum(t1.RuKuSL-t1.ChuKuSL)) as 数量,t2.ShangPinBM as 商品编码,t2.TongYongMC as 通用名称,t2.DanWei as 计量单位,t2.GuiGe as 包装规格,t2.PiHao as 生产批号,t2.YouXiaoQ as 有效期限,t3.PinYinM,t3.PiZhunWH,t5.中心品种编码" + Environment.NewLine;

            sql += " from Bill_StockList t1 " + Environment.NewLine;
            sql += " left join Bill_IntoWarehouseID t2 on t1.RuKuID =t2.RuKuID " + Environment.NewLine;
            sql += " left join Base_Goods t3 on t2.ShangPinBM=t3.Code " + Environment.NewLine;
            // No t4 column is selected, but the join lets the caller's where filter on warehouse
            // columns.
            sql += " left join Base_Warehouse t4 on t1.BenFangCK=t4.Code " + Environment.NewLine;
            sql += " left join HeBei_GoodsDZ t5 on t2.ShangPinBM=t5.商品编码 " + Environment.NewLine;
            sql += " left join Base_Goods t6 on t5.商品编码=t6.Code " + Environment.NewLine; 

            // The range runs from the first day of the current month to today, written as
            // yyyy-MM-dd text. The caller's where comes before group by, so it filters ledger rows
            // before they are summed and must start with "and".
            sql += " where t1.RiQi>='" + DateTime.Now.ToString("yyyy-MM-01") + "' and t1.RiQi<='" + DateTime.Now.ToString("yyyy-MM-dd") + "' " + where + Environment.NewLine;
            // Every column in the select that is not aggregated is listed here, so a column added
            // to the select must be added here as well.
            sql += " group by t1.JiGouBM,t1.BenFangCK,t2.ShangPinBM,t2.TongYongMC,t2.DanWei,t2.GuiGe,t2.PiHao,t2.YouXiaoQ,t3.PinYinM,t3.PiZhunWH,t5.中心品种编码,t6.YaoPinLB,t2.ShengChanRQ" + Environment.NewLine;
            // Batches whose summed balance is zero or negative are left out.
            sql += " having sum(t1.RuKuSL-t1.ChuKuSL)>0";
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
        public int Insert(HeBei_BillUploadDetail model)
        {
            // Placeholders {0} to {18} match the 19 arguments in order, so adding a column means
            // adding both a placeholder and an argument.
            string sql = "insert into HeBei_BillUploadDetail(单号,日期,行号,文件名,中心品种编码,生产批号,有效期限,包装规格,计量单位,数量,时间,统一社会信用代码,客户名称,客户区域编码,入出库类型,药品条形码,创建人编码,创建人,创建时间) values('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}','{10}','{11}','{12}','{13}','{14}','{15}','{16}','{17}','{18}')";
            sql = string.Format(sql, EscapeText(model.单号), EscapeText(model.日期), EscapeText(model.行号), EscapeText(model.文件名), EscapeText(model.中心品种编码), EscapeText(model.生产批号), EscapeText(model.有效期限), EscapeText(model.包装规格), EscapeText(model.计量单位), EscapeText(model.数量), EscapeText(model.时间), EscapeText(model.统一社会信用代码), EscapeText(model.客户名称), EscapeText(model.客户区域编码), EscapeText(model.入出库类型), EscapeText(model.药品条形码), EscapeText(model.创建人编码), EscapeText(model.创建人), EscapeText(model.创建时间));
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
        public int Update(HeBei_BillUploadDetail model, string where)
        {
            // where is appended after Format, so braces in it are not parsed. An empty where
            // rewrites every row.
            string sql = string.Format("update HeBei_BillUploadDetail set 单号='{0}', 日期='{1}', 行号='{2}', 文件名='{3}', 中心品种编码='{4}', 生产批号='{5}', 有效期限='{6}', 包装规格='{7}', 计量单位='{8}', 数量='{9}', 时间='{10}', 统一社会信用代码='{11}', 客户名称='{12}', 客户区域编码='{13}', 入出库类型='{14}', 药品条形码='{15}', 创建人编码='{16}', 创建人='{17}', 创建时间='{18}' where 1=1 ", EscapeText(model.单号), EscapeText(model.日期), EscapeText(model.行号), EscapeText(model.文件名), EscapeText(model.中心品种编码), EscapeText(model.生产批号), EscapeText(model.有效期限), EscapeText(model.包装规格), EscapeText(model.计量单位), EscapeText(model.数量), EscapeText(model.时间), EscapeText(model.统一社会信用代码), EscapeText(model.客户名称), EscapeText(model.客户区域编码), EscapeText(model.入出库类型), EscapeText(model.药品条形码), EscapeText(model.创建人编码), EscapeText(model.创建人), EscapeText(model.创建时间)) + where;
            return Execute(false, sql);
        }

        public int Delete(string where)
        {
            // An empty where deletes every row of the table.
            string sql = "delete from HeBei_BillUploadDetail where 1=1 " + where;
            return Execute(false, sql);
        }

        private static string EscapeText(object value)
        {
            // Doubles single quotes. A null becomes empty text once formatted.
            return value == null ? null : value.ToString().Replace("'", "''");
        }
    }
}
