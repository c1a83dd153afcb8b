/*
 * Handles the Unequip and OK buttons in an item-info view opened from Popup_HaveItemSelectList.
 * Unequipping sends a clear request by item type when connected, or applies the change locally
 * when offline. It then updates the inventory view model, refreshes the list popup, broadcasts an
 * inventory refresh and fires the close callback.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using DG;
using DG.Tweening;
using DG.DemiLib;
using BaseFrame;
using DorteTor.Data;
using DorteTor.Service;


namespace DorteTor
{
	public class CommonItemInfo_Buttons_TradeEquipped : CommonItemInfo_Buttons_Base
	{

		private ItemInfo			itemInfo;

		private Popup_HaveItemSelectList		popupHaveItemSelectList;

		private Action		m_didOk;


		public override void Open (Popup_HaveItemSelectList _PopupHaveItemSelectList, ItemInfo _itemInfo, Action _didOk = null)
		{
			SetActive (true);

			popupHaveItemSelectList	= _PopupHaveItemSelectList;
			itemInfo 	= _itemInfo;
			m_didOk     = _didOk;
		}

		public void OnBtnOk ()
		{
			m_didOk.CallSafe ();
		}


		//
		// UnEquip
		//
		public void OnBtnUnEquip ()
		{
			if (BF_App.Instance.IsConnectServer ())
			{
				ClearItemService service = ClearItemService.Spawn ();
				service.Context.item_type	= itemInfo.itemType;
				service.Request (true).OnSuccess (_ => {
					SuccessUnEquip ();
				});
			}
			else
			{
				SuccessUnEquip ();
			}
		}
		private void SuccessUnEquip ()
		{
			GameIoc.InventoryViewModel.SetUnEquipItem (itemInfo.itemType, itemInfo.itemUId);
			// The owning list popup is refreshed directly, in addition to the broadcast, so its
			// entries match the new equip state before the view closes.
			popupHaveItemSelectList.SetRefresh ();
			GameMessenger.Instance.Send<Inventory_Ui.RefreshAllMessage>();


			m_didOk.CallSafe ();
		}


	}
}
