/*
 * Shows one gift of the partner bag with its held count and new mark. A tap runs the close action
 * given to SetInfo and then pushes the partner gift popup, where the amounts are chosen.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using BaseFrame;
using DorteTor.Data;

namespace DorteTor
{
	/// <summary>
	/// A gift in the partner inventory. A tap closes the inventory and opens the gift popup.
	/// </summary>
	public class PartnerInvenGiftViewController : MonoBehaviour
	{
		[SerializeField] private AtlasImage _itemImg;
		[SerializeField] private Text _nameText;
		[SerializeField] private Text _countText;
		[SerializeField] private GameObject _newMark;
		[SerializeField] private Button _button;

		private Action _closeInventory;

		private void Awake()
		{
			_button.onClick.AddListener(ButtonGift);
		}

		public void SetInfo(PartnerItemSlotDesc _itemDesc, PartnerInventoryCategory _category, Action _close)
		{
			_closeInventory = _close;

			_itemImg.atlas = AtlasManager.Instance.GetAtlas(AtlasManager.AtlasType.PartnerItem);
			_itemImg.spriteName = ResourceHelper.PartnerItemSpriteName(_itemDesc.Record.Index);
			_nameText.text = _itemDesc.Record.GetName();
			// Gifts always show their count, even a single one, unlike clothing and other items.
			_countText.text = string.Format("x{0}", _itemDesc.Item.count);
			_newMark.SetActive(_itemDesc.IsNew);
		}

		public void ButtonGift()
		{
			_closeInventory.CallSafe();
			Partner_Ui.PushPartnerPopup<Partner_PopupGift>();
		}
	}
}
