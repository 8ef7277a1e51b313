// STAND-IN for the mobile payment service (a billing service that cannot be reached here).
// A small HTTP server on 127.0.0.1 (HttpListener), started with the merchant key, serving the five calls
// that ElreNex.Common.Payment makes: pay/micropay, pay/orderquery, pay/unifiedorder, secapi/pay/refund
// and pay/refundquery. It checks each request's MD5 sign, keeps orders and refunds in memory and answers
// signed XML. It answers unpaid: a micropay stays USERPAYING and a native order NOTPAY until a control
// request, POST /control/pay?out_trade_no=..., marks it paid as a payer would; POST /control/close?out_trade_no=...
// closes it unpaid, as the service does when the payer gives up.
// Start: mono PayServiceStandIn.exe <merchant key> [port]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;

namespace PayServiceStandIn
{
    public class PayServiceStandIn : IDisposable
    {
        private class Order
        {
            public string OutTradeNo, TransactionId, State, TradeType;
            public int TotalFee, Refunded;
        }

        private class Refund
        {
            public string OutRefundNo, RefundId;
            public Order Order;
            public int Fee;
        }

        private readonly string key;
        private readonly HttpListener listener = new HttpListener();
        private readonly List<Order> orders = new List<Order>();
        private readonly List<Refund> refunds = new List<Refund>();
        private int sequence;

        /// <summary>Number of payment calls received (control requests not counted).</summary>
        public int Requests { get; private set; }

        public string Url { get; private set; }

        public PayServiceStandIn(string key, int port)
        {
            this.key = key;
            Url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Url);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public static void Main(string[] args)
        {
            using (var service = new PayServiceStandIn(args[0], args.Length > 1 ? int.Parse(args[1]) : 8087))
            {
                Console.WriteLine("payment service stand-in on " + service.Url + " (Ctrl+C to stop)");
                Thread.Sleep(Timeout.Infinite);
            }
        }

        public void Dispose()
        {
            listener.Close();
        }

        /// <summary>The service's MD5 sign: non-empty fields but sign, in key order, then key=merchant key.</summary>
        public static string Sign(IDictionary<string, string> fields, string key)
        {
            string text = string.Join("&", fields.Where(f => f.Key != "sign" && f.Value != "")
                .OrderBy(f => f.Key, StringComparer.Ordinal).Select(f => f.Key + "=" + f.Value)) + "&key=" + key;
            using (var md5 = MD5.Create())
            {
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("X2")));
            }
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                string reply;
                lock (orders)
                {
                    reply = Handle(context.Request);
                }
                byte[] body = Encoding.UTF8.GetBytes(reply);
                context.Response.ContentType = "text/xml";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        private string Handle(HttpListenerRequest request)
        {
            string path = request.Url.AbsolutePath;
            if (path == "/control/pay" || path == "/control/close")
            {
                Order order = orders.FirstOrDefault(o => o.OutTradeNo == request.QueryString["out_trade_no"]);
                if (order != null) order.State = path == "/control/pay" ? "SUCCESS" : "CLOSED";
                return order != null ? "OK" : "ORDERNOTEXIST";
            }
            Requests++;
            var fields = new Dictionary<string, string>();
            try
            {
                var doc = new XmlDocument();
                doc.LoadXml(new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd());
                foreach (XmlNode node in doc.DocumentElement.ChildNodes) fields[node.Name] = node.InnerText;
            }
            catch (XmlException)
            {
                return Fail("XML格式错误");
            }
            string sign;
            // The sign is the only check made on the caller. appid, mch_id and device_info are
            // only copied into the answer and never matched to a registered merchant. So any
            // values pass here, where the real service turns away a merchant it does not know.
            if (!fields.TryGetValue("sign", out sign) || sign != Sign(fields, key)) return Fail("签名错误");

            var answer = new Dictionary<string, string> { { "return_code", "SUCCESS" }, { "return_msg", "OK" } };
            foreach (string name in new[] { "appid", "mch_id", "device_info" })
                if (fields.ContainsKey(name)) answer[name] = fields[name];
            answer["nonce_str"] = Guid.NewGuid().ToString("N");
            switch (path)
            {
                case "/pay/micropay": MicroPay(fields, answer); break;
                case "/pay/unifiedorder": UnifiedOrder(fields, answer); break;
                case "/pay/orderquery": OrderQuery(fields, answer); break;
                // The refund call is served over plain HTTP and asks for no client certificate.
                // The real service's secapi refund call requires the merchant's certificate.
                case "/secapi/pay/refund": RefundOrder(fields, answer); break;
                case "/pay/refundquery": RefundQuery(fields, answer); break;
                default: return Fail("接口不存在");
            }
            answer["sign"] = Sign(answer, key);
            return ToXml(answer);
        }

