/*
 * Lets the player choose amounts of partner gift items for the selected partner and hand them over
 * for experience. Init fills a pooled scroll list with one unit per Gift-category inventory item
 * and subscribes to each item's GiftAmount, so any change recomputes the summed Exp × amount and
 * enables the give button only when that total is positive. Giving sends every item descriptor to
 * the server. On success it rebuilds the list, plays a joy animation and a partner voice line,
 * attaches a present box to the partner's hand, and shows a level-up popup if the level rose. The
 * box is shown and removed by animation events registered in Init. Closing by button, Hide or back
 * key releases the box, the events and the subscriptions.
 */
using BaseFrame;
using PathologicalGames;
using UniRx;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using static BaseFrame.BF_Enum;

namespace DorteTor
{
    public class Partner_PopupGift : PopupViewController
    {
        [Header("Button")] [SerializeField] private Button _giveGiftBtn;
        [SerializeField] private Button _closeBtn;

        [Header("Item Info")] [SerializeField] private Text _totalExp;
        [SerializeField] private GameObject _giftPrefeb;
        [SerializeField] private RectTransform _scrollContent;
        /// <summary>
        /// Pool for the gift units; despawned units are returned under the pool's own transform.
        /// </summary>
        [SerializeField] private SpawnPool _itemPool;

        [SerializeField] private Text _emptyText;

        private PartnerViewModel _partnerVm;
        /// <summary>
        /// Captured once in Awake and restored in each Init, so the list always reopens at its
        /// starting scroll position.
        /// </summary>
        private Vector2 _defaultContent;
        private PartnerItemSlotDesc[] _partnerDescArray;
        /// <summary>
        /// One subscription per listed gift item; disposed before the list is rebuilt and again on
        /// close.
        /// </summary>
        private List<System.IDisposable> _giftAmountDisposables = new List<System.IDisposable>();
        /// <summary>
        /// Set while a give request is pending so repeated taps cannot send a second request;
        /// cleared once the response arrives, whether it succeeded or not.
        /// </summary>
        private bool _isGiftRequesting;


        private bool _isCorutineActive; //setText코루틴 종료여부

        private IEnumerator coTotalstats; // Total GRADE에 대해 SetText를 실행하는 코루틴
        private int _currentTotalStats; // 초기 GRADE 값 

        /// <summary>
        /// The present box currently attached to the partner's hand, or null when there is none.
        /// </summary>
        private Transform _tempGiftObjTrans;

        private void Awake()
        {
            // Listeners are added once per instance in Awake, so reshowing the popup does not
            // stack handlers.
            _giveGiftBtn.onClick.AddListener(ButtonGiveGift);
            _closeBtn.onClick.AddListener(ButtonClose);

            _defaultContent = _scrollContent.anchoredPosition;
        }

        public override void Show(Parameters parameters)
        {
            base.Show(parameters);

            Init();

            // Switches the partner model to its looking animation for as long as the popup is
            // open.
            MessageBroker.Default.Publish(new Partner3DObjectViewController.ChangeAnimationMessage()
            {
                AniValue = eNpcAniValue.look_loop
            });
        }

        private void Init()
        {
            // Unregistering before registering keeps a second Init, such as the one after a
            // successful gift, from leaving duplicate animation handlers.
            PartnerAniDelete();
            PartnerAniResist();
            _currentTotalStats = 0;
            _isGiftRequesting = false;
            // The button stays disabled until ShowTotalExp sees a positive total.
            _giveGiftBtn.interactable = false;

            _partnerVm = GameIoc.ViewModel.GetInstance<PartnerViewModel>();

            _scrollContent.anchoredPosition = _defaultContent;

            _totalExp.text = 0.ToString();

            // Old units are returned to the pool before new ones are spawned, so the list never
            // shows leftovers.
            DeSpawnPool();

            SetGiftItemList(PartnerInventoryCategory.Gift);
        }

