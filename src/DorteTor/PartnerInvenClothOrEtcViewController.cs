/*
 * SetInfo stores the slot, its tab and a callback from the owning list, then draws the icon, name,
 * count and new mark. ButtonInfo, wired in Awake, opens the common item popup with no action
 * buttons and hands it a lambda that passes the stored tab back to that callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using BaseFrame;
using DorteTor.Data;

namespace DorteTor
{
	/// <summary>
	/// A clothing or other item in the partner inventory. A tap opens the item's information; when
	/// that closes, the inventory's list of this category is built again.
	/// </summary>
	public class PartnerInvenClothOrEtcViewController : MonoBehaviour
	{
		[SerializeField] private AtlasImage _itemImg;
		[SerializeField] private Text _nameText;
		[SerializeField] private Text _countText;
		[SerializeField] private GameObject _newMark;
		[SerializeField] private Button _button;

		private PartnerItemSlotDesc _desc;
		private PartnerInventoryCategory _category;
		private Action<PartnerInventoryCategory> _refreshList;

		private void Awake()
		{
			_button.onClick.AddListener(ButtonInfo);
		}

		public void SetInfo(PartnerItemSlotDesc _itemDesc, PartnerInventoryCategory _itemCategory, Action<PartnerInventoryCategory> _refresh, Action _spawnGiftObj)
		{
			_desc = _itemDesc;
			_category = _itemCategory;
			_refreshList = _refresh;

			_itemImg.atlas = AtlasManager.Instance.GetAtlas(AtlasManager.AtlasType.PartnerItem);
			_itemImg.spriteName = ResourceHelper.PartnerItemSpriteName(_desc.Record.Index);
			_nameText.text = _desc.Record.GetName();
			// Only stackable records (ItemStack above 1) show a count such as "x4"; a single item
			// shows none.
			_countText.text = _desc.Record.ItemStack > 1 ? string.Format("x{0}", _desc.Item.count) : string.Empty;
			_newMark.SetActive(_desc.IsNew);
		}

		public void ButtonInfo()
		{
			var popup = FlowNavigationHelper.PushPopup<Popup_CommonItemInfo>(ePopupUi.Popup_CommonItemInfo);
			// The tab captured in SetInfo is the one passed back; nothing about the slot is read
			// again when the popup closes.
			popup.Open(_desc.Record, eCommonItemInfo_ButtonType.None, () => _refreshList.CallSafe(_category));
		}
	}
}
