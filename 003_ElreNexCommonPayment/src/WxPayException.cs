using System;

namespace ElreNex.Common.Payment
{
    /// <summary>
    /// Thrown by WxPayData when a reply is empty or its sign is missing or wrong.
    /// </summary>
    public class WxPayException : Exception
    {
        public WxPayException(string msg) : base(msg) { }
    }
}
