/*
 * Fills one row of the mailbox list from a MailDataInfo and keeps that row's expiry countdown
 * running. SetMailDataInfo picks the striped background, resolves the sender and reward text and
 * icons from the localization and item tables, and turns the expiry time into whole seconds left
 * against the client clock. FixedUpdate then takes one second off per accumulated second of fixed
 * time, and SetExpireTime rewrites the label, disabling the receive button once time runs out. The
 * receive button calls back into the list that spawned the row.
 */
using System;
using DorteTor;
using DorteTor.Data;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using BaseFrame;

public class MailItemScrollItemViewController : MonoBehaviour
{
#region Variable
	/// <summary>
	/// Two alternating row backgrounds, chosen by row index parity.
	/// </summary>
	[Header("Bg")]
    [SerializeField]
    private Image[] _bg;

    [Header("Sender")]
    [SerializeField]
    private Text _senderNameText;

    [SerializeField]
    private RawImage _senderThumbnailImage;

    [SerializeField]
    private Text _sendDatetimeText;

    [SerializeField]
    private Text _sendMessageText;

	[SerializeField]
    private Text _expireDatetimeText;

    [Header("Item")]
    [SerializeField]
    private AtlasImage _itemIconImage;

	[SerializeField]
    private Text _itemNameText;

	[SerializeField]
    private Text _itemAmountText;

	[SerializeField]
    private Button _receiveButton;

	[SerializeField]
    private RawImage _itemBg;

#endregion //Variable

	/// <summary>
	/// Read back by the sheet when claiming every mail in a tab.
	/// </summary>
	[HideInInspector]
    public MailDataInfo mailDataInfo;

	/// <summary>
	/// Fixed-step time gathered toward the next one-second tick.
	/// </summary>
	private float flowTime = 0f;
	/// <summary>
	/// Whole seconds until expiry; zero or less means expired and stops the countdown.
	/// </summary>
	private int remainTime = 0;
	private string strTimeFormat;

#region Unity

    /// <summary>
    /// Ticks only while remainTime is positive, so an expired row stops updating after its last
    /// label refresh.
    /// </summary>
    void FixedUpdate()
	{
		if (0 < remainTime)
		{
			
			flowTime += Time.fixedDeltaTime;

			if (1f <= flowTime)
			{
				// Resetting to zero rather than subtracting one drops any fraction past the
				// second.
				flowTime = 0f;
				remainTime--;

				SetExpireTime();
			}
		}
	}
#endregion //Unity
#region Public

