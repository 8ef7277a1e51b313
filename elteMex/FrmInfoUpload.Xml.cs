/*
 * Builds the XML upload files for bills and for stock, and handles the grid's detail and
 * cancel-upload buttons on this form. createXML and createXMLStock each take a header model and
 * its detail rows. Each writes the same SIGNATURE/OBJECT/PACKAGE envelope from the model's fields,
 * then adds one ROWINFO per detail row under DATAINFO, checking each row first and throwing on the
 * first bad one. Save is the last step, so a failing row means no file is written. Both button
 * handlers read the 单号 cell of the grid's current row: one opens a detail dialog for it, the other
 * cancels its upload and reruns the search.
 */
using DevComponents.DotNetBar;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using fensaLio.Models;
using SR.Common;
using System.Xml;
namespace elteMex
{
    public partial class FrmInfoUpload : Form
    {

        /// <summary>
        /// Each ROWINFO gets twelve children in a fixed order: I_ITEM_CODE, YPPH, VDATE, PACKAGE,
        /// UNIT, NUM, JZ_DATE, FPH, I_MER_CODE, MER_NAME, MERA_CODE, BILL_TYPE. Each element
        /// appears in the file in the order it is appended, so reordering the blocks below changes
        /// the output layout. 有效期限 is rewritten on the caller's detail objects. The indexer
        /// assignment only compiles because HeBei_BillUploadDetail is a reference type, so the
        /// caller sees the padded or substituted date afterwards.
        /// </summary>
        private void createXML(HeBei_BillUploadList model, List<HeBei_BillUploadDetail> listDetail)
        {
            XmlDocument xmlDoc = new XmlDocument();

            // The declaration is appended before the root so that it comes first in the document.
            // Save(string) then encodes the file as UTF-8, as the declaration's encoding attribute
            // says.
            XmlDeclaration xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
            xmlDoc.AppendChild(xmldecl);

            //<SIGNATURE  xmlns="www.hebfdea.com">  
            //    <OBJECT>
            XmlElement xmlsignature = xmlDoc.CreateElement("SIGNATURE");
            xmlsignature.SetAttribute("xmlns", "www.hebfdea.com");
            // An XmlDocument accepts only one root element, so every later element hangs beneath
            // SIGNATURE rather than being appended to xmlDoc.
            xmlDoc.AppendChild(xmlsignature);
            XmlElement xmlobject = xmlDoc.CreateElement("OBJECT");
            xmlsignature.AppendChild(xmlobject);

            //<PACKAGE>
            XmlElement xmlpackage = xmlDoc.CreateElement("PACKAGE");
            // ENVELOPINFO is appended before DATAINFO, so the header block always precedes the
            // rows inside PACKAGE.
            xmlobject.AppendChild(xmlpackage);

            //<ENVELOPINFO>
            XmlElement xmlenvelopinfo = xmlDoc.CreateElement("ENVELOPINFO");
            xmlpackage.AppendChild(xmlenvelopinfo);

            //<VERSION>1.0</VERSION> 
            XmlElement xmlVERSION = xmlDoc.CreateElement("VERSION");
            // None of the header fields is checked. Each model value is written as it stands, and
            // InnerText escapes any markup characters such as < or &.
            xmlVERSION.InnerText = model.版本;
            xmlenvelopinfo.AppendChild(xmlVERSION);

            //<MESSAGE_ID>323e213123sss</MESSAGE_ID>
            XmlElement xmlMESSAGE_ID = xmlDoc.CreateElement("MESSAGE_ID");
            xmlMESSAGE_ID.InnerText = model.消息ID;
            xmlenvelopinfo.AppendChild(xmlMESSAGE_ID);

            //<FILE_NAME>filetime.dat</FILE_NAME>
            XmlElement xmlFILE_NAME = xmlDoc.CreateElement("FILE_NAME");
            // 文件名 serves twice: as the FILE_NAME value here and as the file name for the save at
            // the end, joined to BaseParams.HeBei_UploadFilePath with a backslash. An existing
            // file with that name is overwritten.
            xmlFILE_NAME.InnerText =model.文件名;
            xmlenvelopinfo.AppendChild(xmlFILE_NAME);

            //<MESSAGE_TYPE>WNWXXB_DR</MESSAGE_TYPE>
            XmlElement xmlMESSAGE_TYPE = xmlDoc.CreateElement("MESSAGE_TYPE");
            xmlMESSAGE_TYPE.InnerText = model.消息类型;
            xmlenvelopinfo.AppendChild(xmlMESSAGE_TYPE);

            //<SENDER_ID>SENDER_ID</SENDER_ID>
            XmlElement xmlSENDER_ID = xmlDoc.CreateElement("SENDER_ID");
            xmlSENDER_ID.InnerText = model.单位编号;
            xmlenvelopinfo.AppendChild(xmlSENDER_ID);

            //<SEND_TIME>SEND_TIME</SEND_TIME>
            XmlElement xmlSEND_TIME = xmlDoc.CreateElement("SEND_TIME");
            xmlSEND_TIME.InnerText = model.生成时间;
            xmlenvelopinfo.AppendChild(xmlSEND_TIME);

            //<RECEIVER_ID>RECRVERID-BC</RECEIVER_ID>
            XmlElement xmlRECEIVER_ID = xmlDoc.CreateElement("RECEIVER_ID");
            xmlRECEIVER_ID.InnerText = model.接受Id;
            xmlenvelopinfo.AppendChild(xmlRECEIVER_ID);

            //<SOFTTYPE>NMYN-WN</SOFTTYPE>
            XmlElement xmlSOFTTYPE = xmlDoc.CreateElement("SOFTTYPE");
            // SOFTTYPE takes 消息类型2, not the 消息类型 value used for MESSAGE_TYPE.
            xmlSOFTTYPE.InnerText = model.消息类型2;
            xmlenvelopinfo.AppendChild(xmlSOFTTYPE);

            //<SENDERNAME>
            XmlElement xmlSENDERNAME = xmlDoc.CreateElement("SENDERNAME");
            xmlSENDERNAME.InnerText = model.单位名称;
            xmlenvelopinfo.AppendChild(xmlSENDERNAME);
            //</ENVELOPINFO>


            //<DATAINFO>
            XmlElement xmlDATAINFO = xmlDoc.CreateElement("DATAINFO");
            xmlpackage.AppendChild(xmlDATAINFO);

            // With an empty listDetail the loop does nothing, and a file is still saved with an
            // empty DATAINFO element.
            for (int i = 0; i < listDetail.Count; i++)
            {
                //<ROWINFO>
                XmlElement xmlROWINFO = xmlDoc.CreateElement("ROWINFO");
                xmlDATAINFO.AppendChild(xmlROWINFO);

                //<I_ITEM_CODE>K00011</I_ITEM_CODE>
                XmlElement xmlI_ITEM_CODE = xmlDoc.CreateElement("I_ITEM_CODE");
                // The checks run in this order: code mapping, batch, expiry, spec, then unit. The
                // first failure throws, so a message reports only the first problem of the first
                // failing row. Every message names that row's 单号, 行号, 商品编码 and 通用名称.
                if (string.IsNullOrEmpty(listDetail[i].中心品种编码))
                {
                    throw new Exception(string.Format("单号【{0}】行号【{1}】商品编码【{2}】通用名称【{3}】未对照，不能上传！",
                        listDetail[i].单号, listDetail[i].行号, listDetail[i].商品编码, listDetail[i].通用名称));
                }
                xmlI_ITEM_CODE.InnerText = listDetail[i].中心品种编码;
                xmlROWINFO.AppendChild(xmlI_ITEM_CODE);

                //<YPPH>X20180101-1</YPPH>
                XmlElement xmlYPPH = xmlDoc.CreateElement("YPPH");
                if (string.IsNullOrEmpty(listDetail[i].生产批号))
                {
                    throw new Exception(string.Format("单号【{0}】行号【{1}】商品编码【{2}】通用名称【{3}】批号为空，不能上传！",
                     listDetail[i].单号, listDetail[i].行号, listDetail[i].商品编码, listDetail[i].通用名称));
                }
                xmlYPPH.InnerText = listDetail[i].生产批号;
                xmlROWINFO.AppendChild(xmlYPPH);

                //<VDATE>2022-10-11 00:00:00</VDATE>
                XmlElement xmlVDATE = xmlDoc.CreateElement("VDATE");
                if (string.IsNullOrEmpty(listDetail[i].有效期限))
                {
                    // An empty 有效期限 is filled from 生产日期 only when 类型 is exactly "中药饮片" or "中药材".
                    // Rows of any other 类型 fall through to the empty check below and throw, and so
                    // do these two types when 生产日期 is also empty.
                    if (listDetail[i].类型 == "中药饮片" || listDetail[i].类型 == "中药材")
                    {
                        listDetail[i].有效期限 = listDetail[i].生产日期;
                    }
                }
                if (string.IsNullOrEmpty(listDetail[i].有效期限))
                {
                    throw new Exception(string.Format("单号【{0}】行号【{1}】商品编码【{2}】通用名称【{3}】有效期为空，不能上传！",
                     listDetail[i].单号, listDetail[i].行号, listDetail[i].商品编码, listDetail[i].通用名称));
                }

                // The date is padded by its length. For example, "2024-05" (7 characters) becomes
                // "2024-05-01 00:00:00", and "2024-05-31" (10 characters) becomes "2024-05-31
                // 00:00:00". Any other length is left unchanged and goes straight to the parse
                // check.
                if (listDetail[i].有效期限.Length == 7)
                {
                    listDetail[i].有效期限 = listDetail[i].有效期限 + "-01 00:00:00";
                }
                else if (listDetail[i].有效期限.Length == 10)
                {
                    listDetail[i].有效期限 = listDetail[i].有效期限 + " 00:00:00";
                }

                // The parse only validates. The DateTime result is discarded, and the string
                // itself, padded or not, is what VDATE receives. Convert.ToDateTime(string) uses
                // the current culture, so whether a form such as "2024/5/31" passes depends on the
                // machine's settings.
                try
                {
                    Convert.ToDateTime(listDetail[i].有效期限);
                }
                catch (Exception)
                {
                    throw new Exception(string.Format("单号【{0}】行号【{1}】商品编码【{2}】通用名称【{3}】有效期错误为空，不能上传！",
                     listDetail[i].单号, listDetail[i].行号, listDetail[i].商品编码, listDetail[i].通用名称));
                }
                // This runs only after the parse succeeded. The unparsed text is written, so its
                // format is whatever the source supplied, plus any padding.
                xmlVDATE.InnerText = listDetail[i].有效期限;
                xmlROWINFO.AppendChild(xmlVDATE);

                //<PACKAGE>8mg/支/4支</PACKAGE>
                XmlElement xmlPACKAGE = xmlDoc.CreateElement("PACKAGE");
                // PACKAGE here is a row-level element. It shares its name with the envelope's
                // PACKAGE but sits inside ROWINFO.
                if (string.IsNullOrEmpty(listDetail[i].包装规格))
                {
                    throw new Exception(string.Format("单号【{0}】行号【{1}】商品编码【{2}】通用名称【{3}】规格为空，不能上传！",
                     listDetail[i].单号, listDetail[i].行号, listDetail[i].商品编码, listDetail[i].通用名称));
                }
                xmlPACKAGE.InnerText = listDetail[i].包装规格;
                xmlROWINFO.AppendChild(xmlPACKAGE);

                //<UNIT>支</UNIT>
                XmlElement xmlUNIT = xmlDoc.CreateElement("UNIT");
               
                if (string.IsNullOrEmpty(listDetail[i].计量单位))
                {
                    throw new Exception(string.Format("单号【{0}】行号【{1}】商品编码【{2}】通用名称【{3}】单位为空，不能上传！",
                     listDetail[i].单号, listDetail[i].行号, listDetail[i].商品编码, listDetail[i].通用名称));
                }
                xmlUNIT.InnerText = listDetail[i].计量单位;
                xmlROWINFO.AppendChild(xmlUNIT);

                //<NUM>1</NUM>
                XmlElement xmlNUM = xmlDoc.CreateElement("NUM");
                // NUM, JZ_DATE and the customer fields that follow are not checked. Empty values
                // produce empty elements instead of an exception.
                xmlNUM.InnerText = listDetail[i].数量;
                xmlROWINFO.AppendChild(xmlNUM);

                //<JZ_DATE>2023-01-16 23:59:59</JZ_DATE>
                XmlElement xmlJZ_DATE = xmlDoc.CreateElement("JZ_DATE");
                xmlJZ_DATE.InnerText=listDetail[i].时间;
                xmlROWINFO.AppendChild(xmlJZ_DATE);


                //<FPH>XS20230117950</FPH>
                XmlElement xmlFPH = xmlDoc.CreateElement("FPH");
                // FPH is filled from the row's 单号, the same value the error messages use to
                // identify the row.
                xmlFPH.InnerText=listDetail[i].单号;
                xmlROWINFO.AppendChild(xmlFPH);

                //<I_MER_CODE>
                XmlElement xmlI_MER_CODE = xmlDoc.CreateElement("I_MER_CODE");
                xmlI_MER_CODE.InnerText=listDetail[i].统一社会信用代码;
                xmlROWINFO.AppendChild(xmlI_MER_CODE);

                //<MER_NAME>
                XmlElement xmlMER_NAME = xmlDoc.CreateElement("MER_NAME");
                xmlMER_NAME.InnerText=listDetail[i].客户名称;
                xmlROWINFO.AppendChild(xmlMER_NAME);

                //<MERA_CODE>130XXXXXXXXX</MERA_CODE>
                XmlElement xmlMERA_CODE = xmlDoc.CreateElement("MERA_CODE");
                xmlMERA_CODE.InnerText=listDetail[i].客户区域编码;
                xmlROWINFO.AppendChild(xmlMERA_CODE);

                //<BILL_TYPE>XS</BILL_TYPE>
                XmlElement xmlBILL_TYPE = xmlDoc.CreateElement("BILL_TYPE");
                // BILL_TYPE comes from each row's 入出库类型, so rows in one file can carry different
                // types.
                xmlBILL_TYPE.InnerText=listDetail[i].入出库类型;
                xmlROWINFO.AppendChild(xmlBILL_TYPE);

                //</ROWINFO>

            }
            //</DATAINFO>

            //    </PACKAGE>
            //    </OBJECT>
            //</SIGNATURE>

            xmlDoc.Save(BaseParams.HeBei_UploadFilePath + "\\" + model.文件名);
        }

