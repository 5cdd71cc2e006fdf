/*
 * Wraps every line exchanged with the platform; Newtonsoft writes its five properties under their
 * own names, with mBody as a nested object.
 */
namespace SensorHub.Servers.JsonFormat
{
    /// <summary>
    /// The envelope of every line to and from the platform.
    /// </summary>
    public class Json
    {
        private string mType_;
        public string mType
        {
            get { return mType_; }
            set { mType_ = value; }
        }

        private string devType_;
        public string devType
        {
            get { return devType_; }
            set { devType_ = value; }
        }

        private string devCode_;
        public string devCode
        {
            get { return devCode_; }
            set { devCode_ = value; }
        }

        /// <summary>
        /// Typed as object, so the runtime type of the body decides its JSON shape; sendSetResponse
        /// passes null, which is written as "mBody":null.
        /// </summary>
        private object mBody_;
        public object mBody
        {
            get { return mBody_; }
            set { mBody_ = value; }
        }

        /// <summary>
        /// Milliseconds since the Unix epoch, as sendSetResponse sets it.
        /// </summary>
        private long ts_;
        public long ts
        {
            get { return ts_; }
            set { ts_ = value; }
        }

        public Json(string mType, string devType, string devCode, object mBody, long ts)
        {
            this.mType = mType;
            this.devType = devType;
            this.devCode = devCode;
            this.mBody = mBody;
            this.ts = ts;
        }
    }
}
