/*
 * Drives the action buttons under an item-info view for an item the player owns. Open stores the
 * item's table record, its owned instance and a close callback, then RefreshData decides which of
 * the reinforce, repair, sell, equip and unequip buttons are shown and clickable. Reinforce,
 * repair and sell open their own popups and then fire the close callback. Equip and unequip send a
 * server request when connected, or apply the change locally when not, and then redraw this panel
 * and the three sibling panels. The shortcut button looks up a linked-content record and jumps to
 * stage select or a shop page.
 */
using UnityEngine;
using UnityEngine.Networking;
using System;
using System.Linq;
using UnityEngine.UI;
using DG;
using DG.Tweening;
using DG.DemiLib;
using UniRx;
using BaseFrame;
using DorteTor.Data;
using DorteTor.Service;


namespace DorteTor
{
	public class CommonItemInfo_Buttons_Inventory : CommonItemInfo_Buttons_Base
	{
		#region MonoBehaviour

		/// <summary>
		/// Sibling panels of the same info view. SuccessEquip and SuccessUnEquip redraw them so the
		/// whole view matches the new equip state.
		/// </summary>
		[SerializeField]
		private CommonItemInfo_Info		commonItemInfo_Info		= null;
		[SerializeField]
		private CommonItemInfo_Ability	commonItemInfo_Ability	= null;
		[SerializeField]
		private CommonItemInfo_Set		commonItemInfo_Set		= null;

		[SerializeField]
		private Button		btnOk		= null;
		[SerializeField]
		private Button		btnReinforce= null;
		[SerializeField]
		private Button		btnRepair	= null;
		[SerializeField]
		private Button		btnSell		= null;
		[SerializeField]
		private Button		btnEquip	= null;
		[SerializeField]
		private Button		btnUnEquip	= null;
		[SerializeField]
		private Button		btnShortCut = null;

		/// <summary>
		/// Set by Open and read by every handler, so Open must run before any button is pressed.
		/// tbItem is the static table record and itemInfo is the owned instance.
		/// </summary>
		private tb_Item				tbItem;
		private ItemInfo			itemInfo;
		private Action				m_didOk;


		/// <summary>
		/// Start runs once for the component, so the shortcut listener is added only once, even
		/// though Open may be called many times.
		/// </summary>
		private void Start () 
		{
			btnShortCut.onClick.AddListener (OnBtnShortCut);
		}

		#endregion

		/// <summary>
		/// The fields are assigned before CheckShortCut and RefreshData run because both of them
		/// read tbItem and itemInfo.
		/// </summary>
		public override void Open (tb_Item _tbItem, ItemInfo _itemInfo, Action _didOk = null)
		{
			SetActive (true);

			tbItem		= _tbItem;
			itemInfo 	= _itemInfo;
			m_didOk     = _didOk;
			
			// The shortcut button appears only for Item-type entries, and its tier check runs only
			// in that case.
			bool isItems = (itemInfo.itemType == (int)BF_Enum.eItemType.Item);
			btnShortCut.gameObject.SetActive (isItems);
			if (isItems)
			{
				CheckShortCut ();
			}

			RefreshData ();
		}
		private void RefreshData ()
		{
			SetReinforceButton ();
			SetRepareButton ();
			SetSellButton ();

			SetEquipButton ();
		}
		/// <summary>
		/// Visibility depends on the item type alone. Clickability also needs this particular item
		/// to be reinforceable and not yet at maximum reinforcement.
		/// </summary>
		private void SetReinforceButton ()
		{
			btnReinforce.gameObject.SetActive (ItemData.IsReinforceableItemType (itemInfo.itemType));
			btnReinforce.interactable        = ItemData.IsReinforceableItem (itemInfo.itemType, itemInfo.itemIndex)
												&& !GameIoc.InventoryViewModel.IsMaxReinforce (itemInfo);
		}
		/// <summary>
		/// The button is enabled only when durability is below maximum: for example, 40 of 50
		/// enables it, while 50 of 50 leaves it disabled.
		/// </summary>
		private void SetRepareButton ()
		{
			btnRepair.gameObject.SetActive (ItemData.IsRepairableItemType (itemInfo.itemType));
			btnRepair.interactable 			 = ItemData.IsRepairableItem (itemInfo.itemType, itemInfo.itemIndex) 
												&& itemInfo.durability < itemInfo.maxDurability;
		}
		private void SetSellButton ()
		{
			// The button is reset to true first because the component is reused across Open calls.
			// It is then disabled for default items, equipped items and PartyMember entries.
			btnSell.interactable = true;
			if( ItemData.IsDefaultItem (itemInfo.itemType, itemInfo.itemIndex) || itemInfo.isEquipment 
				|| itemInfo.itemType == (int)BF_Enum.eItemType.PartyMember)
			{
				btnSell.interactable = false;
			}
		}
		/// <summary>
		/// Both buttons are first hidden and disabled, then at most one is shown for equipable
		/// types. An equipped item shows Unequip, which is disabled for default items, and an
		/// unequipped item shows an enabled Equip.
		/// </summary>
		private void SetEquipButton ()
		{
			// 끼기
			btnEquip.gameObject.SetActive (false);
			btnEquip.interactable   = false;

			// 벗기기
			btnUnEquip.gameObject.SetActive (false);
			btnUnEquip.interactable = false;

			if (ItemData.IsEquipableItemType (itemInfo.itemType)) {
				if(itemInfo.isEquipment){
					btnUnEquip.gameObject.SetActive (true);
					btnUnEquip.interactable   = !ItemData.IsDefaultItem (itemInfo.itemType, itemInfo.itemIndex);

				}else{
					btnEquip.gameObject.SetActive (true);
					btnEquip.interactable   = true;
				}
			}
		}
		/// <summary>
		/// The shortcut unlocks once the player's tier reaches the item's tier: TierMatch 3 with
		/// player tier 2 disables it, and tier 3 or higher enables it.
		/// </summary>
		private void CheckShortCut()
		{
			int playerTier = BF_DataManager.Instance.playerData.tier;
			bool isOpen = tbItem.TierMatch <= playerTier;
			btnShortCut.interactable = isOpen;
		}

