/*
 * Checks caller input and merchant settings, then hands each payment operation to one shared
 * WxPayDefaultLogic and folds the outcome into an spResult serialized as JSON. Every public method
 * except MicroPay checks its own arguments first, then the common appid, merchant number and key
 * through CommonValidate, and only then calls the logic. The first failing check is logged,
 * written into the result and returned without any remote call. The success field carries the
 * strings "True" or "False", not booleans, and returnData holds either a URL or raw reply XML.
 */
using System.Xml.Serialization;
using ElreNex.Common;
using Newtonsoft.Json;
using ElreNex.Common.Payment;

namespace ElreNex.Common.Payment
{
    public class PayHelper
    {
        /// <summary>
        /// The single logic instance every call goes through. WxPayDefaultLogic has no fields, so
        /// sharing it across calls carries no per-request state.
        /// </summary>
        private WxPayDefaultLogic defaultLogic;

        /// <summary>
        /// Created eagerly. The constructor is private, so Instance is the only way to reach these
        /// methods.
        /// </summary>
        private static readonly PayHelper _instance = new PayHelper();
        public static PayHelper Instance
        {
            get { return _instance; }
        }

        private PayHelper()
        {
            this.defaultLogic = new WxPayDefaultLogic();
        }
        /// <summary>
        /// 刷卡支付
        /// 
        /// </summary>
        /// <param name="device_info">Y,终端设备号(门店号或收银设备ID)</param>
        /// <param name="spbill_create_ip">Y,终端IP</param>
        /// <param name="out_trade_no">Y,商户单号</param>
        /// <param name="auth_code">Y,扫码支付授权码,设备读取用户微信中的条码或者二维码信息</param>
        /// <param name="goodsDetail">N,商品详情</param>
        /// <param name="body">Y,商品描述</param>
        /// <param name="total_fee">Y,总金额(单位:分)</param>
        /// <returns>查询结果</returns>
        public string MicroPay(string device_info, string spbill_create_ip, string out_trade_no, string auth_code, string goodsDetail, string body, int total_fee)
        {
            // Passed through without checks here. The logic method checks appid, merchant number
            // and key itself, may poll the order for up to ten rounds, and returns its own JSON.
            return this.defaultLogic.MicroPay(device_info, spbill_create_ip, out_trade_no, auth_code, goodsDetail, body, total_fee);
        }

        /// <summary>
        /// 扫码支付-获取生成二维码的url(用于模式一)
        /// 
        /// 生成二维码规则,模式一中URL格式为:weixin：//wxpay/bizpayurl?sign=XXXXX&appid=XXXXX&mch_id=XXXXX&product_id=XXXXXX&time_stamp=XXXXXX&nonce_str=XXXXX,
        /// 商户可根据实际情况自定义二维码造型。然后商户使用第一步生成的url值，根据自己对url的编码格式（推荐采用UTF-8编码）要求生成二维码图片并展示。
        /// </summary>
        /// <param name="product_id">Y,商品ID</param>
        /// <returns>扫码支付Url</returns>
        public string NativePay_GetPrePayUrl(string product_id)
        {

            string url = string.Empty;
            string json = string.Empty;

            spResult result = new spResult();

            #region 商户参数验证
            // Checks run in a fixed order: product_id, then the notify URL setting, then the
            // shared merchant settings. The first one that is missing decides the message.
            if (string.IsNullOrEmpty(product_id))
            {
                Log.Error("扫码支付", "接口参数:商品ID(product_id)未提供!");
                result.success = "False";
                result.message = "扫码支付错误! \r接口参数:商品ID(product_id)未提供!";
                json = JsonConvert.SerializeObject(result);
                return json;
            }

            if (string.IsNullOrEmpty(Config.Wx_NOTIFY_URL))
            {
                Log.Error("扫码支付", "公共参数:支付回调URL(NOTIFY_URL)未提供!");
                result.success = "False";
                result.message = "扫码支付错误! \r公共参数:支付回调URL(NOTIFY_URL)未提供!";
                json = JsonConvert.SerializeObject(result);
                return json;
            }

            // When this returns false, CommonValidate has already written success and message into
            // result, so falling through serializes that failure.
            if (this.CommonValidate("扫码支付", result))
            {
                // The URL is assembled and signed locally. No remote call is made, and no
                // exception is caught around it.
                url = this.defaultLogic.NativePay_GetPrePayUrl(product_id);
                result.success = "True";
                result.message = "生成二维码成功!";
                result.returnData = url;
            }
            #endregion

            return JsonConvert.SerializeObject(result);
        }

