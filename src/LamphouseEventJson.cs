/*
 * Event payload that also carries the data records, so a message with alarms still includes any
 * readings from the same upload.
 */
using System.Collections.Generic;
using SensorHub.Servers.JsonFormat;

namespace SensorHub.Lamphouse
{
    public class LamphouseEventJson:EventJson
    {
        private List<DatasJson> datas_;
        public List<DatasJson> datas
        {
            get { return datas_; }
            set { datas_ = value; }
        }

        public LamphouseEventJson(string bType, List<string> eventType, List<DatasJson> datas,string logTime)
            : base(bType, eventType,logTime)
        {
            this.datas = datas;
        }
    }

}