		//
		// Message Events
		//
		public void OnBtnOk ()
		{
			m_didOk.CallSafe ();
		}


		//
		// Reinforce
		//
		public void OnBtnReinforce ()
		{
			Parameters param = FlowNavigationHelper.SpawnParam();
			param["item_info"] = itemInfo;
			FlowNavigationHelper.PushPopup(ePopupUi.Popup_ItemReinforce, param);
			// After the reinforce popup is pushed, the close callback runs so the caller can
			// dismiss this view.
			OnBtnOk ();
		}


		//
		// Repair
		//
		public void OnBtnRepair ()
		{
			Parameters param = FlowNavigationHelper.SpawnParam();
			param["item_info"] = itemInfo;
			param["from_ingame"] = false;
			// The repair popup receives CallBackBtnRepair as its confirm action, so the repair
			// request is sent only if that popup invokes it.
			param["did_ok"] = (System.Action)CallBackBtnRepair;
			FlowNavigationHelper.PushPopup(ePopupUi.Popup_ItemRepair, param);
			OnBtnOk ();
		}
		private void CallBackBtnRepair()
		{
			// Sends the owned item's unique id. On success it updates the player from the
			// response, then applies the repair locally and logs a Facebook event.
			RepairService service = RepairService.Spawn();
			service.Context.user_item_idx	= itemInfo.itemUId;
			service.Request(true).OnSuccess(res => {
				GameIoc.PlayerViewModel.UpdatePlayer (res.player);
				SuccessRepairItem ();

				PlatformService.Facebook.LogEvent(eFacebookEventType.Item, eFacebookEventParam.Item_Repair, 1);
			});
		}
		private void SuccessRepairItem ()
		{
			// The inventory view model is updated before RefreshAllMessage is broadcast, so
			// listeners read the repaired state. A one-button popup then shows the localized
			// success text.
			GameIoc.InventoryViewModel.SetRepairItem (itemInfo);
			GameMessenger.Instance.Send<Inventory_Ui.RefreshAllMessage>();


			string successText = string.Empty;
			successText = BF_Localization.Instance.GetText ("Common_Repair", eTextCategory.Common);
			BF_PopupManager.Open(ePopupType.ButtonType0, successText, string.Empty, CallBackSetPopupSelectedItemInfo);
		}
		private void CallBackSetPopupSelectedItemInfo()
		{
		}
		//
		// Sell
		//
		public void OnBtnSell ()
		{
			Parameters param = FlowNavigationHelper.SpawnParam();
			param["item_info"] = itemInfo;
			FlowNavigationHelper.PushPopup(ePopupUi.Popup_ItemSell, param);
			OnBtnOk ();
		}


