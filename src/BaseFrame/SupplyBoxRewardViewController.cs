/*
 * Shows the rewards of one opened supply box as a grid of slots and tracks when every reward has
 * been revealed. Show calls Init, which reads the selected box from the shared SupplyBoxViewModel,
 * sets the title, wires the reveal-all button and rebuilds one slot per rewarded item. Each slot
 * calls CheckItemAllView when it is bound or revealed. Once the view model reports all items
 * confirmed, the close and ok buttons unlock and a box-info request turns the same button into a
 * reopen button. Every closing path hides this view and has the list view redraw its boxes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DorteTor;
using DorteTor.Service;
using UnityEngine.Events;
using System.Collections.Generic;

namespace BaseFrame
{
	public class SupplyBoxRewardViewController : ViewController {

		[SerializeField] Button _okBtn;
		[SerializeField] Button _allViewBtn;
		[SerializeField] Button _closeBtn;
        [SerializeField] Text _titleText;
		[SerializeField] RectTransform _content;
		[SerializeField] GameObject _itemPrefeb;
        /// <summary>
        /// List view that owns the box selection; used here to reopen a box and to redraw the list
        /// after this view closes.
        /// </summary>
        [SerializeField] SupplyBoxViewController _sbVc;

        /// <summary>
        /// Assigned in Init, so any method that reads it before Show has run meets a null
        /// reference.
        /// </summary>
        SupplyBoxViewModel _supplyVm;

        void Awake()
        {
			// _allViewBtn is not wired here because its handler is swapped between ButtonAllView
			// and ButtonReOpen.
			_closeBtn.onClick.AddListener (ButtonClose);
			_okBtn.onClick.AddListener (ButtonOk);
		}

		public override void Show(Parameters parameters)
		{
			base.Show (parameters);
            Init();
		}

		void Init()
		{
			_supplyVm = GameIoc.SupplyBoxViewModel;
            SupplyBoxDesc desc = _supplyVm.GetSupplyBoxInfo(_supplyVm.CurrentSelectIndex);
            _titleText.text = BF_Singleton<BF_Localization>.Instance.GetText(string.Format("tb_Item_name_{0}", desc.ShopItemIndex), eTextCategory.tb_Item);

            // Removing first stops repeated Show calls from stacking handlers, and drops a
            // ButtonReOpen handler left from the previous box.
            _allViewBtn.onClick.RemoveAllListeners();
            _allViewBtn.onClick.AddListener(ButtonAllView);
            _allViewBtn.interactable = true;
            _allViewBtn.GetComponentInChildren<Text>().text = BF_Singleton<BF_Localization>.Instance.GetText("SupplyBox_Popup_Button_2", eTextCategory.SupplyBox);

            SetSupplyBoxRewardedItemList();
		}

		void SetSupplyBoxRewardedItemList()
		{
			// Destroy takes effect at the end of the frame, so the old slots still sit under
			// _content while the new ones are added.
			DestroySupplyItemUnits();
			List<SupplyBoxRewardedItemDesc> list = _supplyVm.GetRewardedSupplyBoxItemList();
			for (int i = 0; i < list.Count; i++)
			{
				// Each slot gets its position in the rewarded list, e.g. three rewards give slots
				// 0, 1 and 2, and each SetInfo call runs CheckItemAllView once.
				GameObject unitObj = Instantiate(_itemPrefeb, _content);
				// Resets the local transform so the slot is laid out from a neutral position
				// inside _content.
				unitObj.transform.localPosition = Vector3.zero;
				unitObj.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
				unitObj.transform.localScale = Vector3.one;
				unitObj.SetActive(true);
				SupplyBoxRewardUnitController unit = unitObj.GetComponent<SupplyBoxRewardUnitController>();
				unit.SetInfo (i);
			}
		}

		void DestroySupplyItemUnits()
		{
			foreach (Transform child in _content.transform)
				GameObject.Destroy(child.gameObject);
		}

		public void ButtonAllView()
		{
            BF_Singleton<BF_Sound>.Instance.PlayUiButtonSound();
            
            // Every child of _content is expected to carry a SupplyBoxRewardUnitController; each
            // reveal runs its own all-revealed check, so the last slot's check sees every item
            // confirmed.
            foreach (Transform child in _content.transform)
            {
                SupplyBoxRewardUnitController unit = child.GetComponent<SupplyBoxRewardUnitController>();
                unit.ButtonShowImg();
            }
		}

        /// <summary>
        /// Wired to _allViewBtn only after all rewards are revealed; it asks the list view to open
        /// the currently selected box again. The close state is read right after the call, before
        /// the open request's response has arrived.
        /// </summary>
        public void ButtonReOpen()
        {
            BF_Singleton<BF_Sound>.Instance.PlayUiButtonSound();
            _sbVc.ButtonSupplyBoxOpen();
            bool isAllSupplyItemConfirmation = _supplyVm.IsAllSupplyBoxItemConfirmation();
            _closeBtn.interactable = isAllSupplyItemConfirmation;
        }

		public void CheckItemAllView()
		{
			// Ok and close stay locked until every reward is revealed, so the view cannot be left
			// with hidden items.
			bool isAllSupplyItemConfirmation = _supplyVm.IsAllSupplyBoxItemConfirmation();
			_closeBtn.interactable = isAllSupplyItemConfirmation;
            _okBtn.interactable = isAllSupplyItemConfirmation;
            if (isAllSupplyItemConfirmation)
            {
                // Only a fully revealed box refreshes box info, which decides whether the reopen
                // button is enabled.
                StartCoroutine(ReqeustSupplyBoxInfo());
            }
            else
            {
                // Not all revealed yet, so the button goes back to revealing every slot, with its
                // reveal-all label.
                _allViewBtn.onClick.RemoveAllListeners();
                _allViewBtn.onClick.AddListener(ButtonAllView);
                _allViewBtn.GetComponentInChildren<Text>().text = BF_Singleton<BF_Localization>.Instance.GetText("SupplyBox_Popup_Button_2", eTextCategory.SupplyBox);
                _allViewBtn.interactable = true;
            }
		}

		public void ButtonClose () 
		{
			// After hiding, the list view redraws so its box count reflects the box just opened.
			Hide ();
            _sbVc.SetSupplyBoxInfo();
        }

		public void ButtonOk()
		{
            BF_Singleton<BF_Sound>.Instance.PlayUiButtonSound();
			Hide();
            _sbVc.SetSupplyBoxInfo();
        }

		public override void OnBackKey ()
		{
            BF_Singleton<BF_Sound>.Instance.PlayUiButtonSound();
			Hide ();
            _sbVc.SetSupplyBoxInfo();
        }

        IEnumerator ReqeustSupplyBoxInfo()
        {
            WaitForResponse waitFor = GameIoc.SupplyBoxViewModel.RequestSupplyBoxInfo();
            yield return waitFor;
            // On a failed request the button keeps whatever handler and label it had.
            if (waitFor.IsSuccess())
            {
                // Both branches set the reopen handler and label; they differ only in
                // interactable, which is true only when IshaveNextSupplyItem reports another box.
                if(_supplyVm.IshaveNextSupplyItem())
                {
                    _allViewBtn.onClick.RemoveAllListeners();
                    _allViewBtn.onClick.AddListener(ButtonReOpen);
                    _allViewBtn.GetComponentInChildren<Text>().text = BF_Singleton<BF_Localization>.Instance.GetText("SupplyBox_Popup_Button_4", eTextCategory.SupplyBox);
                    _allViewBtn.interactable = true;
                }
                else
                {
                    _allViewBtn.onClick.RemoveAllListeners();
                    _allViewBtn.onClick.AddListener(ButtonReOpen);
                    _allViewBtn.GetComponentInChildren<Text>().text = BF_Singleton<BF_Localization>.Instance.GetText("SupplyBox_Popup_Button_4", eTextCategory.SupplyBox);
                    _allViewBtn.interactable = false;
                }
            }
        }
	}
}