        private void SetGiftItemList(PartnerInventoryCategory type)
        {
            var partnerArray = _partnerVm.GetPartnerItems(type);
            _partnerDescArray = partnerArray; //코루틴계산에 사용할 전역변수입니다. 서로 다른 함수에 존재하기 때문에 이 부분에서 저장을 해줍니다.

            // An empty Gift category shows the localized empty-item text; any items clear it.
            if (partnerArray.Length <= 0)
            {
                _emptyText.text = BF_Localization.Instance.GetText("Common_EmptyItem", eTextCategory.Common);
            }
            else
            {
                _emptyText.text = string.Empty;
            }

            // Subscriptions to the previous item set are released first, so changes to stale items
            // cannot recompute the total.
            _giftAmountDisposables.ForEach(x =>x.DisposeSafe());
            _giftAmountDisposables.Clear();
            foreach (var partnerData in partnerArray)
            {
                Transform objItem = _itemPool.Spawn(_giftPrefeb, _scrollContent);
                objItem.gameObject.SetActive(true);
                // Only z is reset; x and y are left to the scroll content's layout.
                objItem.SetLocalPositionZ(0);

                PartnerGiftViewController unit = objItem.GetComponent<PartnerGiftViewController>();

                unit.SetInfo(partnerData);

                // Any amount change on any item recomputes the whole total rather than applying a
                // delta.
                _giftAmountDisposables.Add(partnerData.GiftAmount.Subscribe(_ =>
                    {
                        ShowTotalExp();
                    }));
            }
        }

        /// <summary>
        /// For example, one item with Exp 50 and amount 2 plus one with Exp 120 and amount 1 give
        /// 220; items at amount 0 add nothing and an empty array gives 0.
        /// </summary>
        private int GetTotalExp()
        {
            var total = 0;

            foreach (var partnerData in _partnerDescArray)
            {
                total += partnerData.Exp * partnerData.GiftAmount.Value;
            }

            return total;
        }

        /// <summary> _totalExp에 총 경험치 스탯을 표기하는 메서드</summary>
        private void ShowTotalExp()
        {
            // Stored so ButtonGiveGift can test it; the label shows the total after a "+ " prefix.
            _currentTotalStats = GetTotalExp();
            _totalExp.text = "+ " + _currentTotalStats.GetThousandCommaText();

            _giveGiftBtn.interactable = _currentTotalStats > 0;
        }


        //===================================Total exp stats text코루틴===========================================================
        private IEnumerator CalculatorTotalStats()
        {
            _isCorutineActive = true;

            int changeTotalstats = GetTotalExp();

            if (changeTotalstats <= 0)
            {
                _giveGiftBtn.interactable = false;
            }

            while (true)
            {
                if (_currentTotalStats < changeTotalstats)
                {
                    _currentTotalStats++;
                    _totalExp.text = "+ " + _currentTotalStats.GetThousandCommaText();

                    if (_currentTotalStats == changeTotalstats)
                    {
                        _currentTotalStats = changeTotalstats;
                        _isCorutineActive = false;

                        if (_currentTotalStats > 0)
                        {
                            _giveGiftBtn.interactable = true;
                        }

                        yield break;
                    }
                }
                else if (_currentTotalStats > changeTotalstats)
                {
                    _currentTotalStats--;
                    _totalExp.text = "+ " + _currentTotalStats.GetThousandCommaText();

                    if (_currentTotalStats == changeTotalstats)
                    {
                        _currentTotalStats = changeTotalstats;
                        _isCorutineActive = false;
                        yield break;
                    }
                }

                yield return null;
            }
        }

        private void DeSpawnPool()
        {
            // Children are collected first because despawning reparents each one to the pool,
            // which would shift childCount and the indices during a direct loop.
            var delList = new List<Transform>(_scrollContent.childCount);
            for (int i = 0; i < _scrollContent.childCount; i++)
            {
                delList.Add(_scrollContent.GetChild(i));
            }
            
            foreach (var VARIABLE in delList)
            {
                _itemPool.Despawn(VARIABLE, _itemPool.transform);
            }
        }

        public void ButtonGiveGift()
        {
            // A zero total or a request already in flight makes the tap do nothing.
            if (_currentTotalStats > 0 && !_isGiftRequesting)
            {
                _isGiftRequesting = true;
                StartCoroutine(ResultGiftPartner());
            }
        }

