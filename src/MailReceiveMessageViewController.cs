/*
 * Fills one mail notice with the item's icon, a colored "name xcount" line and a localized
 * received text below it.
 */
using UnityEngine;
using UnityEngine.UI;
using BaseFrame;
using DorteTor;
using DorteTor.Data;
using PathologicalGames;

public class MailReceiveMessageViewController : MonoBehaviour 
{
	[SerializeField]
	private Color _itemColor;

	[SerializeField]
	private AtlasImage _icon;
	
	[SerializeField]
	private Text _messageText;

	public void SetData(MailDataInfo _mailDataInfo)
	{
		var itemName = string.Empty;
		var itemType = 0;
		// The item type picks the lookup. Type 0 takes its name from BF_App's consume-item names.
		// Types up to 21, negative values included, use TableData's item table. Anything above 21
		// uses the partner-item table, which also has its own sprite-name lookup. The atlas always
		// comes from the type.
		if (_mailDataInfo.itemType == 0)
		{
			itemType = _mailDataInfo.itemType;
			itemName = BF_App.Instance.GetConsumeItemName(_mailDataInfo.itemIndex);
			this._icon.atlas = ResourceHelper.ItemSpriteAtlas(itemType);
			this._icon.spriteName = ResourceHelper.ItemSpriteName(itemType, _mailDataInfo.itemIndex);
		}
		else if (_mailDataInfo.itemType <= 21)
		{
			var item = TableData.Instance.GetItem(_mailDataInfo.itemIndex);
			itemType = _mailDataInfo.itemType;
			itemName = item.GetName();
			this._icon.atlas = ResourceHelper.ItemSpriteAtlas(itemType);
			this._icon.spriteName = ResourceHelper.ItemSpriteName(itemType, _mailDataInfo.itemIndex);
		}
		else
		{
			var partnerItem = TableData.Instance.GetPartnerItem(_mailDataInfo.itemIndex);
			itemType = _mailDataInfo.itemType;
			itemName = ((tb_PartnerItem)partnerItem).GetName();
			this._icon.atlas = ResourceHelper.ItemSpriteAtlas(itemType);
			this._icon.spriteName = ResourceHelper.PartnerItemSpriteName(_mailDataInfo.itemIndex);
		}
		var receiveMessage = BF_Localization.Instance.GetText("Popup_MailBox_ItemGet_Text", eTextCategory.Popup);
		// ToRGBHex feeds a rich-text color tag, so the Text component needs rich text enabled for
		// the color to show.
		this._messageText.text = $"<color={_itemColor.ToRGBHex()}>{itemName} x{_mailDataInfo.itemCount}</color>\n{receiveMessage}";
	}

	public void CallFromAniEvent()
	{
	}
}
