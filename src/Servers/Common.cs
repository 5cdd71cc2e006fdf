using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using SensorHub.Servers.Commands.RALDEZACommands;
using SensorHub.Servers.JsonFormat;

namespace SensorHub.Servers
{
    /// <summary>
    /// What the commands share: reading frame bodies, building frames for the devices and sending
    /// lines to the platform. The servers set their references here when they start.
    /// </summary>
    public static class Common
    {
        internal static RaldezaServer raldezaServer;
        internal static ThirdpartyServer thirdpartyServer;

        // The operation of a frame is the first byte of TYPE, 01 to 06 in this order.
        private static readonly string[] opeTypes = { "GetRequest", "GetResponse", "SetRequest", "SetResponse", "TrapRequest", "TrapResponse" };

        /// <summary>
        /// The operation named by the first byte of TYPE, given as hex.
        /// </summary>
        public static string getOpeTypeByPdu(string pdu)
        {
            int code = Convert.ToInt32(pdu.Substring(0, 2), 16);
            return code >= 1 && code <= opeTypes.Length ? opeTypes[code - 1] : "Unknown";
        }

        /// <summary>
        /// The operation that answers opeType: its code plus one, with the high bit 0x80 set when
        /// the answer tells of a failure.
        /// </summary>
        public static byte getRespOperType(string opeType, bool success)
        {
            byte code = (byte)(Array.IndexOf(opeTypes, opeType) + 2);
            return success ? code : (byte)(code | 0x80);
        }

        /// <summary>
        /// Splits a frame body, given as hex, into its tags: OID(4) LEN(2, big-endian) VALUE(LEN),
        /// the values little-endian.
        /// </summary>
        public static List<Tag> getTags(string body, RaldezaSession session)
        {
            List<Tag> tags = new List<Tag>();
            int i = 0;
            while (i < body.Length)
            {
                string oid = body.Substring(i, 8);
                int len = Convert.ToInt32(body.Substring(i + 8, 4), 16);
                string value = body.Substring(i + 12, len * 2);
                i += 12 + len * 2;
                session.Logger.Info("解析TAG：oid：" + oid + ";value:" + value);

                Tag tag;
                if (oid == "10000051")
                {
                    tag = new SystemDateTag { CollectDate = string.Format("{0}-{1:00}-{2:00}", 2000 + getByte(value, 0), getByte(value, 1), getByte(value, 2)) };
                }
                else if (oid == "10000060")
                {
                    tag = new SensorException0Tag { state = getByte(value, 0) };
                }
                else if (oid.StartsWith("60") && oid.EndsWith("0000"))
                {
                    int minutes = getByte(value, 1) << 8 | getByte(value, 0);
                    tag = new UploadTag
                    {
                        BizType = Convert.ToInt32(oid.Substring(2, 2), 16),
                        CollectTime = string.Format("{0:00}:{1:00}", minutes / 60, minutes % 60),
                        CollectInter = getByte(value, 3) << 8 | getByte(value, 2)
                    };
                    // Len and DataValue of an upload tag are those of the readings alone.
                    len -= 4;
                    value = value.Substring(8);
                }
                else
                {
                    tag = new Tag();
                }
                tag.Oid = oid;
                tag.Len = len;
                tag.DataValue = value;
                tags.Add(tag);
            }
            return tags;
        }

        private static int getByte(string hex, int index)
        {
            return Convert.ToInt32(hex.Substring(index * 2, 2), 16);
        }

        /// <summary>
        /// Sends the device a frame of TYPE type whose body is the one byte value.
        /// </summary>
        public static void sender433Config(RaldezaSession session, string hubAddr, byte[] type, byte value)
        {
            byte[] frame = getFrame(hubAddr, type, new byte[] { value });
            session.Send(frame, 0, frame.Length);
            session.Logger.Info("下发数据：" + Convert.ToHexString(frame));
        }

        /// <summary>
        /// Tells the platform that the device has answered a config.
        /// </summary>
        public static void sendSetResponse(RaldezaSession session, string hubAddr, string devName)
        {
            string str = JsonConvert.SerializeObject(new Json("SetResponse", devName, hubAddr, null, DateTimeOffset.Now.ToUnixTimeMilliseconds()));
            if (SendMessage(str))
            {
                session.Logger.Info("往第三方发送数据：" + str);
            }
            else
            {
                session.Logger.Info("未连接上第三方服务器");
            }
        }

        /// <summary>
        /// Writes the line to every connected platform session; false when none is connected.
        /// </summary>
        public static bool SendMessage(string message)
        {
            bool sent = false;
            foreach (ThirdpartySession session in thirdpartyServer.GetAllSessions())
            {
                session.Send(message + "\n");
                sent = true;
            }
            return sent;
        }

        public static void dispatchQueryMessage(ThirdpartySession session, string devName, string devCode, string concentratorCode, byte[] pdu)
        {
            dispatchConfigMessage(session, devName, devCode, null, concentratorCode, pdu, new byte[0]);
        }

        /// <summary>
        /// Sends the device devCode a frame of TYPE pdu with the config tags as body, through the
        /// session of concentratorCode when that is given.
        /// </summary>
        public static void dispatchConfigMessage(ThirdpartySession session, string devName, string devCode, string netType, string concentratorCode, byte[] pdu, byte[] paraTags)
        {
            string hubAddr = string.IsNullOrEmpty(concentratorCode) ? devCode : concentratorCode;
            RaldezaSession device = raldezaServer.GetAllSessions().FirstOrDefault(s => s.HubAddr == hubAddr);
            if (device == null)
            {
                session.Logger.Info(devName + "设备未连接：" + hubAddr);
                return;
            }
            byte[] frame = getFrame(devCode, pdu, paraTags);
            device.Send(frame, 0, frame.Length);
            session.Logger.Info("下发" + devName + "数据：" + Convert.ToHexString(frame));
        }

        // A3 20 | LEN(2) | VER 01 | HUB(6) | REF 00 | SRC 00 | TYPE(2) | SEQ 00 | BODY | 0D 0A
        private static byte[] getFrame(string hubAddr, byte[] type, byte[] body)
        {
            int len = 12 + body.Length;
            List<byte> frame = new List<byte> { 0xA3, 0x20, (byte)(len >> 8), (byte)len, 0x01 };
            frame.AddRange(Convert.FromHexString(hubAddr));
            frame.AddRange(new byte[] { 0x00, 0x00, type[0], type[1], 0x00 });
            frame.AddRange(body);
            frame.AddRange(new byte[] { 0x0D, 0x0A });
            return frame.ToArray();
        }
    }
}