        private IEnumerator ResultGiftPartner()
        {
            // Read before the request so it can be compared with the level after the response.
            var preLevel = _partnerVm.SelectedPartnerLevel.Value;

            var waitFor = _partnerVm.RequestGiveToGift(_partnerDescArray);
            yield return waitFor;
            _isGiftRequesting = false;

            if (waitFor.IsSuccess())
            {
                // Rebuilds the list from the updated inventory, which resets the total to 0,
                // disables the button and re-registers the animation events.
                Init();

                MessageBroker.Default.Publish(new Partner3DObjectViewController.ChangeAnimationMessage()
                {
                    AniValue = eNpcAniValue.joy01
                });

                // The box starts inactive and only becomes visible when the gift animation sends
                // its start event.
                PartnerGiftSpawnObj();

                int partnerIdex = GameIoc.PartnerViewModel.GetSelectedPartner().PartnerIndex;
                // For example, partner index 5 gives "VC_Gift_1_5"; Enum.Parse throws
                // ArgumentException when eSound has no member with that name.
                string Sound_stringData = string.Format("VC_Gift_1_{0}", partnerIdex);
                eSound Sound_temp = (eSound) System.Enum.Parse(typeof (eSound), Sound_stringData);
                BF_Singleton<BF_Sound>.Instance.PlayEffect(Sound_temp);

                var curlevel = _partnerVm.SelectedPartnerLevel.Value;
                CheckPartnerLevelUp(curlevel, preLevel);
            }
        }

        private void CheckPartnerLevelUp(int curlevel, int preLevel)
        {
            // The popup appears only when the level strictly increased; an unchanged level shows
            // nothing.
            if (curlevel > preLevel)
            {
                BF_PopupManager.PopupPartnerLevelUp();
            }
        }

        //애니메이션이벤트를 통한 선물상자 활성화
        private void PartnerAniResist()
        {
            // Both the GRACE and DIANA key pairs go to the same two handlers: a start event shows
            // the box, a finish event despawns it.
            int npcAniIndex = GameIoc.PartnerViewModel.GetSelectedPartner().PartnerIndex;
            CharacterSystem aniTrans = CharacterManager.Instance.GetCharaterAncherTrans(npcAniIndex);
            aniTrans.BaseObject.GetComponent<AnimationEventObserver>()
                .Register(BF_Define.GRACE_GIFT_S_OBJ_START_ANY_TIME, PartnerGiftEnableObj);
            aniTrans.BaseObject.GetComponent<AnimationEventObserver>()
                .Register(BF_Define.GRACE_GIFT_S_OBJ_FINISH_ANY_TIME, PartnerGiftDespawnObj);
            aniTrans.BaseObject.GetComponent<AnimationEventObserver>()
                .Register(BF_Define.DIANA_GIFT_S_OBJ_START_ANY_TIME, PartnerGiftEnableObj);
            aniTrans.BaseObject.GetComponent<AnimationEventObserver>()
                .Register(BF_Define.DIANA_GIFT_S_OBJ_FINISH_ANY_TIME, PartnerGiftDespawnObj);
        }

        private void PartnerAniDelete()
        {
            // Unregisters the same four keys that PartnerAniResist registers.
            int npcAniIndex = GameIoc.PartnerViewModel.GetSelectedPartner().PartnerIndex;
            CharacterSystem aniTrans = CharacterManager.Instance.GetCharaterAncherTrans(npcAniIndex);
            aniTrans.BaseObject.GetComponent<AnimationEventObserver>()
                .Unregister(BF_Define.GRACE_GIFT_S_OBJ_START_ANY_TIME);
            aniTrans.BaseObject.GetComponent<AnimationEventObserver>()
                .Unregister(BF_Define.GRACE_GIFT_S_OBJ_FINISH_ANY_TIME);
            aniTrans.BaseObject.GetComponent<AnimationEventObserver>()
                .Unregister(BF_Define.DIANA_GIFT_S_OBJ_START_ANY_TIME);
            aniTrans.BaseObject.GetComponent<AnimationEventObserver>()
                .Unregister(BF_Define.DIANA_GIFT_S_OBJ_FINISH_ANY_TIME);
        }

