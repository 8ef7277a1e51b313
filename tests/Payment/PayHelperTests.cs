/*
 * Runs PayHelper against a local pay service that each test instance starts on port 18087, after
 * pointing the static Config and HstyPayConfig settings at it. Each test calls a PayHelper method,
 * parses the JSON it returns and checks `success` together with the `message` or `returnData`
 * text. Payer plays the payer's side through the service's control URL. MicroPayWithPayer starts a
 * payer on another thread one second after MicroPay begins, so MicroPay is seen waiting for a
 * confirmation. xUnit builds a new instance for every test, so the constructor resets any setting
 * a test changes.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using ElreNex.Common.Payment;
using Newtonsoft.Json.Linq;
using Xunit;
using Service = PayServiceStandIn.PayServiceStandIn;

namespace Tests.Payment
{
    public class PayHelperTests : IDisposable
    {
        /// <summary>
        /// The same key signs on both sides: the service checks requests with it, and
        /// HstyPayConfig.MachKey gets it too. A test that changes MachKey therefore gets a sign
        /// error back.
        /// </summary>
        private const string Key = "0123456789abcdef0123456789abcdef";
        /// <summary>
        /// Every test instance starts its own service on this fixed port. Dispose stops it before
        /// the next test's instance starts another.
        /// </summary>
        private readonly Service service = new Service(Key, 18087);
        /// <summary>
        /// PayHelper.Instance is a single shared object. It reads the static settings assigned
        /// below rather than holding its own copy.
        /// </summary>
        private readonly PayHelper pay = PayHelper.Instance;

        public PayHelperTests()
        {
            // All settings are rewritten here for every test. This undoes the emptied or wrong
            // values that earlier tests leave in these static fields.
            Config.Wx_ApiUrl = service.Url;
            Config.Wx_AppId = "wx2421b1c4370ec43b";
            Config.Wx_NOTIFY_URL = "http://127.0.0.1/notify";
            Config.Wx_IP = "127.0.0.1";
            Config.Wx_SSLCERT_PATH = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Payment", "merchant.p12");
            HstyPayConfig.MachId = "1900000109";
            HstyPayConfig.MachKey = Key;
        }

        public void Dispose()
        {
            service.Dispose();
        }

        /// <summary>The payer's side, through the stand-in's control requests: "pay" or "close".</summary>
        private void Payer(string action, string outTradeNo)
        {
            // Sends an empty POST to the control path. The order is named only by the
            // `out_trade_no` query value.
            new WebClient().UploadString(service.Url + "control/" + action + "?out_trade_no=" + outTradeNo, "");
        }

        /// <summary>MicroPay while the payer, a second later, pays or closes the order.</summary>
        private JObject MicroPayWithPayer(string action, string outTradeNo, string goodsDetail)
        {
            // The one-second delay means MicroPay has already sent its request and is waiting when
            // the payer acts. Join makes sure the control request has finished before the result
            // is checked.
            var payer = new Thread(() => { Thread.Sleep(1000); Payer(action, outTradeNo); });
            payer.Start();
            // Uses a fixed 18-digit auth code, which the service accepts. Compare the five-digit
            // code that fails further down.
            JObject result = Json(pay.MicroPay("POS1", "127.0.0.1", outTradeNo, "134567890123456789", goodsDetail, "感冒灵", 100));
            payer.Join();
            return result;
        }

        private static JObject Json(string json)
        {
            return JObject.Parse(json);
        }

        private string NativeOrder(string outTradeNo)
        {
            // The JSON's `returnData` holds the pay URL that the service issued for the order.
            return (string)Json(pay.NativePay_GetPayUrl("POS1", outTradeNo, null, "P01", "感冒灵", 100))["returnData"];
        }

        [Fact]
        public void MicroPayWaitsForThePayer()
        {
            JObject result = MicroPayWithPayer("pay", "MP001", null);

            Assert.Equal("True", (string)result["success"]);
            // The message carries the service's XML reply, and its trade state shows the payment
            // went through.
            Assert.Contains("<trade_state>SUCCESS</trade_state>", (string)result["message"]);
        }

        [Fact]
        public void MicroPayNeverConfirmedAnswersFalse()
        {
            // No payer thread runs here, so nothing confirms the payment and MicroPay ends with
            // its "not confirmed" message.
            JObject result = Json(pay.MicroPay("POS1", "127.0.0.1", "MP004", "134567890123456789", null, "感冒灵", 100));

            Assert.Equal("False", (string)result["success"]);
            Assert.Equal("刷卡支付失败,用户未确认支付!", (string)result["message"]);
        }

        [Fact]
        public void GoodsDetailIsSentWithBothPayments()
        {
            string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Payment.log");
            // The log is deleted first, so the lines searched below come only from these two
            // calls.
            File.Delete(log);
            const string goods = "{\"goods_detail\":[{\"goods_id\":\"P01\",\"quantity\":1,\"price\":100}]}";
            Assert.Equal("True", (string)MicroPayWithPayer("pay", "MP005", goods)["success"]);
            Assert.Equal("True", (string)Json(pay.NativePay_GetPayUrl("POS1", "NP003", goods, "P01", "感冒灵", 100))["success"]);

            // Keeps only log lines whose `detail` element holds the goods JSON exactly as passed
            // in. Each payment's trade number must then appear among them.
            string[] sent = File.ReadAllLines(log).Where(l => l.Contains("<detail>" + goods + "</detail>")).ToArray();
            Assert.Contains(sent, l => l.Contains("<out_trade_no>MP005</out_trade_no>"));
            Assert.Contains(sent, l => l.Contains("<out_trade_no>NP003</out_trade_no>"));
        }

        [Fact]
        public void FailureRepliesAnswerFalseWithTheServiceMessage()
        {
            // The first call creates NP004. Sending the same trade number again makes the service
            // answer with its duplicate-order error.
            NativeOrder("NP004");
            JObject reused = Json(pay.NativePay_GetPayUrl("POS1", "NP004", null, "P01", "感冒灵", 100));
            Assert.Equal("False", (string)reused["success"]);
            Assert.Contains("商户订单号重复", (string)reused["message"]);

            // Closing the order while MicroPay waits gives the failure message with the returned
            // result appended.
            JObject closed = MicroPayWithPayer("close", "MP006", null);
            Assert.Equal("False", (string)closed["success"]);
            Assert.StartsWith("刷卡支付失败,返回支付结果:", (string)closed["message"]);

            // With a wrong key, the service rejects the sign on unified order, order query and
            // refund query alike. The next test's constructor restores the key.
            HstyPayConfig.MachKey = "wrong-key";
            foreach (string json in new[] { pay.NativePay_GetPayUrl("POS1", "NP005", null, "P01", "感冒灵", 100), pay.OrderQuery(null, "NP004"), pay.RefundQuery(null, null, "NP004", null, null) })
            {
                Assert.Equal("False", (string)Json(json)["success"]);
                Assert.Contains("签名错误", (string)Json(json)["message"]);
            }
        }

        [Fact]
        public void MicroPayFailsOnBadAuthCodeOrWrongKey()
        {
            // A five-digit auth code is refused by the service as a business failure.
            JObject badCode = Json(pay.MicroPay("POS1", "127.0.0.1", "MP002", "12345", null, "感冒灵", 100));
            Assert.Equal("False", (string)badCode["success"]);
            Assert.Contains("处理业务逻辑失败", (string)badCode["message"]);

            HstyPayConfig.MachKey = "wrong-key";
            JObject wrongKey = Json(pay.MicroPay("POS1", "127.0.0.1", "MP003", "134567890123456789", null, "感冒灵", 100));
            Assert.Equal("False", (string)wrongKey["success"]);
            Assert.Contains("签名错误", (string)wrongKey["message"]);
        }

        [Fact]
        public void PrePayUrlIsBuiltAndSignedLocally()
        {
            JObject result = Json(pay.NativePay_GetPrePayUrl("P01"));
            string url = (string)result["returnData"];

            Assert.StartsWith("weixin://wxpay/bizpayurl?", url);
            // Splits the URL's query part into name/value pairs.
            var fields = url.Substring(url.IndexOf('?') + 1).Split('&').Select(p => p.Split('=')).ToDictionary(p => p[0], p => p[1]);
            Assert.Equal("P01", fields["product_id"]);
            // Service.Sign recomputes the sign over the returned fields with the shared key. A
            // match, with zero requests counted, shows the URL was built and signed without
            // calling the service.
            Assert.Equal(Service.Sign(fields, Key), fields["sign"]);
            Assert.Equal(0, service.Requests);
        }

        [Fact]
        public void PayUrlComesFromAnUnpaidUnifiedOrder()
        {
            // The `pr=` form comes from the service's unified order, unlike the `product_id` form
            // built locally.
            Assert.StartsWith("weixin://wxpay/bizpayurl?pr=", NativeOrder("NP001"));

            JObject query = Json(pay.OrderQuery(null, "NP001"));
            Assert.Equal("True", (string)query["success"]);
            // A unified order alone leaves the trade in NOTPAY.
            Assert.Contains("<trade_state>NOTPAY</trade_state>", (string)query["returnData"]);
        }

        [Fact]
        public void RefundNeedsAPaidOrder()
        {
            NativeOrder("NP002");
            // Refunding an unpaid order is refused with TRADE_STATE_ERROR in `returnData`.
            JObject unpaid = Json(pay.Refund("POS1", null, "NP002", "R002", 100, 100));
            Assert.Equal("False", (string)unpaid["success"]);
            Assert.Contains("TRADE_STATE_ERROR", (string)unpaid["returnData"]);

            Payer("pay", "NP002");
            // Once the order is paid, a partial refund of 60 out of 100 is accepted.
            JObject refund = Json(pay.Refund("POS1", null, "NP002", "R002", 100, 60));
            Assert.Equal("True", (string)refund["success"]);

            JObject query = Json(pay.RefundQuery("POS1", null, null, "R002", null));
            Assert.Equal("True", (string)query["success"]);
            // The refund query reports the first refund's amount as `refund_fee_0`.
            Assert.Contains("<refund_fee_0>60</refund_fee_0>", (string)query["returnData"]);
        }

        [Fact]
        public void UnknownOrderAndRefundGiveTheErrorCode()
        {
            JObject order = Json(pay.OrderQuery(null, "NOPE"));
            Assert.Equal("False", (string)order["success"]);
            Assert.Contains("ORDERNOTEXIST", (string)order["message"]);
            Assert.Contains("此交易订单号不存在", (string)order["message"]);

            // Looks up an unknown refund through the fourth argument; the message carries the
            // error code.
            JObject refund = Json(pay.RefundQuery(null, null, null, "NOPE", null));
            Assert.Equal("False", (string)refund["success"]);
            Assert.Contains("REFUNDNOTEXIST", (string)refund["message"]);
        }

        [Fact]
        public void ParameterAndMerchantChecksAnswerWithoutTheService()
        {
            // Each call leaves out one required value, and the message names the field concerned.
            // None of these calls reaches the service.
            Assert.Contains("product_id", (string)Json(pay.NativePay_GetPrePayUrl(""))["message"]);
            Assert.Contains("transaction_id", (string)Json(pay.Refund(null, null, null, "R1", 1, 1))["message"]);
            Assert.Contains("out_refund_no", (string)Json(pay.Refund(null, null, "NP", null, 1, 1))["message"]);
            Assert.Contains("total_fee", (string)Json(pay.Refund(null, null, "NP", "R1", 1, 0))["message"]);
            Assert.Contains("transaction_id", (string)Json(pay.OrderQuery(null, ""))["message"]);
            Assert.Contains("refund_id", (string)Json(pay.RefundQuery(null, null, null, null, null))["message"]);

            // Settings are cleared one after another and stay cleared, so the later assertions
            // also show which check runs first. With KEY and MCHID both empty the message names
            // MCHID. With APPID gone as well it names APPID.
            Config.Wx_IP = "";
            Assert.Contains("终端IP", (string)Json(pay.NativePay_GetPayUrl(null, "NP", null, "P01", "b", 1))["message"]);
            Config.Wx_NOTIFY_URL = "";
            Assert.Contains("NOTIFY_URL", (string)Json(pay.NativePay_GetPrePayUrl("P01"))["message"]);
            HstyPayConfig.MachKey = "";
            Assert.Contains("KEY", (string)Json(pay.OrderQuery(null, "NP"))["message"]);
            Assert.Contains("KEY", (string)Json(pay.MicroPay(null, null, "MP", "134567890123456789", null, "b", 1))["message"]);
            HstyPayConfig.MachId = "";
            Assert.Contains("MCHID", (string)Json(pay.RefundQuery(null, null, "NP", null, null))["message"]);
            Config.Wx_AppId = null;
            JObject noAppId = Json(pay.Refund(null, null, "NP", "R1", 1, 1));
            Assert.Equal("False", (string)noAppId["success"]);
            Assert.Contains("APPID", (string)noAppId["message"]);

            // The request counter stays at zero, so every one of these answers was given locally.
            Assert.Equal(0, service.Requests);
        }

        [Fact]
        public void CheckSignRejectsAMissingOrAlteredSign()
        {
            var data = new WxPayData();
            data.SetValue("return_code", "SUCCESS");
            data.SetValue("total_fee", 100);
            // A WxPayData with no `sign` field fails CheckSign with an exception.
            Assert.Throws<WxPayException>(() => data.CheckSign());

            // The sign is made over the current fields and survives the XML round trip. Changing
            // `total_fee` afterwards no longer matches the sign, so CheckSign throws.
            data.SetValue("sign", data.MakeSign());
            var reply = new WxPayData();
            reply.FromXml(data.ToXml());
            Assert.True(reply.CheckSign());

            reply.SetValue("total_fee", "1");
            Assert.Throws<WxPayException>(() => reply.CheckSign());
        }
    }
}