        private Order NewOrder(Dictionary<string, string> fields, string state, string tradeType)
        {
            var order = new Order
            {
                OutTradeNo = Field(fields, "out_trade_no"),
                TransactionId = "42000" + DateTime.Now.ToString("yyyyMMdd") + (++sequence).ToString("D10"),
                TotalFee = int.Parse(Field(fields, "total_fee")),
                State = state,
                TradeType = tradeType
            };
            orders.Add(order);
            return order;
        }

        private void MicroPay(Dictionary<string, string> fields, Dictionary<string, string> answer)
        {
            if (!Regex.IsMatch(Field(fields, "auth_code"), "^1[0-5][0-9]{16}$"))
            {
                Error(answer, "AUTH_CODE_INVALID", "授权码检验错误");
                return;
            }
            if (orders.Any(o => o.OutTradeNo == Field(fields, "out_trade_no")))
            {
                Error(answer, "OUT_TRADE_NO_USED", "商户订单号重复");
                return;
            }
            NewOrder(fields, "USERPAYING", "MICROPAY");
            Error(answer, "USERPAYING", "需要用户输入支付密码");
        }

        private void UnifiedOrder(Dictionary<string, string> fields, Dictionary<string, string> answer)
        {
            if (Field(fields, "notify_url") == "" || Field(fields, "spbill_create_ip") == "" || Field(fields, "trade_type") != "NATIVE")
            {
                Error(answer, "PARAM_ERROR", "参数错误");
                return;
            }
            if (orders.Any(o => o.OutTradeNo == Field(fields, "out_trade_no")))
            {
                Error(answer, "OUT_TRADE_NO_USED", "商户订单号重复");
                return;
            }
            NewOrder(fields, "NOTPAY", "NATIVE");
            answer["result_code"] = "SUCCESS";
            answer["trade_type"] = "NATIVE";
            answer["prepay_id"] = "wx" + Guid.NewGuid().ToString("N");
            answer["code_url"] = "weixin://wxpay/bizpayurl?pr=" + Guid.NewGuid().ToString("N").Substring(0, 7);
        }

        private Order FindOrder(Dictionary<string, string> fields)
        {
            string transactionId = Field(fields, "transaction_id"), outTradeNo = Field(fields, "out_trade_no");
            return orders.FirstOrDefault(o => transactionId != "" ? o.TransactionId == transactionId : o.OutTradeNo == outTradeNo);
        }

        private void OrderQuery(Dictionary<string, string> fields, Dictionary<string, string> answer)
        {
            Order order = FindOrder(fields);
            if (order == null)
            {
                Error(answer, "ORDERNOTEXIST", "此交易订单号不存在");
                return;
            }
            answer["result_code"] = "SUCCESS";
            answer["trade_state"] = order.State;
            answer["trade_type"] = order.TradeType;
            answer["out_trade_no"] = order.OutTradeNo;
            answer["transaction_id"] = order.TransactionId;
            answer["total_fee"] = order.TotalFee.ToString();
        }

