namespace ElreNex.Common.Payment
{
    /// <summary>
    /// 接口返回结果(序列化为JSON)
    /// </summary>
    public class spResult
    {
        /// <summary>
        /// "True" 或 "False"
        /// </summary>
        public string success { get; set; }

        public string message { get; set; }

        public string returnData { get; set; }
    }
}
