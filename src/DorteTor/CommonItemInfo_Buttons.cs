/*
 * Shows the one button set that matches the source that opened an item info panel. Each Open
 * variant first activates this panel and hides every set. It then forwards to the set at a fixed
 * array slot: 1 for shop and grade shop, 2 for inventory, 3 for in-game and 5 for item trade. The
 * inspector array order must match these indices.
 */
using System;
using UnityEngine;
using BaseFrame;
using DorteTor.Data;

namespace DorteTor
{
	public class CommonItemInfo_Buttons : IBaseUi
	{
		[SerializeField]
		private CommonItemInfo_Buttons_Base[] commonItemInfo_Buttons_Base;

		#region Unity Inherit
		private void Awake()
		{
			InitInternalButton();
			InitInternalLabel();
			InitInternalSprite();
			InitInternalTexture();
		}
		#endregion Unity Inherit

		#region Private Function
		private void SetActive(bool _isActive)
		{
			gameObject.SetActive(_isActive);
		}

		public void InitButtons()
		{
			SetActive(true);
			
			for (int i = 0; i < commonItemInfo_Buttons_Base.Length; i++)
			{
				commonItemInfo_Buttons_Base[i].SetActive(false);
			}
		}

		public void Open(eCommonItemInfo_ButtonType _ButtonType, tb_Item _tbItem, Action _didOk = null)
		{
			InitButtons();
			// The enum value is used directly as the array index, so its numbering must follow the
			// array order.
			commonItemInfo_Buttons_Base[(int)(_ButtonType)].Open(_tbItem, _didOk);
		}

		public void OpenFromShop(tb_ProductList _tbShop, bool _isPartnerItem, Action _didOk = null)
		{
			InitButtons();
			commonItemInfo_Buttons_Base[1].Open(_tbShop, _isPartnerItem, _didOk);
		}

		public void OpenFromInventory(tb_Item _tbItem, ItemInfo _itemInfo, Action _didOk = null)
		{
			InitButtons();
			commonItemInfo_Buttons_Base[2].Open(_tbItem, _itemInfo, _didOk);
		}

		public void OpenFromInGame(FF_InGame_Ui _inGameUi, ItemInfo _itemInfo, Action _didOk = null)
		{
			InitButtons();
			commonItemInfo_Buttons_Base[3].Open(_inGameUi, _itemInfo, _didOk);
		}

		public void OpenFromGradeShop(GradeShopViewModel.GradeShopDesc gradeShopDesc, Action _didOk = null)
		{
			InitButtons();
			commonItemInfo_Buttons_Base[1].Open(gradeShopDesc, _didOk);
		}

		public void OpenFromItemTrade(Popup_HaveItemSelectList _PopupHaveItemSelectList, ItemInfo _itemInfo, Action _didOk = null)
		{
			InitButtons();
			commonItemInfo_Buttons_Base[5].Open(_PopupHaveItemSelectList, _itemInfo, _didOk);
		}
		#endregion Private Function
	}
}
