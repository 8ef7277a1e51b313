/*
 * Lists bills for upload and records what has been uploaded. GetInList, GetOutList and GetPDList
 * read bill headers from Bill_IntoOutWarehouse. They mark a bill 已上传 when a HeBei_BillUploadList
 * row with a file name exists for its 单号. Insert writes one header row and its detail rows in a
 * single Execute call, and InsertCancel removes both by 单号. The caller's where text follows "where
 * 1=1 " and must be empty or begin with "and".
 */
using SR.Common;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using fensaLio.Models;

namespace fensaLio.Services
{
    public class HeBei_BillUploadListService : BaseService<HeBei_BillUploadList>
    {
        public HeBei_BillUploadList GetObject(string where)
        {
            string sql = "select * from HeBei_BillUploadList where 1=1 " + where;
            return QuerySingle(sql);
        }


        public List<HeBei_BillUploadList> GetList(string where)
        {
            string sql = "select * from HeBei_BillUploadList where 1=1 " + where;
            return QueryList(sql);
        }


        public List<HeBei_BillUploadList> GetInList(string where)
        {
            // 上传状态 is '已上传' only when the joined upload row has a non-empty 文件名. isnull makes a
            // missing row and a null name both count as not uploaded. 消息类型 is always 'in'.
            string sql = "select t1.DanHao as 单号,t1.RiQi as 日期,t1.YeWuBM as 业务编码,t1.YeWuLX as 业务类型,'in' as 消息类型,t1.KeHuMC as 供货单位,t2.区域编码 as 供货商区域编码,t2.统一社会信用代码,t1.ZhiDanR as 制单人,t1.ZhiDanSJ as 制单时间,t1.JiZhangR as 记账人,t1.JiZhangSJ as 记账时间,case when isnull(t3.文件名,'')='' then '' else '已上传' end as 上传状态 " + Environment.NewLine;
            sql += " from Bill_IntoOutWarehouse t1" + Environment.NewLine;
            sql += " left join HeBei_AreaDZ t2 on t1.KeHuBM=t2.客户编码" + Environment.NewLine;
            sql += " left join HeBei_BillUploadList t3 on t1.DanHao=t3.单号" + Environment.NewLine;
            // No t4 column is selected; the join lets the caller's where filter by warehouse.
            sql += " left join Base_Warehouse t4 on t1.BenFangCK=t4.Code" + Environment.NewLine;
            sql += " where 1=1 " + where;
            return QueryList(sql);
        }

        public List<HeBei_BillUploadList> GetOutList(string where)
        {
            // Same header query as GetInList but with 'out', and without the HeBei_AreaDZ columns.
            // t2 stays joined, so the caller's where can still use it.
            string sql = "select t1.DanHao as 单号,t1.RiQi as 日期,t1.YeWuBM as 业务编码,t1.YeWuLX as 业务类型,'out' as 消息类型,t1.KeHuMC as 客户名称,t1.ZhiDanR as 制单人,t1.ZhiDanSJ as 制单时间,t1.JiZhangR as 记账人,t1.JiZhangSJ as 记账时间,case when isnull(t3.文件名,'')='' then '' else '已上传' end as 上传状态 " + Environment.NewLine;
            sql += " from Bill_IntoOutWarehouse t1" + Environment.NewLine;
            sql += " left join HeBei_AreaDZ t2 on t1.KeHuBM=t2.客户编码" + Environment.NewLine;
            sql += " left join HeBei_BillUploadList t3 on t1.DanHao=t3.单号" + Environment.NewLine;
            sql += " left join Base_Warehouse t4 on t1.BenFangCK=t4.Code" + Environment.NewLine;
            sql += " where 1=1 " + where;
            return QueryList(sql);
        }


