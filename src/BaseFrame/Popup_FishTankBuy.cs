/*
 * Purchase popup for a single fish tank. Open looks up the tank's table row, shows its name and
 * price, and enables the confirm button only when the player holds enough of the cost item.
 * Confirming sends the buy request through the fish tank view model, and only after that request
 * succeeds does it run the caller's callback and close itself.
 */
using UnityEngine;
using UnityEngine.UI;
using DorteTor;
using DorteTor.Data;

namespace BaseFrame
{
    // 어항 구매 팝업
    public class Popup_FishTankBuy : PopupViewController
    {
        private FishTankInfo fishTankInfo;
        private System.Action m_didOk;

        [SerializeField] private AtlasImage iconCost;
        private int costItemIndex;			// 구매 하는데 필요한 재화의 index
        private int cost;					// 구매 하는데 필요한 비용

        void Awake()
        {
            InitInternalButton();
            InitInternalLabel();
            InitInternalSprite();
        }

        public void Open(FishTankInfo _itemInfo, System.Action _didOk = null)
        {
            fishTankInfo = _itemInfo;
            var tFishTank = TableData.Instance.GetFishTank(_itemInfo.index);
            Labels["Text_FishTankName"].text = tFishTank.GetName();
            
            costItemIndex = tFishTank.BuyItemIndex;
            iconCost.spriteName = ResourceHelper.ItemSpriteName(costItemIndex);
            int consumeGold = GameIoc.PlayerViewModel.GetConsumeItemCount(tFishTank.BuyItemIndex);

            cost = tFishTank.BuyCost;
            // Equal amounts count as affordable. For example, a cost of 500 with 300 held disables
            // the button, and the red colour below marks the shortfall.
            Buttons["Button_Ok"].interactable = cost <= consumeGold ? true : false;
            Labels["Text_Cost"].text = cost.ToString();
            Labels["Text_Cost"].color = cost <= consumeGold ? Color.white : Color.red;
			
            m_didOk = _didOk;
            
            Show(null);
        }

        // 닫기 버튼
        public void OnBtnCancel()
        {
            FlowNavigationHelper.Pop(this);
        }

        // 구매하기 버튼
        public void OnBtnOk()
		{
            var fishTankViewModel = GameIoc.ViewModel.GetInstance<FishTankViewModel>();
            fishTankViewModel.RequestBuyAquarium(fishTankInfo.index)
                .OnSuccessContinueWith(SuccessOpenFishTank);
		}
		
		/// <summary>
		/// Runs only after a successful purchase, and the caller's callback fires before the popup
		/// is popped.
		/// </summary>
		private void SuccessOpenFishTank()
		{
			m_didOk.CallSafe();
			FlowNavigationHelper.Pop(this);
		}
    }
    
}
