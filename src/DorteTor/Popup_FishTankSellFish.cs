/*
 * Shows a sale confirmation popup for either one fish or a bulk sale. Both public Open overloads
 * only build the name line and hand it to the private Open, which sets the labels, price rows and
 * OK callback, then shows the popup. OK runs the stored callback and pops the popup; every other
 * button only pops it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BaseFrame;
using DorteTor.Data;

namespace DorteTor {
	public class Popup_FishTankSellFish : PopupViewController {
		[SerializeField]
		private Text _titleLabel;
		[SerializeField]
		private Text _nameLabel;
		[SerializeField]
		private Text _sellInfoLabel;
		[SerializeField]
		private Button _okButton;
		[SerializeField]
		private Button _cancelButton;
		[SerializeField]
		private Button _blindCloseButton;
		[SerializeField]
		private Button _closeButton;
		[SerializeField]
		private List<ShopProductPrice.PriceGroup> _priceList;

		private Action _didOk;

		/// <summary>
		/// The close, blind-area and cancel buttons all take the cancel path, so only OK triggers
		/// the sale callback.
		/// </summary>
		private void Awake() {
			_okButton.onClick.AddListener(OnBtnOk);
			_cancelButton.onClick.AddListener(OnBtnCancel);
			_blindCloseButton.onClick.AddListener(OnBtnCancel);
			_closeButton.onClick.AddListener(OnBtnCancel);
		}


		public void Open(eFishTankSellType sellType, int sellFishCount, FishSaleProceeds[] saleProceedses, Action didOk = null) {
			string titleText = string.Empty;

			// Any other sell type leaves the name line empty; for AllFish with 12 fish, the
			// localized format's placeholder is filled with 12.
			switch(sellType) {
				case eFishTankSellType.AllMaxFish:
					string allMaxFishText = BF_Singleton<BF_Localization>.Instance.GetText("FishTank_Max_Fish_X_Count", eTextCategory.FishTank);
					titleText = string.Format(allMaxFishText, sellFishCount);
					break;
				case eFishTankSellType.AllFish:
					string allFishText = BF_Singleton<BF_Localization>.Instance.GetText("FishTank_Fish_X_Count", eTextCategory.FishTank);
					titleText = string.Format(allFishText, sellFishCount);
					break;
			}

			Open(titleText, saleProceedses, didOk);
		}

		public void Open(int fishIndex, FishSaleProceeds[] saleProceedses, Action didOk = null) {
			var wrapFish = tb_Fish.Manager.GetItemByIndex(fishIndex);
			Open(wrapFish.GetName(), saleProceedses, didOk);
		}


		private void Open(string name, FishSaleProceeds[] saleProceedses, Action didOk = null) {
			// The title is always the same sell heading; the per-call text goes to _nameLabel.
			_titleLabel.text = BF_Singleton<BF_Localization>.Instance.GetText("FishTank_FishSell", eTextCategory.FishTank);
			_nameLabel.text = name;
			_sellInfoLabel.text = BF_Singleton<BF_Localization>.Instance.GetText("Common_Question_Sell", eTextCategory.Common);

			// All rows are hidden first so rows left from an earlier, longer proceeds list don't
			// stay visible. The loop then indexes _priceList by proceeds position, so the array
			// must not be longer than the list.
			_priceList.ForEach(x => {
				x.Object.SetActive(false);
			});
			for(int index = 0; index < saleProceedses.Length; ++index) {
				var priceGroup = _priceList[index];
				var saleProceeds = saleProceedses[index];

				priceGroup.Object.SetActive(true);
				priceGroup.Icon.spriteName = ResourceHelper.ItemSpriteName(saleProceeds.CurrencyIndex);
				priceGroup.Amount.text = BF_Util.GetThousandCommaText(saleProceeds.CurrencyAmount);
			}

			// This replaces the callback from any earlier Open, so an old sale is never confirmed
			// by a later OK.
			_didOk = didOk;

			Show(null);
		}

		private void OnBtnCancel() {
			FlowNavigationHelper.Pop(this);
		}

		private void OnBtnOk() {
			_didOk.CallSafe();
			FlowNavigationHelper.Pop(this);
		}
	}
}
