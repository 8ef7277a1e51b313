/*
 * Holds a merchant number and a merchant payment key in process-wide static fields. Both start as
 * empty strings, and every reader and writer shares one copy with no validation.
 */
namespace ElreNex.Common.Payment
{
    public class HstyPayConfig
    {
        private static string _machid = string.Empty;
        /// <summary>
        /// 商户号(必填)
        /// </summary>
        public static string MachId
        {
            get { return HstyPayConfig._machid; }
            set { HstyPayConfig._machid = value; }
        }

        private static string _machkey = string.Empty;
        /// <summary>
        /// 商户支付密钥Key(必填)
        /// </summary>
        public static string MachKey
        {
            get { return HstyPayConfig._machkey; }
            set { HstyPayConfig._machkey = value; }
        }
    }
}
