/*
 * Builds signed requests for card-swipe payment, QR code payment, refund, order query and refund
 * query, posts them as XML to the remote payment API, and parses the replies. Each request is a
 * WxPayData filled with appid, merchant number and a fresh nonce, then the call-specific fields,
 * then a sign set after every other field, and is finally rendered as XML. Refund, OrderQuery and
 * RefundQuery return the parsed reply for PayHelper to judge. MicroPay judges the reply itself,
 * polls through Query when the outcome is open, and returns JSON. The two QR methods return a URL
 * string. The class has no fields, so calls share no state.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Xml.Serialization;
using ElreNex.Common;
using ElreNex.Common.Payment;
using Newtonsoft.Json;

namespace ElreNex.Common.Payment
{
    public class WxPayDefaultLogic
    {
        /// <summary>
        /// 刷卡支付
        /// 流程：
        /// 1、提交刷卡支付
        /// 2、根据返回结果和错误码，确认支付是否成功
        ///   （1）如果支付成功则支付流程结束；
        ///   （2）如果返回的错误码明确表示支付失败则可以确定支付失败，支付流程结束；
        ///   （3）对于其他返回结果（包括超时和系统错误等），商户系统可以直接调用查询订单接口，根据返回结果确认支付是否成功。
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
            // Used for the payment post only. The follow-up order queries use OrderQuery's own
            // timeout of 6.
            int timeOut = 10;	//超时时间
            string json = string.Empty;	//初始化返回结果
            string url = "https://api.mch.weixin.qq.com/pay/micropay";	//刷卡支付API

            #region 商户参数验证
            // Repeats the appid, merchant number and key checks that PayHelper skips for this
            // call, returning failures as JSON with messages that lack the title prefix.
            spResult ts = new spResult();

            if (string.IsNullOrEmpty(Config.Wx_AppId))
            {
                Log.Error("刷卡支付", "未绑定商户支付APPID!");
                ts.success = "False";
                ts.message = "未绑定商户支付APPID!";
                json = JsonConvert.SerializeObject(ts);
                return json;
            }

            if (string.IsNullOrEmpty(Config.Wx_MCHID))
            {
                Log.Error("刷卡支付", "未绑定商户号(MCHID)!");
                ts.success = "False";
                ts.message = "未绑定商户号(MCHID)!";
                json = JsonConvert.SerializeObject(ts);
                return json;
            }

            if (string.IsNullOrEmpty(Config.Wx_Key))
            {
                Log.Error("刷卡支付", "未绑定商户支付密钥(KEY)!");
                ts.success = "False";
                ts.message = "未绑定商户支付密钥(KEY)!";
                json = JsonConvert.SerializeObject(ts);
                return json;
            }
            #endregion

            string nonce_str = GenerateNonceStr();

            // A blank order number is replaced by a generated one. Polling later reads the number
            // back from data, so the queries ask about this same order.
            if (string.IsNullOrEmpty(out_trade_no))
            {
                out_trade_no = GenerateOutTradeNo();
            }

            //设置接口参数
            Log.Debug("刷卡支付", "开始组装数据...");

            WxPayData data = new WxPayData();
            data.SetValue("appid", Config.Wx_AppId);
            data.SetValue("auth_code", auth_code);
            data.SetValue("mch_id", Config.Wx_MCHID);
            data.SetValue("nonce_str", nonce_str);
            data.SetValue("out_trade_no", out_trade_no);
            data.SetValue("body", body);
            data.SetValue("total_fee", total_fee);
            // Optional fields are set only when non-empty, so they are left out of the signed XML
            // instead of being sent blank.
            if (!string.IsNullOrEmpty(device_info))
            {
                data.SetValue("device_info", device_info);
            }
            if (!string.IsNullOrEmpty(spbill_create_ip))
            {
                data.SetValue("spbill_create_ip", spbill_create_ip);
            }
            if (!string.IsNullOrEmpty(goodsDetail))
            {
                data.SetValue("detail", goodsDetail);
            }
            // The sign is set after every other field and is itself part of the XML that goes out.
            data.SetValue("sign", data.MakeSign());
            string xml = data.ToXml();

            var start = Environment.TickCount;
            Log.Debug("刷卡支付", string.Format("开始调用刷卡支付API接口,提交数据：{0}", xml));
            string response = HttpService.Post(xml, url, false, timeOut);
            Log.Debug("刷卡支付", string.Format("获取提交的返回结果：{0},调用接口耗时：{1}", response, (Environment.TickCount - start)));

            WxPayData result = new WxPayData();
            result.FromXml(response);

            // A missing or FAIL return_code means the request itself was not accepted. The failure
            // is returned at once, before the reply's sign is checked.
            if (!result.IsSet("return_code") || result.GetValue("return_code").ToString() == "FAIL")
            {
                string usemsg = result.IsSet("return_msg") ? result.GetValue("return_msg").ToString() : "";
                Log.Error("刷卡支付", "刷卡支付接口调用失败，返回信息：" + result.ToXml());

                ts.success = "False";
                ts.message = string.Format("刷卡支付接口调用失败,失败信息:{0}", usemsg);
                json = JsonConvert.SerializeObject(ts);
                return json;
            }

            // A sign failure escapes as an exception rather than a JSON result, since nothing here
            // or in PayHelper.MicroPay catches it.
            result.CheckSign();
            Log.Debug("刷卡支付", "刷卡支付签名验证成功....");

            // Both flags SUCCESS means the payment completed immediately, with no polling.
            if (result.GetValue("return_code").ToString() == "SUCCESS" && result.GetValue("result_code").ToString() == "SUCCESS")
            {
                Log.Debug("刷卡支付", "Micropay business success, result : " + result.ToXml());

                ts.success = "True";
                ts.message = "刷卡支付成功!";
                json = JsonConvert.SerializeObject(ts);
                return json;
            }

            // Only USERPAYING and SYSTEMERROR leave the outcome open and lead to polling. Any
            // other err_code is returned as a final failure.
            if (result.GetValue("err_code").ToString() != "USERPAYING" && result.GetValue("err_code").ToString() != "SYSTEMERROR")
            {
                Log.Error("刷卡支付", "刷卡支付接口调用成功,但是处理业务逻辑失败,返回信息:" + result.ToXml());

                ts.success = "False";
                ts.message = "刷卡支付接口调用成功,但是处理业务逻辑失败!";
                json = JsonConvert.SerializeObject(ts);
                return json;
            }

            //刷卡支付The micropay request error, because : USERPAYING need retry
            //We Query bellow.
		    string local_out_trade_no = data.GetValue("out_trade_no").ToString();
		    // The loop runs 10 times, because the post-decrement tests the values 10 down to 1.
		    // Each pending round sleeps 2000 ms, so polling can last about 20 seconds plus the
		    // time the queries take.
		    int retryCount = 10;
		    while (retryCount-- > 0)
		    {		
			    int succCode = 0;
			    // succCode: 1 paid, 2 still pending or unknown, 0 order not found or ended unpaid.
			    WxPayData queryResult = this.Query(local_out_trade_no, out succCode);
			    if (succCode == 2)
			    {
				    Thread.Sleep(2000);
                    continue;
			    }
			    else if (succCode == 1)
			    {
                    // The paid case returns the query reply XML inside the message itself;
                    // returnData stays unset.
                    Log.Debug("刷卡支付", string.Format("刷卡支付成功,返回订单查询结果:{0}",queryResult.ToXml()));

                    ts.success = "True";
                    ts.message = string.Format("刷卡支付成功,返回订单查询结果:{0}", queryResult.ToXml());
                    json = JsonConvert.SerializeObject(ts);
                    return json;
			    }
			    else
			    {
                    // The failure message carries the original micropay reply, not the query reply
                    // that ended the polling.
                    Log.Error("刷卡支付", string.Format("刷卡支付失败,返回支付结果:{0}", result.ToXml()));

                    ts.success = "False";
                    ts.message = string.Format("刷卡支付失败,返回支付结果:{0}", result.ToXml());
                    json = JsonConvert.SerializeObject(ts);
                    return json;
			    }             

            }
		    // Reached only when all retries stay pending: the buyer never confirmed the payment.
		    Log.Error("刷卡支付", "刷卡支付失败,用户未确认支付!");

            ts.success = "False";
            ts.message = "刷卡支付失败,用户未确认支付!";
            json = JsonConvert.SerializeObject(ts);
            return json;
        }

        /// <summary>
        /// 生成扫描支付URL,模式一
        /// 流程：
        /// 1、组装包含支付信息的url，生成二维码
        /// 2、用户扫描二维码，进行支付
        /// 3、确定支付之后，微信服务器会回调预先配置的回调地址，在【微信开放平台-微信支付-支付配置】中进行配置
        /// 4、在接到回调通知之后，用户进行统一下单支付，并返回支付信息以完成支付
        /// 5、支付完成之后，微信服务器会通知支付成功
        /// 6、在支付成功通知中需要查单确认是否真正支付成功
        /// </summary>
        /// <param name="product_id">商品ID</param>
        /// <returns>二维码Url</returns>
        public string NativePay_GetPrePayUrl(string product_id)
        {
            // Builds the URL locally with no remote call. The signed fields are joined in sorted
            // key order, giving
            // appid=..&mch_id=..&nonce_str=..&product_id=..&sign=..&time_stamp=.. after the scheme
            // prefix. Values are not URL-encoded.
            string url = string.Empty;

            WxPayData data = new WxPayData();
            data.SetValue("appid", Config.Wx_AppId);
            data.SetValue("mch_id", Config.Wx_MCHID);
            data.SetValue("time_stamp", this.GenerateTimeStamp());
            data.SetValue("nonce_str", this.GenerateNonceStr());
            data.SetValue("product_id", product_id);
            data.SetValue("sign", data.MakeSign());
            string bizString = this.ToUrlParams(data.GetValues());
            url = "weixin://wxpay/bizpayurl?" + bizString;
            return url;
        }

        /// <summary>
        /// 扫码支付(模式二)
        /// 流程：
        /// 1、调用统一下单，取得code_url，生成二维码
        /// 2、用户扫描二维码，进行支付
        /// 3、支付完成之后，微信服务器会通知支付成功
        /// 4、在支付成功通知中需要查单确认是否真正支付成功
        /// </summary>
        /// <param name="device_info">Y,设备信息</param>
        /// <param name="out_trade_no">Y,商户单号</param>
        /// <param name="goodsDetail">N,商品详情</param>
        /// <param name="product_id">Y,商品Id</param>
        /// <param name="body">Y,商品描述</param>
        /// <param name="total_fee">Y,总金额(单位:分)</param>
        /// <returns>扫码支付Url</returns>
        public string NativePay_GetPayUrl(string device_info, string out_trade_no, string goodsDetail, string product_id, string body, int total_fee)
        {
            int timeOut = 6;	//超时时间
            string url = string.Empty;
            string API = "https://api.mch.weixin.qq.com/pay/unifiedorder";  //URL

            WxPayData data = new WxPayData();

            // Same blank-number rule as MicroPay, but a generated number is not returned to the
            // caller; only code_url comes back.
            if (string.IsNullOrEmpty(out_trade_no))
            {
                out_trade_no = GenerateOutTradeNo();
            }

            data.SetValue("appid", Config.Wx_AppId);
            data.SetValue("mch_id", Config.Wx_MCHID);
            data.SetValue("nonce_str", GenerateNonceStr());
            data.SetValue("spbill_create_ip", Config.Wx_IP);
            data.SetValue("notify_url", Config.Wx_NOTIFY_URL);
            if (!string.IsNullOrEmpty(device_info))
            {
                data.SetValue("device_info", device_info);
            }
            if (!string.IsNullOrEmpty(goodsDetail))
            {
                data.SetValue("detail", goodsDetail);
            }
            data.SetValue("body", body);
            data.SetValue("out_trade_no", out_trade_no);
            data.SetValue("total_fee", total_fee);
            // The order window is ten minutes of local time. For example, a start whose HHmmss
            // part is 120000 gets an expiry of 121000.
            data.SetValue("time_start", DateTime.Now.ToString("yyyyMMddHHmmss"));
            data.SetValue("time_expire", DateTime.Now.AddMinutes(10).ToString("yyyyMMddHHmmss"));
            data.SetValue("trade_type", "NATIVE");
            data.SetValue("product_id", product_id);
            data.SetValue("sign", data.MakeSign());
            string xml = data.ToXml();

            var start = Environment.TickCount;
            Log.Debug("扫码支付", string.Format("扫码支付请求:{0}", xml));
            string response = HttpService.Post(xml, API, false, timeOut);

            Log.Debug("扫码支付", string.Format("扫码支付请求结果:{0},请求耗时:{1}", response, (Environment.TickCount - start)));

            WxPayData result = new WxPayData();
            result.FromXml(response);
   
            // A failure reply has no code_url: its message (err_code_des, else return_msg) is thrown
            // for PayHelper to return.
            if (!result.IsSet("code_url"))
            {
                Log.Error("扫码支付", string.Format("扫码支付失败,返回信息:{0}", result.ToXml()));
                throw new WxPayException(Convert.ToString(result.GetValue(result.IsSet("err_code_des") ? "err_code_des" : "return_msg")));
            }
            url = result.GetValue("code_url").ToString();
            return url;
        }

        /// <summary>
        /// 申请退款
        /// </summary>
        /// <param name="device_info">设备信息</param>
        /// <param name="transaction_id">订单微信号</param>
        /// <param name="out_trade_no">订单商户号(需保持唯一性)</param>
        /// <param name="out_refund_no">商户退款单号(需保持唯一性)</param>
        /// <param name="total_fee">总金额(单位：分)</param>
        /// <param name="refund_fee">退款总金额(单位：分)</param>
        /// <returns></returns>
        public WxPayData Refund(string device_info, string transaction_id, string out_trade_no, string out_refund_no, int total_fee, int refund_fee)
        {
            // Returns the parsed reply without judging it. PayHelper reads return_code and
            // result_code.
            int timeOut = 6;	//超时时间
            string url = "https://api.mch.weixin.qq.com/secapi/pay/refund";
            var data = new WxPayData();
            data.SetValue("appid", Config.Wx_AppId);//公众账号ID
            data.SetValue("mch_id", Config.Wx_MCHID);//商户号
            data.SetValue("nonce_str", GenerateNonceStr());//随机字符串
            if (!string.IsNullOrEmpty(device_info))
            {
                data.SetValue("device_info", device_info);
            }
            if (!string.IsNullOrEmpty(transaction_id))
            {
                data.SetValue("transaction_id", transaction_id);
            }
            if (!string.IsNullOrEmpty(out_trade_no))
            {
                data.SetValue("out_trade_no", out_trade_no);
            }
            // out_refund_no is always sent, and either order identifier or both go with it,
            // exactly as given.
            data.SetValue("out_refund_no", out_refund_no);
            data.SetValue("total_fee", total_fee);//订单总金额
            data.SetValue("refund_fee", refund_fee);//退款金额
            // The merchant number is also sent as the operator id.
            data.SetValue("op_user_id", Config.Wx_MCHID);//操作员
            data.SetValue("sign", data.MakeSign());//签名
            string xml = data.ToXml();

            var start = Environment.TickCount;
            Log.Debug("申请退款", string.Format("申请退款请求:{0}", xml));
            // The only post in this class with the third argument true; every other call passes
            // false.
            string response = HttpService.Post(xml, url, true, timeOut);

            Log.Debug("申请退款", string.Format("申请退款请求结果:{0},请求耗时:{1}", response, (Environment.TickCount - start)));

            var result = new WxPayData();
            result.FromXml(response);
            return result;
        }

        /// <summary>
        /// 查询订单
        /// </summary>
        /// <param name="transaction_id">微信的订单号</param>
        /// <param name="out_trade_no">商户系统内部的订单号</param>
        /// <returns></returns>
        public WxPayData OrderQuery(string transaction_id, string out_trade_no)
        {
            // Returns the parsed reply for the caller to judge. Both PayHelper and Query depend on
            // it.
            int timeOut = 6;	//超时时间
            string url = "https://api.mch.weixin.qq.com/pay/orderquery";
         
            WxPayData data = new WxPayData();
            data.SetValue("appid", Config.Wx_AppId);//公众账号ID
            data.SetValue("mch_id", Config.Wx_MCHID);//商户号
            data.SetValue("nonce_str", GenerateNonceStr());//随机字符串

            // Each identifier is sent only when non-empty. Query passes an empty transaction_id,
            // so only out_trade_no goes out.
            if (!string.IsNullOrEmpty(transaction_id))
            {
                data.SetValue("transaction_id", transaction_id);
            }
            if (!string.IsNullOrEmpty(out_trade_no))
            {
                data.SetValue("out_trade_no", out_trade_no);
            }
            data.SetValue("sign", data.MakeSign());//签名
            string xml = data.ToXml();

            var start = Environment.TickCount;
            Log.Debug("查询订单", string.Format("查询订单请求:{0}", xml));
            string response = HttpService.Post(xml, url, false, timeOut);

            Log.Debug("查询订单", string.Format("查询订单请求结果:{0},请求耗时:{1}", response, (Environment.TickCount - start)));

            var result = new WxPayData();
            result.FromXml(response);
            return result;
        }

        /// <summary>
        /// Queries refund state. Unlike the other requests, it sends exactly one identifier, and it
        /// returns the parsed reply unjudged.
        /// </summary>
        public WxPayData RefundQuery(string device_info, string transaction_id, string out_trade_no, string out_refund_no, string refund_id)
        {
            int timeOut = 6;	//超时时间
            string url = "https://api.mch.weixin.qq.com/pay/refundquery";

            WxPayData data = new WxPayData();
            data.SetValue("appid", Config.Wx_AppId);//公众账号ID
            data.SetValue("mch_id", Config.Wx_MCHID);//商户号
            data.SetValue("nonce_str", GenerateNonceStr());//随机字符串

            //检查必要参数
            if (!string.IsNullOrEmpty(refund_id))
            {
                // Only the first non-empty identifier is sent, in the priority refund_id,
                // out_refund_no, transaction_id, out_trade_no. For example, with out_refund_no and
                // transaction_id both given, only out_refund_no goes out.
                data.SetValue("refund_id", refund_id);
            }
            else if (!string.IsNullOrEmpty(out_refund_no))
            {
                data.SetValue("out_refund_no", out_refund_no);
            }
            else if (!string.IsNullOrEmpty(transaction_id))
            {
                data.SetValue("transaction_id", transaction_id);
            }
            else
            {
                // Reached when the other three are empty. PayHelper requires at least one of the
                // four, so out_trade_no is non-empty on that path.
                data.SetValue("out_trade_no", out_trade_no);
            }

            //值判空
            if (!string.IsNullOrEmpty(device_info))
            {
                // device_info is optional and is added regardless of which identifier was chosen.
                data.SetValue("device_info", device_info);
            }

            data.SetValue("sign", data.MakeSign());
            string xml = data.ToXml();

            var start = Environment.TickCount;
            Log.Debug("查询退款", string.Format("查询退款请求:{0}", xml));
            string response = HttpService.Post(xml, url, false, timeOut);

            Log.Debug("查询退款", string.Format("查询退款请求结果:{0},请求耗时:{1}", response, (Environment.TickCount - start)));

            var result = new WxPayData();
            result.FromXml(response);
            return result;
        }

        /// <summary>
        ///  查询订单验证支付结果
        /// </summary>
        /// <param name="out_trade_no">订单Id</param>
        /// <param name="succCode">查询结果</param>
        /// <returns></returns>
        private WxPayData Query(string out_trade_no, out int succCode)
        {
            // Looks the order up by merchant order number only. The empty transaction_id is left
            // out of the request by OrderQuery.
            WxPayData queryResult = this.OrderQuery(string.Empty, out_trade_no);

            // A business-level success still needs trade_state checked: only SUCCESS counts as
            // paid and only USERPAYING as pending.
            if (queryResult.GetValue("return_code").ToString() == "SUCCESS" && queryResult.GetValue("result_code").ToString() == "SUCCESS")
            {
                if (queryResult.GetValue("trade_state").ToString() == "SUCCESS")
                {
                    succCode = 1;
                    return queryResult;
                }
                else if (queryResult.GetValue("trade_state").ToString() == "USERPAYING")
                {
                    succCode = 2;
                    return queryResult;
                }
                //订单已关闭、撤销、退款或支付失败，则直接认定失败
                succCode = 0;
                return queryResult;
            }

            //如果返回错误码为“此交易订单号不存在”则直接认定失败
            if (Convert.ToString(queryResult.GetValue("err_code")) == "ORDERNOTEXIST")
            {
                succCode = 0;
            }
            else
            {
                //如果是系统错误，则后续继续查询
                succCode = 2;
            }
            return queryResult;
        }

        /// <summary>
        /// 生成商户订单号
        /// </summary>
        /// <returns></returns>
        private string GenerateOutTradeNo()
        {
            // Joins the merchant number, the local time as 14 digits and a random number from 0 to
            // 998 without padding, so lengths vary. For example, merchant number 12345 with random
            // 7 gives 12345, then the 14 time digits, then 7.
            Random ran = new Random();
            return string.Format("{0}{1}{2}", Config.Wx_MCHID, DateTime.Now.ToString("yyyyMMddHHmmss"), ran.Next(999));
        }

        /// <summary>
        /// 生成时间戳
        /// </summary>
        /// <returns></returns>
        private string GenerateTimeStamp()
        {
            // Gives whole seconds since the Unix epoch in UTC. Convert.ToInt64 rounds the
            // fractional seconds to the nearest whole number instead of truncating, so 10.6
            // becomes 11.
            TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
            return Convert.ToInt64(ts.TotalSeconds).ToString();
        }

        /// <summary>
        /// 生成随机串
        /// </summary>
        /// <returns></returns>
        private string GenerateNonceStr()
        {
            // Yields 32 hex characters, a new GUID with its hyphens removed.
            return Guid.NewGuid().ToString().Replace("-", "");
        }

        /// <summary>
        /// 格式化参数
        /// <param name="map">Map集合</param>
        /// </summary>
        /// <returns>URL查询属性字符串</returns>
        private string ToUrlParams(SortedDictionary<string, object> map)
        {
            // Joins key=value pairs in the map's sorted key order, then Trim drops the trailing
            // ampersand. For example, {a:1, b:2} builds a=1&b=2&, which is trimmed to a=1&b=2. An
            // empty map gives an empty string.
            string buff = "";
            foreach (KeyValuePair<string, object> pair in map)
            {
                buff += pair.Key + "=" + pair.Value + "&";
            }
            buff = buff.Trim('&');
            return buff;
        }
    }
}
