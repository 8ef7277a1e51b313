using System;

namespace ElreNex.Common.Payment
{
    /// <summary>
    /// Thrown by WxPayData when a reply is empty or its sign is missing or wrong, and by
    /// WxPayDefaultLogic when a unified order reply has no code_url.
    /// </summary>
    public class WxPayException : Exception
    {
        public WxPayException(string msg) : base(msg) { }
    }
}
