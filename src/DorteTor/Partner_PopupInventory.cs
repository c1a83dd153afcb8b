/*=========================================================
 * History
 * ■ Create : 2022.05.05
 *=========================================================*/
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using PathologicalGames;
using UniRx;

using BaseFrame;


namespace DorteTor
{
    /// <summary>
    /// Popup that lists the selected partner's bag in three toggle tabs (gift, clothes, etc). Each
    /// tab change clears the scroll content back into _itemPool and spawns one row per item. It
    /// also keeps a present box model in the partner's right hand, shown and returned by the
    /// partner's gift animation events.
    /// </summary>
    public class Partner_PopupInventory : PopupViewController
    {
        #region Field Object

        [Header("Button")]
        [SerializeField] private Toggle _giftBtn;
        [SerializeField] private Toggle _clothBtn;
        [SerializeField] private Toggle _etcBtn;
        [SerializeField] private Button _closeBtn;

        [Header("Item Info")]
        [SerializeField] private GameObject _giftPrefeb;
        [SerializeField] private GameObject _clotOrEtcPrefeb;
        [SerializeField] private RectTransform _scrollContent;
        [SerializeField] private SpawnPool _itemPool;
        [SerializeField] private Text _emptyText;

        [Header("New Mark")]
        [SerializeField] private GameObject _clothNewMark;
        [SerializeField] private GameObject _giftNewMark;
        [SerializeField] private GameObject _etcNewMark;

        private PartnerViewModel _partnerVm;
        /// <summary>
        /// Scroll position captured in Awake and restored on every Show, so the list always reopens
        /// at the top position set in the scene.
        /// </summary>
        private Vector2 _defaultContentValue;
        /// <summary>
        /// The present box currently attached to the partner's hand, or null when none is spawned.
        /// </summary>
        private Transform _tempGiftObjTrans;
        #endregion


        private void Awake()
        {
            _giftBtn.onValueChanged.AddListener(ButtonGift);
            _clothBtn.onValueChanged.AddListener(ButtonCloth);
            _etcBtn.onValueChanged.AddListener(ButtonEtc);
            _closeBtn.onClick.AddListener(ButtonClose);
            // Captured once, before any Show can scroll the content, so Init has an untouched
            // value to restore.
            _defaultContentValue = _scrollContent.anchoredPosition;
        }

        public override void Show(Parameters parameters)
        {
            base.Show(parameters);
            // Init runs on every Show, so tab state, list and animation hooks are rebuilt each
            // time the popup opens.
            Init();
        }

        private void Init()
        {
            // 인벤토리 생성
            _partnerVm = GameIoc.ViewModel.GetInstance<PartnerViewModel>();

            // 스크롤 초기화
            _scrollContent.anchoredPosition = _defaultContentValue;

            // 리스트 DeSpawn
            DeSpawnPool();

			// 선물 외 탭은 활성화만 시킨다.
			if (_clothBtn.isOn)
			{
                // Unity's Toggle only raises onValueChanged when the value actually changes. If
                // clothes is already on, the assignment below fires nothing, so the list is built
                // here by hand.
                _partnerVm.SetPartenrInvenDisableNewIcon(PartnerInventoryCategory.Clothes);
                SetItemList(PartnerInventoryCategory.Clothes);
            }
            // If another tab was on, this change fires ButtonCloth, which clears the pool, clears
            // the clothes new flag and builds the list.
            _clothBtn.isOn = true;

            // 애니메이션 상호작용
            PartnerAniDelete();
            // Unregistering the four events before registering them again leaves each Show with
            // the same set of handlers on the partner's observer.
            PartnerAniResist();
        }

