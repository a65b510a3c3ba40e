/*
 * Extension helpers that turn strings and Json.NET tokens into nullable numbers, booleans and
 * dates, measure, cut and encode text as GB2312 bytes, convert Unix timestamps, check JSON
 * containers for required properties, copy same-named properties between objects and flatten JSON
 * into CSV. The parse helpers share one pattern: a successful TryParse gives the value, and a
 * failure gives null unless FailThrow is true, in which case an Exception is thrown. The JToken
 * variants return null for a null token and otherwise parse the token's ToString() text. The CSV
 * writers pass every value through CSV转义, and GB2312SubStr calls GetGB2312Length to detect that it
 * has consumed the whole input.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace fenterel
{
    public static class Cls_数据类型扩展
    {
        #region TryParse转换相关
        /// <summary>
        /// Reads the token's text as a number of seconds, fractions allowed, and converts it
        /// through ConvertIntDateTime; a null token gives null without throwing, even when
        /// FailThrow is true.
        /// </summary>
        public static DateTime? unixToDateTime(this JToken t, bool FailThrow = false)
        {
            DateTime? d = null;
            if (t != null)
            {
                double unix;
                if (Double.TryParse(t.ToString(), out unix))
                {
                    try
                    {
                        // AddSeconds throws for results outside the DateTime range, and that case
                        // is handled like unparseable text: null, or an exception when FailThrow
                        // is true.
                        d = ConvertIntDateTime(unix);
                    }
                    catch (Exception tt)
                    {
                        if (FailThrow)
                        {
                            throw new Exception("unix转DateTime时错误!");
                        }

                    }
                }
                else
                {
                    if (FailThrow)
                    {
                        throw new Exception("unix转DateTime时错误!");
                    }
                }
            }
            return d;
        }
        /// <summary>
        /// The epoch is built without a kind, so ToLocalTime treats it as UTC and shifts it into
        /// the machine's zone; adding d seconds then gives local time, e.g. d = 3600 is one hour
        /// after the epoch in local time.
        /// </summary>
        public static DateTime ConvertIntDateTime(this double d)
        {
            DateTime startTime = new System.DateTime(1970, 1, 1).ToLocalTime();
            return startTime.AddSeconds(d);
        }

        /// <summary>
        /// int.TryParse allows surrounding white space, so " 42" gives 42 while "12a", an empty
        /// string or null give null, or throw when FailThrow is true.
        /// </summary>
        public static int? ToInt(this string t, bool FailThrow = false)
        {
            int? d = null;
            int r;
            if (int.TryParse(t, out r))
            {
                d = r;
            }
            else
            {
                if (FailThrow)
                {
                    throw new Exception("字符串转int时错误!");
                }

            }
            return d;
        }

        public static long? ToLong(this string t, bool FailThrow = false)
        {
            long? d = null;
            long r;
            if (long.TryParse(t, out r))
            {
                d = r;
            }
            else
            {
                if (FailThrow)
                {
                    throw new Exception("字符串转int时错误!");
                }

            }
            return d;
        }
        /// <summary>
        /// Text outside -32768..32767 fails TryParse, so "40000" is handled like any invalid input.
        /// </summary>
        public static short? ToShort(this string t, bool FailThrow = false)
        {
            short? d = null;
            short r;
            if (short.TryParse(t, out r))
            {
                d = r;
            }
            else
            {
                if (FailThrow)
                {
                    throw new Exception("字符串转short时错误!");
                }
            }
            return d;
        }
        /// <summary>
        /// double and decimal parsing use the current culture's number format, so how '.' and ','
        /// are read depends on the machine.
        /// </summary>
        public static double? ToDouble(this string t, bool FailThrow = false)
        {
            double? d = null;
            double r;
            if (double.TryParse(t, out r))
            {
                d = r;
            }
            else
            {
                if (FailThrow)
                {
                    throw new Exception("字符串转double时错误!");
                }

            }
            return d;
        }
        public static decimal? ToDecimal(this string t, bool FailThrow = false)
        {
            decimal? d = null;
            decimal r;
            if (decimal.TryParse(t, out r))
            {
                d = r;
            }
            else
            {
                if (FailThrow)
                {
                    throw new Exception("字符串转decimal时错误!");
                }

            }
            return d;
        }
        /// <summary>
        /// DateTime.TryParse reads the text under the current culture, so the accepted formats
        /// follow the machine's settings.
        /// </summary>
        public static DateTime? ToDateTime(this string t, bool FailThrow = false)
        {
            DateTime? d = null;
            DateTime r;
            if (DateTime.TryParse(t, out r))
            {
                d = r;
            }
            else
            {
                if (FailThrow)
                {
                    throw new Exception("字符串转DateTime时错误!");
                }

            }
            return d;
        }
        /// <summary>
        /// bool.TryParse accepts only "true" or "false", ignoring case and surrounding white space;
        /// "1" and "0" give null here, unlike the JToken overload.
        /// </summary>
        public static bool? ToBool(this string t, bool FailThrow = false)
        {
            bool? d = null;
            bool r;
            if (bool.TryParse(t, out r))
            {
                d = r;
            }
            else
            {
                if (FailThrow)
                {
                    throw new Exception("字符串转bool时错误!");
                }

            }
            return d;
        }
        #endregion

        #region GB2312相关
        /// <summary>
        /// Cuts by display width rather than by char count: chars 1-127 have width 1 and all others
        /// width 2, and start and length are in those units. beginIndex counts chars whose running
        /// width stays within start, and endIndex counts the following chars that end within start
        /// + length and is used as the Substring length. Example: "ab中c" with start 1 and length 3:
        /// a ends at 1 and is skipped, b ends at 2 and 中 at 4 and both are kept, c ends at 5 &gt;
        /// 4, giving Substring(1, 2) = "b中".
        /// </summary>
        public static string GB2312SubStr(this string str, int start, int length)
        {
            int realLength = 0;
            int endIndex = 0;
            int beginIndex = 0;
            string strReturn = str;
            foreach (char c in strReturn)
            {
                realLength += (c > 0 && c < 128) ? 1 : 2;
                if (realLength <= start)
                {
                    beginIndex++;
                }
                else
                {
                    if (realLength <= (length + start))
                    {
                        endIndex++;
                    }
                    else
                    {
                        // The first char that would end past start + length stops the scan, so a
                        // wide char that straddles the limit is dropped whole rather than split.
                        strReturn = strReturn.Substring(beginIndex, endIndex);
                        break;
                    }
                    // When the running width equals the GB2312 byte count, the last char has been
                    // consumed and the cut is made here. If neither cut runs, as when start lies
                    // beyond the text, the original string is returned unchanged.
                    if (realLength == strReturn.GetGB2312Length())
                    {
                        strReturn = strReturn.Substring(beginIndex, endIndex);
                        break;
                    }
                }
            }
            return strReturn;
        }
        /// <summary>
        /// First sizes the array at one byte for each char up to 255 and two bytes for each higher
        /// char, then fills it. Higher chars take the first two bytes of their GB2312 encoding, and
        /// the rest are stored as their low byte, so chars 128-255 become single raw bytes rather
        /// than GB2312 output.
        /// </summary>
        public static byte[] ToGB2312Byte(this string str)
        {
            int byteLength = 0;
            foreach (var c in str)
            {
                byteLength += c > 255 ? 2 : 1;
            }

            byte[] bytes = new byte[byteLength];
            int byteIndex = 0;
            foreach (var c in str)
            {
                // If encoding or storing a char throws, the loop moves on to the next char; slots
                // that are never written stay zero.
                try
                {
                    if (c > 255)
                    {
                        byte[] charBytes = System.Text.Encoding.GetEncoding("GB2312").GetBytes(c.ToString());
                        bytes[byteIndex++] = charBytes[0];
                        bytes[byteIndex++] = charBytes[1];
                    }
                    else
                    {
                        bytes[byteIndex++] = (byte)(c & 0xff);
                    }
                }
                catch (Exception e)
                {
                    continue;
                }
            }

            return bytes;
        }

        public static int GetGB2312Length(this string aOrgStr)
        {
            return System.Text.Encoding.GetEncoding("GB2312").GetByteCount(aOrgStr);
        }
        #endregion

        #region 字符串扩展
        /// <summary>
        /// 返回翻转的字符串
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static string Reverse(this string text)
        {
            return new string(text.ToCharArray().Reverse().ToArray());
        }
        /// <summary>
        /// 把long转换成为62进制（数字+大小字母）
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static string To62(this long number)
        {
            // The position of each char in this alphabet is its digit value: 0-9 for digits, 10-35
            // for lower case and 36-61 for upper case.
            string chars = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";
            var scale = chars.Length;

            long value = number;
            var stack = new Stack<char>();
            // Digits are pushed least significant first and popped into the result, so the string
            // reads most significant first. When the quotient drops below 62 it is pushed as the
            // leading digit and the loop ends. Example: 62 gives remainder 0 and quotient 1,
            // pushes '0' and then '1', and returns "10".
            do
            {
                long remainder = value % scale;
                value /= scale;
                stack.Push(chars[(int)remainder]);
                if (value < scale)
                {
                    stack.Push(chars[(int)value]);
                }
            } while (value >= scale);
            var sb = string.Empty;
            while (stack.Count > 0)
            {
                sb += (stack.Pop().ToString());
            }
            return sb;
        }

        /// <summary>
        /// 把16进制字符串编码成ascii码中文
        /// </summary>
        /// <param name="hex">被编码字符串</param>
        /// <param name="charset">编码格式</param>
        /// <returns></returns>
        public static string HexToStr(this string hex, string charset = "gb2312")
        {
            // The separators removed below let "41 42", "41,42" and "4142" decode alike.
            if (hex == null)
                throw new ArgumentNullException("hex");
            hex = hex.Replace(",", "");
            hex = hex.Replace("\n", "");
            hex = hex.Replace("\\", "");
            hex = hex.Replace(" ", "");
            if (hex.Length % 2 != 0)
            {
                hex += "20";//空格
            }
            // 需要将 hex 转换成 byte 数组。 
            byte[] bytes = new byte[hex.Length / 2];

            // Each pair of hex digits becomes one byte, and any pair that byte.Parse rejects
            // raises ArgumentException for the whole call. Example: "4142" gives the bytes 0x41
            // and 0x42, which decode as "AB" under the default gb2312.
            for (int i = 0; i < bytes.Length; i++)
            {
                try
                {
                    // 每两个字符是一个 byte。 
                    bytes[i] = byte.Parse(hex.Substring(i * 2, 2),
                    System.Globalization.NumberStyles.HexNumber);
                }
                catch
                {
                    // Rethrow an exception with custom message. 
                    throw new ArgumentException("hex is not a valid hex number!", "hex");
                }
            }
            return System.Text.Encoding.GetEncoding(charset).GetString(bytes);
        }

        /// <summary>
        /// 返回unixStamp
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static long getUnixTime(this DateTime dt)
        {
            // Converts dt to UTC first, treating an unspecified kind as local, subtracts the epoch
            // and rounds the seconds to the nearest whole number through Convert.ToInt64.
            return Convert.ToInt64((dt.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds);
        }
        /// <summary>
        /// 返回unixStamp
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public static long getTime(DateTime? dateTime = null)
        {
            // Counts milliseconds from the epoch shifted into local time, defaulting to
            // DateTime.Now; Subtract ignores Kind, so the value is taken as local wall time, and
            // the cast drops the fraction.
            return (long)(dateTime ?? DateTime.Now).Subtract(new DateTime(1970, 1, 1).ToLocalTime()).TotalMilliseconds;
        }
        public static long getTime(this DateTime dateTime)
        {
            return (long)dateTime.Subtract(new DateTime(1970, 1, 1).ToLocalTime()).TotalMilliseconds;
        }
        /// <summary>
        /// 把数字yyyyMMdd转换为DateTime
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public static DateTime ToDateTime(this long t)
        {
            // The number's decimal digits must spell exactly year, month and day in yyyyMMdd; any
            // other length or an invalid day makes ParseExact throw FormatException.
            return DateTime.ParseExact(t.ToString(), "yyyyMMdd", System.Globalization.DateTimeFormatInfo.CurrentInfo);
        }

        #endregion

        #region JToken

        /// <summary>
        /// A JSON string "12" and a number 12 both give 12, because the token's text is parsed; an
        /// object or an array fails the parse.
        /// </summary>
        public static int? ToInt(this JToken t, bool FailThrow = false)
        {
            int? d = null;
            if (t != null)
            {
                int r;
                if (int.TryParse(t.ToString(), out r))
                {
                    d = r;
                }
                else
                {
                    if (FailThrow)
                    {
                        throw new Exception("转int时错误!");
                    }
                }
            }
            return d;
        }

        public static long? ToLong(this JToken t, bool FailThrow = false)
        {
            long? d = null;
            if (t != null)
            {
                long r;
                if (long.TryParse(t.ToString(), out r))
                {
                    d = r;
                }
                else
                {
                    if (FailThrow)
                    {
                        throw new Exception("转long时错误!");
                    }
                }
            }
            return d;
        }
        public static short? ToShort(this JToken t, bool FailThrow = false)
        {
            short? d = null;
            if (t != null)
            {
                short r;
                if (short.TryParse(t.ToString(), out r))
                {
                    d = r;
                }
                else
                {
                    if (FailThrow)
                    {
                        throw new Exception("转short时错误!");
                    }
                }
            }
            return d;
        }
        public static double? ToDouble(this JToken t, bool FailThrow = false)
        {
            double? d = null;
            if (t != null)
            {
                double r;
                if (double.TryParse(t.ToString(), out r))
                {
                    d = r;
                }
                else
                {
                    if (FailThrow)
                    {
                        throw new Exception("转double时错误!");
                    }
                }
            }
            return d;
        }
        public static decimal? ToDecimal(this JToken t, bool FailThrow = false)
        {
            decimal? d = null;
            if (t != null)
            {
                decimal r;
                if (decimal.TryParse(t.ToString(), out r))
                {
                    d = r;
                }
                else
                {
                    if (FailThrow)
                    {
                        throw new Exception("转decimal时错误!");
                    }
                }
            }
            return d;
        }


        /// <summary>
        /// Works only on tokens whose value Json.NET has already parsed as a DateTime. A JSON null
        /// gives null, and any other value, such as a string kept as text or a number, fails the
        /// cast; that failure is swallowed, or rethrown when FailThrow is true.
        /// </summary>
        public static DateTime? ToDateTime(this JToken t, bool FailThrow = false)
        {
            DateTime? d = null;
            if (t != null)
            {
                // The parent's serialized text, which for a property value holds the name and the
                // value together, is what the Z check below searches.
                String source = t.Parent.ToString();
                try
                {
                    if (((JValue)t).Value == null)
                    {
                        return null;
                    }
                    else
                    {
                        DateTime value = (DateTime)((JValue)t).Value;
                        d = value;
                        // A 'Z' anywhere in that text marks the value as UTC, so it is converted
                        // to local time; otherwise the parsed value is returned as is.
                        if (source.Contains("Z"))
                        {
                            d = value.ToLocalTime();
                        }

                    }
                }
                catch (Exception ex)
                {
                    if (FailThrow)
                    {
                        throw ex;
                    }
                }
            }

            return d;
        }
        /// <summary>
        /// "1" and "0" are mapped to "true" and "false" before bool.TryParse, so JSON 1, 0, true
        /// and "False" all convert, while 2 or "yes" give null.
        /// </summary>
        public static bool? ToBool(this JToken t, bool FailThrow = false)
        {

            bool? d = null;
            if (t != null)
            {
                string text = t.ToString();
                if (text == "1")
                {
                    text = "true";
                }
                if (text == "0")
                {
                    text = "false";
                }
                bool r;
                if (bool.TryParse(text, out r))
                {
                    d = r;
                }
                else
                {
                    if (FailThrow)
                    {
                        throw new Exception("字符串转bool时错误!");
                    }
                }
            }
            return d;
        }
        #endregion

        #region JToken ToString转换
        /// <summary>
        /// A null token gives the empty string rather than null, and a JSON string gives its raw
        /// text without quotes.
        /// </summary>
        public static string TryToString(this JToken t)
        {
            string d = "";
            if (t != null)
            {
                d = t.ToString();

            }
            return d;
        }
        #endregion

        #region JContainer
        /// <summary>
        /// 检查是否有指定的属性
        /// </summary>
        /// <param name="t"></param>
        /// <param name="propertyNames">用逗号分开的属性名</param>
        /// <param name="FailThrow"></param>
        /// <returns></returns>
        public static bool HasProperty(this JContainer t, string[] propertyNames, bool FailThrow = true)
        {
            // Throws on a null container, then looks each name up with the container's indexer; a
            // name counts as missing when the lookup returns null. With FailThrow, which defaults
            // to true, the first missing name throws; otherwise every name is checked and the
            // result is false if any is missing. An empty list returns true.
            bool retuls = true;
            if (t == null)
            {
                throw new Exception("Null不能调用HasPropertyThrow方法!");
            }
            foreach (string item in propertyNames)
            {
                if (t[item] == null)
                {
                    if (FailThrow)
                    {
                        throw new Exception("数据错误," + item + "不能为空!");
                    }
                    else
                    {
                        retuls = false;
                    }
                }
            }
            return retuls;
        }
        /// <summary>
        /// 检查属性是否存在
        /// </summary>
        /// <param name="t"></param>
        /// <param name="propertyNames"></param>
        /// <param name="FailThrow"></param>
        /// <returns></returns>
        public static bool HasProperty(this JContainer t, string propertyNames, bool FailThrow = true)
        {
            bool retuls = true;
            if (t == null)
            {
                throw new Exception("Null不能调用HasPropertyThrow方法!");
            }
            // The list is split on commas without trimming, so "a, b" looks up " b".
            foreach (string item in propertyNames.Split(','))
            {
                if (t[item] == null)
                {
                    if (FailThrow)
                    {
                        throw new Exception("数据错误," + item + "不能为空!");
                    }
                    else
                    {
                        retuls = false;
                    }
                }
            }
            return retuls;
        }
        #endregion

        #region Object扩展
        /// <summary>
        /// 浅拷贝  如果s的对应的属性为null，则复制后字段为Null
        /// 把值从一个类，拷贝到另一个类，支持转换
        /// 支持转换的类型是可以赋值的 就可以
        /// 如把double类型的赋值到String类型的字段里，然后抛出异常
        ///  s 被复制到 t中
        /// </summary>
        /// <param name="t"></param>
        /// <param name="s"></param>
        /// <returns></returns>
        public static Object copyfrom(this Object t, Object s, string pass = "")
        {
            var passitem = pass.Split(',');
            System.Reflection.PropertyInfo[] properties = t.GetType().GetProperties();
            // Walks the target's public runtime properties. Each writable one not listed in pass
            // is copied only when the source has a public property of the same name, and the value
            // is assigned as read, so a value that does not fit the target's type makes SetValue
            // throw.
            foreach (System.Reflection.PropertyInfo item in properties)
            {
                if (!passitem.Contains(item.Name) && item.CanWrite) //如果是要忽略的字段或只读属性就不复制
                {
                    if (s.GetType().GetProperty(item.Name) != null)
                    {
                        Object v = s.GetType().GetProperty(item.Name).GetValue(s, null);
                        item.SetValue(t, v);
                    }
                }
            }
            return t;
        }
        #endregion
        /// <summary>
        /// JSON转成CSV
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public static string toCSV(this JObject t)
        {
            string returnStr = "";

            // Only properties whose value is exactly a JValue are written; nested objects, arrays
            // and JValue subclasses are left out.
            var firstlist = t.Properties().Where(a => a.Value.GetType() == typeof(JValue));
            // The header joins the names, then removes I_, F_, C_ and B_ wherever they appear in
            // that line, so I_Count becomes Count.
            returnStr += string.Join(",", firstlist.Select(a => a.Name).ToArray()).Replace("I_", "").Replace("F_", "").Replace("C_", "").Replace("B_", "") + "\r\n";
            // One data row follows, each value escaped by CSV转义, and both lines end with CRLF.
            returnStr += string.Join(",", firstlist.Select(a => CSV转义(a.Value.ToString())).ToArray()) + "\r\n";
            return returnStr;
        }
        public static string toCSV(this JArray t)
        {
            string returnStr = "";
            // Each child must be a JObject. The header comes from the first child's scalar
            // properties only, and each child adds one row from its own scalar properties in its
            // own order; an empty array gives an empty string.
            foreach (var item in t.Children())
            {
                var list = (item as JObject).Properties().Where(a => a.Value.GetType() == typeof(JValue));

                if (string.IsNullOrEmpty(returnStr))
                {
                    returnStr += string.Join(",", list.Select(a => a.Name).ToArray()).Replace("I_", "").Replace("F_", "").Replace("C_", "").Replace("B_", "") + "\r\n";
                }
                returnStr += string.Join(",", list.Select(a => CSV转义(a.Value.ToString())).ToArray()) + "\r\n";
            }

            return returnStr;
        }
        /// <summary>
        /// 含逗号、引号或换行的CSV值加引号，内部引号加倍
        /// </summary>
        private static string CSV转义(string v)
        {
            // A value with no comma, quote, CR or LF is returned unchanged; otherwise it is
            // wrapped in quotes and inner quotes are doubled, so say "hi" becomes "say ""hi""".
            return v.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0 ? v : "\"" + v.Replace("\"", "\"\"") + "\"";
        }
        /// <summary>
        /// Builds a new array holding all of t followed by all of push; neither input is changed.
        /// </summary>
        public static string[] push(this string[] t, String[] push)
        {
            List<String> returns = new List<string>();
            foreach (string item in t)
            {
                returns.Add(item);
            }
            foreach (string item in push)
            {
                returns.Add(item);
            }
            return returns.ToArray();
        }


        /// <summary>
        /// 字节数组是否包含目标字节序列
        /// </summary>
        /// <param name="source"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        public static bool Contains(this byte[] source, byte[] target)
        {
            // Tries each position whose byte equals target's first byte and compares the rest,
            // dropping a candidate when it would run past the end. Example: source {1,2,3} with
            // target {2,3} matches at position 1 and returns true, while target {3,4} fails the
            // bounds check and returns false.
            for (int i = 0; i < source.Length; i++)
            {
                if (source[i] == target[0])
                {
                    bool result = true;
                    for (int j = 0; j < target.Length; j++)
                    {
                        if (i + j >= source.Length || source[i + j] != target[j])
                        {
                            result = false;
                            break;
                        }
                    }
                    if (result)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same byte layout as ToGB2312Byte, using the lower-case gb2312 name: one byte for each
        /// char up to 255, the two GB2312 bytes for each higher char, and chars that throw are
        /// skipped.
        /// </summary>
        public static byte[] StrToByte(this string str)
        {
            int byteLength = 0;
            foreach (var c in str)
            {
                byteLength += c > 255 ? 2 : 1;
            }

            byte[] bytes = new byte[byteLength];
            int byteIndex = 0;
            foreach (var c in str)
            {
                try
                {
                    if (c > 255)
                    {
                        byte[] charBytes = System.Text.Encoding.GetEncoding("gb2312").GetBytes(c.ToString());
                        bytes[byteIndex++] = charBytes[0];
                        bytes[byteIndex++] = charBytes[1];
                    }
                    else
                    {
                        bytes[byteIndex++] = (byte)(c & 0xff);
                    }
                }
                catch (Exception e)
                {
                    continue;
                }
            }

            return bytes;
        }
    }
}