        public List<HeBei_BillUploadList> GetPDList(string where)
        {
            // HeBei_AreaDZ is not joined here, so a caller filter that names t2 does not work with
            // this query.
            string sql = "select t1.DanHao as 单号,t1.RiQi as 日期,t1.YeWuBM as 业务编码,t1.YeWuLX as 业务类型,t1.ZhiDanR as 制单人,t1.ZhiDanSJ as 制单时间,t1.JiZhangR as 记账人,t1.JiZhangSJ as 记账时间,case when isnull(t3.文件名,'')='' then '' else '已上传' end as 上传状态 " + Environment.NewLine;
            sql += " from Bill_IntoOutWarehouse t1" + Environment.NewLine;
            sql += " left join HeBei_BillUploadList t3 on t1.DanHao=t3.单号" + Environment.NewLine;
            sql += " left join Base_Warehouse t4 on t1.BenFangCK=t4.Code" + Environment.NewLine;
            sql += " where 1=1 " + where;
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
        public int Insert(HeBei_BillUploadList model, List<HeBei_BillUploadDetail> listDetail)
        {
            // The header statement goes first in sqlList, followed by one statement per detail.
            List<string> sqlList = new List<string>();
            string code = BaseParams.UserCode;
            string name = BaseParams.Name;
            // The creator code, name and time come from BaseParams and the clock, not from the
            // model. The time is placed in the SQL without EscapeText because it is formatted
            // here.
            string time= DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");


            string sql = "insert into HeBei_BillUploadList(单号,日期,业务编码,业务类型,版本,消息ID,文件名,消息类型,单位编号,生成时间,接受Id,消息类型2,单位名称,创建人编码,创建人,创建时间) values('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}','{10}','{11}','{12}','{13}','{14}','{15}')";
            sql = string.Format(sql, EscapeText(model.单号), EscapeText(model.日期), EscapeText(model.业务编码), EscapeText(model.业务类型), EscapeText(model.版本), EscapeText(model.消息ID), EscapeText(model.文件名), EscapeText(model.消息类型), EscapeText(model.单位编号), EscapeText(model.生成时间), EscapeText(model.接受Id), EscapeText(model.消息类型2), EscapeText(model.单位名称), EscapeText(code), EscapeText(name), time);
            sqlList.Add(sql);


            for (int b = 0; b < listDetail.Count; b++)
            {
                string sqlDetail = "insert into HeBei_BillUploadDetail(单号,日期,行号,文件名,中心品种编码,生产批号,有效期限,包装规格,计量单位,数量,时间,统一社会信用代码,客户名称,客户区域编码,入出库类型,药品条形码,创建人编码,创建人,创建时间) values('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}','{10}','{11}','{12}','{13}','{14}','{15}','{16}','{17}','{18}')";
                // 单号, 日期 and 文件名 are taken from the header model, so every detail shares the
                // header's values and its own are ignored. An empty listDetail writes only the
                // header.
                sqlDetail = string.Format(sqlDetail, EscapeText(model.单号), EscapeText(model.日期), EscapeText(listDetail[b].行号), EscapeText(model.文件名), EscapeText(listDetail[b].中心品种编码), EscapeText(listDetail[b].生产批号), EscapeText(listDetail[b].有效期限), EscapeText(listDetail[b].包装规格), EscapeText(listDetail[b].计量单位), EscapeText(listDetail[b].数量), EscapeText(listDetail[b].时间), EscapeText(listDetail[b].统一社会信用代码), EscapeText(listDetail[b].客户名称), EscapeText(listDetail[b].客户区域编码), EscapeText(listDetail[b].入出库类型), EscapeText(listDetail[b].药品条形码), EscapeText(code), EscapeText(name), time);
                sqlList.Add(sqlDetail);
            }
           

            return Execute(true, sqlList);
        }



        /// <summary>
        /// Removes the header and detail rows for one 单号 in a single Execute call, so the list
        /// queries show that bill as not uploaded again.
        /// </summary>
        public int InsertCancel( string danhao)
        {
            // A null danhao becomes empty text when concatenated, so both statements then match
            // rows whose 单号 is ''.
            string safeDanhao = danhao == null ? null : danhao.Replace("'", "''");
            string sqlCancel = "delete from HeBei_BillUploadList where 单号='" + safeDanhao + "'";
            string sqlCancel2 = "delete from HeBei_BillUploadDetail where 单号='" + safeDanhao + "'";
            return Execute(true, sqlCancel,sqlCancel2);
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
        public int Update(HeBei_BillUploadList model, string where)
        {
            // Built by concatenation, where a null escaped value becomes empty text. Unlike
            // Insert, the creator fields come from the model.
            string sql = "update HeBei_BillUploadList set 单号='" + EscapeText(model.单号) + "', 日期='" + EscapeText(model.日期) + "', 业务编码='" + EscapeText(model.业务编码) + "', 业务类型='" + EscapeText(model.业务类型) + "', 版本='" + EscapeText(model.版本) + "', 消息ID='" + EscapeText(model.消息ID) + "', 文件名='" + EscapeText(model.文件名) + "', 消息类型='" + EscapeText(model.消息类型) + "', 单位编号='" + EscapeText(model.单位编号) + "', 生成时间='" + EscapeText(model.生成时间) + "', 接受Id='" + EscapeText(model.接受Id) + "', 消息类型2='" + EscapeText(model.消息类型2) + "', 单位名称='" + EscapeText(model.单位名称) + "', 创建人编码='" + EscapeText(model.创建人编码) + "', 创建人='" + EscapeText(model.创建人) + "', 创建时间='" + EscapeText(model.创建时间) + "' where 1=1 " + where;
            return Execute(false, sql);
        }

        public int Delete(string where)
        {
            // An empty where deletes every header row, but leaves the detail rows in place.
            string sql = "delete from HeBei_BillUploadList where 1=1 " + where;
            return Execute(false, sql);
        }

        private static string EscapeText(object value)
        {
            return value == null ? null : value.ToString().Replace("'", "''");
        }
    }
}