		//
		// Equip
		//
		public void OnBtnEquip ()
		{
			BF_Sound.Instance.PlayUiButtonSound ();
			// When connected, the item is sent in the first of four slots and the other three are
			// set to 0; only a successful response applies the change. Offline, the change is
			// applied directly.
			if (BF_App.Instance.IsConnectServer ())
			{
				ChangeItemService service = ChangeItemService.Spawn ();
				service.Context.user_item_idx_1	= itemInfo.itemUId;
				service.Context.user_item_idx_2	= 0;
				service.Context.user_item_idx_3	= 0;
				service.Context.user_item_idx_4	= 0;
				service.Request (true).OnSuccess (_ => {
					SuccessEquip ();
				});
			}
			else
			{
				SuccessEquip ();
			}
		}
		/// <summary>
		/// Updates the view model, broadcasts an inventory refresh, then re-evaluates this panel's
		/// buttons and redraws the three sibling panels.
		/// </summary>
		private void SuccessEquip ()
		{
			GameIoc.InventoryViewModel.SetEquipItem (itemInfo.itemType, itemInfo.itemUId);
			GameMessenger.Instance.Send<Inventory_Ui.RefreshAllMessage>();

			RefreshData ();
			commonItemInfo_Info.RefreshData ();
			commonItemInfo_Ability.RefreshData ();
			commonItemInfo_Set.RefreshData ();
		}


		//
		// UnEquip
		//
		public void OnBtnUnEquip ()
		{
			BF_Sound.Instance.PlayUiButtonSound ();
			if (BF_App.Instance.IsConnectServer ())
			{
				// The unequip request identifies the slot only by item type, not by the item's
				// unique id.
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
			GameMessenger.Instance.Send<Inventory_Ui.RefreshAllMessage>();

			RefreshData ();
			commonItemInfo_Info.RefreshData ();
			commonItemInfo_Ability.RefreshData ();
			commonItemInfo_Set.RefreshData ();
		}


		//
		// ShortCut
		//
		public void OnBtnShortCut ()
		{
			// SingleOrDefault throws if more than one record links this item, and returns null
			// when none does, in which case the button does nothing.
			var tbConnect = tb_ContentsConnect.Objects.SingleOrDefault(x => x.ItemIndex == tbItem.Index);
			if (tbConnect == null)
				return;
			
			// The None type, and any type not listed here, fall through with no action.
			switch ((BF_Enum.eConnetContentsType)tbConnect.ConnectContentsType)
			{
			case BF_Enum.eConnetContentsType.None:
				break;
			case BF_Enum.eConnetContentsType.Stage:
				// The stage jump happens only when connected; offline it does nothing. On success
				// it stores the linked stage's TierMatch as the map-list index, updates stage data
				// from the response, and then loads the Lobby scene on the map-select subpage.
				if (BF_App.Instance.IsConnectServer ())
				{
					StageSelectService service = StageSelectService.Spawn ();
					service.Request (true).OnSuccess (res => {
						int stageIndex 	= tbConnect.StageConnect;
						var tbStage 	= tb_Stage.Manager.GetItemByIndex (stageIndex);
						BF_DataManager.Instance.shortCutSelectMapListIndex = tbStage.TierMatch;
						BF_DataManager.Instance.playerData.UpdateStageExtra (res);

						Parameters param = FlowNavigationHelper.SpawnParam();
						param["sub_page"] = ePageUi.SelectMap_Ui;
						FlowNavigationHelper.ChangeScene(eScene.Lobby, param);
					});
				}
				break;
			case BF_Enum.eConnetContentsType.Shop:

				// If the partner page is in the stack and a shop page is already open, nothing
				// happens. Otherwise the popup layer is popped, the partner page is sent its
				// interaction flags, and the shop opens as a popup on the linked shop and tab.
				if(FlowNavigationHelper.HasPage(ePageUi.Partner_Ui))
				{
					if(FlowNavigationHelper.HasPage(ePageUi.Shop_Ui))
						return;
					
					FlowNavigationHelper.Pop(FlowNavigation.UiLayer.Popup);
					MessageBroker.Default.Publish(new ActivePartnerMainInteraction(){isPartnerClick = true,
						isMainmenu = true,
						isPartnerbowl = true,
						isPartnerOtion = false,
						isPullView = true,
						isInfo = true});
					Parameters param = FlowNavigationHelper.SpawnParam();
					param["shop_type"] = tbConnect.ShopConnect;
					param["tab_type"] = tbConnect.TapConnect;
					param["IsPopup"] = true;
					FlowNavigationHelper.PushPage (ePageUi.Shop_Ui, param);

				}else{
					// Without the partner page, the popup layer is popped and an existing shop
					// page is backed out once before a fresh shop page is pushed.
					FlowNavigationHelper.Pop(FlowNavigation.UiLayer.Popup);
					if(FlowNavigationHelper.HasPage(ePageUi.Shop_Ui))
						FlowNavigationHelper.BackKey();
					
					Parameters param = FlowNavigationHelper.SpawnParam();
					param["shop_type"] = tbConnect.ShopConnect;
					param["tab_type"] = tbConnect.TapConnect;
					param["IsPopup"] = true;
					FlowNavigationHelper.PushPage (ePageUi.Shop_Ui, param);
				}
				break;
			}
		}
	}
}
