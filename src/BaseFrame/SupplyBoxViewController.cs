/*
 * Lists the owned supply boxes in a recycled scroll view, tracks which one is selected and opens
 * it through a server request. Show stores the optional "did_ok" callback and runs the tutorial
 * check. Init subscribes to selection messages from list cells, hides the reward view and requests
 * box info before filling the list. Opening a box sends the request for the selected box and, on
 * success, shows the reward view, which calls SetSupplyBoxInfo when it closes. Hide unsubscribes,
 * clears every box's new flag, rechecks notifications and runs the refresh callback.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DorteTor;
using BaseFrame;
using UnityEngine.Events;
using DorteTor.Service;

namespace BaseFrame
{
	public class SupplyBoxViewController : PopupViewController {

		/// <summary>
		/// Reward view shown after a successful open; it calls back into this class to reopen and
		/// redraw.
		/// </summary>
		[SerializeField] SupplyBoxRewardViewController _sbRewardVc;
		[SerializeField] LoopVerticalScrollRect _scrollRect;
		[SerializeField] Button _blindCloseBtn;
		[SerializeField] Button _closeBtn;
		[SerializeField] Button _openBtn;
		[SerializeField] Text _emptyText;

        SupplyBoxViewModel _supplyBoxVm;
        /// <summary>
        /// Deselect callback of the currently highlighted cell, run when a different cell takes the
        /// selection.
        /// </summary>
        System.Action _callbackNonSelect;
		System.Action _refreshCallback;

		/// <summary>
		/// Selected position in the view model's box list; starts at 0 and is updated by cell
		/// messages.
		/// </summary>
		int _currentArrayIndex;
		int _openRequestSupplyItemIndex;

		void Awake()
		{
			_blindCloseBtn.onClick.AddListener (ButtonClose);
			_closeBtn.onClick.AddListener (ButtonClose);
			_openBtn.onClick.AddListener (ButtonSupplyBoxOpen);
		}

		public override void Show (Parameters parameters)
		{
			base.Show (parameters);

			// The "did_ok" entry is optional and defaults to null.
			_refreshCallback = parameters.GetValueOrDefault<System.Action> ("did_ok", null, true);
			TutorialManager.Instance.CheckContentsTutorial ((int)BF_Enum.eContentOpen.SUPPLY_OPEN);
			Init();
		}

		public override void Hide ()
		{
			base.Hide ();

			// Pairs with the Register call in Init, so showing the view again does not add a
			// second subscription.
			GameMessenger.Instance.Unregister (this);

            var haveList = _supplyBoxVm.GetHaveSupplyBoxAll();
            // New flags are cleared before the notification check so its result treats every
            // listed box as seen.
            haveList.ForEach(x => { x.IsNew = false; });

            _supplyBoxVm.CheckSupplyBoxNotification();

			_refreshCallback.CallSafe ();
		}

		void Init()
		{
            _supplyBoxVm = GameIoc.SupplyBoxViewModel;

            // Cells send SelectItemFromUnitMessage when selected; the handler moves the highlight
            // and stores the index.
            GameMessenger.Instance.Register<SelectItemFromUnitMessage> (this, msg => {
				RegisteredCallbackNonSelected (msg.index, msg.action);
			});

			// Hides a reward view that may have been left open, so the list is shown on its own.
			_sbRewardVc.Hide ();
            StartCoroutine(ReqeustSupplyBoxInfo());
        }

        public void SetSupplyBoxInfo()
        {
            // Cells are cleared before totalCount is set so they rebuild for the new count; a
            // count of 0 shows the empty text and disables opening.
            _scrollRect.ClearCells();

            int count = _supplyBoxVm.GetSupplyBoxCount();
            _scrollRect.totalCount = count;
            if (count > 0)
            {
                _emptyText.text = string.Empty;
                _openBtn.interactable = true;
            }
            else
            {
                _emptyText.text = BF_Singleton<BF_Localization>.Instance.GetText("SupplyBox_Popup_None", eTextCategory.SupplyBox);
                _openBtn.interactable = false;
            }
        }

		public void RegisteredCallbackNonSelected(int arrayIndex, System.Action callbackNonSelect)
		{
			// Acts only on a change of cell: after selecting cell 0 and then cell 2, cell 0's
			// callback clears its highlight and cell 2's callback is stored. Selecting the same
			// cell again keeps its highlight.
			if(_callbackNonSelect != callbackNonSelect)
			{
				_callbackNonSelect.CallSafe ();
				_callbackNonSelect = callbackNonSelect;
			}

			_currentArrayIndex = arrayIndex;
            // Also written to the view model, where the reward view reads it through
            // CurrentSelectIndex.
            _supplyBoxVm.CurrentSelectIndex = arrayIndex;
        }

		public void ButtonClose()
		{
            FlowNavigationHelper.Pop(this);
        }

		public override void OnBackKey ()
		{
            FlowNavigationHelper.Pop(this);
        }

        public void ButtonSupplyBoxOpen()
        {
            BF_Singleton<BF_Sound>.Instance.PlayUiButtonSound();
            
            // The request uses the box's Idx, and its ShopItemIndex is recorded next. The
            // coroutine runs up to its first yield before StartCoroutine returns, so the request
            // is already sent.
            StartCoroutine(ReqeustSupplyBoxOpen(_supplyBoxVm.GetSupplyBoxInfo(_currentArrayIndex).Idx));
			_openRequestSupplyItemIndex = _supplyBoxVm.GetSupplyBoxInfo(_currentArrayIndex).ShopItemIndex;
        }

        IEnumerator ReqeustSupplyBoxInfo()
        {
            WaitForResponse waitFor = _supplyBoxVm.RequestSupplyBoxInfo();
            yield return waitFor;

            if (waitFor.IsSuccess())
            {
                SetSupplyBoxInfo();
            }
        }

        IEnumerator ReqeustSupplyBoxOpen(int idx)
        {
            WaitForResponse waitFor = _supplyBoxVm.RequestSupplyBoxOpen(idx);
            yield return waitFor;
            if (waitFor.IsSuccess())
            {
                // Stored before the reward view is shown, since that view reads the opened box's
                // rewards from the view model.
                _supplyBoxVm.CurrentSupplyBoxIdx = idx;
                _sbRewardVc.Show(null);
            }
        }

        /// <summary>
        /// Sent by a list cell when selected: its cell index plus the callback that clears its
        /// highlight.
        /// </summary>
        public struct SelectItemFromUnitMessage
        {
            public int index;
            public System.Action action;

            public SelectItemFromUnitMessage(int index, System.Action action)
            {
                this.index = index;
                this.action = action;
            }
        }
    }

}
