/*
 * Carries the body of an Event line, set once through the constructor; Newtonsoft writes the
 * properties bType, eventType and logTime.
 */
using System.Collections.Generic;

namespace SensorHub.Servers.JsonFormat
{
    /// <summary>
    /// mBody of an Event line: the names of the alarms.
    /// </summary>
    public class EventJson
    {
        private string bType_;
        public string bType
        {
            get { return bType_; }
            set { bType_ = value; }
        }

        /// <summary>
        /// One line can name several alarms; a null list is written as null and an empty one as [].
        /// </summary>
        private List<string> eventType_;
        public List<string> eventType
        {
            get { return eventType_; }
            set { eventType_ = value; }
        }

        private string logTime_;
        public string logTime
        {
            get { return logTime_; }
            set { logTime_ = value; }
        }

        public EventJson(string bType, List<string> eventType, string logTime)
        {
            this.bType = bType;
            this.eventType = eventType;
            this.logTime = logTime;
        }
    }
}
