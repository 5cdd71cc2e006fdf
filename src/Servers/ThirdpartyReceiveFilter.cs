/*
 * Cuts the platform connection's stream at each newline and parses the line as JSON, turning it
 * into a request keyed by devType plus "Config", so devType X gives "XConfig".
 */
using System;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SuperSocket.SocketBase;
using SuperSocket.SocketBase.Protocol;

namespace SensorHub.Servers
{
    /// <summary>
    /// Cuts one JSON object a line. Key is devType + "Config"; the parameters are mType, devCode,
    /// mBody as JSON text and ts.
    /// </summary>
    class ThirdpartyReceiveFilter : IReceiveFilter<StringRequestInfo>
    {
        public StringRequestInfo Filter(byte[] readBuffer, int offset, int length, bool toBeCopied, out int rest)
        {
            rest = length;
            int end = Array.IndexOf(readBuffer, (byte)'\n', offset, length);
            if (end < 0)
            {
                return null;
            }
            // Bytes after the newline: offset 0, length 10 and a newline at 6 leave 3.
            rest = offset + length - end - 1;
            // The newline is left out; a trailing \r stays but parses as JSON whitespace.
            string line = Encoding.UTF8.GetString(readBuffer, offset, end - offset);
            JObject json = JObject.Parse(line);
            // The ts cast takes a number as well as a string and yields its text.
            string[] parameters = { (string)json["mType"], (string)json["devCode"], json["mBody"].ToString(Formatting.None), (string)json["ts"] };
            return new StringRequestInfo((string)json["devType"] + "Config", line, parameters);
        }
    }

    class ThirdpartyReceiveFilterFactory : IReceiveFilterFactory<StringRequestInfo>
    {
        public IReceiveFilter<StringRequestInfo> CreateFilter(IAppSession appSession)
        {
            return new ThirdpartyReceiveFilter();
        }
    }
}
