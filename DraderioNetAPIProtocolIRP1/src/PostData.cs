/*
 * Plain data holders with string properties and no logic; nothing is validated or given a default,
 * so unset values read as null.
 */
namespace Draderio.NetAPI.Protocol.IRP1
{
    public class PostData
    {
        /// <summary>
        /// API KEY
        /// </summary>
        private string api_key;
        public string API_KEY
        {
            get { return api_key; }
            set { api_key = value; }
        }
        /// <summary>
        /// SN
        /// </summary>
        private string sn;
        public string SN
        {
            get { return sn; }
            set { sn = value; }
        }
        /// <summary>
        /// RND
        /// </summary>
        private string rnd;
        public string RND
        {
            get { return rnd; }
            set { rnd = value; }
        }
    }

    public class ErrorMessage
    {
        /// <summary>
        /// Error_Success
        /// </summary>
        private string error_success;
        /// <summary>
        /// Stored as a string rather than a bool, so callers compare its text.
        /// </summary>
        public string Error_Success
        {
            get { return error_success; }
            set { error_success = value; }
        }

        /// <summary>
        /// Error_Message
        /// </summary>
        private string error_message;
        public string Error_Message
        {
            get { return error_message; }
            set { error_message = value; }
        }
    }
}