        private void PartnerGiftSpawnObj()
        {
            // Any previous box is released first so the hand never holds two boxes.
            PartnerGiftDespawnObj();
            int npcAniIndex = GameIoc.PartnerViewModel.GetSelectedPartner().PartnerIndex;
            // Only partner indexes 70001 and 70002 get a box; for any other partner
            // _tempGiftObjTrans stays null and the start event has nothing to show.
            if (npcAniIndex == 70001)
            {
                Transform tempObj =
                    BF_PoolManager.Instance.SpawnAccessories(BF_PoolManager.ePoolMgrCategory.PartnerAccessories,
                        "PresentBox_S", true);
                tempObj.gameObject.SetActive(false);
                var tempAniObj = CharacterManager.Instance.GetCharaterAncherTrans(npcAniIndex);
                // Parented to the right-hand bone with a fixed local offset and rotation per
                // partner, so the box follows the hand during the animation.
                tempObj.SetParent(tempAniObj.BaseObject.FindObject("DM_Arm_Right_Hand").transform);
                tempObj.localPosition = new Vector3(-0.029f, -0.149f, 0.066f);
                tempObj.localEulerAngles = new Vector3(-170.216f, -86.43201f, +6.631989f);
                tempObj.localScale = Vector3.one;
                _tempGiftObjTrans = tempObj;
            }
            else if (npcAniIndex == 70002)
            {
                Transform tempObj =
                    BF_PoolManager.Instance.SpawnAccessories(BF_PoolManager.ePoolMgrCategory.PartnerAccessories,
                        "PresentBox_S", true);
                tempObj.gameObject.SetActive(false);
                var tempAniObj = CharacterManager.Instance.GetCharaterAncherTrans(npcAniIndex);
                tempObj.SetParent(tempAniObj.BaseObject.FindObject("DM_Arm_Right_Hand").transform);
                tempObj.localPosition = new Vector3(-0.002f, 0.162f, -0.019f);
                tempObj.localEulerAngles = new Vector3(2.317f, 97.01f, 20.039f);
                tempObj.localScale = Vector3.one;
                _tempGiftObjTrans = tempObj;
            }
        }

        private void PartnerGiftEnableObj()
        {
            // The start event can fire when no box was spawned or after it was despawned, so a
            // null box is skipped.
            if (_tempGiftObjTrans != null)
            {
                _tempGiftObjTrans.gameObject.SetActive(true);
            }
        }

        private void PartnerGiftDespawnObj()
        {
            BF_PoolManager.Instance.DeSpawn(BF_PoolManager.ePoolMgrCategory.PartnerAccessories, _tempGiftObjTrans);
            // Cleared so later enable events ignore the released box.
            _tempGiftObjTrans = null;
        }

        public void ButtonClose()
        {
            // Cleanup runs first: the box, the animation event handlers and the amount
            // subscriptions are all released before the partner animation is reset.
            PartnerGiftDespawnObj();
            PartnerAniDelete();
            _giftAmountDisposables.ForEach(x =>x.DisposeSafe());
            _giftAmountDisposables.Clear();

            //파트너 정보 애니메이션 변경
            MessageBroker.Default.Publish(new Partner3DObjectViewController.ChangeAnimationMessage()
            {
                AniValue = eNpcAniValue.stand_basic_loop
            });

            //파트너 정보 pull view UI 및 under mainmenu disable
            MessageBroker.Default.Publish(new ActivePartnerMainInteraction {isPartnerClick = true, isMainmenu = true, isPartnerbowl = true, isPartnerOtion = false, isPullView = true, isInfo = true});

            // The popup is popped only after the main partner screen has been told to re-enable
            // its interaction.
            FlowNavigationHelper.Pop(this);
        }

        public override void Hide()
        {
            base.Hide();
            // Hiding performs the full close cleanup and also pops this popup.
            ButtonClose();
        }

        public override void OnBackKey()
        {
            // The back key goes through the same cleanup as the close button and skips the base
            // handling.
            ButtonClose();
        }
    }
}