        /// <summary>
        /// 扫码支付-模式二(获取二维码链接)
        /// </summary>
        /// <param name="device_info">设备信息</param>
        /// <param name="out_trade_no">商户单号</param>
        /// <param name="goodsDetail">商品详情</param>
        /// <param name="product_id">商品ID(商户订单号)</param>
        /// <param name="body">商品描述</param>
        /// <param name="total_fee">总金额(单位:分)</param>
        /// <returns>扫码支付Url</returns>
        public string NativePay_GetPayUrl(string device_info, string out_trade_no, string goodsDetail, string product_id, string body, int total_fee)
        {
            string url = string.Empty;
            string json = string.Empty;

            spResult result = new spResult();

            #region 商户参数验证
            // Same order as the QR URL method above, with one extra IP check before the shared
            // merchant settings.
            if (string.IsNullOrEmpty(product_id))
            {
                Log.Error("扫码支付", "接口参数:商品ID(product_id)未提供!");
                result.success = "False";
                result.message = "扫码支付错误! \r接口参数:商品ID(product_id)未提供!";
                json = JsonConvert.SerializeObject(result);
                return json;
            }

            if (string.IsNullOrEmpty(Config.Wx_NOTIFY_URL))
            {
                Log.Error("扫码支付", "公共参数:支付回调URL(NOTIFY_URL)未提供!");
                result.success = "False";
                result.message = "扫码支付错误! \r公共参数:支付回调URL(NOTIFY_URL)未提供!";
                json = JsonConvert.SerializeObject(result);
                return json;
            }

            // The IP is required because the logic sends Config.Wx_IP as spbill_create_ip in the
            // unified order request.
            if (string.IsNullOrEmpty(Config.Wx_IP))
            {
                Log.Error("扫码支付", "公共参数:终端IP(ID)未提供!");
                result.success = "False";
                result.message = "扫码支付错误! \r公共参数:终端IP(IP)未提供!";
                json = JsonConvert.SerializeObject(result);
                return json;
            }

            // A failure reply (no code_url) comes back as a WxPayException carrying the service's
            // message.
            if (this.CommonValidate("扫码支付", result))
            {
                // Only WxPayException is turned into a failure result. Any other exception type
                // from the post or reply handling propagates to the caller.
                try
                {
                    url = this.defaultLogic.NativePay_GetPayUrl(device_info, out_trade_no, goodsDetail, product_id, body, total_fee);
                    result.success = "True";
                    result.message = "生成二维码成功!";
                    result.returnData = url;
                }
                catch (WxPayException ex)
                {
                    result.success = "False";
                    result.message = string.Format("扫码支付错误! \r{0}", ex.Message);
                }
            }
            #endregion
            return JsonConvert.SerializeObject(result);
        }

