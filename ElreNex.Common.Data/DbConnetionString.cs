namespace ElreNex.Common.Data
{
    /// <summary>
    /// 设置连接信息
    /// Static settings read by DbHelper; the connection and provider values are taken when its
    /// single instance is built and again on ResetDbConnectString.
    /// </summary>
    public class DbConnetionString
    {
        /// <summary>
        /// 设置系统数据库连接
        /// </summary>
        public static string SetConnectingString
        {
            get { return _setConnectionString; }
            set
            {
                _setConnectionString = value;

            }
        }

        private static string _setConnectionString = string.Empty;

        /// <summary>
        /// 设置连接数据库的驱动包
        /// </summary>
        public static string SetProviderName
        {
            get { return _setProviderName; }
            set { _setProviderName = value; }
        }

        private static string _setProviderName = string.Empty;

        /// <summary>
        /// 设置ADO.NET命令执行超过时间
        /// </summary>
        public static int SetCommandTimeout
        {
            set { _setCommandTimeout = value; }
            get { return _setCommandTimeout; }
        }

        /// <summary>
        /// Applied to every command DbHelper builds; the default 0 is passed to CommandTimeout
        /// unchanged.
        /// </summary>
        private static int _setCommandTimeout = 0;
    }
}
