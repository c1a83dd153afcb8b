using System;

namespace BaseFrame
{
    /// <summary>
    /// A gift in the mailbox, as the server sends it.
    /// </summary>
    public class MailDataInfo
    {
        public int idx;
        public int gb_type;
        public int sender_idx;
        public string sender_name;
        public int titleCode;
        public int itemType;
        public int itemIndex;
        public int itemCount;
        public DateTime sendTime;
        public DateTime expireTime;
    }
}
