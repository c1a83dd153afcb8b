/*
 * Shows the buttons for an equipped item during play. Open must run first: it stores the in-game
 * UI, the item and a callback that each action runs when it hands control on. Repair opens the
 * repair popup with a callback that sends the request. On success, it updates the player and
 * inventory, refreshes the equip and durability display and shows a notice. Unequip asks the
 * server when connected and otherwise applies the change locally.
 */
using UnityEngine;
using UnityEngine.UI;
using BaseFrame;
using DorteTor.Data;
using DorteTor.Service;

namespace DorteTor
{
	public class CommonItemInfo_Buttons_InGame : CommonItemInfo_Buttons_Base
	{
		[SerializeField]
		private CommonItemInfo_Info commonItemInfo_Info;

		[SerializeField]
		private Button btnUnEquip;

		[SerializeField]
		private Button btnRepair;

		[SerializeField]
		private Button btnChange;

		#region NonSerialized Private Variable
		private tb_Item tbItem;
		private ItemInfo itemInfo;

		private FF_InGame_Ui inGameUi;

		private System.Action m_didOk = null;
		#endregion NonSerialized Private Variable

		#region Public Function
		public override void Open(FF_InGame_Ui _inGameUi, ItemInfo _itemInfo, System.Action _didOk = null)
		{
			SetActive(true);

			inGameUi = _inGameUi;
			itemInfo = _itemInfo;

			m_didOk = _didOk;

			// Change is always shown; at most one of unequip and repair is added, and capsules
			// take unequip first.
			btnRepair.gameObject.SetActive(false);
			btnUnEquip.gameObject.SetActive(false);
			btnChange.gameObject.SetActive(true);

			if (ItemData.IsCapsuleItem(itemInfo.itemType) == true)
			{
				btnUnEquip.gameObject.SetActive(true);
			}
			else if (ItemData.IsRepairableItem(itemInfo.itemType, itemInfo.itemIndex))
			{
				btnRepair.gameObject.SetActive(true);

				// 내구도 UI 갱신
				if (itemInfo.durability == itemInfo.maxDurability)
				{
					// 수리 할 필요 없음
					btnRepair.interactable = false;
				}
				else 
				{
					btnRepair.interactable = true;
				}
			}
		}
		#endregion Public Function

		#region Private Function
		public void OnBtnRepair()
		{
			{
				Parameters parameters = FlowNavigationHelper.SpawnParam();
				parameters["item_info"] = itemInfo;
				parameters["from_ingame"] = true;
				parameters["did_ok"] = new System.Action(CallBackBtnRepair);
				FlowNavigationHelper.PushPopup(ePopupUi.Popup_ItemRepair, parameters);
				
				// m_didOk runs right after the popup is pushed, not after the repair; the repair
				// outcome arrives through CallBackBtnRepair.
				UnityExtension.CallSafe(m_didOk);
			}
		}
		
		private void CallBackBtnRepair()
		{
			RepairService service = RepairService.Spawn();
			RepairService.RequestContext requestData = service.Context;
			requestData.user_item_idx = itemInfo.itemUId;
			
			service.Request(true).OnSuccess(delegate (RepairService.ResponseContext res)
			                                {
				// The player is updated from the response before the inventory marks the item
				// repaired and the display is refreshed.
				GameIoc.PlayerViewModel.UpdatePlayer(res.player);

				SuccessRepairItem();

				PlatformService.Facebook.LogEvent(eFacebookEventType.Item, eFacebookEventParam.Item_Repair, 1);
			});
		}
		
		private void SuccessRepairItem()
		{
			GameIoc.InventoryViewModel.SetRepairItem(itemInfo);
			
			// 수리 했으므로 마지막 내구도 변경
			inGameUi.SetAllEquipItemInfo();
			commonItemInfo_Info.SetDurabiliyInfo();
			
			string _message = BF_Localization.Instance.GetText("Common_Repair", eTextCategory.Common);
			
			// The callback given to this notice does nothing.
			BF_PopupManager.Open(ePopupType.ButtonType0, _message, string.Empty, CallBackSetPopupSelectedItemInfo);
		}
		
		private void CallBackSetPopupSelectedItemInfo()
		{
		}
		
		public void OnBtnChange()
		{
			BF_DataManager.Instance.reserveOpenEquipItemInfoType = -1;
			inGameUi.OpenPopupInventory();
			
			UnityExtension.CallSafe(m_didOk);
		}
		
		public void OnBtnUnEquip()
		{
			// 서버로 요청
			if (BF_App.Instance.IsConnectServer() == true)
			{
				ClearItemService service = ClearItemService.Spawn();
				service.Context.item_type = itemInfo.itemType;
				service.Request(true).OnSuccess(delegate(ClearItemService.ResponseContext _res)
				      {
					SuccessUnEquip();
				});
			}
			else
			{
				SuccessUnEquip();
			}
		}
		
		private void SuccessUnEquip()
		{
			GameIoc.InventoryViewModel.SetUnEquipItem(itemInfo.itemType, itemInfo.itemUId);
			inGameUi.SetAllEquipItemInfo();
			
			// Runs after both the server path and the offline path, so the caller is notified
			// either way.
			UnityExtension.CallSafe(m_didOk);
		}
		#endregion Private Function

	}
}
