/*
 * Uploads inbound, outbound, stock and stocktaking bills for this form. Each upload button first
 * requires the enterprise code, enterprise name and upload file path in BaseParams. It then reruns
 * its search with a null sender and passes the bills whose 上传状态 is empty to a worker method; for
 * stock, it passes every row. Each worker fills the bill header and loads detail lines by 业务编码 and
 * bill number. It can filter those lines through the chk_IsNoDZUpload and chk_IsNoInfoGoods
 * checks, then writes XML through createXML or createXMLStock before saving the record with
 * HeBei_BillUploadList.Insert. Workers change the bill and line objects in place.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using DevComponents.DotNetBar;
using SR.Common;
using fensaLio.Models;

namespace elteMex
{
    /// <summary>
    /// 数据上传
    /// </summary>
    public partial class FrmInfoUpload : Form
    {
        #region 入库上传

        /// <summary>
        /// 上传入库
        /// </summary>       
        void btnUpload1_Click(object sender, EventArgs e)
        {
            try
            {
                // All three settings are checked before anything is queried. An empty enterprise
                // code, name or upload path stops the upload with the prompt, and no worker runs.
                if (string.IsNullOrEmpty(BaseParams.HeBei_QiYeBH) || string.IsNullOrEmpty(BaseParams.HeBei_QiYeMC) || string.IsNullOrEmpty(BaseParams.HeBei_UploadFilePath))
                {
                    TaskDialog.Show("", eTaskDialogIcon.Shield, "提示", "企业编码或企业名称或上传文件路径为空，请设置接口！", eTaskDialogButton.Ok);
                    return;
                }

                // The search runs with a null sender before listBillInto is read, so the pending
                // set is taken from the list as it stands after that search.
                btnSearch1_Click(null, null); //查询待上传的单据
                // Only bills whose 上传状态 is exactly the empty string count as pending. A null
                // status does not equal "" under string equality, so such a bill is passed over.
                List<HeBei_BillUploadList> listIntoTmp = this.listBillInto.FindAll(m => m.上传状态 == ""); //获取未上传的单据

                if (listIntoTmp.Count <= 0)
                {
                    TaskDialog.Show("", eTaskDialogIcon.Shield, "提示", "入库单据均已上传，不存在未上传的记录！", eTaskDialogButton.Ok);
                    return;
                }

                // inUpload handles bills one at a time, writing and saving each in turn. An
                // exception partway leaves earlier bills already saved and later ones untouched,
                // and the refresh search after the success message is skipped.
                inUpload(listIntoTmp); //入库上传

                // The success message appears whenever inUpload returns, even when no bill
                // produced a file because none of its detail lines survived the filter.
                TaskDialog.Show("", eTaskDialogIcon.ShieldOk, "成功", "上传成功！", eTaskDialogButton.Ok);
                btnSearch1_Click(null, null); //查询上传的单据
            }
            catch (Exception ex)
            {
                // Any exception from the search, the worker or the services ends here with its
                // message as the only outcome.
                TaskDialog.Show("", eTaskDialogIcon.ShieldStop, "错误", ex.Message, eTaskDialogButton.Ok);
            }
        }

        /// <summary>
        /// 入库上传
        /// </summary>     
        void inUpload(List<HeBei_BillUploadList> listIntoTmp)
        {
            for (int t = 0; t < listIntoTmp.Count; t++)
            {
                //入库(数据填充)
                listIntoTmp[t].版本 = "v1.0";
                listIntoTmp[t].消息ID = Guid.NewGuid().ToString();
                // The file name is k_in_, then the 17-digit yyyyMMddHHmmssfff timestamp, an
                // underscore, the enterprise code and #1.xml. DateTime.Now is read again for each
                // bill.
                listIntoTmp[t].文件名 = "k_in_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + "_" + BaseParams.HeBei_QiYeBH + "#1.xml";
                listIntoTmp[t].消息类型 = "in";
                listIntoTmp[t].单位编号 = BaseParams.HeBei_QiYeBH;
                listIntoTmp[t].生成时间 = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                listIntoTmp[t].接受Id = "1300000000";
                listIntoTmp[t].消息类型2 = "1";
                listIntoTmp[t].单位名称 = BaseParams.HeBei_QiYeMC;

                //获取单据表体
                List<HeBei_BillUploadDetail> listDetail = new List<HeBei_BillUploadDetail>();
                // Only 业务编码 010101, 010102 and 030101 load detail lines. 010101 and 030101 share
                // GetIn1DetailList and differ only in the second argument, 1 or 4. Any other code
                // leaves listDetail empty, so that bill gets no file and no record.
                if (listIntoTmp[t].业务编码 == "010101")
                {
                    listDetail = HeBeiServices.Instance.HeBei_BillUploadDetail.GetIn1DetailList(" and t1.DanHao='" + listIntoTmp[t].单号 + "'", 1);
                }
                else if (listIntoTmp[t].业务编码 == "010102")
                {
                    listDetail = HeBeiServices.Instance.HeBei_BillUploadDetail.GetIn2DetailList(" and t1.DanHao='" + listIntoTmp[t].单号 + "'");
                }
                else if (listIntoTmp[t].业务编码 == "030101")
                {
                    listDetail = HeBeiServices.Instance.HeBei_BillUploadDetail.GetIn1DetailList(" and t1.DanHao='" + listIntoTmp[t].单号 + "'", 4);
                }

                //获取可上传的表体
                List<HeBei_BillUploadDetail> listUpDetailActual = new List<HeBei_BillUploadDetail>();

                // With chk_IsNoDZUpload unchecked, every loaded line goes up and chk_IsNoInfoGoods
                // has no effect. With it checked, a line needs a non-empty 中心品种编码. If
                // chk_IsNoInfoGoods is also checked, the batch, expiry, packing and unit checks
                // below must pass too.
                if (chk_IsNoDZUpload.Checked)
                {
                    for (int dd = 0; dd < listDetail.Count; dd++)
                    {
                        if (!string.IsNullOrEmpty(listDetail[dd].中心品种编码))
                        {
                            if (chk_IsNoInfoGoods.Checked)
                            {
                                if (string.IsNullOrEmpty(listDetail[dd].生产批号)) continue;
                                // A line typed 中药饮片 or 中药材 with no expiry borrows its 生产日期 as the
                                // expiry before the expiry check. Lines of other types with no
                                // expiry are dropped by the next check.
                                if (string.IsNullOrEmpty(listDetail[dd].有效期限))
                                {
                                    if (listDetail[dd].类型 == "中药饮片" || listDetail[dd].类型 == "中药材")
                                    {
                                        listDetail[dd].有效期限 = listDetail[dd].生产日期;
                                    }
                                }
                                if (string.IsNullOrEmpty(listDetail[dd].有效期限)) continue;
                                // Short dates are widened to a full timestamp. A 7-character
                                // yyyy-MM value gains -01 00:00:00 and a 10-character yyyy-MM-dd
                                // value gains 00:00:00. Values of any other length reach the parse
                                // check unchanged.
                                if (listDetail[dd].有效期限.Length == 7)
                                {
                                    listDetail[dd].有效期限 = listDetail[dd].有效期限 + "-01 00:00:00";
                                }
                                else if (listDetail[dd].有效期限.Length == 10)
                                {
                                    listDetail[dd].有效期限 = listDetail[dd].有效期限 + " 00:00:00";
                                }
                                // The parse result is thrown away; this call only drops lines
                                // whose expiry Convert.ToDateTime cannot read. The widened text
                                // stays on the line object even if the line is dropped later.
                                try
                                {
                                    Convert.ToDateTime(listDetail[dd].有效期限);
                                }
                                catch (Exception)
                                {
                                    continue;
                                }
                                // Packing spec and unit are checked last, so a line dropped here
                                // already has its expiry rewritten.
                                if (string.IsNullOrEmpty(listDetail[dd].包装规格) || string.IsNullOrEmpty(listDetail[dd].计量单位)) continue;
                            }
                            listUpDetailActual.Add(listDetail[dd]);
                        }
                    }
                }
                else
                {
                    // The loaded list itself is used, not a copy, so the lines passed on are the
                    // same objects the detail query returned.
                    listUpDetailActual = listDetail;
                }

                // A bill with no surviving lines gets neither an XML file nor a saved record.
                if (listUpDetailActual.Count > 0)
                {
                    // createXML runs before Insert. If Insert throws, createXML has already run
                    // for this bill and the loop stops there.
                    createXML(listIntoTmp[t], listUpDetailActual);
                    HeBeiServices.Instance.HeBei_BillUploadList.Insert(listIntoTmp[t], listUpDetailActual); //保存上传入库文件记录并更新本地单据 
                }
            }
        }

        #endregion

        #region 出库上传

        /// <summary>
        /// 上传出库
        /// </summary>       
        void btnUpload2_Click(object sender, EventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(BaseParams.HeBei_QiYeBH) || string.IsNullOrEmpty(BaseParams.HeBei_QiYeMC) || string.IsNullOrEmpty(BaseParams.HeBei_UploadFilePath))
                {
                    TaskDialog.Show("", eTaskDialogIcon.Shield, "提示", "企业编码或企业名称或上传文件路径为空，请设置接口！", eTaskDialogButton.Ok);
                    return;
                }

                // As with the inbound button, the out search runs first and listBillOut is then
                // filtered to bills whose 上传状态 is exactly "".
                btnSearch2_Click(null, null); //查询待上传的单据
                List<HeBei_BillUploadList> listOutTmp = this.listBillOut.FindAll(m => m.上传状态 == ""); //获取未上传的单据

                if (listOutTmp.Count <= 0)
                {
                    TaskDialog.Show("", eTaskDialogIcon.Shield, "提示", "出库单据均已上传，不存在未上传的记录！", eTaskDialogButton.Ok);
                    return;
                }

                outUpload(listOutTmp); //出库上传

                TaskDialog.Show("", eTaskDialogIcon.ShieldOk, "成功", "上传成功！", eTaskDialogButton.Ok);
                btnSearch2_Click(null, null); //查询上传的单据
            }
            catch (Exception ex)
            {
                // Errors from the search or from outUpload end the upload here. Bills saved before
                // the error stay saved.
                TaskDialog.Show("", eTaskDialogIcon.ShieldStop, "错误", ex.Message, eTaskDialogButton.Ok);
            }
        }

        /// <summary>
        /// 出库上传
        /// </summary>     
        void outUpload(List<HeBei_BillUploadList> listOutTmp)
        {
            for (int t = 0; t < listOutTmp.Count; t++)
            {
                //出库(数据填充)
                listOutTmp[t].版本 = "v1.0";
                listOutTmp[t].消息ID = Guid.NewGuid().ToString();
                // Out files use the k_out_ prefix and the message type out. The other header
                // values are the same as for inbound bills.
                listOutTmp[t].文件名 = "k_out_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + "_" + BaseParams.HeBei_QiYeBH + "#1.xml";
                listOutTmp[t].消息类型 = "out";
                listOutTmp[t].单位编号 = BaseParams.HeBei_QiYeBH;
                listOutTmp[t].生成时间 = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                listOutTmp[t].接受Id = "1300000000";
                listOutTmp[t].消息类型2 = "1";
                listOutTmp[t].单位名称 = BaseParams.HeBei_QiYeMC;

                //获取单据表体
                List<HeBei_BillUploadDetail> listDetail = new List<HeBei_BillUploadDetail>();
                // Codes 020201, 020202 and 030201 all use GetOut1DetailList and differ only in the
                // second argument, 1, 2 or 4. Any other code loads no lines, so that bill is
                // skipped.
                if (listOutTmp[t].业务编码 == "020201")
                {
                    listDetail = HeBeiServices.Instance.HeBei_BillUploadDetail.GetOut1DetailList(" and t1.DanHao='" + listOutTmp[t].单号 + "'", 1);
                }
                else if (listOutTmp[t].业务编码 == "020202")
                {
                    listDetail = HeBeiServices.Instance.HeBei_BillUploadDetail.GetOut1DetailList(" and t1.DanHao='" + listOutTmp[t].单号 + "'", 2);
                }
                else if (listOutTmp[t].业务编码 == "030201")
                {
                    listDetail = HeBeiServices.Instance.HeBei_BillUploadDetail.GetOut1DetailList(" and t1.DanHao='" + listOutTmp[t].单号 + "'", 4);
                }

                //获取可上传的表体
                List<HeBei_BillUploadDetail> listUpDetailActual = new List<HeBei_BillUploadDetail>();

                // This is the same line filter as in inUpload. Lines are changed in place,
                // including expiry rewrites on lines that are dropped afterwards.
                if (chk_IsNoDZUpload.Checked)
                {
                    for (int dd = 0; dd < listDetail.Count; dd++)
                    {
                        if (!string.IsNullOrEmpty(listDetail[dd].中心品种编码))
                        {
                            if (chk_IsNoInfoGoods.Checked)
                            {
                                if (string.IsNullOrEmpty(listDetail[dd].生产批号)) continue;
                                if (string.IsNullOrEmpty(listDetail[dd].有效期限))
                                {
                                    if (listDetail[dd].类型 == "中药饮片" || listDetail[dd].类型 == "中药材")
                                    {
                                        listDetail[dd].有效期限 = listDetail[dd].生产日期;
                                    }
                                }
                                if (string.IsNullOrEmpty(listDetail[dd].有效期限)) continue;
                                if (listDetail[dd].有效期限.Length == 7)
                                {
                                    listDetail[dd].有效期限 = listDetail[dd].有效期限 + "-01 00:00:00";
                                }
                                else if (listDetail[dd].有效期限.Length == 10)
                                {
                                    listDetail[dd].有效期限 = listDetail[dd].有效期限 + " 00:00:00";
                                }
                                try
                                {
                                    Convert.ToDateTime(listDetail[dd].有效期限);
                                }
                                catch (Exception)
                                {
                                    continue;
                                }
                                if (string.IsNullOrEmpty(listDetail[dd].包装规格) || string.IsNullOrEmpty(listDetail[dd].计量单位)) continue;
                            }
                            listUpDetailActual.Add(listDetail[dd]);
                        }
                    }
                }
                else
                {
                    listUpDetailActual = listDetail;
                }

                if (listUpDetailActual.Count > 0)
                {
                    createXML(listOutTmp[t], listUpDetailActual);
                    HeBeiServices.Instance.HeBei_BillUploadList.Insert(listOutTmp[t], listUpDetailActual); //保存上传出库文件记录并更新本地单据 
                }
            }
        }

        #endregion

        #region 库存上传

        /// <summary>
        /// 上传库存
        /// </summary>       
        void btnUpload3_Click(object sender, EventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(BaseParams.HeBei_QiYeBH) || string.IsNullOrEmpty(BaseParams.HeBei_QiYeMC) || string.IsNullOrEmpty(BaseParams.HeBei_UploadFilePath))
                {
                    TaskDialog.Show("", eTaskDialogIcon.Shield, "提示", "企业编码或企业名称或上传文件路径为空，请设置接口！", eTaskDialogButton.Ok);
                    return;
                }

                // Stock has no upload-state filter: whatever listBillStock holds after this search
                // is passed to initUpload whole.
                btnSearch3_Click(null, null); //查询库存

                // An empty stock list stops before initUpload, so no header is built and nothing
                // is written.
                if (this.listBillStock.Count <= 0)
                {
                    TaskDialog.Show("", eTaskDialogIcon.Shield, "提示", "库存不存在记录！", eTaskDialogButton.Ok);
                    return;
                }

                initUpload(this.listBillStock); //库存上传

                TaskDialog.Show("", eTaskDialogIcon.ShieldOk, "成功", "上传成功！", eTaskDialogButton.Ok);
                // The success message and this second search run even if initUpload saved nothing
                // because every row was filtered out.
                btnSearch3_Click(null, null); //查询库存
            }
            catch (Exception ex)
            {
                TaskDialog.Show("", eTaskDialogIcon.ShieldStop, "错误", ex.Message, eTaskDialogButton.Ok);
            }
        }

        /// <summary>
        /// 库存上传
        /// </summary>     
        void initUpload(List<HeBei_BillUploadDetail> list)
        {
            //库存(数据填充)
            HeBei_BillUploadList bill = new HeBei_BillUploadList();
            // Stock has no source bill, so a header is built here. 单号 is "0" followed by the
            // 17-digit millisecond timestamp, 日期 is today's yyyy-MM-dd, 业务编码 is "0" and 业务类型 is
            // 库存.
            bill.单号 = "0" + DateTime.Now.ToString("yyyyMMddHHmmssfff");
            bill.日期 = DateTime.Now.ToString("yyyy-MM-dd");
            bill.业务编码 = "0";
            bill.业务类型 = "库存";
            bill.版本 = "v1.0";
            bill.消息ID = Guid.NewGuid().ToString();
            // The file name uses the k_init_ prefix and the message type is init. The rest of the
            // header follows the same pattern as the in and out uploads.
            bill.文件名 = "k_init_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + "_" + BaseParams.HeBei_QiYeBH + "#1.xml";
            bill.消息类型 = "init";
            bill.单位编号 = BaseParams.HeBei_QiYeBH;
            bill.生成时间 = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            bill.接受Id = "1300000000";
            bill.消息类型2 = "1";
            bill.单位名称 = BaseParams.HeBei_QiYeMC;

            //获取可上传的表体
            List<HeBei_BillUploadDetail> listUpDetailActual = new List<HeBei_BillUploadDetail>();

            for (int dd = 0; dd < list.Count; dd++)
            {
                // Every row, kept or not, is stamped with the header's 生成时间 as 时间, so all lines of
                // one stock upload share that exact value.
                list[dd].时间 = bill.生成时间;
                // The filter works as in inUpload, but it is tested inside the loop for each row
                // instead of once.
                if (chk_IsNoDZUpload.Checked)
                {
                    if (!string.IsNullOrEmpty(list[dd].中心品种编码))
                    {
                        if (chk_IsNoInfoGoods.Checked)
                        {
                            if (string.IsNullOrEmpty(list[dd].生产批号)) continue;
                            if (string.IsNullOrEmpty(list[dd].有效期限))
                            {
                                if (list[dd].类型 == "中药饮片" || list[dd].类型 == "中药材")
                                {
                                    list[dd].有效期限 = list[dd].生产日期;
                                }
                            }
                            if (string.IsNullOrEmpty(list[dd].有效期限)) continue;
                            if (list[dd].有效期限.Length == 7)
                            {
                                list[dd].有效期限 = list[dd].有效期限 + "-01 00:00:00";
                            }
                            else if (list[dd].有效期限.Length == 10)
                            {
                                list[dd].有效期限 = list[dd].有效期限 + " 00:00:00";
                            }
                            try
                            {
                                Convert.ToDateTime(list[dd].有效期限);
                            }
                            catch (Exception)
                            {
                                continue;
                            }
                            if (string.IsNullOrEmpty(list[dd].包装规格) || string.IsNullOrEmpty(list[dd].计量单位)) continue;
                        }
                        listUpDetailActual.Add(list[dd]);
                    }
                }
                else
                {
                    // With the filter off, the result is replaced by the input list on each pass.
                    // It ends up as the whole list, the same object the caller passed in.
                    listUpDetailActual = list;
                }
            }

            // If the filter dropped every row, nothing is written or saved, and the caller still
            // shows its success message.
            if (listUpDetailActual.Count <= 0) return;

            // Stock goes through createXMLStock rather than createXML, and only then does Insert
            // save the made-up header with the kept rows.
            createXMLStock(bill, listUpDetailActual);
            HeBeiServices.Instance.HeBei_BillUploadList.Insert(bill, listUpDetailActual); //保存上传库存文件记录
        }

        #endregion

        #region 盘点上传

        /// <summary>
        /// 查询盘点记录
        /// </summary>       
        void btnSearch4_Click(object sender, EventArgs e)
        {
            try
            {
                //时间查询
                string strWhere = " and t1.RiQi>='" + dtm_Start4.Value.ToString("yyyy-MM-dd") + "' and t1.RiQi <='" + dtm_End4.Value.ToString("yyyy-MM-dd") + "' and t1.JiZhangBZ=2 and t1.YeWuBM in ('030401','030402')";
                // The query keeps bills dated within the two picker days that have JiZhangBZ 2 and
                // YeWuBM 030401 or 030402. A null ShiFouCS counts as 0, and only 0 passes.
                strWhere += " and isnull(t4.ShiFouCS,0)=0";
                //上传状态
                switch (cmb_UploadState4.SelectedIndex)
                {
                    // Index 0 adds no condition, so bills are listed whatever their upload state.
                    case 0: break;
                    // A bill counts as uploaded when t3.文件名 is non-empty. Index 1 keeps bills
                    // whose file name is null or empty.
                    case 1: strWhere += " and case when isnull(t3.文件名,'')='' then '' else '已上传' end=''"; break;
                    // Index 2 keeps only bills that have a file name.
                    case 2: strWhere += " and case when isnull(t3.文件名,'')='' then '' else '已上传' end='已上传'"; break;
                }
                //单号
                if (!string.IsNullOrEmpty(txt_DanHao4.Text))
                {
                    // Single quotes in the typed bill number are doubled so the text stays inside
                    // the SQL string literal.
                    strWhere += " and t1.DanHao='" + txt_DanHao4.Text.Replace("'", "''") + "'";
                }

                // listBillPD is replaced by the new result. btnUpload4_Click reads this field
                // right after calling this method.
                this.listBillPD = HeBeiServices.Instance.HeBei_BillUploadList.GetPDList(strWhere);
                dgvBillPD.DataSource = new BindingCollection<HeBei_BillUploadList>(listBillPD);
                // The label shows the row count of the list just loaded.
                lblBillPD.Text = string.Format("共计【{0}】条", listBillPD.Count);
            }
            catch (Exception ex)
            {
                // From an upload (null sender) the error stops it, so it never runs on the old list.
                if (sender == null) throw;
                // Under a real click the error is only shown, and listBillPD keeps whatever it
                // held before.
                TaskDialog.Show("", eTaskDialogIcon.ShieldStop, "错误", ex.Message, eTaskDialogButton.Ok);
            }
        }

        /// <summary>
        /// 上传盘点
        /// </summary>       
        void btnUpload4_Click(object sender, EventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(BaseParams.HeBei_QiYeBH) || string.IsNullOrEmpty(BaseParams.HeBei_QiYeMC) || string.IsNullOrEmpty(BaseParams.HeBei_UploadFilePath))
                {
                    TaskDialog.Show("", eTaskDialogIcon.Shield, "提示", "企业编码或企业名称或上传文件路径为空，请设置接口！", eTaskDialogButton.Ok);
                    return;
                }

                // A failed search throws here, so the upload stops on its error.
                btnSearch4_Click(null, null); //查询待上传的单据
                // Only bills whose 上传状态 equals "" are passed to pdUpload. A null status is left
                // out, as in the other flows.
                List<HeBei_BillUploadList> listPDTmp = this.listBillPD.FindAll(m => m.上传状态 == ""); //获取未上传的单据

                if (listPDTmp.Count <= 0)
                {
                    TaskDialog.Show("", eTaskDialogIcon.Shield, "提示", "盘点单据均已上传，不存在未上传的记录！", eTaskDialogButton.Ok);
                    return;
                }

                pdUpload(listPDTmp); //盘点上传

                TaskDialog.Show("", eTaskDialogIcon.ShieldOk, "成功", "上传成功！", eTaskDialogButton.Ok);
                // This search replaces listBillPD, so the header objects pdUpload changed,
                // including any 单号 given the _1 suffix, are no longer the grid's source.
                btnSearch4_Click(null, null); //查询上传的单据
            }
            catch (Exception ex)
            {
                // This catch receives errors that btnSearch4_Click rethrew under the null sender,
                // as well as errors from pdUpload.
                TaskDialog.Show("", eTaskDialogIcon.ShieldStop, "错误", ex.Message, eTaskDialogButton.Ok);
            }
        }

        /// <summary>
        /// 盘点上传
        /// </summary>     
        void pdUpload(List<HeBei_BillUploadList> listPDTmp)
        {
            // Each stocktaking bill is split by the sign of 数量. Positive lines go up as an "in"
            // file and negative lines as an "out" file. Zero lines, including a null quantity,
            // which Convert.ToDecimal reads as 0, are never uploaded. A non-numeric quantity
            // throws and stops the whole batch. The in file is handled first, then the out file,
            // whether or not any in lines passed the filter. In lines carry 入出库类型 4, out lines
            // type 5 with a positive quantity, with or without the filter.
            for (int t = 0; t < listPDTmp.Count; t++)
            {
                //获取单据表体
                List<HeBei_BillUploadDetail> listDetail = HeBeiServices.Instance.HeBei_BillUploadDetail.GetPD1DetailList(" and t1.DanHao='" + listPDTmp[t].单号 + "'");
                //临时存放盘入的表体列表
                List<HeBei_BillUploadDetail> listPDInDetail = listDetail.FindAll(m => Convert.ToDecimal(m.数量) > 0);
                //临时存放盘出的表体列表
                List<HeBei_BillUploadDetail> listPDOutDetail = listDetail.FindAll(m => Convert.ToDecimal(m.数量) < 0);

                //盘入上传
                if (listPDInDetail.Count > 0)
                {
                    //入库(数据填充)
                    listPDTmp[t].版本 = "v1.0";
                    listPDTmp[t].消息ID = Guid.NewGuid().ToString();
                    // The in file's name takes its timestamp at this point. The out file of the
                    // same bill reads DateTime.Now again, so the two names are built separately.
                    listPDTmp[t].文件名 = "k_in_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + "_" + BaseParams.HeBei_QiYeBH + "#1.xml";
                    listPDTmp[t].消息类型 = "in";
                    listPDTmp[t].单位编号 = BaseParams.HeBei_QiYeBH;
                    listPDTmp[t].生成时间 = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    listPDTmp[t].接受Id = "1300000000";
                    listPDTmp[t].消息类型2 = "1";
                    listPDTmp[t].单位名称 = BaseParams.HeBei_QiYeMC;

                    //获取可上传的表体
                    List<HeBei_BillUploadDetail> listUpDetailInActual = new List<HeBei_BillUploadDetail>();

                    if (chk_IsNoDZUpload.Checked)
                    {
                        // Each positive line gets 入出库类型 4 at the top of the loop, before any
                        // check, so lines dropped later carry it too.
                        for (int dd = 0; dd < listPDInDetail.Count; dd++)
                        {
                            //入出类型
                            listPDInDetail[dd].入出库类型 = "4";
                            if (!string.IsNullOrEmpty(listPDInDetail[dd].中心品种编码))
                            {
                                if (chk_IsNoInfoGoods.Checked)
                                {
                                    // The batch, expiry, packing and unit checks below match the
                                    // ones in inUpload, including the 中药饮片 and 中药材 expiry
                                    // fallback.
                                    if (string.IsNullOrEmpty(listPDInDetail[dd].生产批号)) continue;
                                    if (string.IsNullOrEmpty(listPDInDetail[dd].有效期限))
                                    {
                                        if (listPDInDetail[dd].类型 == "中药饮片" || listPDInDetail[dd].类型 == "中药材")
                                        {
                                            listPDInDetail[dd].有效期限 = listPDInDetail[dd].生产日期;
                                        }
                                    }
                                    if (string.IsNullOrEmpty(listPDInDetail[dd].有效期限)) continue;
                                    if (listPDInDetail[dd].有效期限.Length == 7)
                                    {
                                        listPDInDetail[dd].有效期限 = listPDInDetail[dd].有效期限 + "-01 00:00:00";
                                    }
                                    else if (listPDInDetail[dd].有效期限.Length == 10)
                                    {
                                        listPDInDetail[dd].有效期限 = listPDInDetail[dd].有效期限 + " 00:00:00";
                                    }
                                    try
                                    {
                                        Convert.ToDateTime(listPDInDetail[dd].有效期限);
                                    }
                                    catch (Exception)
                                    {
                                        continue;
                                    }
                                    if (string.IsNullOrEmpty(listPDInDetail[dd].包装规格) || string.IsNullOrEmpty(listPDInDetail[dd].计量单位)) continue;
                                }
                                listUpDetailInActual.Add(listPDInDetail[dd]);
                            }
                        }
                    }
                    else
                    {
                        // Without the filter, every positive line is typed 4 and the whole
                        // positive list is uploaded as the in file.
                        listPDInDetail.ForEach(m => m.入出库类型 = "4");
                        listUpDetailInActual = listPDInDetail;
                    }

                    // If no positive line survives the filter, no in record is saved, and 单号 keeps
                    // its value for the out file below.
                    if (listUpDetailInActual.Count > 0)
                    {
                        createXML(listPDTmp[t], listUpDetailInActual);
                        HeBeiServices.Instance.HeBei_BillUploadList.Insert(listPDTmp[t], listUpDetailInActual); //保存上传盘入文件记录并更新本地单据 
                    }

                    //盘出上传
                    if (listPDOutDetail.Count > 0)
                    {
                        //出库(数据填充)
                        if (listUpDetailInActual.Count > 0) listPDTmp[t].单号 = listPDTmp[t].单号 + "_1";
                        // The same header object carries both files, so every header field is
                        // reassigned here. When an in record was saved, the "_1" suffix appended
                        // to 单号 just above gives the out file a bill number distinct from it;
                        // bill "P001" goes out as "P001_1". Otherwise the out record keeps the
                        // bill's own number, so the bill reads as uploaded.
                        listPDTmp[t].版本 = "v1.0";
                        // A new GUID and a k_out_ file name replace the in file's values on the
                        // same header object. The in file's Insert has already run before these
                        // fields change.
                        listPDTmp[t].消息ID = Guid.NewGuid().ToString();
                        listPDTmp[t].文件名 = "k_out_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + "_" + BaseParams.HeBei_QiYeBH + "#1.xml";
                        listPDTmp[t].消息类型 = "out";
                        listPDTmp[t].单位编号 = BaseParams.HeBei_QiYeBH;
                        listPDTmp[t].生成时间 = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        listPDTmp[t].接受Id = "1300000000";
                        listPDTmp[t].消息类型2 = "1";
                        listPDTmp[t].单位名称 = BaseParams.HeBei_QiYeMC;

                        //获取可上传的表体
                        List<HeBei_BillUploadDetail> listUpDetailOutActual = new List<HeBei_BillUploadDetail>();

                        if (chk_IsNoDZUpload.Checked)
                        {
                            // Every negative line gets type 5, and its quantity is made positive
                            // before any check; a 数量 of -2 becomes 2. Lines dropped later keep
                            // both changes.
                            for (int dd = 0; dd < listPDOutDetail.Count; dd++)
                            {
                                //入出类型
                                listPDOutDetail[dd].入出库类型 = "5";
                                //转正数
                                listPDOutDetail[dd].数量 = Math.Abs(Convert.ToDecimal(listPDOutDetail[dd].数量)).ToString();

                                if (!string.IsNullOrEmpty(listPDOutDetail[dd].中心品种编码))
                                {
                                    if (chk_IsNoInfoGoods.Checked)
                                    {
                                        if (string.IsNullOrEmpty(listPDOutDetail[dd].生产批号)) continue;
                                        if (string.IsNullOrEmpty(listPDOutDetail[dd].有效期限))
                                        {
                                            if (listPDOutDetail[dd].类型 == "中药饮片" || listPDOutDetail[dd].类型 == "中药材")
                                            {
                                                listPDOutDetail[dd].有效期限 = listPDOutDetail[dd].生产日期;
                                            }
                                        }
                                        if (string.IsNullOrEmpty(listPDOutDetail[dd].有效期限)) continue;
                                        if (listPDOutDetail[dd].有效期限.Length == 7)
                                        {
                                            listPDOutDetail[dd].有效期限 = listPDOutDetail[dd].有效期限 + "-01 00:00:00";
                                        }
                                        else if (listPDOutDetail[dd].有效期限.Length == 10)
                                        {
                                            listPDOutDetail[dd].有效期限 = listPDOutDetail[dd].有效期限 + " 00:00:00";
                                        }
                                        try
                                        {
                                            Convert.ToDateTime(listPDOutDetail[dd].有效期限);
                                        }
                                        catch (Exception)
                                        {
                                            continue;
                                        }
                                        if (string.IsNullOrEmpty(listPDOutDetail[dd].包装规格) || string.IsNullOrEmpty(listPDOutDetail[dd].计量单位)) continue;
                                    }
                                    listUpDetailOutActual.Add(listPDOutDetail[dd]);
                                }
                            }
                        }
                        else
                        {
                            // Without the filter, each negative line gets type 5 and its absolute
                            // quantity, and all negative lines are uploaded.
                            listPDOutDetail.ForEach(m => { m.入出库类型 = "5"; m.数量 = Math.Abs(Convert.ToDecimal(m.数量)).ToString(); });
                            listUpDetailOutActual = listPDOutDetail;
                        }
                        // An out record is saved only when some negative line survives. A bill
                        // with positive lines only ends after its in file.
                        if (listUpDetailOutActual.Count > 0)
                        {
                            createXML(listPDTmp[t], listUpDetailOutActual);
                            HeBeiServices.Instance.HeBei_BillUploadList.Insert(listPDTmp[t], listUpDetailOutActual); //保存上传盘出文件记录并更新本地单据 
                        }
                    }
                }
                else
                {
                    //出库(数据填充)
                    listPDTmp[t].版本 = "v1.0";
                    // This branch runs when the bill has no positive lines, so the out header is
                    // filled straight away and 单号 never gets the suffix. If there are no negative
                    // lines either, nothing is saved.
                    listPDTmp[t].消息ID = Guid.NewGuid().ToString();
                    listPDTmp[t].文件名 = "k_out_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + "_" + BaseParams.HeBei_QiYeBH + "#1.xml";
                    listPDTmp[t].消息类型 = "out";
                    listPDTmp[t].单位编号 = BaseParams.HeBei_QiYeBH;
                    listPDTmp[t].生成时间 = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    listPDTmp[t].接受Id = "1300000000";
                    listPDTmp[t].消息类型2 = "1";
                    listPDTmp[t].单位名称 = BaseParams.HeBei_QiYeMC;

                    //获取可上传的表体
                    List<HeBei_BillUploadDetail> listUpDetailOutActual = new List<HeBei_BillUploadDetail>();

                    if (chk_IsNoDZUpload.Checked)
                    {
                        // As in the branch above, every negative line is typed 5 and made positive
                        // before the 中心品种编码 check.
                        for (int dd = 0; dd < listPDOutDetail.Count; dd++)
                        {
                            //入出类型
                            listPDOutDetail[dd].入出库类型 = "5";
                            //转正数
                            listPDOutDetail[dd].数量 = Math.Abs(Convert.ToDecimal(listPDOutDetail[dd].数量)).ToString();

                            if (!string.IsNullOrEmpty(listPDOutDetail[dd].中心品种编码))
                            {
                                if (chk_IsNoInfoGoods.Checked)
                                {
                                    if (string.IsNullOrEmpty(listPDOutDetail[dd].生产批号)) continue;
                                    if (string.IsNullOrEmpty(listPDOutDetail[dd].有效期限))
                                    {
                                        if (listPDOutDetail[dd].类型 == "中药饮片" || listPDOutDetail[dd].类型 == "中药材")
                                        {
                                            listPDOutDetail[dd].有效期限 = listPDOutDetail[dd].生产日期;
                                        }
                                    }
                                    if (string.IsNullOrEmpty(listPDOutDetail[dd].有效期限)) continue;
                                    if (listPDOutDetail[dd].有效期限.Length == 7)
                                    {
                                        listPDOutDetail[dd].有效期限 = listPDOutDetail[dd].有效期限 + "-01 00:00:00";
                                    }
                                    else if (listPDOutDetail[dd].有效期限.Length == 10)
                                    {
                                        listPDOutDetail[dd].有效期限 = listPDOutDetail[dd].有效期限 + " 00:00:00";
                                    }
                                    try
                                    {
                                        Convert.ToDateTime(listPDOutDetail[dd].有效期限);
                                    }
                                    catch (Exception)
                                    {
                                        continue;
                                    }
                                    if (string.IsNullOrEmpty(listPDOutDetail[dd].包装规格) || string.IsNullOrEmpty(listPDOutDetail[dd].计量单位)) continue;
                                }
                                listUpDetailOutActual.Add(listPDOutDetail[dd]);
                            }
                        }
                    }
                    else
                    {
                        // With the filter off, every negative line is typed 5, given its absolute
                        // quantity and uploaded.
                        listPDOutDetail.ForEach(m => { m.入出库类型 = "5"; m.数量 = Math.Abs(Convert.ToDecimal(m.数量)).ToString(); });
                        listUpDetailOutActual = listPDOutDetail;
                    }
                    if (listUpDetailOutActual.Count > 0)
                    {
                        // createXML runs before Insert here too, so if Insert throws, this bill's
                        // out file has already been produced and the remaining bills are not
                        // processed.
                        createXML(listPDTmp[t], listUpDetailOutActual);
                        HeBeiServices.Instance.HeBei_BillUploadList.Insert(listPDTmp[t], listUpDetailOutActual); //保存上传盘出文件记录并更新本地单据 
                    }
                }
            }
        }

        #endregion
    }
}
