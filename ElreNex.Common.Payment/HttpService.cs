/*
 * Sends an XML body as a UTF-8 POST to the payment API host set in Config and returns the response
 * body, read as UTF-8. A client certificate can be attached.
 */
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace ElreNex.Common.Payment
{
    /// <summary>
    /// 向支付服务提交XML请求
    /// </summary>
    public class HttpService
    {
        /// <summary>
        /// 以UTF-8提交XML，返回应答文本；url 的路径接在 Config.Wx_ApiUrl 之后
        /// </summary>
        public static string Post(string xml, string url, bool isUseCert, int timeout)
        {
            Uri target = new Uri(new Uri(Config.Wx_ApiUrl), new Uri(url).PathAndQuery);
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(target);
            request.Method = "POST";
            // timeout is given in seconds, so 6 becomes 6000 ms.
            request.Timeout = timeout * 1000;
            request.ContentType = "text/xml";
            if (isUseCert)
            {
                request.ClientCertificates.Add(new X509Certificate2(Config.Wx_SSLCERT_PATH, Config.Wx_MCHID));
            }
            byte[] body = Encoding.UTF8.GetBytes(xml);
            request.ContentLength = body.Length;
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(body, 0, body.Length);
            }
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
