using System.Text;

namespace SR.Common
{
    public class Common
    {
        /// <summary>
        /// GB2312 一级汉字(按拼音排序)各声母首字的区位码
        /// </summary>
        private static readonly int[] pymStart = { 45217, 45253, 45761, 46318, 46826, 47010, 47297, 47614, 48119, 49062, 49324, 49896, 50371, 50614, 50622, 50906, 51387, 51446, 52218, 52698, 52980, 53689, 54481, 55290 };

        private const string pymLetters = "ABCDEFGHJKLMNOPQRSTWXYZ";

        /// <summary>
        /// 取汉字拼音首字母，如 "河北省" 得 "HBS"；字母数字原样大写，其余字符略去
        /// </summary>
        public static string GetPym(string text)
        {
            StringBuilder pym = new StringBuilder();
            Encoding gb2312 = Encoding.GetEncoding(936);
            foreach (char c in text ?? "")
            {
                if (c < 128)
                {
                    if (char.IsLetterOrDigit(c))
                    {
                        pym.Append(char.ToUpperInvariant(c));
                    }
                    continue;
                }
                byte[] bytes = gb2312.GetBytes(c.ToString());
                int code = bytes.Length == 2 ? bytes[0] * 256 + bytes[1] : 0;
                for (int i = 0; i < pymLetters.Length; i++)
                {
                    if (code >= pymStart[i] && code < pymStart[i + 1])
                    {
                        pym.Append(pymLetters[i]);
                        break;
                    }
                }
            }
            return pym.ToString();
        }
    }
}
