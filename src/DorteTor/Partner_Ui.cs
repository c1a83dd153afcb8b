/*
 * The partner room page, opened over the lobby or the in-game scene (PushCustomPage). Show asks
 * the server for the partner room (PartnerViewModel) and shows the selected partner's 3D
 * character (which the player turns by dragging), name and level, with the theme music of the
 * partner. The menu opens the partner popups, which are pushed by their class name; while one is
 * open the menu is hidden, and the popup shows it again on closing (ActivePartnerMainInteraction).
 * Changing the partner (ChangePartnerMessage) or its level redraws the name and level.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using BaseFrame;

namespace DorteTor
{
    public class Partner_Ui : ViewController
    {
        [SerializeField] private Partner3DObjectViewController _partner3DObject;
        [SerializeField] private Text _textPartnerName;
        [SerializeField] private Text _textPartnerLevel;
        [SerializeField] private GameObject _infoObj;
        [SerializeField] private GameObject _mainMenuObj;
        [SerializeField] private Button _partnerTouchButton;
        [SerializeField] private Button _fishBowlButton;
        [SerializeField] private Button _closeButton;

        private readonly List<IDisposable> _disposables = new List<IDisposable>();

        private void Awake()
        {
            _partnerTouchButton.onClick.AddListener(OnBtnPartnerTouch);
            _fishBowlButton.onClick.AddListener(OnBtnFishBowl);
            _closeButton.onClick.AddListener(OnBtnClose);
        }

        public override void Show(Parameters parameters)
        {
            base.Show(parameters);

            _disposables.Add(MessageBroker.Default.Receive<ActivePartnerMainInteraction>().Subscribe(SetMainInteraction));
            _disposables.Add(MessageBroker.Default.Receive<Partner3DObjectViewController.ChangePartnerMessage>().Subscribe(_ => SetPartnerInfo()));

            _partner3DObject.gameObject.SetActive(false);
            GameIoc.PartnerViewModel.RequestPartnerRoom().OnSuccessContinueWith(() =>
            {
                _partner3DObject.gameObject.SetActive(true);
                _disposables.Add(GameIoc.PartnerViewModel.SelectedPartnerLevel.Subscribe(_ => SetPartnerInfo()));
                BF_Sound.Instance.JustStopNowBgm();
                BF_Sound.Instance.PlayBgm("BGM_Theme_" + GameIoc.PartnerViewModel.GetSelectedPartner().PartnerIndex);
            });
        }

        public override void Hide()
        {
            _disposables.ForEach(x => x.DisposeSafe());
            _disposables.Clear();
            _partner3DObject.gameObject.SetActive(false);
            base.Hide();
        }

        /// <summary>
        /// Pushes a partner popup, whose prefab is named after its class, and hides the room's
        /// menu until the popup shows it again.
        /// </summary>
        public static T PushPartnerPopup<T>() where T : ViewController
        {
            HideMainInteraction();
            return FlowNavigation.Instance.Push<T>(FlowNavigation.UiLayer.Popup, typeof(T).Name, null);
        }

        public void OnBtnStatus()
        {
            OpenPopup<Partner_PopupStatus>();
        }

        public void OnBtnInventory()
        {
            OpenPopup<Partner_PopupInventory>();
        }

        public void OnBtnGift()
        {
            OpenPopup<Partner_PopupGift>();
        }

        public void OnBtnChange()
        {
            OpenPopup<Partner_PopupChange>();
        }

        public void OnBtnSkill()
        {
            OpenPopup<PartnerSkillViewController>();
        }

        public void OnBtnFishBowl()
        {
            OpenPopup<Partner_PopupFishBowl>();
        }

        /// <summary>
        /// Touching the partner opens the cheer popup.
        /// </summary>
        public void OnBtnPartnerTouch()
        {
            HideMainInteraction();
            FlowNavigationHelper.PushPopup<PartnerCheerViewController>(ePopupUi.Popup_PartnerCheer);
        }

        public void OnBtnClose()
        {
            BF_Sound.Instance.PlayUiButtonSound();
            BF_Sound.Instance.JustStopNowBgm();
            FlowNavigationHelper.Pop(this);
        }

        private void OpenPopup<T>() where T : ViewController
        {
            BF_Sound.Instance.PlayUiButtonSound();
            PushPartnerPopup<T>();
        }

        private static void HideMainInteraction()
        {
            MessageBroker.Default.Publish(new ActivePartnerMainInteraction());
        }

        private void SetMainInteraction(ActivePartnerMainInteraction _msg)
        {
            _partnerTouchButton.interactable = _msg.isPartnerClick;
            _mainMenuObj.SetActive(_msg.isMainmenu);
            _fishBowlButton.gameObject.SetActive(_msg.isPartnerbowl);
            _closeButton.gameObject.SetActive(_msg.isPullView);
            _infoObj.SetActive(_msg.isInfo);
        }

        private void SetPartnerInfo()
        {
            PartnerDesc partner = GameIoc.PartnerViewModel.GetSelectedPartner();
            _textPartnerName.text = GameIoc.PartnerViewModel.GetPartnerName(partner.PartnerIndex);
            _textPartnerLevel.text = "Lv " + partner.Level;
        }
    }
}
