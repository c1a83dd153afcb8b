/*
 * Lists fish bowls in a looping horizontal scroll and reacts, while shown, to fish bowl messages
 * on the global message broker. An open-description message opens the embedded description overlay
 * for that bowl. A reward message asks the server for the bowl's gift and pushes the reward popup
 * with whatever dropped. Subscriptions are made in Show under this controller's DisposableManager
 * key and disposed in Hide, so Show and Hide are expected to alternate. The static reward-popup
 * helper is also used by the description overlay.
 */
using BaseFrame;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using DorteTor.Data;
using System.Collections;
using DorteTor.Service;
using System.Collections.Generic;

namespace DorteTor
{
    public class Partner_PopupFishBowl : PopupViewController
    {
        /// <summary>
        /// Scene references for the scroll list and the close button, filled in the inspector.
        /// </summary>
        [SerializeField] private BaseGroup _baseBind;
        [SerializeField] private GameObject rewardItemUnit;
        [SerializeField] private GridLayoutGroup gridReward;

        /// <summary>
        /// Overlay opened for a single bowl; it is hidden at each Show, and the back key closes it
        /// before closing this popup.
        /// </summary>
        [SerializeField] private Partner_PopupFishBowlDescription _fishBowlDescriptionPopup;

        #region Interface
        [System.Serializable]
        private class BaseGroup
        {
            public LoopHorizontalScrollRect ScrollRect;
            public Button Close;
        }

        /// <summary>
        /// Received in Show; its FishBowlId is handed to the description overlay with the receive
        /// button hidden.
        /// </summary>
        public struct OpenDescriptionMessage
        {
            public int FishBowlId;
        }

        public struct ChangeMessage
        {
            public int FishBowlId;
        }

        /// <summary>
        /// Received in Show; its FishBowlId is sent to the server as a gift request.
        /// </summary>
        public struct RewardMessage
        {
            public int FishBowlId;
        }

        /// <summary>
        /// The listener is added once per instance, not per Show, so reopening the popup does not
        /// stack close handlers.
        /// </summary>
        private void Start()
        {
            _baseBind.Close.onClick.AddListener(() =>
            {
                FlowNavigationHelper.Pop(this);
            });
        }

        public override void Show(Parameters parameters)
        {
            base.Show(parameters);

            // Registered under this controller so Hide can dispose it; if Hide were skipped, the
            // next Show would add a second subscription and each message would be handled twice.
            DisposableManager.Add(this, MessageBroker.Default
                .Receive<OpenDescriptionMessage>()
                .Subscribe(msg =>
                {
                    OpenFishBowlDescription(msg.FishBowlId);
                }));

            DisposableManager.Add(this, MessageBroker.Default
                .Receive<RewardMessage>()
                .Subscribe(msg =>
                {
                    // The request waits on a server response, so it runs as a coroutine on this
                    // component rather than inline in the handler.
                    StartCoroutine(OpenFishBowlReward(msg.FishBowlId));
                }));

            // Makes sure a freshly shown list never starts with an overlay left open from a
            // previous visit.
            _fishBowlDescriptionPopup.Hide();
            Setup();
        }

        public override void Hide()
        {
            base.Hide();

            //파트너 정보 pull view UI 및 under mainmenu disable
            MessageBroker.Default.Publish(new ActivePartnerMainInteraction {isPartnerClick = true, isMainmenu = true, isPartnerbowl = true, isPartnerOtion = false, isPullView = true, isInfo = true});

            // Drops both broker subscriptions taken in Show.
            DisposableManager.Dispose(this);
        }

        private void Setup()
        {
            // The loop scroll creates cells on demand, so only the count is set here; with four
            // fish bowls, totalCount becomes 4 and four cells can be shown.
            _baseBind.ScrollRect.ClearCells();
            _baseBind.ScrollRect.totalCount = GameIoc.PartnerViewModel.GetFishBowls().Length;
        }

        private void OpenFishBowlDescription(int fishbowlId)
        {
            _fishBowlDescriptionPopup.OpenPopupFishBowlInfo(false, fishbowlId);
        }

        private IEnumerator OpenFishBowlReward(int fishbowlId)
        {
            WaitForResponse<PartnerFishBowlRewardService, PartnerFishBowlRewardService.ResponseContext> returnItems = GameIoc.PartnerViewModel.RequestFishBowlGift(fishbowlId);
            // Suspends until the server answers; nothing is shown when the request fails.
            yield return returnItems;

            if (returnItems.IsSuccess())
            {
                Parameters parameters = FlowNavigationHelper.SpawnParam();
                // Each null drop collection is replaced with an empty list or an empty Currency,
                // so the reward popup always receives all four keys with non-null values.
                parameters["PartnerItems"] = returnItems.GetResponseContext().drop_partner_invens != null ? returnItems.GetResponseContext().drop_partner_invens : new List<DorteTor.Service.Param.PartnerInven>();
                parameters["Items"] = returnItems.GetResponseContext().drop_items != null ? returnItems.GetResponseContext().drop_items : new List<DorteTor.Service.Param.Item>();
                parameters["Gifts"] = returnItems.GetResponseContext().drop_gifts != null ? returnItems.GetResponseContext().drop_gifts : new List<DorteTor.Service.Param.Gift>();
                parameters["Currencies"] = returnItems.GetResponseContext().drop_currencies != null ? returnItems.GetResponseContext().drop_currencies : new DorteTor.Service.Param.Currency();

                ShowPartnerBowlRewardPopup(parameters);
            }
        }

        /// <summary>
        /// The first back press only closes the open description overlay; base handling runs only
        /// when it is already hidden.
        /// </summary>
        public override void OnBackKey()
        {
            if (_fishBowlDescriptionPopup.IsVisible)
            {
                _fishBowlDescriptionPopup.Hide();
                return;
            }

            base.OnBackKey();
        }

        /// <summary>
        /// Static so the description overlay can push the same reward popup without a reference to
        /// this controller.
        /// </summary>
        public static void ShowPartnerBowlRewardPopup(Parameters items)
        {
            FlowNavigationHelper.PushPopup<PartnerRewardViewContoller>(ePopupUi.Popup_PartnerlReward, items);
        }
        #endregion
    }
}