        /// <summary>
        /// 退款
        /// </summary>
        /// <param name="device_info">设备信息</param>
        /// <param name="transaction_id">订单微信号</param>
        /// <param name="out_trade_no">订单商户号(需保持唯一性)</param>
        /// <param name="out_refund_no">商户退款单号(需保持唯一性)</param>
        /// <param name="total_fee">总金额(单位：分)</param>
        /// <param name="refund_fee">退款总金额(单位：分)</param>
        /// <returns></returns>
        public string Refund(string device_info, string transaction_id, string out_trade_no, string out_refund_no, int total_fee, int refund_fee)
        {
            string json = string.Empty;

            spResult result = new spResult();
            WxPayData qrcodeResult = new WxPayData();

            #region 商户参数验证
            // At least one order identifier is required. When both are given, the logic sends
            // both.
            if (string.IsNullOrEmpty(transaction_id) && string.IsNullOrEmpty(out_trade_no))
            {
                Log.Error("申请退款", "接口参数:微信单号(transaction_id)和商户单号(out_trade_no)都未提供!");
                result.success = "False";
                result.message = "申请退款错误! \r接口参数:微信单号(transaction_id)和商户单号(out_trade_no)都未提供!";
                json = JsonConvert.SerializeObject(result);
                return json;
            }
            // The refund number is always required, whichever order identifier is used.
            if (string.IsNullOrEmpty(out_refund_no))
            {
                Log.Error("申请退款", "接口参数:商户退款单号(out_refund_no)未提供!");
                result.success = "False";
                result.message = "申请退款错误! \r接口参数:商户退款单号(out_refund_no)未提供!";
                json = JsonConvert.SerializeObject(result);
                return json;
            }
            // Zero and negative amounts are rejected; for example, total_fee 100 with refund_fee 0
            // fails here. The two amounts are not compared with each other in this method.
            if (total_fee <= 0 || refund_fee <= 0)
            {
                Log.Error("申请退款", "接口参数:订单总金额(total_fee)或退款总金额(refund_fee)异常!");
                result.success = "False";
                result.message = "申请退款错误! \r接口参数:订单总金额(total_fee)或退款总金额(refund_fee)异常!";
                json = JsonConvert.SerializeObject(result);
                return json;
            }

            if (this.CommonValidate("申请退款", result))
            {
                qrcodeResult = this.defaultLogic.Refund(device_info, transaction_id, out_trade_no, out_refund_no, total_fee, refund_fee);
                // Success needs both the communication flag and the business flag to be SUCCESS. A
                // successful result carries no returnData, while a failure returns the raw reply
                // XML so the caller can read the error fields.
                if (qrcodeResult.GetValue("return_code").ToString() == "SUCCESS" && qrcodeResult.GetValue("result_code").ToString() == "SUCCESS")
                {
                    result.success = "True";
                    result.message = "申请退款成功!";
                }
                else
                {
                    result.success = "False";
                    result.message = "申请退款失败!";
                    result.returnData = qrcodeResult.ToXml();
                }
            }
            #endregion

            return JsonConvert.SerializeObject(result);
        }

        /// <summary>
        /// 查询订单接口
        /// </summary>
        /// <param name="transaction_id">订单微信号</param>
        /// <param name="out_trade_no">订单商户号(需保持唯一性)</param>
        /// <returns>查询结果</returns>
        public string OrderQuery(string transaction_id, string out_trade_no)
        {
            string json = string.Empty;

            spResult result = new spResult();
            WxPayData queryResult = new WxPayData();

            #region 商户参数验证
            // Either identifier is enough. Both empty is the only case rejected before the
            // settings check.
            if (string.IsNullOrEmpty(transaction_id) && string.IsNullOrEmpty(out_trade_no))
            {
                Log.Error("查询订单", "接口查询参数:微信单号(transaction_id)和商户单号(out_trade_no)都未提供!");
                result.success = "False";
                result.message = "查询订单错误! \r接口参数:微信单号(transaction_id)和商户单号(out_trade_no)都未提供!";
                json = JsonConvert.SerializeObject(result);
                return json;
            }

            if (this.CommonValidate("查询订单", result))
            {
                queryResult = this.defaultLogic.OrderQuery(transaction_id, out_trade_no);
                // On success the whole reply, including its trade state, is handed back as XML in
                // returnData. success "True" means the query worked, not that the order is paid.
                if (queryResult.GetValue("return_code").ToString() == "SUCCESS" && queryResult.GetValue("result_code").ToString() == "SUCCESS")
                {
                    result.success = "True";
                    result.message = "查询成功!";
                    result.returnData = queryResult.ToXml();
                }
                else
                {
                    result.success = "False";
                    // A return_code FAIL reply has no err_code: its return_msg is the description.
                    result.message = string.Format("查询订单错误! \r错误代码:{0} \r错误描述:{1}", queryResult.GetValue("err_code"), queryResult.GetValue(queryResult.IsSet("err_code_des") ? "err_code_des" : "return_msg"));
                }
            }
            #endregion
            return JsonConvert.SerializeObject(result);
        }

