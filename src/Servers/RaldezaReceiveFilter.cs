/*
 * Cuts a device connection's byte stream into one request per frame, with the fields as hex
 * parameters. It waits with null until LEN says the whole frame is in, then records the frame's
 * hub address on the session, which Common.dispatchConfigMessage uses to find the device.
 */
using System;
using SuperSocket.SocketBase;
using SuperSocket.SocketBase.Protocol;

namespace SensorHub.Servers
{
    /// <summary>
    /// Cuts device frames: A3 20 | LEN(2) | VER(1) | HUB(6) | REF(1) | SRC(1) | TYPE(2) | SEQ(1) |
    /// BODY(LEN-12) | 0D 0A, LEN counting VER through BODY. The ten fields become the parameters, as
    /// hex. Data that is not a frame, such as an HTTP health check, gives ten "-" parameters.
    /// </summary>
    class RaldezaReceiveFilter : IReceiveFilter<StringRequestInfo>
    {
        /// <summary>
        /// Byte sizes of the ten fields; the 0 for BODY is replaced by frameLength - 18, 18 being
        /// the sum of the others.
        /// </summary>
        private static readonly int[] fieldSizes = { 2, 2, 1, 6, 1, 1, 2, 1, 0, 2 };
        private readonly RaldezaSession session;

        public RaldezaReceiveFilter(RaldezaSession session)
        {
            this.session = session;
        }

        public StringRequestInfo Filter(byte[] readBuffer, int offset, int length, bool toBeCopied, out int rest)
        {
            rest = length;
            string[] parameters = new string[10];
            // A single byte A3 passes, since the second byte cannot be checked yet; otherwise rest
            // 0 drops everything received.
            if (readBuffer[offset] != 0xA3 || (length > 1 && readBuffer[offset + 1] != 0x20))
            {
                rest = 0;
                Array.Fill(parameters, "-");
                return new StringRequestInfo("Lamphouse", Convert.ToHexString(readBuffer, offset, length), parameters);
            }
            if (length < 4)
            {
                return null;
            }
            // The 6 adds A3 20, LEN itself and 0D 0A to LEN: LEN 000D gives a 19-byte frame with a
            // 1-byte body.
            int frameLength = 6 + (readBuffer[offset + 2] << 8 | readBuffer[offset + 3]);
            if (length < frameLength)
            {
                return null;
            }
            rest = length - frameLength;
            string frame = Convert.ToHexString(readBuffer, offset, frameLength);
            int at = 0;
            for (int i = 0; i < 10; i++)
            {
                int size = i == 8 ? frameLength - 18 : fieldSizes[i];
                parameters[i] = frame.Substring(at, size * 2);
                at += size * 2;
            }
            session.HubAddr = parameters[3];
            // Byte 14 is the second byte of TYPE: 90 or 91 picks Lamphouse, and any other value
            // picks the command named by TYPE as hex, such as 0512.
            byte device = readBuffer[offset + 14];
            string key = device == 0x90 || device == 0x91 ? "Lamphouse" : parameters[6];
            return new StringRequestInfo(key, frame, parameters);
        }
    }

    class RaldezaReceiveFilterFactory : IReceiveFilterFactory<StringRequestInfo>
    {
        public IReceiveFilter<StringRequestInfo> CreateFilter(IAppSession appSession)
        {
            return new RaldezaReceiveFilter((RaldezaSession)appSession);
        }
    }
}
