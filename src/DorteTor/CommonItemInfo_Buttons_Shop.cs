/*
 * Drives the buy and cancel buttons of an item-info view shown from a shop. Each Open overload
 * stores either a product-list record or a grade-shop entry and clears the other, and OnBtnBuy
 * uses whichever one is set to choose the purchase path. Buy is clickable only when the price
 * component reports the price as affordable. Purchases done by the view model report back through
 * CallBackSuccessResult, which refreshes the shop, shows a success popup and fires the close
 * callback.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using DG;
using DG.Tweening;
using DG.DemiLib;
using UniRx;
using BaseFrame;
using DorteTor.Data;



namespace DorteTor
{
	public class CommonItemInfo_Buttons_Shop : CommonItemInfo_Buttons_Base
	{
		#region Monobehaviour

		[SerializeField]
		private ShopProductPrice	_productPrice = null;

		private Action	m_didOk;

		private bool isPartnerItem;

		private ShopViewModel			_shopViewModel;
		private tb_ProductList			_shopRecord;
		private GradeShopViewModel.GradeShopDesc _gradeShopDesc;

		#endregion

		/// <summary>
		/// Product-list path. _gradeShopDesc is cleared so OnBtnBuy does not also publish a
		/// grade-shop purchase.
		/// </summary>
		public override void Open(tb_ProductList _tbShop, bool _isPartnerItem, Action _didOk = null)
		{
			_gradeShopDesc = null;
			_shopRecord = _tbShop;
			_shopViewModel = GameIoc.ViewModel.GetInstance<ShopViewModel>();
			
			SetActive(true);
			isPartnerItem = _isPartnerItem;

			_productPrice.SetPrice (_tbShop);
			Buttons["Button_Buy"].interactable = _productPrice.IsBuyable;
			m_didOk = _didOk;
		}
		/// <summary>
		/// Grade-shop path. _shopRecord is cleared so OnBtnBuy skips the product-list branch. The
		/// price is set from the entry's cost index and amount, with the last two arguments set to
		/// 0.
		/// </summary>
		public override void Open (GradeShopViewModel.GradeShopDesc gradeShopDesc, Action didOk = null)
		{
			_shopRecord = null;
			_gradeShopDesc = gradeShopDesc;
			_shopViewModel = GameIoc.ViewModel.GetInstance<ShopViewModel>();
			
			SetActive(true);

			_productPrice.SetPrice (_gradeShopDesc.CostIndex, _gradeShopDesc.CostAmount, 0, 0);
			Buttons["Button_Buy"].interactable = _productPrice.IsBuyable;
			m_didOk = didOk;
		}


		public void OnBtnCancel()
		{
			m_didOk.CallSafe ();
		}
		public void OnBtnBuy()
		{
			// Partner items, player-consumable items bought with real money, and ordinary items
			// each use a different view-model purchase call; all of them report success to
			// CallBackSuccessResult.
			if(_shopRecord != null)
			{
				if(isPartnerItem)
				{
					_shopViewModel.PurchasePartnerItemShop(_shopRecord, CallBackSuccessResult);
				}
				else
				{
					if (ItemData.IsPlayerConsumeItem (_shopRecord.ItemIndex))
					{
						// A guest user buying a product whose InappId is not "0" first sees a
						// guest-login prompt, and GoPurchaseCurrencyShop is passed to it as the
						// continuation.
						if (MonoBehaviourSingleton<PlatformService>.Instance.Game.IsGuestUser && !_shopRecord.InappId.Equals("0"))
						{
							BF_App.Instance.PopupGuestLoginInfo(1, GoPurchaseCurrencyShop);
						}
						else
						{
							GoPurchaseCurrencyShop ();
						}
					}
					else
					{
						_shopViewModel.PurchaseItemShop(_shopRecord, CallBackSuccessResult);
					}
				}
			}

			if( _gradeShopDesc != null)
			{
				// The grade-shop purchase is only published as a message, and the close callback
				// runs right away instead of waiting for a result.
				var message = new GradeShopViewController.PurchaseItemMessage()
				{
					ItemKey = _gradeShopDesc.ItemKey,
					ItemIndex = _gradeShopDesc.ItemIndex,
					ItemType = _gradeShopDesc.ItemType
				}; 
				MessageBroker.Default.Publish(message);
				m_didOk.CallSafe ();
			}
		}
		//
		//  SuccessWork
		//
		private void GoPurchaseCurrencyShop()
		{
			// The loading indicator is turned on before the currency purchase starts.
			BF_UiManager.Instance.SetLoading (true);
			_shopViewModel.PurchaseCurrencyShop(_shopRecord, CallBackSuccessResult);
		}
		private void CallBackSuccessResult()
		{
			// 업데이트
			GameMessenger.Instance.Send<ShopViewController.RefreshShopMessage>();

			// 팝업 열기
			string successText = string.Empty;
			// The success text depends on the path: partner item, player-consumable item, or
			// ordinary item. The popup opens before the close callback runs.
			if(isPartnerItem)
			{
				successText = BF_Localization.Instance.GetText ("Shop_Popup_SuccessBuy_PartnerItem", eTextCategory.Shop);
			}
			else
			{
				if (ItemData.IsPlayerConsumeItem (_shopRecord.ItemIndex))
				{
					successText = BF_Localization.Instance.GetText ("Common_Success_Buy", eTextCategory.Common);
				}
				else
				{
					successText = BF_Localization.Instance.GetText ("Shop_Popup_SuccessBuy_Item", eTextCategory.Shop);
				}
			}
			BF_PopupManager.OpenPopupLobby(ePopupType.ButtonType0, successText, string.Empty);

			// 상위닫기
			m_didOk.CallSafe ();
		}
	}
}
