/*
 * Keeps the mailbox gifts as MailDataInfo entries built from server Gift records. Entries
 * accumulate through AddMailDataInfo until ClearMailDataInfoList empties the list.
 * GetMailDataInfoList returns the live list itself, so a caller's changes show here.
 */
using System.Collections.Generic;
using BaseFrame;
using DorteTor.Service.Param;

namespace DorteTor.Model
{
    /// <summary>
    /// The gifts in the mailbox.
    /// </summary>
    public class MailData
    {
        private readonly List<MailDataInfo> _mailDataInfoList = new List<MailDataInfo>();

        public void ClearMailDataInfoList()
        {
            _mailDataInfoList.Clear();
        }

        public void AddMailDataInfo(Gift _gift)
        {
            // There is no check on idx, so adding the same gift twice gives two entries. Both
            // dates go through BF_Util.GetDateTimeCheck.
            _mailDataInfoList.Add(new MailDataInfo
            {
                idx = _gift.idx,
                gb_type = _gift.gb_type,
                sender_idx = _gift.sender_idx,
                sender_name = _gift.sender_name,
                titleCode = _gift.title_code,
                itemType = _gift.item_type,
                itemIndex = _gift.item_idx,
                itemCount = _gift.item_count,
                sendTime = BF_Util.GetDateTimeCheck(_gift.send_date),
                expireTime = BF_Util.GetDateTimeCheck(_gift.expire_date)
            });
        }

        public List<MailDataInfo> GetMailDataInfoList()
        {
            return _mailDataInfoList;
        }

        public int GetMailDataInfoListCount()
        {
            return _mailDataInfoList.Count;
        }

        /// <summary>
        /// The lobby's mail badge shows this count.
        /// </summary>
        public void SetMailCountForNoti(int _count)
        {
            // The count is passed on as given; it is not taken from this list.
            GameIoc.PlayerViewModel.SetMailCount(_count);
        }
    }
}