        private void RefundOrder(Dictionary<string, string> fields, Dictionary<string, string> answer)
        {
            Order order = FindOrder(fields);
            int fee;
            if (order == null)
            {
                Error(answer, "ORDERNOTEXIST", "订单不存在");
            }
            else if (order.State != "SUCCESS" && order.State != "REFUND")
            {
                Error(answer, "TRADE_STATE_ERROR", "订单未支付");
            }
            else if (Field(fields, "total_fee") != order.TotalFee.ToString() || !int.TryParse(Field(fields, "refund_fee"), out fee) || fee <= 0)
            {
                Error(answer, "PARAM_ERROR", "金额参数错误");
            }
            else if (refunds.Any(r => r.OutRefundNo == Field(fields, "out_refund_no")))
            {
                Error(answer, "PARAM_ERROR", "退款单号重复");
            }
            else if (order.Refunded + fee > order.TotalFee)
            {
                Error(answer, "NOTENOUGH", "退款金额大于订单金额");
            }
            else
            {
                var refund = new Refund { OutRefundNo = Field(fields, "out_refund_no"), RefundId = "50000" + (++sequence).ToString("D12"), Order = order, Fee = fee };
                refunds.Add(refund);
                order.Refunded += fee;
                order.State = "REFUND";
                answer["result_code"] = "SUCCESS";
                answer["transaction_id"] = order.TransactionId;
                answer["out_trade_no"] = order.OutTradeNo;
                answer["out_refund_no"] = refund.OutRefundNo;
                answer["refund_id"] = refund.RefundId;
                answer["refund_fee"] = fee.ToString();
                answer["total_fee"] = order.TotalFee.ToString();
            }
        }

        private void RefundQuery(Dictionary<string, string> fields, Dictionary<string, string> answer)
        {
            string refundId = Field(fields, "refund_id"), outRefundNo = Field(fields, "out_refund_no");
            Order order = FindOrder(fields);
            List<Refund> found = refunds.Where(r => refundId != "" ? r.RefundId == refundId
                : outRefundNo != "" ? r.OutRefundNo == outRefundNo : r.Order == order).ToList();
            if (found.Count == 0)
            {
                Error(answer, "REFUNDNOTEXIST", "退款订单查询失败");
                return;
            }
            answer["result_code"] = "SUCCESS";
            answer["transaction_id"] = found[0].Order.TransactionId;
            answer["out_trade_no"] = found[0].Order.OutTradeNo;
            answer["total_fee"] = found[0].Order.TotalFee.ToString();
            answer["refund_count"] = found.Count.ToString();
            for (int i = 0; i < found.Count; i++)
            {
                answer["out_refund_no_" + i] = found[i].OutRefundNo;
                answer["refund_id_" + i] = found[i].RefundId;
                answer["refund_fee_" + i] = found[i].Fee.ToString();
                // Every refund is reported as SUCCESS as soon as it is made. The real service can
                // first report a refund as still processing.
                answer["refund_status_" + i] = "SUCCESS";
            }
        }

        private static string Field(Dictionary<string, string> fields, string name)
        {
            string value;
            return fields.TryGetValue(name, out value) ? value : "";
        }

        private static void Error(Dictionary<string, string> answer, string code, string text)
        {
            answer["result_code"] = "FAIL";
            answer["err_code"] = code;
            answer["err_code_des"] = text;
        }

        private static string Fail(string message)
        {
            return ToXml(new Dictionary<string, string> { { "return_code", "FAIL" }, { "return_msg", message } });
        }

        private static string ToXml(Dictionary<string, string> fields)
        {
            var doc = new XmlDocument();
            XmlElement root = doc.CreateElement("xml");
            doc.AppendChild(root);
            foreach (var field in fields)
            {
                XmlElement element = doc.CreateElement(field.Key);
                element.InnerText = field.Value;
                root.AppendChild(element);
            }
            return doc.OuterXml;
        }
    }
}
