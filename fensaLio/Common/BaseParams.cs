namespace SR.Common
{
    /// <summary>
    /// 全局参数：当前用户、配置文件路径与河北追溯接口设置
    /// </summary>
    public class BaseParams
    {
        /// <summary>
        /// 当前用户编码
        /// </summary>
        public static string UserCode { get; set; }

        /// <summary>
        /// 当前用户名称
        /// </summary>
        public static string Name { get; set; }

        /// <summary>
        /// 程序目录下的配置文件路径
        /// </summary>
        public static string ConfigFilePath { get; set; }

        /// <summary>
        /// 企业编号
        /// </summary>
        public static string HeBei_QiYeBH { get; set; }

        /// <summary>
        /// 企业名称
        /// </summary>
        public static string HeBei_QiYeMC { get; set; }

        /// <summary>
        /// 上报文件路径
        /// </summary>
        public static string HeBei_UploadFilePath { get; set; }

        /// <summary>
        /// 每日上传时间(HH:mm:ss)
        /// </summary>
        public static string HeBei_UploadTime { get; set; }
    }
}
