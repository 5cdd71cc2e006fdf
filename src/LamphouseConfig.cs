/*
 * Handles a configuration or query request from a third-party session for a lamp-box device.
 * ExecuteCommand deserializes the JSON body and then takes one of two paths. A query dispatches a
 * query PDU on its own. A config request packs the configItems into a run of parameter tags via
 * getConfigTag and getTimeTag and dispatches them with a config PDU.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SuperSocket.SocketBase.Command;
using SensorHub.Servers;
using SensorHub.Servers.JsonFormat;
using Newtonsoft.Json;
using SensorHub.Servers.Commands.RALDEZACommands;


namespace SensorHub.Lamphouse
{
    public class LamphouseConfig : CommandBase<ThirdpartySession, SuperSocket.SocketBase.Protocol.StringRequestInfo>
    {
        public override void ExecuteCommand(ThirdpartySession session, SuperSocket.SocketBase.Protocol.StringRequestInfo requestInfo)
        {
            string messageType = requestInfo.Parameters[0];
            string devCode = requestInfo.Parameters[1];
            string jsonBody = requestInfo.Parameters[2];
            string timeStamp = requestInfo.Parameters[3];

            session.Logger.Info("接收下发配置数据如下：");
            session.Logger.Info("消息类型：" + messageType);
            session.Logger.Info("设备编号：" + devCode);
            session.Logger.Info("配置参数：" + jsonBody);
            session.Logger.Info("时间戳：" + timeStamp);

            LamphouseConfigJson lampConfig = JsonConvert.DeserializeObject<LamphouseConfigJson>(jsonBody);

            byte[] pdu = new byte[2];
            // Both branches share this second byte and differ only in the first. Query is checked
            // before Config, so a bType containing both words is treated as a query, and one
            // containing neither is only logged.
            pdu[1] = 0x90;

            //判断是配置还是查询
            if (lampConfig.bType.Contains("Query"))
            {
                pdu[0] = 0x01;
                Common.dispatchQueryMessage(session, "Lamphouse", devCode, lampConfig.concentratorCode, pdu);
            }
            else if (lampConfig.bType.Contains("Config"))
            {
                LamphouseConfigItemsJson configItems = lampConfig.configItems;

                byte[] paraTags = getConfigTag(configItems);

                pdu[0] = 0x03;
                Common.dispatchConfigMessage(session, "Lamphouse", devCode, lampConfig.netType, lampConfig.concentratorCode, pdu, paraTags);


            }
            else
            {
                session.Logger.Info("业务类型bType无法识别：" + lampConfig.bType);
            }

        }

        /// <summary>
        /// Appends one fixed-layout tag, in a fixed order, for each item that is set, and returns
        /// only the bytes written. A zero number or a null string counts as unset, so zero can
        /// never be sent as a value. The largest result is six 8-byte tags plus the 7-byte repeat
        /// tag, 55 bytes, which fits the 128-byte buffer. With no items set, the result is empty.
        /// </summary>
        private byte[] getConfigTag(LamphouseConfigItemsJson configItems)
        {
            byte[] tags = new byte[128];
            int startIndex = 0;
            #region 组装上述标签
            if (configItems.acqStart != null)
            {
                byte[] tag1 = { 0x10, 0x00, 0x01, 0x04, 0x00, 0x02, 0x00, 0x00 };
                getTimeTag(configItems.acqStart, tag1).CopyTo(tags, startIndex);

                startIndex = startIndex + 8;
            }

            if (configItems.interval != 0)
            {
                byte[] tag2 = { 0x10, 0x00, 0x01, 0x05, 0x00, 0x02, 0x00, 0x00 };
                // GetBytes on a short gives 2 bytes in machine order, written to offsets 6 and 7.
                // On a little-endian host an interval of 300 (0x012C) becomes 2C 01.
                byte[] intervalBytes = BitConverter.GetBytes(configItems.interval);//uint16 as byte[]
                intervalBytes.CopyTo(tag2, 6);
                tag2.CopyTo(tags, startIndex);

                startIndex = startIndex + 8;
            }

            if (configItems.times != 0)
            {
                byte[] tag3 = { 0x10, 0x00, 0x01, 0x06, 0x00, 0x02, 0x00, 0x00 };
                byte[] timesBytes = BitConverter.GetBytes(configItems.times);//uint16 as byte[]
                timesBytes.CopyTo(tag3, 6);
                tag3.CopyTo(tags, startIndex);

                startIndex = startIndex + 8;
            }

            if (configItems.repeat != 0)
            {
                byte[] tag4 = { 0x10, 0x00, 0x00, 0x0A, 0x00, 0x01, 0x00 };
                // The repeat tag carries a single byte, so Convert.ToByte throws OverflowException
                // for values outside 0 to 255.
                tag4[6] = Convert.ToByte(configItems.repeat);//int16 to byte
                tag4.CopyTo(tags, startIndex);

                startIndex = startIndex + 7;
            }

            if (configItems.thresh != 0)
            {
                byte[] tag5 = { 0x10, 0x00, 0x09, 0x00, 0x00, 0x02, 0x00, 0x00 };
                byte[] threshBytes = BitConverter.GetBytes(configItems.thresh);//uint16 as byte[]
                threshBytes.CopyTo(tag5, 6);
                tag5.CopyTo(tags, startIndex);

                startIndex = startIndex + 8;
            }

            if (configItems.Channel1TurnOnTime != null)
            {
                byte[] tag6 = { 0x10, 0x00, 0x02, 0x01, 0x00, 0x02, 0x00, 0x00 };
                getTimeTag(configItems.Channel1TurnOnTime, tag6).CopyTo(tags, startIndex);

                startIndex = startIndex + 8;
            }

            if (configItems.Channel1TurnOffTime != null)
            {
                byte[] tag7 = { 0x10, 0x00, 0x02, 0x02, 0x00, 0x02, 0x00, 0x00 };
                getTimeTag(configItems.Channel1TurnOffTime, tag7).CopyTo(tags, startIndex);

                startIndex = startIndex + 8;
            }
            #endregion

            return tags.Take(startIndex).ToArray<byte>();
        }

        /// <summary>
        /// 生成时间标签
        /// </summary>
        /// <param name="time"></param>
        /// <param name="tag"></param>
        /// <returns></returns>
        private byte[] getTimeTag(string time, byte[] tag)
        {
            // Expects "HH:mm": hours come from characters 0-1 and minutes from 3-4, with index 2
            // skipped. For example, "07:30" gives 7*60+30 = 450 (0x01C2), written on a
            // little-endian host as C2 01. A string shorter than five characters makes Substring
            // throw.
            short minutes = (short)((Convert.ToInt16(time.Substring(0, 2)) * 60) + Convert.ToInt16(time.Substring(3, 2)));
            byte[] timeByte = BitConverter.GetBytes(minutes);//int16 to byte[]
            timeByte.CopyTo(tag, 6);//uint16
            // The passed array is modified in place and returned; each caller passes a fresh
            // literal.
            return tag;
        }
    }
}