        /// <summary>
        /// Builds the same envelope as createXML, but each ROWINFO holds eight children:
        /// I_ITEM_CODE, BARCODE, YPPH, VDATE, PACKAGE, UNIT, NUM, JZ_DATE. There is no FPH,
        /// customer or BILL_TYPE. Error messages name only 商品编码 and 通用名称, not 单号 or 行号. The expiry
        /// fallback, padding and parse check behave exactly as in createXML, and 有效期限 is likewise
        /// written back to the caller's objects.
        /// </summary>
        private void createXMLStock(HeBei_BillUploadList model, List<HeBei_BillUploadDetail> listDetail)
        {
            XmlDocument xmlDoc = new XmlDocument();

            // As in createXML, the declaration must come before the root and sets UTF-8 as the
            // file encoding on Save.
            XmlDeclaration xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
            xmlDoc.AppendChild(xmldecl);

            //<SIGNATURE  xmlns="www.hebfdea.com">  
            //    <OBJECT>
            XmlElement xmlsignature = xmlDoc.CreateElement("SIGNATURE");
            // The root and its namespace attribute are the same as in createXML, so both file
            // types share one outer structure.
            xmlsignature.SetAttribute("xmlns", "www.hebfdea.com");
            xmlDoc.AppendChild(xmlsignature);
            XmlElement xmlobject = xmlDoc.CreateElement("OBJECT");
            xmlsignature.AppendChild(xmlobject);

            //<PACKAGE>
            XmlElement xmlpackage = xmlDoc.CreateElement("PACKAGE");
            xmlobject.AppendChild(xmlpackage);

            //<ENVELOPINFO>
            XmlElement xmlenvelopinfo = xmlDoc.CreateElement("ENVELOPINFO");
            xmlpackage.AppendChild(xmlenvelopinfo);

            //<VERSION>1.0</VERSION> 
            XmlElement xmlVERSION = xmlDoc.CreateElement("VERSION");
            xmlVERSION.InnerText = model.版本;
            xmlenvelopinfo.AppendChild(xmlVERSION);

            //<MESSAGE_ID>323e213123sss</MESSAGE_ID>
            XmlElement xmlMESSAGE_ID = xmlDoc.CreateElement("MESSAGE_ID");
            // The header elements repeat createXML's mapping field for field. A change to one
            // envelope layout usually needs the same change here.
            xmlMESSAGE_ID.InnerText = model.消息ID;
            xmlenvelopinfo.AppendChild(xmlMESSAGE_ID);

            //<FILE_NAME>filetime.dat</FILE_NAME>
            XmlElement xmlFILE_NAME = xmlDoc.CreateElement("FILE_NAME");
            xmlFILE_NAME.InnerText = model.文件名;
            xmlenvelopinfo.AppendChild(xmlFILE_NAME);

            //<MESSAGE_TYPE>WNWXXB_DR</MESSAGE_TYPE>
            XmlElement xmlMESSAGE_TYPE = xmlDoc.CreateElement("MESSAGE_TYPE");
            xmlMESSAGE_TYPE.InnerText = model.消息类型;
            xmlenvelopinfo.AppendChild(xmlMESSAGE_TYPE);

            //<SENDER_ID>SENDER_ID</SENDER_ID>
            XmlElement xmlSENDER_ID = xmlDoc.CreateElement("SENDER_ID");
            xmlSENDER_ID.InnerText = model.单位编号;
            xmlenvelopinfo.AppendChild(xmlSENDER_ID);

            //<SEND_TIME>SEND_TIME</SEND_TIME>
            XmlElement xmlSEND_TIME = xmlDoc.CreateElement("SEND_TIME");
            xmlSEND_TIME.InnerText = model.生成时间;
            xmlenvelopinfo.AppendChild(xmlSEND_TIME);

            //<RECEIVER_ID>RECRVERID-BC</RECEIVER_ID>
            XmlElement xmlRECEIVER_ID = xmlDoc.CreateElement("RECEIVER_ID");
            xmlRECEIVER_ID.InnerText = model.接受Id;
            xmlenvelopinfo.AppendChild(xmlRECEIVER_ID);

            //<SOFTTYPE>NMYN-WN</SOFTTYPE>
            XmlElement xmlSOFTTYPE = xmlDoc.CreateElement("SOFTTYPE");
            xmlSOFTTYPE.InnerText = model.消息类型2;
            xmlenvelopinfo.AppendChild(xmlSOFTTYPE);

            //<SENDERNAME>
            XmlElement xmlSENDERNAME = xmlDoc.CreateElement("SENDERNAME");
            xmlSENDERNAME.InnerText = model.单位名称;
            xmlenvelopinfo.AppendChild(xmlSENDERNAME);
            //</ENVELOPINFO>


            //<DATAINFO>
            XmlElement xmlDATAINFO = xmlDoc.CreateElement("DATAINFO");
            xmlpackage.AppendChild(xmlDATAINFO);

            // An empty listDetail still produces a saved file whose DATAINFO has no rows.
            for (int i = 0; i < listDetail.Count; i++)
            {
                //<ROWINFO>
                XmlElement xmlROWINFO = xmlDoc.CreateElement("ROWINFO");
                xmlDATAINFO.AppendChild(xmlROWINFO);

                //<I_ITEM_CODE>K00011</I_ITEM_CODE>
                XmlElement xmlI_ITEM_CODE = xmlDoc.CreateElement("I_ITEM_CODE");
                // The checks run in the same order as in createXML: code mapping, batch, expiry,
                // spec, unit. Each message here is built by concatenation and identifies the item
                // only by product code and name.
                if (string.IsNullOrEmpty(listDetail[i].中心品种编码))
                {
                    throw new Exception("商品编码【"+ listDetail[i].商品编码  + "】通用名称【" +listDetail[i].通用名称 + "】未对照，不能上传！");
                }
                xmlI_ITEM_CODE.InnerText = listDetail[i].中心品种编码;
                xmlROWINFO.AppendChild(xmlI_ITEM_CODE);

                //<BARCODE>
                XmlElement xmlBARCODE = xmlDoc.CreateElement("BARCODE");
                // BARCODE is written unchecked and sits second, between I_ITEM_CODE and YPPH. That
                // placement fixes its position in every row.
                xmlBARCODE.InnerText = listDetail[i].药品条形码;
                xmlROWINFO.AppendChild(xmlBARCODE);

                //<YPPH>X20180101-1</YPPH>
                XmlElement xmlYPPH = xmlDoc.CreateElement("YPPH");
                if (string.IsNullOrEmpty(listDetail[i].生产批号))
                {
                    throw new Exception("商品编码【" + listDetail[i].商品编码 + "】通用名称【" + listDetail[i].通用名称 + "】批号为空，不能上传！");
                }
                xmlYPPH.InnerText = listDetail[i].生产批号;
                xmlROWINFO.AppendChild(xmlYPPH);

                //<VDATE>2022-10-11 00:00:00</VDATE>
                XmlElement xmlVDATE = xmlDoc.CreateElement("VDATE");
                if (string.IsNullOrEmpty(listDetail[i].有效期限))
                {
                    // The fallback to 生产日期 applies only to the two 类型 values listed. Other types
                    // with an empty 有效期限 throw at the next check.
                    if (listDetail[i].类型 == "中药饮片" || listDetail[i].类型 == "中药材")
                    {
                        listDetail[i].有效期限 = listDetail[i].生产日期;
                    }
                }
                if (string.IsNullOrEmpty(listDetail[i].有效期限))
                {
                    throw new Exception("商品编码【" + listDetail[i].商品编码 + "】通用名称【" + listDetail[i].通用名称 + "】有效期为空，不能上传！");
                }

                // For example, "2023-12" becomes "2023-12-01 00:00:00" and "2023-12-31" becomes
                // "2023-12-31 00:00:00". Other lengths are kept as they are.
                if (listDetail[i].有效期限.Length == 7)
                {
                    listDetail[i].有效期限 = listDetail[i].有效期限 + "-01 00:00:00";
                }
                else if (listDetail[i].有效期限.Length == 10)
                {
                    listDetail[i].有效期限 = listDetail[i].有效期限 + " 00:00:00";
                }

                try
                {
                    // This is a culture-dependent parse used purely as a gate. The string, not the
                    // parsed value, is written to VDATE.
                    Convert.ToDateTime(listDetail[i].有效期限);
                }
                catch (Exception)
                {
                    throw new Exception("商品编码【" + listDetail[i].商品编码 + "】通用名称【" + listDetail[i].通用名称 + "】有效期错误为空，不能上传！");
                }
                xmlVDATE.InnerText = listDetail[i].有效期限;
                xmlROWINFO.AppendChild(xmlVDATE);

                //<PACKAGE>8mg/支/4支</PACKAGE>
                XmlElement xmlPACKAGE = xmlDoc.CreateElement("PACKAGE");
                if (string.IsNullOrEmpty(listDetail[i].包装规格))
                {
                    throw new Exception("商品编码【" + listDetail[i].商品编码 + "】通用名称【" + listDetail[i].通用名称 + "】规格为空，不能上传！");
                   
                }
                xmlPACKAGE.InnerText = listDetail[i].包装规格;
                xmlROWINFO.AppendChild(xmlPACKAGE);

                //<UNIT>支</UNIT>
                XmlElement xmlUNIT = xmlDoc.CreateElement("UNIT");

                if (string.IsNullOrEmpty(listDetail[i].计量单位))
                {
                    throw new Exception("商品编码【" + listDetail[i].商品编码 + "】通用名称【" + listDetail[i].通用名称 + "】单位为空，不能上传！");
                    
                }
                xmlUNIT.InnerText = listDetail[i].计量单位;
                xmlROWINFO.AppendChild(xmlUNIT);

                //<NUM>1</NUM>
                XmlElement xmlNUM = xmlDoc.CreateElement("NUM");
                // NUM and JZ_DATE are written as raw strings with no check, so empty values give
                // empty elements.
                xmlNUM.InnerText = listDetail[i].数量;
                xmlROWINFO.AppendChild(xmlNUM);

                //<JZ_DATE>2023-01-16 23:59:59</JZ_DATE>
                XmlElement xmlJZ_DATE = xmlDoc.CreateElement("JZ_DATE");
                xmlJZ_DATE.InnerText = listDetail[i].时间;
                xmlROWINFO.AppendChild(xmlJZ_DATE);

               

                //</ROWINFO>

            }
            //</DATAINFO>

            //    </PACKAGE>
            //    </OBJECT>
            //</SIGNATURE>

            xmlDoc.Save(BaseParams.HeBei_UploadFilePath + "\\" + model.文件名);
        }
        /// <summary>
        /// Opens a modal detail dialog for the bill in the grid's current row. Any exception,
        /// including one thrown by the dialog, is caught and shown as an error box instead of
        /// escaping the handler.
        /// </summary>
        private void btnDetail_Click(object sender, EventArgs e)
        {
            try
            {
                // With no current cell there is no row to read, so the handler shows a prompt and
                // returns before touching Rows.
                if (dgvBillUpload.CurrentCell==null)
                {
                    TaskDialog.Show("", eTaskDialogIcon.Information, "提示", "请选中需要查看的单据！", eTaskDialogButton.Ok);

                    return;
                }
                int index = dgvBillUpload.CurrentCell.RowIndex;

                // This needs a grid column named 单号. A null cell value makes ToString throw, which
                // ends up in the catch and is shown to the user. danhao is set through the object
                // initializer before ShowDialog, so the dialog has it when it opens.
                DlgInfoUploadDetail dlg = new DlgInfoUploadDetail() { danhao = dgvBillUpload.Rows[index].Cells["单号"].Value.ToString() };
                // ShowDialog blocks until the dialog closes, and the form is never disposed here.
                dlg.ShowDialog();
            }
            catch (Exception ex)
            {

                TaskDialog.Show("", eTaskDialogIcon.Stop, "错误", ex.Message, eTaskDialogButton.Ok);
            }
        }
        /// <summary>
        /// Cancels the upload for the bill in the current row, then refreshes by calling the search
        /// handler. Exceptions from the service call or the refresh show up as an error box.
        /// </summary>
        private void btnUpLoadCancel_Click(object sender, EventArgs e)
        {
            try
            {
                // Both conditions must pass: a current cell must exist and listBillUpload must
                // hold at least one item. If either fails, the handler shows a prompt and stops.
                if (dgvBillUpload.CurrentCell == null|| listBillUpload.Count<=0)
                {
                    TaskDialog.Show("", eTaskDialogIcon.Information, "提示", "请选中需要取消上传的单据！", eTaskDialogButton.Ok);

                    return;
                }
                int index = dgvBillUpload.CurrentCell.RowIndex;
                // Only the 单号 string of the selected row is passed. A null cell value throws here
                // and is reported by the catch.
                HeBeiServices.Instance.HeBei_BillUploadList.InsertCancel(dgvBillUpload.Rows[index].Cells["单号"].Value.ToString());
                // The search handler is called with null sender and event args, so it must not
                // depend on either. It runs only if InsertCancel returned without throwing.
                btnSearch_Click(null, null);
            }
            catch (Exception ex)
            {

                TaskDialog.Show("", eTaskDialogIcon.Stop, "错误", ex.Message, eTaskDialogButton.Ok);
            }
        }

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // components is null when the designer created no components, so it is disposed only
            // when present and only on the managed path, where disposing is true.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The base Form disposal runs on both paths, whether disposing is true or false.
            base.Dispose(disposing);
        }
    }
}