        /// <summary>
        /// 查询退款接口
        /// </summary>
        /// <param name="transaction_id">订单微信号</param>
        /// <param name="out_trade_no">订单商户号(需保持唯一性)</param>
        /// <param name="out_refund_no">商户退款单号(需保持唯一性)</param>
        /// <param name="refund_id">微信退款单号(需保持唯一性)</param>
        /// <returns>查询结果</returns>
        public string RefundQuery(string device_info, string transaction_id, string out_trade_no, string out_refund_no, string refund_id)
        {
            string json = string.Empty;

            spResult result = new spResult();
            WxPayData queryResult = new WxPayData();

            #region 商户参数验证
            // Rejected only when all four identifiers are empty. When several are present, the
            // logic sends just one of them by a fixed priority.
            if (string.IsNullOrEmpty(transaction_id) && string.IsNullOrEmpty(out_trade_no) && string.IsNullOrEmpty(out_refund_no) && string.IsNullOrEmpty(refund_id))
            {
                Log.Error("查询退款", "接口查询参数:微信单号(transaction_id)、商户单号(out_trade_no)、商户退款单号(out_refund_no)、微信退款单号(refund_id)都未提供!");
                result.success = "False";
                result.message = "查询退款错误! \r接口参数:微信单号(transaction_id)、商户单号(out_trade_no)、商户退款单号(out_refund_no)、微信退款单号(refund_id)都未提供!";
                json = JsonConvert.SerializeObject(result);
                return json;
            }

            if (this.CommonValidate("查询退款", result))
            {
                queryResult = this.defaultLogic.RefundQuery(device_info, transaction_id, out_trade_no, out_refund_no, refund_id);
                // As with OrderQuery, "True" means the query succeeded, and the refund state is
                // read from the XML in returnData.
                if (queryResult.GetValue("return_code").ToString() == "SUCCESS" && queryResult.GetValue("result_code").ToString() == "SUCCESS")
                {
                    result.success = "True";
                    result.message = "查询成功!";
                    result.returnData = queryResult.ToXml();
                }
                else
                {
                    result.success = "False";
                    // The error text prefers err_code_des and falls back to return_msg, the same
                    // rule OrderQuery uses.
                    result.message = string.Format("查询退款错误! \r错误代码:{0} \r错误描述:{1}", queryResult.GetValue("err_code"), queryResult.GetValue(queryResult.IsSet("err_code_des") ? "err_code_des" : "return_msg"));
                }
            }
            #endregion
            return JsonConvert.SerializeObject(result);
        }

        /// <summary>
        /// 提供支付平台公共验证参数
        /// </summary>
        /// <param name="title">功能模块名</param>
        /// <param name="ent">返回视图</param>
        /// <returns>true-通过/false-未通过</returns>
        private bool CommonValidate(string title, spResult ent)
        {
            // Checks appid, then merchant number, then key, and stops at the first empty one. On
            // failure it logs under title and writes success and message into ent, which the
            // caller then serializes. For example, with appid set and MCHID empty, the message
            // names MCHID and the key is never checked.
            bool isPass = false;

            if (string.IsNullOrEmpty(Config.Wx_AppId))
            {
                Log.Error(title, "未绑定商户支付APPID!");
                ent.success = "False";
                ent.message = string.Format("{0}错误! \r公共参数:未绑定商户支付APPID!", title);
                return isPass;
            }

            if (string.IsNullOrEmpty(Config.Wx_MCHID))
            {
                Log.Error(title, "未绑定商户号(MCHID)!");
                ent.success = "False";
                ent.message = string.Format("{0}错误! \r公共参数:未绑定商户号(MCHID)!", title);
                return isPass;
            }

            if (string.IsNullOrEmpty(Config.Wx_Key))
            {
                Log.Error(title, "未绑定商户支付密钥(KEY)!");
                ent.success = "False";
                ent.message = string.Format("{0}错误! \r公共参数:未绑定商户支付密钥(KEY)!", title);
                return isPass;
            }

            // Reached only when all three settings are non-empty. ent is left untouched so the
            // caller can fill it with its own outcome.
            isPass = true;

            return isPass;
        }
    }
}
