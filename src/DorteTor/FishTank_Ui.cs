/*
 * Main fish tank page that coordinates the tank list, the fish slot list, the fish detail panel
 * and the buff description. Child units reach it through UniRx MessageBroker messages. It answers
 * by opening purchase, move and sell popups whose success callbacks refresh both lists and play a
 * bubble effect. SetData is the common reset: it clears slot selection for the selected tank,
 * hides the detail panel and rebuilds the fish list. Enjoy mode fades out all info UI and tells
 * the camera script to allow horizontal dragging.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BaseFrame;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace DorteTor
{
    public partial class FishTank_Ui : BaseFrame.ViewController
    {
		/// <summary>
		/// Fades as a whole when enjoy mode toggles. Its raycast blocking is switched separately so
		/// that hidden controls cannot be tapped.
		/// </summary>
		[SerializeField] private CanvasGroup _allInfoCanvasGroup;
		
	    [SerializeField] private Button _enjoyButton;
	    [SerializeField] private Button _shareButton;
	    [SerializeField] private Image _enjoyOnImage;
	    [SerializeField] private Image _enjoyOffImage;

		[SerializeField] private Button _buffDescOpenButton;
		[SerializeField] private FishTank_BuffViewController _buffDescVc;

		[SerializeField] private FishTank_FishDetailViewController _fishDetailVc;
		[SerializeField] private FishTank_FishTankListViewController _fishTankListVc;
		[SerializeField] private FishTank_FishListViewController _fishListVc;

		[SerializeField] private Transform _effectAnchor;
		
		[SerializeField] private float _allInfoFadeDuration = 0.5f;
		
		/// <summary>
		/// True while the info UI is hidden and the camera can be dragged; only SetEnjoy writes it.
		/// </summary>
		private bool _isEnjoy;

		private FishTankViewModel _fishTankViewModel;

        // Use this for initialization
        void Awake()
        {
	        _buffDescVc.gameObject.SetActive(false);
			_enjoyButton.onClick.AddListener(OnBtnEnjoy);
	        _shareButton.onClick.AddListener(OnBtnShare);
			_buffDescOpenButton.onClick.AddListener(OnBtnBuffDesc);
			
	        // Each subscription is tied to this object's lifetime by AddTo, so its handler stops
	        // when the page is destroyed.
	        MessageBroker.Default.Receive<FishTankListUnit.EnterMessage>().Subscribe(msg =>
	        {
		        EnterFishTank(msg.Index);
	        }).AddTo(this);
			
	        MessageBroker.Default.Receive<FishTankSlotListUnit.AddSlotMessage>().Subscribe(_ =>
	        {
		        AddFishSlot();
	        }).AddTo(this);
			
	        MessageBroker.Default.Receive<FishTankSlotListUnit.SelectMessage>().Subscribe(msg =>
	        {
		        OnBtnSelectFromUnit(msg.SlotIndex);
	        }).AddTo(this);
			
	        MessageBroker.Default.Receive<FishTankListUnit.AddSlotMessage>().Subscribe(msg =>
	        {
		        AddSlotFromFishTankList(msg.Info);
	        }).AddTo(this);
			
	        MessageBroker.Default.Receive<FishTank_FishDetailViewController.SellFishMessage>().Subscribe(msg =>
	        {
		        PopupSellFish(msg.SellType, msg.SaleProceedsList, msg.Amount, msg.fishIdx);
	        }).AddTo(this);
			
	        MessageBroker.Default.Receive<RefreshFishListMessage>().Subscribe(_ =>
	        {
		        ChangeFishList();
	        }).AddTo(this);
			
	        MessageBroker.Default.Receive<SuccessSellMessage>().Subscribe(_ =>
	        {
		        SuccessSellAllFish();
	        }).AddTo(this);
			
	        MessageBroker.Default.Receive<SuccessMoveMessage>().Subscribe(_ =>
	        {
		        SuccessMoveFish();
	        }).AddTo(this);

	        MessageBroker.Default.Receive<FishTank_FishListViewController.CloseMessage>().Subscribe(_ =>
	        {
		       ClosedFishList(); 
	        }).AddTo(this);
        }

		/// <summary>
		/// The back key closes layers from the top down: the buff panel first, then a selected
		/// fish, then enjoy mode. Only when none of these is open does it leave the scene.
		/// </summary>
		public override void OnBackKey()
		{
			if (_buffDescVc.IsVisible)
			{
				_buffDescVc.Hide();
			}
			else if (_fishDetailVc.isActiveAndEnabled)
			{
				DeselectFishSlot();
			}
			else if (_isEnjoy)
			{
				OnBtnEnjoy();
			}
			else
			{
				OnBtnClose();
			}
		}

		public override void OnForeground(string closedEntityName)
		{
			base.OnForeground(closedEntityName);

			// Only the shop page triggers a tank list refresh; other closed entities skip it.
			if (closedEntityName.Equals(ePageUi.Shop_Ui.ToString()))
			{
				_fishTankListVc.ChangeFishTankInfo();
			}

			// Paired with OnBackground, fish are hidden while a page whose name ends in _Ui covers
			// this one and are shown again when it closes. Entities with other names leave them as
			// they are.
			if (closedEntityName.EndsWith("_Ui"))
			{
				_fishDetailVc.ShowFish(true);
			}
			
			SetUiTitle();
		}
		
		public override void OnBackground(string foregroundName)
		{
			base.OnBackground(foregroundName);
			
			if (foregroundName.EndsWith("_Ui"))
			{
				_fishDetailVc.ShowFish(false);
			}
		}

	    private void SetUiTitle()
	    {
		    BF_UiManager.Instance.topInfo.SetTopMenuTitle(BF_Localization.Instance.GetText("Common_FishTank", eTextCategory.Common));
	    }
	    
        public override void Show(Parameters parameters)
        {
            base.Show(parameters);

            SetUiTitle(); 
            BF_Sound.Instance.JustStopNowBgm();
            BF_Sound.Instance.PlayBgm(BF_Enum.eSound.BGM_Fishtank);
            
            TutorialManager.Instance.CheckContentsTutorial(4);
            
            // Must be fetched before SetData below, which calls into the view model.
            _fishTankViewModel = GameIoc.ViewModel.GetInstance<FishTankViewModel>();

	        _fishTankListVc.Show();
	        _fishListVc.Show(null);
	        
	        // The page always opens with info visible, which resets any enjoy state left from an
	        // earlier visit.
	        SetEnjoy(false);

            SetData();
			
            _fishTankListVc.SetupFishTankListView();
            _fishDetailVc.Setup();
        }

        public override void Hide()
        {
	        _fishTankListVc.Hide();
	        
			// Clears the shared top bar title that SetUiTitle set.
			BF_UiManager.Instance.topInfo.SetTopMenuTitle(string.Empty);
	        
            base.Hide();
        }

        private void EnterFishTank(int index)
        {
	        _fishTankListVc.EnterFishTank(index);
			// The tank list's EnterFishTank runs first because SetData reads SelectedFishTankInfo
			// from it.
			SetData();
	        _fishListVc.EnterFishTank();
        }

        /// <summary>
        /// Order matters here. SelectedIndex is reset to -1 before SetBottomBtnStatus, so the
        /// bottom buttons end up disabled. The list is rebuilt last from the tank list's current
        /// selection.
        /// </summary>
        private void SetData()
        {
            _fishTankViewModel.SetFishTankUnSelectedSlotAllFish(_fishTankListVc.SelectedFishTankInfo.index);
	        DeselectFishSlot();
			_fishListVc.SelectedIndex = -1;
            
            SetBottomBtnStatus();
            _fishListVc.DictionaryToList(_fishTankListVc);
        }

	    public void RefreshList()
	    {
		    SetData();
	    }
		
        private void SetBottomBtnStatus()
        {
			// The short-circuit keeps GetFishInfo from being called with -1. The buttons are
			// active only for a selected fish that is not locked.
			var isActive = -1 < _fishListVc.SelectedIndex && !_fishListVc.GetFishInfo(_fishListVc.SelectedIndex).isLock;
			_fishDetailVc.SetBottomBtnStatus(isActive);
		}

        private void AddSlotFromFishTankList(FishTankInfo fishTankInfo)
        {
            var popup = FlowNavigationHelper.PushPopup<Popup_FishTankSlotBuy>(ePopupUi.Popup_FishTankSlotBuy);
            // If the bought slot belongs to the tank being shown, the fish list is rebuilt too.
            // Otherwise only the tank list info is refreshed before the same result notice
            // appears.
            if (_fishTankListVc.selectFishTankIndex == fishTankInfo.index)
            {
                popup.Open(fishTankInfo, SuccessAddSlot);
            }
            else
            {
                popup.Open(fishTankInfo, () =>
                {
                    _fishTankListVc.ChangeFishTankInfo();
                    var text = BF_Localization.Instance.GetText("Common_Result_Buy_Slot", eTextCategory.Common);
                    BF_PopupManager.OpenPopupLobby(ePopupType.ButtonType0, text, string.Empty);
                });
            }
        }

        private void AddFishSlot()
        {
	        var popup = FlowNavigationHelper.PushPopup<Popup_FishTankSlotBuy>(ePopupUi.Popup_FishTankSlotBuy);
            popup.Open(_fishTankListVc.SelectedFishTankInfo, SuccessAddSlot);
		}

        private void SuccessAddSlot()
        {
            ChangeFishList();
            var text = BF_Localization.Instance.GetText("Common_Result_Buy_Slot", eTextCategory.Common);
            BF_PopupManager.OpenPopupLobby(ePopupType.ButtonType0, text, string.Empty);
        }

	    private void OnBtnSelectFromUnit(int slotIndex)
	    {
		    // Clears the previous highlight before storing the new index. A negative index means
		    // nothing is selected and hides the detail panel.
		    _fishListVc.DeselectFishSlot();
		    _fishListVc.SelectedIndex = slotIndex;
		    
		    if (-1 < slotIndex)
		    {
			    var slotListUnit = _fishListVc.GetSelectedListUnit();
			    var fishInfo = _fishListVc.GetFishInfo(slotIndex);
			    _fishDetailVc.Show(fishInfo, slotListUnit, _fishTankListVc.SelectedFishTankInfo);
		    }
		    else
		    {
				_fishDetailVc.Hide();
		    }
		    
		    SetBottomBtnStatus();
	    }
		
		public void DeselectFishSlot()
		{
	        _fishDetailVc.Hide();
	        
	        _fishListVc.DeselectFishSlot();
	    }

	    private void ClosedFishList()
	    {
		    _fishDetailVc.Hide();
	    }

	    private void OnBtnClose()
        {
            BF_Sound.Instance.PlayUiButtonSound();
            BF_Sound.Instance.JustStopNowBgm();

            // The flag is consumed here, so the next close without it being set again goes to the
            // lobby.
            if (BF_DataManager.Instance.isFromInGame)
            {
                BF_DataManager.Instance.isFromInGame = false;
                FlowNavigationHelper.ChangeScene(eScene.InGame);
            }
            else
            {
                FlowNavigationHelper.ChangeScene(eScene.Lobby);
            }
        }
		
        private void OnBtnEnjoy()
        {
            BF_Sound.Instance.PlayUiButtonSound();

			// The new state is computed first so that the camera message and SetEnjoy agree.
			// Entering enjoy mode also drops any fish selection.
			var isEnjoy = !_isEnjoy;
			MessageBroker.Default.Publish(new FishTankCamMove.ChangeEnjoyMessage
			{
				Enabled = isEnjoy
			});
			SetEnjoy(isEnjoy);

			if (_isEnjoy)
			{
				DeselectFishSlot();
				SetBottomBtnStatus();
			}

			_fishListVc.CloseToggle();
        }
		
		private void SetEnjoy(bool isEnjoy)
		{
			_isEnjoy = isEnjoy;
			_enjoyOnImage.gameObject.SetActive(!_isEnjoy);
			_enjoyOffImage.gameObject.SetActive(_isEnjoy);

			if (isEnjoy)
			{
				// Raycasts are cut immediately on hiding but restored only when the fade-in
				// completes, so controls cannot be clicked while half faded.
				_allInfoCanvasGroup.blocksRaycasts = false; 
			}
			
			var alpha = _isEnjoy ? 0f : 1f;
			// Kills a running fade so that rapid toggling doesn't leave two tweens on the same
			// alpha. The completion check uses the parameter captured for this call.
			_allInfoCanvasGroup.DOKill();
			_allInfoCanvasGroup.DOFade(alpha, _allInfoFadeDuration).OnComplete(() =>
			{
				if (!isEnjoy)
				{
					_allInfoCanvasGroup.blocksRaycasts = true; 
				}
			});

			BF_UiManager.Instance.topInfo.gameObject.SetActive(!_isEnjoy);
		}

		private void OnBtnShare()
		{
            BF_Sound.Instance.PlayUiButtonSound();

			BF_App.Instance.ActiveShare(1);
		}

		

		private void OnBtnBuffDesc()
		{
            BF_Sound.Instance.PlayUiButtonSound();
			
			_buffDescVc.gameObject.SetActive(true);
			_buffDescVc.Show(null);
		}

        // 어항 변경 팝업
        void ChangeFishTank(HaveFishInfo fishInfo)
        {
			var popup = FlowNavigationHelper.PushPopup<Popup_FishTankChange>(ePopupUi.Popup_FishTankChange);
            BF_DataManager.Instance.popupFishTankChange = popup;
            BF_DataManager.Instance.popupFishTankChange.Open(_fishTankListVc.SelectedFishTankInfo, fishInfo, () =>
            {
	            ChangeFishList();

                var text = BF_Localization.Instance.GetText("FishTank_Complete_Move_Fish", eTextCategory.FishTank);
                // On a confirmed move both lists refresh, and PlayBubbleEffect is passed to the
                // result notice as its callback.
                BF_PopupManager.OpenPopupLobby(ePopupType.ButtonType0, text, string.Empty, PlayBubbleEffect);
            });
        }

        // 어항 리스트 새로고침
        void ChangeFishList()
        {
            RefreshList();
	        _fishTankListVc.ChangeFishTankInfo();
		}
        
        private void SuccessMoveFish()
        {
            PlayBubbleEffect();
        }

        private void PopupSellFish(eFishTankSellType sellType, FishSaleProceeds[] saleProceedses, int fishAmount, List<int> sellFish)
        {
            // Zero fish means nothing qualifies for the chosen sale type, so an info notice
            // replaces the confirm popup. For sell types other than the two checked, its text
            // stays empty.
            if (fishAmount == 0)
            {
                var text = string.Empty;
                if (sellType == eFishTankSellType.AllFish)
                {
                    text = BF_Localization.Instance.GetText("FishTank_No_Sell_Fish_Info",eTextCategory.FishTank);
                }
                else if (sellType == eFishTankSellType.AllMaxFish)
                {
                    text = BF_Localization.Instance.GetText("FishTank_No_Max_Fish_Info",eTextCategory.FishTank);
                }

                BF_PopupManager.OpenPopupLobby(ePopupType.ButtonType1, text, string.Empty);
            }
            else
            {
				var popup = FlowNavigationHelper.PushPopup<Popup_FishTankSellFish>(ePopupUi.Popup_FishTankSellFish);
                // The list of fish indexes is sent to the server only after the player confirms in
                // the sell popup.
                popup.Open(sellType, fishAmount, saleProceedses, () =>
                {
                    CallBackBtnOkSellFish(sellType, sellFish);
                });
            }
        }
        
        // 물고기 판매 결과 만족시 버튼 클릭시 각 상황에 맞는 API 호출
        private void CallBackBtnOkSellFish(eFishTankSellType sellType, List<int> sellFish)
        {
            // Only the two bulk sale types issue a request; any other type does nothing here.
            switch (sellType)
            {
                case eFishTankSellType.AllMaxFish:
                    _fishTankViewModel.RequestSellMaxFishTank(sellFish)
                        .OnSuccessContinueWith(SuccessSellAllFish);
                    break;

                case eFishTankSellType.AllFish:
                    _fishTankViewModel.RequestSellAllFishTank(sellFish)
                        .OnSuccessContinueWith(SuccessSellAllFish);
                    break;
            }
        }

        /// <summary>
        /// Shared by both bulk sale requests and the SuccessSellMessage subscription. It refreshes
        /// both lists, plays bubbles and shows the completion notice.
        /// </summary>
        private void SuccessSellAllFish()
        {
            ChangeFishList();
            PlayBubbleEffect();
            var text = BF_Localization.Instance.GetText("FishTank_Fish_Sell_Complete_Info", eTextCategory.FishTank);
            BF_PopupManager.OpenPopupLobby(ePopupType.ButtonType0, text, string.Empty);
        }

        private void PlayBubbleEffect()
        {
            BF_Sound.Instance.PlayEffect(BF_Enum.eSound.FX_Aqua_Bubble);
            // The effect is parented to the effect anchor at its local origin and rotated 180
            // degrees about X.
            BF_PoolManager.Instance.SpawnEffect("Effect_Bubble03", 1f, Vector3.zero, Quaternion.Euler(new Vector3(180, 0, 0)), _effectAnchor);
        }
    }
}