        // 아이템 리스트 생성
        private void SetItemList(PartnerInventoryCategory itemType, bool isForce = false)
        {
            // 타입으로 가방 가져오기
            PartnerItemSlotDesc[] items = _partnerVm.GetPartnerItems(itemType);

            // 아이템이 없을 경우 비었다고 표시
            if (items.Length <= 0)
            {
                // On an empty bag the method returns here, so the three new marks below keep
                // whatever state they had before.
                _emptyText.text = BF_Localization.Instance.GetText("Common_EmptyItem", eTextCategory.Common);
                return;
            }
            _emptyText.text = string.Empty;

            // 아이템 종류에 따라 사용되는 프리팹 다름
            if (itemType == PartnerInventoryCategory.Gift)
            {
                foreach (var itemDesc in items)
                {
                    // Rows are spawned under _scrollContent, which is exactly what DeSpawnPool
                    // later walks to return them.
                    Transform trans = _itemPool.Spawn(_giftPrefeb, _scrollContent);
                    trans.gameObject.SetActive(true);
                    // Pooled objects may come back with a stale depth; forcing local Z to 0 keeps
                    // each row on the canvas plane.
                    trans.SetLocalPositionZ(0f);
                    var controller = trans.GetComponent<PartnerInvenGiftViewController>();
                    // Gift rows receive ButtonClose as their callback.
                    controller.SetInfo(itemDesc, itemType, ButtonClose);
                }
            }
            else
            {
                foreach (var itemDesc in items)
                {
                    Transform trans = _itemPool.Spawn(_clotOrEtcPrefeb, _scrollContent);
                    trans.gameObject.SetActive(true);
                    trans.SetLocalPositionZ(0f);
                    var controller = trans.GetComponent<PartnerInvenClothOrEtcViewController>();
                    // Clothes and etc rows receive the list rebuild and the present box spawner as
                    // callbacks, so a row action can refresh this popup and put a box in the
                    // partner's hand.
                    controller.SetInfo(itemDesc, itemType, RefreshCurrentInvenCategory, PartnerGiftSpawnObj);
                }
            }

            // 캐릭터 드레스 리스트 New 활성화
            _clothNewMark.SetActive(_partnerVm.IsNewItemInBag(PartnerInventoryCategory.Clothes));
            _giftNewMark.SetActive(_partnerVm.IsNewItemInBag(PartnerInventoryCategory.Gift));
            _etcNewMark.SetActive(_partnerVm.IsNewItemInBag(PartnerInventoryCategory.Etc));
        }

        #region Pool
        // 풀 새로고침
        private void RefreshCurrentInvenCategory(PartnerInventoryCategory caterory)
        {
            // Rebuilds the given category without playing the button sound or clearing its new
            // flag, unlike the tab handlers.
            DeSpawnPool();
            SetItemList(caterory, true);
        }

        // 스크롤 내부의 풀 오브젝트 삭제
        private void DeSpawnPool()
        {
            // Children are copied out first because Despawn reparents each one to the pool's
            // transform. Removing them while indexing with GetChild(i) would shift indices and
            // skip rows.
            List<Transform> spawnList = new List<Transform>(_scrollContent.childCount);

            for (int i = 0; i < _scrollContent.childCount; i++)
            {
                spawnList.Add(_scrollContent.GetChild(i));
            }

            foreach (Transform trans in spawnList)
            {
                _itemPool.Despawn(trans, _itemPool.transform);
            }
        }
		#endregion

		#region Partner Animation
		// 파트너 선물 애니메이션 연결
		private void PartnerAniResist()
		{
			// The anchor is looked up from whichever partner is selected now. PartnerAniDelete
			// uses the same lookup, so both act on the same model only while the selection is
			// unchanged.
			int partnerIndex = GameIoc.PartnerViewModel.GetSelectedPartner().PartnerIndex;
			var characterSystem = CharacterManager.Instance.GetCharaterAncherTrans(partnerIndex);

			// Grace and Diana events share the same two handlers: each start event shows the box
			// and each finish event returns it to the pool.
			characterSystem.BaseObject.GetComponent<AnimationEventObserver>().Register(BF_Define.GRACE_GIFT_L_OBJ_START_ANY_TIME, PartnerGiftEnableObj);
			characterSystem.BaseObject.GetComponent<AnimationEventObserver>().Register(BF_Define.GRACE_GIFT_L_OBJ_FINISH_ANY_TIME, PartnerGiftDespawnObj);
			characterSystem.BaseObject.GetComponent<AnimationEventObserver>().Register(BF_Define.DIANA_GIFT_L_OBJ_START_ANY_TIME, PartnerGiftEnableObj);
			characterSystem.BaseObject.GetComponent<AnimationEventObserver>().Register(BF_Define.DIANA_GIFT_L_OBJ_FINISH_ANY_TIME, PartnerGiftDespawnObj);
		}

		// 파트너 선물 애니메이션 해제
		private void PartnerAniDelete()
		{
			int partnerIndex = GameIoc.PartnerViewModel.GetSelectedPartner().PartnerIndex;
			var characterSystem = CharacterManager.Instance.GetCharaterAncherTrans(partnerIndex);

			characterSystem.BaseObject.GetComponent<AnimationEventObserver>().Unregister(BF_Define.GRACE_GIFT_L_OBJ_START_ANY_TIME);
			characterSystem.BaseObject.GetComponent<AnimationEventObserver>().Unregister(BF_Define.GRACE_GIFT_L_OBJ_FINISH_ANY_TIME);
			characterSystem.BaseObject.GetComponent<AnimationEventObserver>().Unregister(BF_Define.DIANA_GIFT_L_OBJ_START_ANY_TIME);
			characterSystem.BaseObject.GetComponent<AnimationEventObserver>().Unregister(BF_Define.DIANA_GIFT_L_OBJ_FINISH_ANY_TIME);
		}

