/*
 * Shows the result after a landed fish is sold, kept or given as a gift. For gifts it also
 * animates the selected partner's experience and the selected fishbowl's points filling up. Open
 * resets the panels and, for Gift, calls SetPartnerLevelInfo and SetFishbowlInfo, which draw the
 * starting bars and turn the animation flags on after 0.5 seconds. Update then advances both
 * counters each frame, rolling over to the next level or reward when a bar fills. Closing goes
 * through BtnOk and Pop, and the caller's callback runs from Hide.
 */
using BaseFrame;
using DG.Tweening;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DorteTor
{
    /// <summary>
    /// 물고기를 획득시 판매 완료/수조로 이동/선물 대상이 되었음 이라는 텍스트와 함께
    /// 해당 텍스트 안내를 보여준다.
    /// </summary>
    public class Popup_LandingFishHandleResult : BaseFrame.ViewController
    {
        [SerializeField]
        private Image Button_Bg = null;
        [SerializeField]
        private Text textTitle = null;
        [SerializeField]
        private Text textInfo = null;
        [SerializeField]
        private Text textInfoGift = null;
        [SerializeField]
        private AtlasImage icon = null;
        [SerializeField]
        private Text price = null;

        [SerializeField]
        private GameObject partnerInfoObj = null;
        [SerializeField]
        private Text textPartnerLevel = null;
        [SerializeField]
        private Text textPartnerExp = null;
        [SerializeField]
        private Image partnerExpBar = null;
        [SerializeField]
        private Transform addPartnerExpTrans = null;
        [SerializeField]
        private Text textAddPartnerExp = null;
        [SerializeField]
        private Text textFishbowlRewardCount = null;
        [SerializeField]
        private Text textFishbowlExp = null;
        [SerializeField]
        private Image fishbowlExpBar = null;
        [SerializeField]
        private Transform addPartnerFishbowlExpTrans = null;
        [SerializeField]
        private Text textAddPartnerFishbowlExp = null;

        private eLandingFishHandleType fishHandleType;
        private Action m_didOk;

        // 파트너 정보
        private int updateRate = 20;        // 초당 업데이트 횟수
        /// <summary>
        /// Exp needed to fill the bar at the level being shown; replaced with the next level's need
        /// on each roll-over.
        /// </summary>
        private int maxPartnerExp;         // 업데이트 될 최대 경험치
        private int oldPartnerLevel;
        /// <summary>
        /// Exp still to animate at the level currently shown; reduced on each roll-over.
        /// </summary>
        private int partnerGiftExp;
        /// <summary>
        /// Exp already added to the bar during this level's animation, counting from 0 up to
        /// partnerGiftExp.
        /// </summary>
        private int partnerAniExpValue;
        /// <summary>
        /// Reset to 0 after each roll-over, since the new level starts empty.
        /// </summary>
        private int beforePartnerExp;       // 업데이트 전 기존에 갖고 있던 경험치
        private bool isParnterExpAni;
        private DorteTor.Data.tb_PartnerStatusEx tbOldPartnerStatusEx;
        private int maxPartnerLevel;
        /// <summary>
        /// Step added per frame, so the gift takes about updateRate frames. For example, a gift of
        /// 150 gives a step of 7 and 22 frames.
        /// </summary>
        private int updateExpValuePerFrame;

        private bool isParnterFishbowlExpAni;
        private int partnerAniFishbowlExpValue;
        private int maxPartnerFishbowlExp;
        private int oldFishBowlRewardCount;
        private int oldFishBowlPoint;
        /// <summary>
        /// Fishbowl points still to animate in the current cycle; reduced when the bar fills.
        /// </summary>
        private int addPartnerFishbowlExp;
        private int updateFishbowlExpValuePerFrame;

        public void Open(string _info, string _title, eLandingFishHandleType _fishHandleType, int _price, int _oldPartnerLevel, int _partnerGiftExp, int _fishBowlRewardCount, int _fishBowlPoint, Action _didOk)
        {
            oldPartnerLevel = _oldPartnerLevel;
            partnerGiftExp = _partnerGiftExp;
            oldFishBowlRewardCount = _fishBowlRewardCount;
            oldFishBowlPoint = _fishBowlPoint;
            m_didOk = _didOk;

            this.icon.gameObject.SetActive(false);
            this.price.gameObject.SetActive(false);
            partnerInfoObj.SetActive(false);
            // Gift uses its own info text object and every other type uses textInfo. Both get the
            // same string below.
            textInfo.gameObject.SetActive(_fishHandleType != eLandingFishHandleType.Gift);
            textInfoGift.gameObject.SetActive(_fishHandleType == eLandingFishHandleType.Gift);

            switch (_fishHandleType)
            {
                case eLandingFishHandleType.Sell:
                    this.icon.gameObject.SetActive(true);
                    this.price.gameObject.SetActive(true);
                    price.text = BF_Util.GetThousandCommaText(_price);
                    break;
                case eLandingFishHandleType.Contain:
                    break;
                // Animation state is reset before setup so a reopened popup does not resume old
                // counters.
                case eLandingFishHandleType.Gift:
                    partnerInfoObj.SetActive(true);
                    isParnterExpAni = false;
                    partnerAniExpValue = 0;
                    isParnterFishbowlExpAni = false;
                    partnerAniFishbowlExpValue = 0;
                    SetPartnerLevelInfo();
                    SetFishbowlInfo();
                    break;
            }

            textInfo.text = _info;
            textInfoGift.text = _info;
            // In auto play the popup closes itself after one second through the string-named
            // Invoke of BtnOk.
            if (BF_Singleton<BaseFrame.BF_DataManager>.Instance.CheckAutoPlay()) Invoke("BtnOk", 1);

            Show();
        }

        /// <summary>
        /// Example: old-level TotalExp 1000, level Exp 500, partner Exp now 1300 and gift 200 give
        /// curExp 300 and beforePartnerExp 100. The bar starts at 20% and later grows by max(1,
        /// 200/20) = 10 per frame.
        /// </summary>
        private void SetPartnerLevelInfo()
        {
            PartnerDesc selectedPartner = GameIoc.PartnerViewModel.GetSelectedPartner();

            maxPartnerLevel = Data.tb_PartnerStatus.Manager.GetMaxLevel(selectedPartner.PartnerIndex);
            int exp = selectedPartner.Exp;
            SetTextPartnerLevel(this.oldPartnerLevel);
            tbOldPartnerStatusEx = Data.tb_PartnerStatus.Manager.GetItem(selectedPartner.PartnerIndex, this.oldPartnerLevel);
            int curExp = exp - tbOldPartnerStatusEx.TotalExp;   
            maxPartnerExp = tbOldPartnerStatusEx.Exp;
            // At the max level nothing animates and the bar stays full.
            if (maxPartnerLevel == this.oldPartnerLevel)
            {
                textPartnerExp.text = "MAX";
                partnerExpBar.fillAmount = 1.0f;
            }
            else
            {
                addPartnerExpTrans.localPosition = Vector3.zero;
                beforePartnerExp = curExp - partnerGiftExp;
                SetTextAddPartnerExp(string.Empty);
                float value = (float)beforePartnerExp / (float)maxPartnerExp;
                SetPartnerExpBar(value);

                updateExpValuePerFrame = Mathf.Max(1, partnerGiftExp / updateRate);
                // The 0.5 second delay lets the starting bar show before it grows.
                this.Invoke(nameof(SetIsParnterExpAniStart), 0.5f);
            }
        }

        private void SetIsParnterExpAniStart()
        {
            isParnterExpAni = true;
            SetTextAddPartnerExp(string.Format("+{0}", partnerGiftExp));
            // The +N label rises 20 units over half a second through DOTween, then is cleared.
            addPartnerExpTrans.DOLocalMoveY(20, 0.5f).OnComplete(OnCompleteTextAddPartnerExpAni);
        }

        private void OnCompleteTextAddPartnerExpAni()
        {
            SetTextAddPartnerExp(string.Empty);
        }

        private void SetTextAddPartnerExp(string _expInfo)
        {
            this.textAddPartnerExp.text = _expInfo;
        }

        /// <summary>
        /// Each frame advances the partner and fishbowl animations independently. Each one stops
        /// when its added amount reaches its remaining total.
        /// </summary>
        private void Update()
        {
            if (isParnterExpAni && partnerAniExpValue < partnerGiftExp)     // 획득한 물고기 주는 경험치보다 클때까지
            {
                partnerAniExpValue += updateExpValuePerFrame;
                // Clamp so the last step never passes the remaining gift.
                if (partnerGiftExp < partnerAniExpValue)
                {
                    partnerAniExpValue = partnerGiftExp;
                }

                if (maxPartnerExp <= beforePartnerExp + partnerAniExpValue)      // 100% 도달시 레벨업
                {
                    // If the next level is the cap, the animation stops on a full MAX bar and any
                    // remaining exp is not shown.
                    if (this.maxPartnerLevel == (this.oldPartnerLevel + 1))
                    {
                        isParnterExpAni = false;
                        textPartnerExp.text = "MAX";
                        partnerExpBar.fillAmount = 1.0f;

                    }
                    else
                    {
                        this.oldPartnerLevel++;
                        SetTextPartnerLevel(this.oldPartnerLevel);                    // 지금 카운트 레벨 텍스트
                        // This works out to partnerGiftExp + beforePartnerExp - maxPartnerExp, the
                        // exp left after filling this level. Example: max 500, before 400, gift
                        // 300 and step 15 fill the bar at ani 105, and the gift becomes 200, which
                        // keeps the 5 overflow inside it.
                        partnerGiftExp =
                            partnerGiftExp + (beforePartnerExp + partnerAniExpValue - maxPartnerExp) - partnerAniExpValue;       // 변경되는경험치 다시 설정 할 경험치량 - (부족런 경험치에 최대경험치와 변경량으로 초기화 시킬 양)
                        partnerAniExpValue = 0;
                        beforePartnerExp = 0;
                        maxPartnerExp = Data.tb_PartnerStatus.Manager.GetItem(GameIoc.PartnerViewModel.GetSelectedPartner().PartnerIndex, this.oldPartnerLevel).Exp;                            // 다음 레벨 최대 경험치 설정
                    }
                }

                // Skipped once the cap has stopped the animation, so the MAX display is not
                // overwritten.
                if (isParnterExpAni)
                {
                    float _value = ((float)(beforePartnerExp + partnerAniExpValue) / (float)maxPartnerExp);
                    SetPartnerExpBar(_value);
                }
            }

            if (isParnterFishbowlExpAni && partnerAniFishbowlExpValue < addPartnerFishbowlExp)
            {
                partnerAniFishbowlExpValue += updateFishbowlExpValuePerFrame;
                if (addPartnerFishbowlExp < partnerAniFishbowlExpValue)
                {
                    partnerAniFishbowlExpValue = addPartnerFishbowlExp;
                }

                // A full fishbowl bar sets the reward text to the opening count plus one. Leftover
                // points carry into the next cycle by the same arithmetic as the partner
                // roll-over, with no cap.
                if (maxPartnerFishbowlExp <= oldFishBowlPoint + partnerAniFishbowlExpValue)
                {
                    SetPartnerFishbowlRewardCount(oldFishBowlRewardCount + 1);
                    addPartnerFishbowlExp = addPartnerFishbowlExp + (oldFishBowlPoint + partnerAniFishbowlExpValue - maxPartnerFishbowlExp) - partnerAniFishbowlExpValue;
                    partnerAniFishbowlExpValue = 0;
                    oldFishBowlPoint = 0;
                }

                float _value = ((float)(oldFishBowlPoint + partnerAniFishbowlExpValue) / (float)maxPartnerFishbowlExp);
                SetPartnerFishbowlExpBar(_value);
            }
        }

        /// <summary>
        /// The value is a 0 to 1 fraction, and the label shows it as a percent with one decimal;
        /// for example, 0.2 gives 20.0%.
        /// </summary>
        private void SetPartnerExpBar(float _value)
        {
            textPartnerExp.text = string.Format("{0:F1}%", _value * 100);
            partnerExpBar.fillAmount = _value;
        }

        private void SetTextPartnerLevel(int _level)
        {
            string text = BaseFrame.BF_Singleton<BaseFrame.BF_Localization>.Instance.GetText("OnlyEn_Lv_X", BaseFrame.eTextCategory.OnlyEn);
            this.textPartnerLevel.text = string.Format(text, _level);
        }

        private void SetFishbowlInfo()
        {
            // Takes the first fishbowl whose Selected value is true.
            var fishBowl = Enumerable.ToList(DorteTor.GameIoc.PartnerViewModel.GetFishBowls()).Find(x => x.Selected.Value == true);
            this.maxPartnerFishbowlExp = fishBowl.MaxPoint;
            var curPoint = (int)fishBowl.PointNormalize.Value;
            SetPartnerFishbowlRewardCount(oldFishBowlRewardCount);
            addPartnerFishbowlExpTrans.localPosition = Vector3.zero;
            // Points gained are the fishbowl's current Point minus the point passed to Open.
            addPartnerFishbowlExp = fishBowl.Point - oldFishBowlPoint;
            Invoke(nameof(SetIsParnterFishbowlExpAniStart), 0.5f);
            SetTextAddPartnerFishbowlExp(string.Empty);
            // Old points are taken modulo MaxPoint; for example, 250 with a MaxPoint of 100 starts
            // the bar at 50%.
            float value = (float)oldFishBowlPoint % maxPartnerFishbowlExp / maxPartnerFishbowlExp;
            SetPartnerFishbowlExpBar(value);
            // The delayed start runs later, so this step is already set when Update first uses it.
            updateFishbowlExpValuePerFrame = Mathf.Max(1, addPartnerFishbowlExp / updateRate);
        }

        private void SetPartnerFishbowlRewardCount(int _value)
        {
            this.textFishbowlRewardCount.text = string.Format("x{0}", _value);
        }

        private void SetPartnerFishbowlExpBar(float _value)
        {
            textFishbowlExp.text = string.Format("{0:F1}%", _value * 100);
            fishbowlExpBar.fillAmount = _value;
        }

        private void SetIsParnterFishbowlExpAniStart()
        {
            this.isParnterFishbowlExpAni = true;
            // Reduces the stored points to the same within-cycle value the starting bar used, so
            // Update continues from it.
            this.oldFishBowlPoint = this.oldFishBowlPoint % maxPartnerFishbowlExp;
            SetTextAddPartnerFishbowlExp(string.Format("+{0}", addPartnerFishbowlExp));
            addPartnerFishbowlExpTrans.DOLocalMoveY(20, 0.5f).OnComplete(OnCompleteTextAddPartnerFishbowlExpAni);
        }

        private void OnCompleteTextAddPartnerFishbowlExpAni()
        {
            SetTextAddPartnerFishbowlExp(string.Empty);
        }

        private void SetTextAddPartnerFishbowlExp(string _expInfo)
        {
            this.textAddPartnerFishbowlExp.text = _expInfo;
        }

        /// <summary>
        /// Also reached by name through the auto-play Invoke in Open.
        /// </summary>
        public void BtnOk()
        {
            FlowNavigationHelper.Pop(this);
        }

        /// <summary>
        /// The caller's callback runs on every hide, not only through BtnOk, and it runs before the
        /// base hide.
        /// </summary>
        public override void Hide()
        {
            m_didOk.CallSafe();
            base.Hide();
        }
    }
}
