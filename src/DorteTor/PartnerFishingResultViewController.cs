/*
 * Popup that shows the fish, the partner and the rewards from a finished partner fishing bite. It
 * then lets the player put the fish in a tank, sell it, or gift it to the partner. Show captures
 * the player and partner levels before any choice. After a choice succeeds, a result popup calls a
 * chain that pops this view and then shows, in turn, player level-up, contents unlock and partner
 * level-up, each only if it applies. Hiding the popup publishes a message carrying the list row
 * that opened it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BaseFrame;
using DorteTor;
using DorteTor.Data;
using DorteTor.Service;
using DorteTor.Service.Param;
using Unity.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace DorteTor
{
    public class PartnerFishingResultViewController : ViewController
    {
        [Serializable]
        private class InspectorProperties
        {
            public Text FishName;
            public Text FishLength;
            public Text FishExp;
            public Text PartnerExp;
            public Text Gold;
            public AtlasImage FishThumbnail;
            public Text PartnerName;
            public RawImage PartnerThumbnail;
            public Text TextDesc;
            public Button Put;
            public Button Sell;
            public Button Gift;
            public GameObject ItemGrid;
            public RatingViewController Rating;
        }

        [SerializeField] private InspectorProperties _inspector;

        #region For Code
        private Service.Param.PartnerBitingInfo _bitingInfo;
        private PartnerFishingFishingListItem _listItem;
        private PartnerFishingViewModel _partnerFishingVm;

        /// <summary>
        /// Snapshots taken in Show, before any request, so the level-up checks and the gift's
        /// experience difference compare against pre-choice values.
        /// </summary>
        private int oldPlayerLevel;
        private int oldPartnerLevel;
        private int oldPartnerTotalExp;
        private int oldPlayerTier;
        #endregion


        #region Unity Event Functions
        private void Start()
        {
            _inspector.Put.onClick.AddListener(() => StartCoroutine(OnClickPut()));
            _inspector.Sell.onClick.AddListener(() => StartCoroutine(OnClickSell()));
            _inspector.Gift.onClick.AddListener(() => StartCoroutine(OnClickGift()));
            
            // The view model is fetched here rather than in Show, so button handlers assume Start
            // has run before the first press.
            _partnerFishingVm = GameIoc.ViewModel.GetInstance<PartnerFishingViewModel>();
        }
        #endregion

        #region For Code
        public override void Show(Parameters parameters)
        {
            base.Show(parameters);

            // Keys match those set by PartnerFishingFishingListItem.OnClickResult.
            var bitingInfo = parameters.GetValueOrDefault<Service.Param.PartnerBitingInfo>("biting");
            var rewardItems = parameters.GetValueOrDefault<List<Service.Param.RewardItem>>("reward");
            _listItem = parameters.GetValueOrDefault<PartnerFishingFishingListItem>("list_item");

            oldPlayerLevel = BF_DataManager.Instance.playerData.PlayerLevel.Value;
            oldPlayerTier = BF_DataManager.Instance.playerData.GetPlayerTier();
            var selectedPartner = GameIoc.PartnerViewModel.GetSelectedPartner();
            oldPartnerLevel = selectedPartner.Level;
            oldPartnerTotalExp = selectedPartner.Exp;

            Setup(bitingInfo, rewardItems);
        }

        /// <summary>
        /// Keeps the back key from dismissing the popup, so one of the three buttons must be used.
        /// </summary>
        public override bool IsCloseableAsBackKey()
        {
            return false;
        }

        public override void Hide()
        {
            base.Hide();
            // Publishes the originating row so the parent fishing view can act on that slot after
            // closing.
            MessageBroker.Default.Publish(new PartnerFishingViewController.FinishFishingMessage { ListItem = _listItem });
        }

        private IEnumerator OnClickPut()
        {
            BF_Sound.Instance.PlayUiButtonSound();

            // Sends the put request for this bite. Nothing happens on failure, and the popup stays
            // open so the player can choose again.
            var wait = _partnerFishingVm.RequestFishingPut(_bitingInfo.idx);
            yield return wait;
            if (wait.IsSuccess())
            {
                var contextMessage = BF_Localization.Instance.GetText("InGame_PopupAddFishTankInfo", eTextCategory.InGame);
                BF_PopupManager.OpenLandingFishHandleResult(contextMessage, string.Empty, eLandingFishHandleType.Contain, 0, 0, 0, 0, 0, OnCheckPlayerLevelup);
            }
        }
        
        private IEnumerator OnClickSell()
        {
            BF_Sound.Instance.PlayUiButtonSound();

            // The coin total is recorded before the request, so the reward is the difference. For
            // example, 100 before and 350 in the response gives 250.
            var previousCoin = GameIoc.PlayerViewModel.GetCoin();
            var wait = _partnerFishingVm.RequestFishingSell(_bitingInfo.idx);
            yield return wait;
            
            if (wait.IsSuccess())
            {
                var coin = wait.GetResponseContext().player.coin;
                var reward = coin - previousCoin;

                var contextMessage = BF_Localization.Instance.GetText("InGame_PopupSellInfo", eTextCategory.InGame);

                BF_PopupManager.OpenLandingFishHandleResult(contextMessage, string.Empty, eLandingFishHandleType.Sell, reward, 0, 0, 0, 0, OnCheckPlayerLevelup);
            }
        }

        private IEnumerator OnClickGift()
        {
            BF_Sound.Instance.PlayUiButtonSound();

            // The bowl's reward count and points are read before the request. The result popup
            // receives both the old values and the experience gained, computed as the partner's
            // new Exp minus the snapshot from Show.
            var oldPartnerData = GameIoc.PartnerViewModel.GetSelectedPartner();
            var fishBowl = GameIoc.PartnerViewModel.GetFishBowlByPartnerIndex(oldPartnerData.PartnerIndex);
            var oldFishBowlRewardCount = (int)fishBowl.PointNormalize.Value;
            var oldFishBowlPoint = fishBowl.Point;

            var wait = _partnerFishingVm.RequestFishingAddBowl(_bitingInfo.idx, oldPartnerData.PartnerIndex,
                fishBowl.FishBowlId);
            yield return wait;
            if (wait.IsSuccess())
            {
                var partner = GameIoc.PartnerViewModel.GetSelectedPartner();
                var giftTitle = BF_Localization.Instance.GetText("PartnerDescription_ItemGift", eTextCategory.Partner);
                var partnerNameMessage = GameIoc.PartnerViewModel.GetPartnerName(partner.PartnerIndex); 
                var fish = tb_Fish.Manager.GetItemByIndex(_bitingInfo.fish_index);
				var fishNameMessage = fish.GetName();
                var context = string.Format(giftTitle, partnerNameMessage, fishNameMessage);

                var addedPartnerExp = partner.Exp - oldPartnerTotalExp;

                BF_PopupManager.OpenLandingFishHandleResult(context, string.Empty, eLandingFishHandleType.Gift, 0, oldPartnerLevel, addedPartnerExp, oldFishBowlRewardCount, oldFishBowlPoint, OnCheckPlayerLevelup);
            }
        }

        /// <summary>
        /// Pops this view first, then runs the follow-up popups in order. Each step passes the next
        /// as its completion callback: player level-up, then contents open, then partner level-up.
        /// </summary>
        private void OnCheckPlayerLevelup()
        {
            FlowNavigationHelper.Pop(this);
            
            var playerLevel = BF_DataManager.Instance.playerData.PlayerLevel.Value;
            if (oldPlayerLevel < playerLevel)
            {
                BF_PopupManager.PopupPlayerLevelUp(oldPlayerLevel, oldPlayerTier, CheckContentsOpen);
            }
            else
            {
                CheckContentsOpen();
            }
        }

        private void CheckContentsOpen()
        {
            // A positive unlockContentsType means new content is pending. The guide popup calls
            // CheckPartnerLevelUp when confirmed, so the chain continues either way.
            if (0 < BF_DataManager.Instance.unlockContentsType)
            {
                var param = FlowNavigationHelper.SpawnParam();
                param["did_ok"] = (Action)CheckPartnerLevelUp;
                FlowNavigationHelper.PushPopup(ePopupUi.Popup_ContentsOpenGuide, param);
            }
            else
            {
                CheckPartnerLevelUp();
            }
        }

        private void CheckPartnerLevelUp()
        {
            // Compares the selected partner's level against the Show snapshot and shows the
            // level-up popup only when it rose.
            var partnerLevel = GameIoc.PartnerViewModel.GetSelectedPartner().Level;
            if (oldPartnerLevel < partnerLevel)
            {
                BF_PopupManager.PopupPartnerLevelUp();
            }
        }

        private void Setup(Service.Param.PartnerBitingInfo bitingInfo, List<Service.Param.RewardItem> rewardItems)
        {
            _bitingInfo = bitingInfo;

            var fish = tb_Fish.Manager.GetItemByIndex(bitingInfo.fish_index);
            _inspector.FishName.text = fish.GetName();
            // Length is converted for the current distance unit and shown with two decimals.
            _inspector.FishLength.text = $"{BF_Util.ConvertUnitFishSize(bitingInfo.fish_length):F2} {BF_DataManager.Instance.distanceUnitType}";
            _inspector.FishExp.text = MakePlus(bitingInfo.exp, bitingInfo.plus_exp);
            _inspector.Gold.text = MakePlus(bitingInfo.coin, bitingInfo.plus_coin);
            _inspector.FishThumbnail.spriteName = fish.Code;
            _inspector.Rating.SetCheck(bitingInfo.fish_rarity);

            _inspector.PartnerName.text = TableData.Instance.GetPartner(_bitingInfo.partner_idx).GetName();
            _inspector.PartnerThumbnail.texture = ResourceHelper.GetPartnerTexture(BF_Enum.ePartnerTexture.PartnerBig, _bitingInfo.partner_idx);

            _inspector.TextDesc.text = BF_Localization.Instance.GetText($"PartnerFishingResult_Dialogue_{_bitingInfo.partner_idx}", eTextCategory.PartnerFishing);

            // Reuses the prefab's grid children. All are hidden first, then the first
            // rewardItems.Count are filled, so the grid needs at least as many children as
            // rewards.
            var rewardItems2 = _inspector.ItemGrid.Children()
                .Select(x => x.GetComponent<PartnerFishingResultItem>())
                .ToList();
            
            rewardItems2.ForEach(x => x.gameObject.SetActive(false)); 
            for (var i = 0; i < rewardItems.Count; i++)
            {
                var rewardItem = rewardItems[i];
                var displayItem = rewardItems2[i];
                displayItem.gameObject.SetActive(true);
                displayItem.Set(rewardItem);
            }
        }

        /// <summary>
        /// Formats a reward with an optional bonus: (10, 5) gives "+ 15 (+5)", and (10, 0) gives "+
        /// 10".
        /// </summary>
        private string MakePlus(int original, int additive)
        {
            if (additive > 0)
                return $"+ {original + additive} (+{additive})";

            return $"+ {original}";
        }
        #endregion
    }
}
