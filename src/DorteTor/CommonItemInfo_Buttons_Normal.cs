/*
 * Drives the buttons of an item-info view for an item shown only by its table record, with no
 * owned instance. Open stores the record and a close callback, and shows the shortcut button only
 * for Item-type records while no Popup_LandingReward object exists in the scene. The shortcut uses
 * the same tier gate and the same linked-content jump as the inventory variant: either stage
 * select in the Lobby or a shop page.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using DG;
using DG.Tweening;
using DG.DemiLib;
using UniRx;
using BaseFrame;
using DorteTor.Data;
using DorteTor.Service;



namespace DorteTor
{
	public class CommonItemInfo_Buttons_Normal : CommonItemInfo_Buttons_Base
	{
		#region Monobehaviour

		[SerializeField]
		private Button		btnShortCut		= null;

		private tb_Item		tbItem;
		private Action		m_didOk;
		private tb_Stage	tbStage;


		void Start()
		{
			btnShortCut.onClick.AddListener (OnBtnShortCut);
		}
		#endregion

		/// <summary>
		/// _tbItem may be null; in that case isItems is false and the shortcut stays hidden.
		/// FindObjectOfType searches the whole scene, so the button is hidden whenever a
		/// landing-reward popup is present.
		/// </summary>
		public override void Open (tb_Item _tbItem, Action _didOk = null)
		{
			SetActive (true);
			tbItem = _tbItem;
			m_didOk = _didOk;

			bool isItems = tbItem != null && tbItem.ItemType == (int)BF_Enum.eItemType.Item 
						&& 	(UnityEngine.Object.FindObjectOfType<Popup_LandingReward>() == null); 
			btnShortCut.gameObject.SetActive (isItems);
			if (isItems)
			{
				CheckShortCut ();
			}
		}
		private void CheckShortCut()
		{
			// For example, a record with TierMatch 4 and a player at tier 3 shows the button but
			// leaves it disabled.
			int playerTier = BF_DataManager.Instance.playerData.tier;
			bool isOpen = tbItem.TierMatch <= playerTier;
			btnShortCut.interactable = isOpen;
		}
		//
		// MessageEvent
		//
		public void OnBtnShortCut ()
		{
			// Returns when no record links this item and throws if several do. It reads tbItem,
			// which Open sets.
			var tbConnect = tb_ContentsConnect.Objects.SingleOrDefault(x => x.ItemIndex == tbItem.Index);
			if (tbConnect == null)
				return;
			
			switch ((BF_Enum.eConnetContentsType)tbConnect.ConnectContentsType)
			{
			case BF_Enum.eConnetContentsType.None:
				break;
			case BF_Enum.eConnetContentsType.Stage:
				// Stage jumps need a server connection; on success the Lobby scene opens on map
				// select, with the stage's tier stored as the list index.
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

				// With the partner page open, an already-open shop is left alone. Otherwise the
				// popup layer is popped and a new shop page is pushed on the linked shop and tab.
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

		public void OnBtnOk ()
		{
			m_didOk.CallSafe ();
		}
	}
}
