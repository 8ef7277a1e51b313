/*
 * Holds payment request or response fields in a key-sorted map, converts them to and from a flat
 * <xml> element, and computes or checks their MD5 signature. For a request, call SetValue for each
 * field, then SetValue("sign", MakeSign()), then ToXml. For a reply, call FromXml, then CheckSign.
 * The ordinal key order gives MakeSign its field order.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace ElreNex.Common.Payment
{
    /// <summary>
    /// 支付服务的请求与应答数据：按键名排序的键值表，与XML互转并签名
    /// </summary>
    public class WxPayData
    {
        /// <summary>
        /// Ordinal comparison sorts keys by character code, so "appid" comes before "body" and
        /// uppercase letters come before lowercase.
        /// </summary>
        private SortedDictionary<string, object> m_values = new SortedDictionary<string, object>(StringComparer.Ordinal);

        public void SetValue(string key, object value)
        {
            m_values[key] = value;
        }

        /// <summary>
        /// 键不存在时返回 null
        /// </summary>
        public object GetValue(string key)
        {
            object value;
            m_values.TryGetValue(key, out value);
            return value;
        }

        public bool IsSet(string key)
        {
            return m_values.ContainsKey(key);
        }

        public SortedDictionary<string, object> GetValues()
        {
            return m_values;
        }

        /// <summary>
        /// 全部字段写入 &lt;xml&gt; 根节点
        /// </summary>
        public string ToXml()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("xml");
            doc.AppendChild(root);
            foreach (KeyValuePair<string, object> pair in m_values)
            {
                XmlElement element = doc.CreateElement(pair.Key);
                // Convert.ToString turns a null value into an empty string, which gives an empty
                // element.
                element.InnerText = Convert.ToString(pair.Value);
                root.AppendChild(element);
            }
            return doc.OuterXml;
        }

        public SortedDictionary<string, object> FromXml(string xml)
        {
            if (string.IsNullOrEmpty(xml))
            {
                throw new WxPayException("将空的xml串转换为WxPayData不合法!");
            }
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            // Only direct child elements of the root are read, each as its inner text. They are
            // merged into the existing values, replacing keys with the same name, and the map
            // returned is the live internal one.
            foreach (XmlNode node in doc.DocumentElement.ChildNodes)
            {
                if (node.NodeType == XmlNodeType.Element)
                {
                    m_values[node.Name] = node.InnerText;
                }
            }
            return m_values;
        }

        /// <summary>
        /// 非空字段(sign除外)按键名排序以 key=value&amp; 连接，接 key=商户密钥，MD5后转大写
        /// </summary>
        public string MakeSign()
        {
            StringBuilder text = new StringBuilder();
            foreach (KeyValuePair<string, object> pair in m_values)
            {
                string value = Convert.ToString(pair.Value);
                if (pair.Key != "sign" && !string.IsNullOrEmpty(value))
                {
                    text.Append(pair.Key).Append('=').Append(value).Append('&');
                }
            }
            // Example: appid=a, body empty, nonce_str=n and sign=X give "appid=a&nonce_str=n&key="
            // followed by Wx_Key. The hash is written as 32 uppercase hex digits.
            text.Append("key=").Append(Config.Wx_Key);
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text.ToString()));
                StringBuilder hex = new StringBuilder();
                foreach (byte b in hash)
                {
                    hex.Append(b.ToString("X2"));
                }
                return hex.ToString();
            }
        }

        /// <summary>
        /// 签名缺失或不符时抛出 WxPayException
        /// </summary>
        public bool CheckSign()
        {
            if (string.IsNullOrEmpty(Convert.ToString(GetValue("sign"))))
            {
                throw new WxPayException("WxPayData签名不存在!");
            }
            // The comparison is ordinal and case-sensitive. This method never returns false; it
            // returns true or throws.
            if (GetValue("sign").ToString() != MakeSign())
            {
                throw new WxPayException("WxPayData签名验证错误!");
            }
            return true;
        }
    }
}