    /// <summary>
    /// The index sets the background stripe, and afterReceive is invoked with this row's transform
    /// and mail when receive is pressed.
    /// </summary>
    public void SetMailDataInfo(int _arrIndex, MailDataInfo _mailDataInfo, Action<Transform, MailDataInfo> afterReceive)
    {
        mailDataInfo = _mailDataInfo;
        _bg[0].gameObject.SetActive(_arrIndex % 2 == 0);
        _bg[1].gameObject.SetActive(_arrIndex % 2 == 1);

		string strSenderName = string.Empty;
		// gb_type 0 takes the sender from the localized NPC text and an icon; any other value
		// shows the server-sent sender name with no thumbnail change.
		if (mailDataInfo.gb_type == 0)
		{
			int idx = mailDataInfo.sender_idx;
			// A sender_idx of 0 is mapped to 1, so both the icon lookup and the MailBox_Npc_ text
			// key still get a valid index.
			if (idx == 0)
			{
				idx = 1;
			}
			
			_senderThumbnailImage.texture = BF_App.Instance.GetTextureIcon(BF_Enum.eIconType.MailSender, idx);
			strSenderName = BF_Localization.Instance.GetText("MailBox_Npc_" + idx, eTextCategory.MailBox);
		}
		else
		{
			strSenderName = mailDataInfo.sender_name;
		}
        _senderNameText.text = strSenderName;
		_sendMessageText.text = BF_Localization.Instance.GetText("MailBox_RewardInfo_" + mailDataInfo.titleCode, eTextCategory.MailBox);

		//보상
		_itemAmountText.text = string.Format("x{0}", mailDataInfo.itemCount);
		string itemName = string.Empty;
		int itemType = 0;

		// Consume items use the currency atlas and read as amount then name, while table items
		// read as name then xcount.
		_itemBg.enabled = false;
		if (ItemData.IsPlayerConsumeItem(mailDataInfo.itemIndex))
		{
			itemType = (int)ItemData.ItemType.Currency;
			_itemIconImage.atlas = ResourceHelper.ItemSpriteAtlas(itemType);
			itemName = string.Format("{0} {1}", mailDataInfo.itemCount, BF_App.Instance.GetConsumeItemName(mailDataInfo.itemIndex));
		}
		else
		{
			tb_Item tableItem = TableData.Instance.GetItem(mailDataInfo.itemIndex);
			if (null != tableItem)
			{
				itemType = tableItem.ItemType;
				_itemIconImage.atlas = ResourceHelper.ItemSpriteAtlas(itemType);
				itemName = string.Format("{0} x{1}", tableItem.GetName(), mailDataInfo.itemCount);
				_itemBg.texture = BF_App.Instance.GetTextureIcon(BF_Enum.eIconType.ItemRarity_Bg, tableItem.Rarity);
				_itemBg.enabled = true;
			}

			// Runs after the item table lookup, so a partner table match overwrites the type,
			// atlas, name and rarity background set above.
			tb_PartnerItemEx tablePetItem = TableData.Instance.GetPartnerItem(mailDataInfo.itemIndex);
			if (null != tablePetItem)
			{
				itemType = (int)tablePetItem.ItemType;
				_itemIconImage.atlas = ResourceHelper.ItemSpriteAtlas(itemType);
				itemName = string.Format("{0} x{1}", tablePetItem.GetName(), mailDataInfo.itemCount);
				_itemBg.texture = BF_App.Instance.GetTextureIcon(BF_Enum.eIconType.ItemRarity_Bg, tablePetItem.Rarity);
				_itemBg.enabled = true;
			}
		}
		_itemNameText.text = itemName;
		// If neither table matched, itemType stays 0 and the name is left empty.
		_itemIconImage.spriteName = ResourceHelper.ItemSpriteName(itemType, mailDataInfo.itemIndex);
		
		//날짜는 클라기준/만료시점을 체크
        var currTime = BF_Util.GetNowDateTime();
        var expireTime = mailDataInfo.expireTime;

        // The cast truncates, so 59.9 seconds left becomes 59, and an already passed expiry
        // becomes negative and shows the expiry text.
        remainTime = (int) (expireTime - currTime).TotalSeconds;

        _receiveButton.interactable = true;
        SetExpireTime();

        // Rows are pooled and reused, so old listeners are cleared first; otherwise one click
        // would fire the callbacks of earlier mails too.
        _receiveButton.onClick.RemoveAllListeners();
        _receiveButton.onClick.AddListener(() =>
	    {
            afterReceive.CallSafe(this.transform, this.mailDataInfo);
	    });
    }

	/// <summary>
	/// Picks a format by range: under 60 seconds, minutes below an hour, hours and minutes below a
	/// day, otherwise days and hours. For example 3725 gives 1 hour 2 minutes, and 90061 gives 1
	/// day 1 hour.
	/// </summary>
	private void SetExpireTime()
	{
		string strTimeSec = BF_Localization.Instance.GetText("MailBox_Time_Sec", eTextCategory.MailBox);
		string strTimeMin = BF_Localization.Instance.GetText("MailBox_Time_Min", eTextCategory.MailBox);
		string strTimeHourMin = BF_Localization.Instance.GetText("MailBox_Time_HourMin", eTextCategory.MailBox);
		string strTimeDayHour = BF_Localization.Instance.GetText("MailBox_Time_DayHour", eTextCategory.MailBox);
		
		if(remainTime <= 0)
		{
			// An expired mail can no longer be claimed from this row.
			_receiveButton.interactable = false;
			strTimeFormat = BF_Localization.Instance.GetText("MailBox_Time_Expiry", eTextCategory.MailBox);
		}
		else if(remainTime < 60)
		{
			strTimeFormat = string.Format(strTimeSec, remainTime);
		}
		else if(60 <= remainTime && remainTime < 3600)
		{
				strTimeFormat = string.Format(strTimeMin, remainTime / 60);
		}
		else if(3600 <= remainTime && remainTime < 3600 * 24)
		{
			strTimeFormat = string.Format(strTimeHourMin, remainTime / 3600, ((int)remainTime%3600) / 60);
		}
		else
		{
			strTimeFormat = string.Format(strTimeDayHour, remainTime / (3600 * 24), ((int)remainTime % (3600 * 24)) / 3600);
		}
		
		this._expireDatetimeText.text = strTimeFormat;
	}

#endregion //Public
}
