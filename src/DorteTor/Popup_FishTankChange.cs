/*
 * Popup that lets the player move one fish into another tank, listing all tanks with open ones
 * first and then by tank index. It is the data source for a recycling scroll list whose cells call
 * back into AddSlot, ChangeFishTank and BuyFishTank with their row position. Slot and tank
 * purchases open nested popups and re-sort the list on success. A confirmed move runs the caller's
 * callback and closes this popup.
 */
using BaseFrame;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace DorteTor
{
    // 어항 변경 팝업
    public partial class Popup_FishTankChange : PopupViewController, IFishTankChangeDataSource
    {
        [SerializeField] private LoopVerticalScrollRect _scrollRect;
        /// <summary>
        /// The tank info passed in by the caller, handed to list cells through GetNowFishTankInfo.
        /// </summary>
        public FishTankInfo nowFishTankInfo;
        private HaveFishInfo fishInfo;
        public List<FishTankInfo> listItem;

        private System.Action m_didOk;
		
        [SerializeField] private Button _blindCloseButton;
        [SerializeField] private Button _closeButton;
        
        void Awake()
        {
            _blindCloseButton.onClick.AddListener(OnBtnCancel);
            _closeButton.onClick.AddListener(OnBtnCancel);
        }

        public void Open(FishTankInfo _fishTankInfo, HaveFishInfo _fishInfo, System.Action _didOk = null)
        {
            nowFishTankInfo = _fishTankInfo;
            fishInfo = _fishInfo;

            SetData();
			
            m_didOk = _didOk;
            
            Show(null);
        }

        private void SetData()
        {
	        var viewModel = GameIoc.ViewModel.GetInstance<FishTankViewModel>();
	        listItem = viewModel.GetFishTankInfoList();
	        // LINQ ordering is stable, so open tanks come before closed ones and ties go by index.
	        // For example, open 3, closed 1 and open 2 become 2, 3, 1.
	        listItem = listItem.OrderByDescending(data => data.isOpen).ThenBy(data => data.index).ToList();

	        _scrollRect.initializeCellFunc = OnInitializeCell;
	        // Setting totalCount and refilling rebuilds the visible cells, so calling SetData
	        // again also picks up a freshly fetched tank list.
	        _scrollRect.totalCount = listItem.Count;
	        _scrollRect.RefillCells();
        }

        private void OnInitializeCell(Transform cell, int index)
        {
	        var unit = cell.GetComponent<FishTankChangeListUnit>();
			// Cells receive this popup and a position in the sorted listItem, not a tank index.
			unit.Setup(this, index);
        }

	    public void RefreshFishTankList()
	    {
		    SetData();
	    }
	    
        public FishTankInfo GetNowFishTankInfo()
        {
	        return nowFishTankInfo;
        }

        public FishTankInfo GetFishTankInfo(int index)
        {
	        return listItem[index];
        }
        
        public HaveFishInfo GetFishInfo()
        {
	        return fishInfo;
        }
		
        // 닫기 버튼(말 그대로 팝업 닫을 때 사용)
        private void OnBtnCancel()
        {
            FlowNavigationHelper.Pop(this);
        }

        // 여기부터는 팝업 열려있는 도중에 각 버튼들과 연결된 기능메노드

        // 슬롯 추가하기 버튼
        public void AddSlot(int fishTankIndex)
        {
            // fishTankIndex is a position in listItem. The popup stays open and its list is
            // refreshed after the slot is bought; the page's tank list hears ChangedMessage.
            var fishTankInfo = listItem[fishTankIndex]; 

            var popup = FlowNavigationHelper.PushPopup<Popup_FishTankSlotBuy>(ePopupUi.Popup_FishTankSlotBuy);
            popup.Open(fishTankInfo, () =>
            {
	            RefreshFishTankList();
	            MessageBroker.Default.Publish(new ChangedMessage());
                var text = BF_Localization.Instance.GetText("Common_Result_Buy_Slot", eTextCategory.Common);
                BF_PopupManager.OpenPopupLobby(ePopupType.ButtonType1, text, string.Empty);
            });
        }

        // 어항 변경하기 버튼

        public void ChangeFishTank(int fishTankIndex)
        {
            var targetFishTankInfo = listItem[fishTankIndex];
            
            var fishTankViewModel = GameIoc.ViewModel.GetInstance<FishTankViewModel>();
            // Sends the fish id together with the fish record's current tank index and the target
            // tank's own index, not its list position.
            fishTankViewModel.RequestMoveFish(fishInfo.id, fishInfo.fishTankIndex, targetFishTankInfo.index)
                .OnSuccessContinueWith(() =>
                {
                    // On success the fish is marked as no longer selected in a slot, the caller's
                    // callback runs, and only then is the popup popped.
                    fishInfo.isSelectedFishTankSlot = false;
                    m_didOk.CallSafe();
                    FlowNavigationHelper.Pop(this);
                });
        }

        // 어항 구매하기 버튼

        public void BuyFishTank(int fishTankIndex)
        {
            var fishTankInfo = listItem[fishTankIndex];
            
            var popup = FlowNavigationHelper.PushPopup<Popup_FishTankBuy>(ePopupUi.Popup_FishTankBuy);
            popup.Open(fishTankInfo, () =>
            {
	            RefreshFishTankList();
				var text = BF_Localization.Instance.GetText("FishTank_Complete_Buy_FishTank", eTextCategory.FishTank);
                BF_PopupManager.OpenPopupLobby(ePopupType.ButtonType1, text, string.Empty, () =>
                {
	                // Unlike AddSlot, ChangedMessage is published only from the result notice's
	                // callback, not immediately after the purchase.
	                MessageBroker.Default.Publish(new ChangedMessage());
                });
            });
        }
    }
}
