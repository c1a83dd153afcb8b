/*
 * Drives an in-game partner screen. The open button plays the selected partner's touch voice and
 * pushes a cheer popup; the return button closes that popup, pops this view and notifies the
 * parent UI. Between Show and Hide it subscribes to ActivePartnerMainInteraction broker messages
 * and keeps the buff list set up.
 */
using BaseFrame;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DorteTor
{
    public class FF_InGame_PartnerViewController : ViewController
    {
        [SerializeField]
        private FF_InGame_Ui    _parent;

        [SerializeField]
        private Button _openButton;

        [SerializeField]
        private Button _returnButton;

        [SerializeField]
        private AllBuffListViewController _allBuffListVc;

        private void Awake()
        {
            _openButton.onClick.AddListener(OnClickOpenPartnerMenu);
            _returnButton.onClick.AddListener(OnClickReturnToReadyView);
        }

        public override void Show(Parameters parameters)
        {
            base.Show(parameters);
            SetOpenButtonInteractable(true);
            // Clearing this controller's disposables first means a repeated Show does not leave an
            // earlier broker subscription running beside the new one.
            DisposableManager.Dispose(this);
            DisposableManager.Add(this,
                MessageBroker.Default.Receive<ActivePartnerMainInteraction>().Subscribe(SetActivePartnerMainInteraction));
            _allBuffListVc.Setup();
        }

        public override void Hide()
        {
            base.Hide();
            _allBuffListVc.Release();
            DisposableManager.Dispose(this);

        }

        private void SetActivePartnerMainInteraction(ActivePartnerMainInteraction msg)
        {
            SetOpenButtonInteractable(msg.isPartnerClick);
        }
        
        private void OpenPartnerCheer()
        {
            FlowNavigationHelper.PushPopup<PartnerCheerViewController>(ePopupUi.Popup_PartnerCheer,null);
        }

        private void ClosePartnerCheer()
        {
            var popupVc = FlowNavigationHelper.GetPopupViewController<PartnerCheerViewController>(ePopupUi.Popup_PartnerCheer);
            if (popupVc != null )
            {
                FlowNavigationHelper.Pop(popupVc);
            }
        }

        private void OnClickOpenPartnerMenu()
        {
            int partnerIndex = GameIoc.PartnerViewModel.GetSelectedPartner().PartnerIndex;
            string soundKey = $"VC_Touch_{partnerIndex}";
            // A selected partner index of 3 gives the key VC_Touch_3; Enum.Parse throws if eSound
            // has no member of that name, so each partner index needs a matching sound.
            var soundNumber = (BF_Enum.eSound)Enum.Parse(typeof(BF_Enum.eSound), soundKey);
            BF_Singleton<BF_Sound>.Instance.PlayEffect(soundNumber);
            // Disabling before the popup opens stops a second tap from pushing another cheer
            // popup, until a message with isPartnerClick true re-enables it.
            SetOpenButtonInteractable(false);
            OpenPartnerCheer();
        }

        private void OnClickReturnToReadyView()
        {
            // ClosePartnerCheer does nothing when no cheer popup is found.
            ClosePartnerCheer();
            FlowNavigationHelper.Pop(this);
            _parent.OnBtnReturnAndViewPartner();
        }

        private void SetOpenButtonInteractable(bool _isInteractable)
        {
            _openButton.interactable = _isInteractable;
            // The return button is hidden whenever opening is disabled, so both controls always
            // change together.
            _returnButton.gameObject.SetActive(_isInteractable);
        }
    }
}
