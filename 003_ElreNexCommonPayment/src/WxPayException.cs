using System;

namespace ElreNex.Common.Payment
{
    /// <summary>
    /// Carries only a message; nothing shown here throws it.
    /// </summary>
    public class WxPayException : Exception
    {
        public WxPayException(string msg) : base(msg) { }
    }
}