		// 파트너 캐릭터 선물 오브젝트 생성
		private void PartnerGiftSpawnObj()
		{
			// 혹시 이전이 아직 남아있을 지 모르니..
			PartnerGiftDespawnObj();

			// The previous box has just been returned, so at most one box is tracked. For any
			// index other than the two below, _tempGiftObjTrans stays null.
			int index = GameIoc.PartnerViewModel.GetSelectedPartner().PartnerIndex;
			if (index == 70001)
			{
				var trans = BF_PoolManager.Instance.SpawnAccessories(BF_PoolManager.ePoolMgrCategory.PartnerAccessories, "PresentBox_L", true);
				var characterSystem = CharacterManager.Instance.GetCharaterAncherTrans(index);
				trans.SetParent(characterSystem.BaseObject.FindObject("DM_Arm_Right_Hand").transform);

				// The hand-relative pose differs between the two indices. Scale is reset to one
				// after parenting so the hand bone's scale does not carry over.
				trans.localPosition = new Vector3(0.07f, -0.072f, 0.215f);
				trans.localEulerAngles = new Vector3(-173.561f, -77.272f, 2.943985f);
				trans.localScale = Vector3.one;
				_tempGiftObjTrans = trans;
			}
			else if (index == 70002)
			{
				Transform trans = BF_PoolManager.Instance.SpawnAccessories(BF_PoolManager.ePoolMgrCategory.PartnerAccessories, "PresentBox_L", true);
				var characterSystem = CharacterManager.Instance.GetCharaterAncherTrans(index);
				trans.SetParent(characterSystem.BaseObject.FindObject("DM_Arm_Right_Hand").transform);

				trans.localPosition = new Vector3(0.02f, 0.085f, -0.146f);
				trans.localEulerAngles = new Vector3(3.216f, 83.902f, 15.548f);
				trans.localScale = Vector3.one;
				_tempGiftObjTrans = trans;
			}
		}

		// 활성화
		private void PartnerGiftEnableObj()
		{
			// The null check covers the case where the start event arrives with no box spawned,
			// such as for another partner index or after a finish event.
			if (_tempGiftObjTrans != null)
			{
				_tempGiftObjTrans.gameObject.SetActive(true);
			}
		}

		// 반환
		private void PartnerGiftDespawnObj()
		{
			BF_PoolManager.Instance.DeSpawn(BF_PoolManager.ePoolMgrCategory.PartnerAccessories, _tempGiftObjTrans, 0f);
			// Clearing the field makes later start events do nothing until PartnerGiftSpawnObj
			// runs again.
			_tempGiftObjTrans = null;
		}
		#endregion

		#region Button Event
		// 선물 탭 버튼
		private void ButtonGift(bool value)
        {
            // The toggle that turns off also raises onValueChanged; only the one turning on
            // rebuilds the list.
            if (value == false)
            {
                return;
            }

            BF_Sound.Instance.PlayUiButtonSound();

            DeSpawnPool();

            // The flag is cleared before SetItemList so the gift mark it sets afterwards is
            // already off.
            _partnerVm.SetPartenrInvenDisableNewIcon(PartnerInventoryCategory.Gift);

            SetItemList(PartnerInventoryCategory.Gift);
        }

        // 옷 탭 버튼
        private void ButtonCloth(bool value)
        {
            if (value == false)
            {
                return;
            }

            BF_Sound.Instance.PlayUiButtonSound();

            DeSpawnPool();

            // The same pattern as the gift tab, for clothes.
            _partnerVm.SetPartenrInvenDisableNewIcon(PartnerInventoryCategory.Clothes);

            SetItemList(PartnerInventoryCategory.Clothes);
        }

        // 기타 탭 버튼
        private void ButtonEtc(bool value)
        {
            if (value == false)
            {
                return;
            }

            BF_Sound.Instance.PlayUiButtonSound();

            DeSpawnPool();

            // The same pattern as the gift tab, for etc.
            _partnerVm.SetPartenrInvenDisableNewIcon(PartnerInventoryCategory.Etc);

            SetItemList(PartnerInventoryCategory.Etc);
        }

        // 나간다맨
        public void ButtonClose()
        {
			// The box is returned and the animation hooks removed before the popup is popped, so
			// no handler refers to this popup once it is closed.
			PartnerGiftDespawnObj();
			PartnerAniDelete();
			// Re-enables the partner main screen's interactions before this popup leaves the
			// navigation stack.
			MessageBroker.Default.Publish(new ActivePartnerMainInteraction { isPartnerClick = true, isMainmenu = true, isPartnerbowl = true, isPartnerOtion = false, isPullView = true, isInfo = true });
			FlowNavigationHelper.Pop(this);
        }

        // 안드로이드 백키 동작
        public override void OnBackKey()
        {
            ButtonClose();
        }
        #endregion

    }
}
