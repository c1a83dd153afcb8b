/*
 * Renders one row of the tank-swap list from an IFishTankChangeDataSource and sends its three
 * buttons back to that source with the row's index. Setup fills the icon, name, fish count and
 * button states. The listeners read _dataSource and _index only when clicked, so Setup must run
 * before any click, and a row can be set up again for another tank.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using BaseFrame;
using DorteTor.Data;

namespace DorteTor {
	public class FishTankChangeListUnit : MonoBehaviour {
		[SerializeField]
		private AtlasImage iconFishTank;
		[SerializeField]
		private Text textFishTankName;
		[SerializeField]
		private Text textFishCount;
		[SerializeField]
		private Button BtnAddSlot;
		[SerializeField]
		private Button BtnChange;
		[SerializeField]
		private Button BtnBuy;
		[SerializeField]
		private AtlasImage iconBuyItem;
		[SerializeField]
		private Text textBuyCost;

		private int _buyItemIndex;
		private int _cost;
		private int _index;
		private IFishTankChangeDataSource _dataSource;

		private void Start() {
			// The lambdas read the fields at click time rather than at Start, so a later Setup is
			// picked up without rewiring.
			BtnAddSlot.onClick.AddListener(() => { _dataSource.AddSlot(_index); });
			BtnChange.onClick.AddListener(() => { _dataSource.ChangeFishTank(_index); });
			BtnBuy.onClick.AddListener(() => { _dataSource.BuyFishTank(_index); });
		}

		public void Setup(IFishTankChangeDataSource dataSource, int index) {
			_dataSource = dataSource;
			_index = index;

            var nowTank = _dataSource.GetNowFishTankInfo();
			var data = _dataSource.GetFishTankInfo(index);
			var wrapTank = TableData.Instance.GetFishTank(data.index);
			iconFishTank.spriteName = BF_Singleton_MonoBehaviour<BF_App>.Instance.GetAtlasSpriteName(BF_Enum.eIconType.FishTankList, wrapTank.Index);
			textFishTankName.text = wrapTank.GetName();

			var viewModel = GameIoc.ViewModel.GetInstance<FishTankViewModel>();
			var fishCount = viewModel.GetFishCountForFishTank(data.index);
			var maxCount = viewModel.GetFishTankSlotCount(data);
			textFishCount.text = string.Format("[{0}/{1}]", fishCount, maxCount);

			bool isOpen = data.isOpen;
			bool isMaxCount = viewModel.IsMaxFishTankSlotCount(data);
			// Add-slot is offered only for an owned tank whose slots are not at the maximum and
			// that is not the tank on display.
			BtnAddSlot.gameObject.SetActive(isOpen && !isMaxCount && data.index != nowTank.index);
			BtnBuy.gameObject.SetActive(!isOpen);
			BtnChange.gameObject.SetActive(isOpen);

			// A different tank holding 4 fish in 5 slots enables Change; a full 5/5 tank, or the
			// current tank, disables it.
			BtnChange.interactable = (fishCount < maxCount) && (data.index != nowTank.index);

			// Price fields are refreshed only for unowned tanks, where Buy is the visible button.
			if(!isOpen) {
				_buyItemIndex = wrapTank.BuyItemIndex;
				iconBuyItem.spriteName = ResourceHelper.ItemSpriteName(_buyItemIndex);

				_cost = wrapTank.BuyCost;
				textBuyCost.text = _cost.ToString();
				var currentRuby = GameIoc.PlayerViewModel.GetConsumeItemCount(_buyItemIndex);
				if(_cost <= currentRuby) {
					BtnBuy.interactable = true;
					textBuyCost.color = Color.white;
				}
				else {
					BtnBuy.interactable = false;
					textBuyCost.color = Color.red;
				}
			}
		}
	}
}
