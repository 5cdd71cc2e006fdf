/*
 * Holds the configItems object deserialized from a third-party config request. getConfigTag turns
 * each field that is non-zero or non-null into one device parameter tag.
 */
namespace SensorHub.Lamphouse
{
    public class LamphouseConfigItemsJson
    {
        /// <summary>
        /// Read by getTimeTag as "HH:mm" and sent as minutes since midnight; null leaves the tag
        /// out.
        /// </summary>
        private string acqStart_;
        /// <summary>
        /// 启动采集时间
        /// </summary>
        public string acqStart
        {
            get { return acqStart_; }
            set { acqStart_ = value; }
        }
        /// <summary>
        /// getConfigTag treats a zero value as not set, and the same holds for times, repeat and
        /// thresh.
        /// </summary>
        private short interval_;
        /// <summary>
        /// 采集间隔
        /// </summary>
        public short interval
        {
            get { return interval_; }
            set { interval_ = value; }
        }

        private short times_;
        /// <summary>
        /// 采集上传次数
        /// </summary>
        public short times
        {
            get { return times_; }
            set { times_ = value; }
        }
        private short repeat_;
        /// <summary>
        /// 无人值守
        /// </summary>
        public short repeat
        {
            get { return repeat_; }
            set { repeat_ = value; }
        }

        private short thresh_;
        /// <summary>
        /// 阈值
        /// </summary>
        public short thresh
        {
            get { return thresh_; }
            set { thresh_ = value; }
        }

        /// <summary>
        /// Both channel times use the same "HH:mm" format as acqStart, and each is sent as its own
        /// minutes-since-midnight tag.
        /// </summary>
        private string Channel1TurnOnTime_;
        public string Channel1TurnOnTime
        {
            get { return Channel1TurnOnTime_; }
            set { Channel1TurnOnTime_ = value; }
        }

        private string Channel1TurnOffTime_;
        public string Channel1TurnOffTime
        {
            get { return Channel1TurnOffTime_; }
            set { Channel1TurnOffTime_ = value; }
        }
    }
}
