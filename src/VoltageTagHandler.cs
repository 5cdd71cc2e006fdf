/*
 * Decodes a voltage reading from an upload tag of business type 15. It mirrors the current
 * handler, filling DataList with one float that Lamphouse reads as the voltage. Its collect time
 * is stored, but Lamphouse takes the record time only from the current tag.
 */
using System;
using SuperSocket.SocketBase.Command;
using SensorHub.Servers;
using SensorHub.Servers.Commands.RALDEZACommands;

namespace SensorHub.Lamphouse
{
    public class VoltageTagHandler : TagHandler
    {
        public override bool isThisTag(Tag tag)
        {
            if (!(tag is UploadTag)) return false;
            UploadTag uploadTag = tag as UploadTag;
            return uploadTag.BizType == 15;
        }

        public override void execute(Tag tag, string devCode, CellTag cellTag, SystemDateTag systemDateTag, RaldezaSession session)
        {
            return;
        }

        public override void resolve(Tag tag, RaldezaSession session)
        {
            UploadTag uploadTag = tag as UploadTag;
            Interval = uploadTag.CollectInter;
            CollecTime = uploadTag.CollectTime;
            string value = tag.DataValue;
            session.Logger.Info("电压数据上传TAG：oid：" + tag.Oid + " 采集间隔: " + Interval+"采集时间："+CollecTime+"上传数值：" + value);
            DataList = new System.Collections.Generic.List<object>();

            // An empty tag gives -1.00 as a boxed double, which matches the caller's default for a
            // missing voltage.
            if (tag.Len == 0)
            {
                DataList.Add(-1.00);
            }
            else
            {
                // Only the first four bytes are decoded. Fewer than 8 hex characters or non-hex
                // text throws out of Substring or byte.Parse.
                float valuef = strHexToFloat(tag.DataValue.Substring(0, 8));
                DataList.Add(valuef);
            }
        }

        //8位16进制值转换为单精度浮点数
        private float strHexToFloat(String src)
        {
            if (src.Length != 8) return 0;

            // On a little-endian host the first hex pair becomes the least significant byte of the
            // float.
            byte[] tmp ={ byte.Parse(src.Substring(0,2), System.Globalization.NumberStyles.HexNumber),
                        byte.Parse(src.Substring(2,2),System.Globalization.NumberStyles.HexNumber),
                        byte.Parse(src.Substring(4, 2),System.Globalization.NumberStyles.HexNumber),
                        byte.Parse(src.Substring(6, 2),System.Globalization.NumberStyles.HexNumber)
                                                    };

            //注意字节顺序
            return BitConverter.ToSingle(tmp, 0);
        }
    }
}
