namespace ElreNex.Common.Payment
{
    /// <summary>
    /// 支付配置：商户号与密钥取自 HstyPayConfig，其余由调用方设置
    /// </summary>
    public class Config
    {
        /// <summary>
        /// 公众账号ID(必填)
        /// </summary>
        public static string Wx_AppId { get; set; }

        /// <summary>
        /// 商户号，即 HstyPayConfig.MachId
        /// </summary>
        public static string Wx_MCHID
        {
            get { return HstyPayConfig.MachId; }
        }

        /// <summary>
        /// 商户支付密钥，即 HstyPayConfig.MachKey
        /// </summary>
        public static string Wx_Key
        {
            get { return HstyPayConfig.MachKey; }
        }

        /// <summary>
        /// 支付结果通知回调地址(扫码支付必填)
        /// </summary>
        public static string Wx_NOTIFY_URL { get; set; }

        /// <summary>
        /// 终端IP(扫码支付模式二必填)
        /// </summary>
        public static string Wx_IP { get; set; }

        /// <summary>
        /// 商户证书(PKCS#12)路径，退款时使用，证书密码为商户号
        /// </summary>
        public static string Wx_SSLCERT_PATH { get; set; }

        private static string _apiUrl = "https://api.mch.weixin.qq.com/";
        /// <summary>
        /// 支付服务地址，各接口路径接在其后
        /// </summary>
        public static string Wx_ApiUrl
        {
            get { return _apiUrl; }
            set { _apiUrl = value; }
        }
    }
}
