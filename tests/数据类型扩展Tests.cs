/*
 * Checks the string and JToken extension helpers: conversion to numbers and bools,
 * required-property checks, CSV output, hex decoding, base-62 text and property copying.
 */
using Newtonsoft.Json.Linq;
using System;
using Xunit;

namespace fenterel.Tests
{
    public class 数据类型扩展Tests
    {
        [Fact]
        public void 字符串和JToken转数字与布尔()
        {
            Assert.Equal(12, "12".ToInt());
            // A failed conversion gives null by default; passing true makes it throw with a fixed
            // message instead.
            Assert.Null("十二".ToInt());
            Assert.Equal("字符串转int时错误!", Assert.Throws<Exception>(() => "十二".ToInt(true)).Message);
            Assert.Equal(1.5m, "1.5".ToDecimal());
            Assert.True("True".ToBool());
            // A string converts to a bool only from "True"/"False" text, while a JValue of "1" or
            // "0" is read as true or false.
            Assert.Null("1".ToBool());

            Assert.Equal(7L, JToken.FromObject(7).ToLong());
            // A null token gives null even when throwing is requested.
            Assert.Null(((JToken)null).ToInt(true));
            Assert.Equal("转double时错误!", Assert.Throws<Exception>(() => new JValue("x").ToDouble(true)).Message);
            Assert.True(new JValue("1").ToBool());
            Assert.False(new JValue("0").ToBool());
            Assert.Null(new JValue("是").ToBool());
        }

        [Fact]
        public void HasProperty_toCSV_HexToStr_To62()
        {
            var order = JObject.Parse("{\"I_id\":3,\"C_name\":\"鱼\",\"items\":[1]}");
            Assert.True(order.HasProperty("I_id,C_name"));
            // With false, a missing property gives false instead of the exception thrown by
            // default.
            Assert.False(order.HasProperty(new[] { "I_id", "F_price" }, false));
            Assert.Equal("数据错误,F_price不能为空!", Assert.Throws<Exception>(() => order.HasProperty("F_price")).Message);

            // Column names lose the prefix up to the underscore, so I_id becomes id, and the items
            // array does not become a column.
            Assert.Equal("id,name\r\n3,鱼\r\n", order.toCSV());
            Assert.Equal("id,name\r\n3,鱼\r\n4,虾\r\n", JArray.Parse("[{\"I_id\":3,\"C_name\":\"鱼\"},{\"I_id\":4,\"C_name\":\"虾\"}]").toCSV());
            // Values containing a comma, a quote or a line break are wrapped in quotes, with inner
            // quotes doubled.
            Assert.Equal("id,name\r\n3,\"鱼,\"\"虾\"\"\"\r\n", JObject.Parse("{\"I_id\":3,\"C_name\":\"鱼,\\\"虾\\\"\"}").toCSV());
            Assert.Equal("id,name\r\n3,\"鱼\r\n虾\"\r\n", JArray.Parse("[{\"I_id\":3,\"C_name\":\"鱼\\r\\n虾\"}]").toCSV());

            Assert.Equal("你好", "C4 E3,BA C3".HexToStr());
            Assert.Throws<ArgumentException>(() => "ZZ".HexToStr());

            // 62 is 1×62+0, giving "10"; 125 is 2×62+1, giving "21".
            Assert.Equal("10", 62L.To62());
            Assert.Equal("21", 125L.To62());
        }

        [Fact]
        public void copyfrom跳过只读属性()
        {
            // UriBuilder's read-only Uri is skipped, so only writable parts are copied and the
            // copy rebuilds the same address.
            var uri = (UriBuilder)new UriBuilder().copyfrom(new UriBuilder("http://galdevel.com/index.html"));
            Assert.Equal("http://galdevel.com/index.html", uri.Uri.ToString());
        }
    }
}
