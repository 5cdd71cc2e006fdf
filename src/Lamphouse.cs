/*
 * Handles one framed message from a lamp-box controller session. ExecuteCommand splits the ten
 * request parameters, closes the session when the tail contains "-", and then branches on the
 * operation type. Set responses are acknowledged, device-originated requests are only logged, and
 * anything else is parsed into tags. Those tags supply current, voltage, date and alarm values to
 * sendMessage, which forwards one JSON message to the third-party server. A reply with a fixed
 * second PDU byte is then sent back to the hub.
 */
using SensorHub.Servers;
using SensorHub.Servers.Commands.RALDEZACommands;
using SensorHub.Servers.JsonFormat;
using Newtonsoft.Json;
using SuperSocket.SocketBase.Command;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SensorHub.Lamphouse
{
    public class Lamphouse : CommandBase<RaldezaSession, SuperSocket.SocketBase.Protocol.StringRequestInfo>
    {
        public override void ExecuteCommand(RaldezaSession session, SuperSocket.SocketBase.Protocol.StringRequestInfo requestInfo)
        {
            //request_info如下
            String messageHead = requestInfo.Parameters[0];
            string messageLen = requestInfo.Parameters[1];
            string protocolVersion = requestInfo.Parameters[2];
            string hubAddr = requestInfo.Parameters[3];
            string pdu_referer = requestInfo.Parameters[4];
            string pdu_source = requestInfo.Parameters[5];
            string pdu_mesgtype = requestInfo.Parameters[6];
            string pdu_respseq = requestInfo.Parameters[7];
            string pdu_body = requestInfo.Parameters[8];
            string messageTail = requestInfo.Parameters[9];
            // A tail containing "-" gets an HTTP 200 reply and the session is closed.
            if (messageTail.Contains("-"))
            {
                session.Send("HTTP/1.1 200 OK\r\n\r\n\r\n");
                session.Close();
                return;
            }
            string devType = "灯箱控制器";
            // The raw PDU message type is mapped to a name string, and the branches below compare
            // against those names exactly.
            string msgType = Common.getOpeTypeByPdu(pdu_mesgtype);

            session.Logger.Info("AD接收数据:" + requestInfo.Body);
            session.Logger.Info("设备类型:" + devType);
            session.Logger.Info("操作类型:" + msgType);
            session.Logger.Info("会话:" + session.HubAddr + "," + session.SessionID);

            if (msgType == "SetResponse")
            {
                Common.sendSetResponse(session, hubAddr, "Lamphouse");
            }
            else if (msgType == "TrapResponse" || msgType == "SetRequest" || msgType == "GetRequest")
            {
                session.Logger.Info("绝壁是硬件发的！");
            }
            else
            {
                List<Tag> tags = Common.getTags(pdu_body, session);

                // collectDate stays empty until a SystemDateTag is seen, so that tag must come
                // before the current tag in the body for its date to be combined with the collect
                // time.
                string collectDate = "";
                List<string> eventList = new List<string>();
                List<DatasJson> datasJsonList = new List<DatasJson>();
                string collectTime = null;
                // Both readings start at -1, the value sent when a reading is absent. Only the
                // current tag sets collectTime, so a record is emitted only when a current tag was
                // present.
                float datasJsonElectricity = -1.0f;
                float datasJsonVoltage = -1.0f;
                try
                {

                    foreach (Tag tag in tags)
                    {
                        if (tag is UploadTag)
                        {
                            UploadTag uploadTag = tag as UploadTag;
                            switch (uploadTag.BizType)
                            {
                                case 14://电流
                                    TagHandler handler_ele = new ElectricityTagHandler();
                                    handler_ele.resolve(tag, session);
                                    if (handler_ele.DataList.Count > 0)
                                    {
                                        // With an empty collectDate the string is just a leading
                                        // space and a time, which Convert.ToDateTime parses onto
                                        // the current day.
                                        DateTime eventTime = Convert.ToDateTime(collectDate + " " + handler_ele.CollecTime);
                                        // Builds the yyyyMMddHHmmss form piece by piece, the same
                                        // layout sendMessage uses for its log time.
                                        collectTime = eventTime.ToString("yyyy") + eventTime.ToString("MM") + eventTime.ToString("dd") + eventTime.ToString("HH") + eventTime.ToString("mm") + eventTime.ToString("ss");
                                        datasJsonElectricity = Convert.ToSingle(handler_ele.DataList[0]);
                                    }
                                    break;
                                case 15://电压
                                    TagHandler handler_volt = new VoltageTagHandler();
                                    handler_volt.resolve(tag, session);
                                    if (handler_volt.DataList.Count > 0)
                                    {
                                        datasJsonVoltage = Convert.ToSingle(handler_volt.DataList[0]);
                                    }
                                    break;
                                default:
                                    session.Logger.Info("未知业务类型！");
                                    break;
                            }
                        }
                        else if (tag != null && tag is SystemDateTag)
                        {
                            SystemDateTag systemDateTag = tag as SystemDateTag;
                            collectDate = systemDateTag.CollectDate;
                        }
                        else if (tag != null && tag is SensorException0Tag)
                        {
                            SensorException0Tag sensorExceptionTag0 = tag as SensorException0Tag;
                            // A state of 0 adds nothing. Any other state becomes an alarm name via
                            // getLamphouseAlarm, with values above 3 mapping to the unknown alarm.
                            int value = sensorExceptionTag0.state;

                            if (value != 0)
                            {
                                eventList.Add(getLamphouseAlarm(value));

                                session.Logger.Info("通道一发送容错信息：oid：" + tag.Oid + ";value:" + value);
                            }
                        }
                        else
                        {
                            continue;
                        }
                    }
                    if (collectTime != null)
                    {
                        datasJsonList.Add(new LamphouseDatasJson(collectTime, datasJsonElectricity, datasJsonVoltage));
                    }
                    // sendMessage gives events precedence over data, and the cell is fixed at -1.
                    sendMessage(session, "Lamphouse", hubAddr, -1, eventList, datasJsonList, null);

                    // The reply is built even when nothing was forwarded. Any exception raised
                    // earlier in the try skips it, so the hub gets no answer for a message that
                    // failed to parse.
                    byte[] pdu = new byte[2];
                    pdu[0] = Common.getRespOperType(msgType,true);
                    pdu[1] = 0x91;//故障检测参数设置
                    Common.sender433Config(session, hubAddr, pdu, 0x05);
                }

                catch (Exception ex)
                {
                    session.Logger.Error(ex.ToString());
                }
            }
        }
        /// <summary>
        /// Serializes and forwards at most one message. When any event exists it sends an Event
        /// message carrying both the events and the data records. Otherwise it sends a Data message
        /// when there are records, and otherwise nothing.
        /// </summary>
        private void sendMessage(RaldezaSession session, string devName, string devCode, int cell, List<string> eventList, List<DatasJson> datasList, List<String> startupList)
        {
            DateTime myTime = System.DateTime.Now;
            //时间格式 yyyyMMddHHmmss
            String logTimeStr = myTime.ToString("yyyy") + myTime.ToString("MM") + myTime.ToString("dd") + myTime.ToString("HH") + myTime.ToString("mm") + myTime.ToString("ss");
            // The epoch is converted to local time first, so subtracting it from the local
            // DateTime.Now yields milliseconds since the Unix epoch, which is used as the message
            // timestamp.
            DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            long logTimeLong = (long)(myTime - dtStart).TotalMilliseconds;

            try
            {
                if (eventList != null && eventList.Count > 0)
                {
                    string str = JsonConvert.SerializeObject(new Json("Event", devName, devCode, new LamphouseEventJson(devName + "Event", eventList, datasList,logTimeStr), logTimeLong));
                    // A false return from Common.SendMessage is only logged as not connected; this
                    // method neither retries nor queues the message.
                    if (Common.SendMessage(str))
                    {
                        session.Logger.Info("往第三方发送数据：" + str );
                    }
                    else
                    {
                        session.Logger.Info("未连接上第三方服务器" );
                    }
                }
                else if (datasList != null && datasList.Count > 0)
                {
                    string str = JsonConvert.SerializeObject(new Json("Data", devName, devCode, new DataJson(devName + "Data", cell, datasList, logTimeStr), logTimeLong));
                    if (Common.SendMessage(str))
                    {
                        session.Logger.Info("往第三方发送数据：" + str );
                    }
                    else
                    {
                        session.Logger.Info("未连接上第三方服务器" );
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is logged here, whereas ExecuteCommand logs the full
                // exception text.
                session.Logger.Error("往第三方发送数据出错：" + ex.Message);
            }
        }

        /// <summary>
        /// Maps the sensor exception state to the alarm name placed in the event list. For example,
        /// state 3 yields LamphouseLowElectricityAlarm and state 7 falls through to
        /// LamphouseUnknown.
        /// </summary>
        private string getLamphouseAlarm(int state)
        {
            switch (state)
            {
                case 0:
                    return "LamphouseNormal";
                case 1:
                    return "LamphouseTurnOnFail";
                case 2:
                    return "LamphouseTurnOffFail";
                case 3:
                    return "LamphouseLowElectricityAlarm";
                default:
                    return "LamphouseUnknown";
            }
        }
    }
}
