using LitJson;
using UnityEngine;
using DorteTor;
using DorteTor.Model;
using DorteTor.Data;

using BaseFrame;

namespace BaseFrame
{
    /// <summary>
    /// 게임 내에서 유지되어야 하는 데이터 관리
    /// </summary>
    public class BF_DataManager : BF_Singleton<BF_DataManager>
    {
        [HideInInspector]
        public bool bInit;

        public BF_Enum.eInGameType        inGameType;
        public BF_Enum.eMasterCupType    masterCupType;

        public eCastResult castResult;

        public PlayerData playerData;
        public ItemData itemData;
        public FishData fishData;
        public FishEventData    fishEventData;
        public FishStatusData fishStatusData;

        public MissionData missionData;
        public MasterCupData masterCupData;
        public MailData mailData;


        // 수족관 변경 연출(?) Popup
        public Popup_FishTankChange popupFishTankChange;
        // KM / 마일
        public BF_Enum.eUnitType distanceUnitType;
        // 컨텐츠 해금 
        // * 3차 : 물고기알, 낚시강화, 조력소, 파트너, 액세서리, 라이센스, 수족관
        public int unlockContentsType;

        //==========================================================================

        /// <summary>
        ///  아이템 확인하기 위한 인벤토리 리스트 선택 타입
        ///  0. 수족관 1. 인간 2. 파트너
        /// </summary>
        public int selectInventoryListType;
        //==========================================================================

        /// <summary>
        ///  Orbit View에서 보여지는 맵 리스트의 Index를 저장한다.
        ///  + Map 선택을 Reset 하지 않고 해당 저장한 Index를 통해서 Map 리스트 "Reset"
        /// </summary>
        public int beforeSelectMapListIndex;

        public int shortCutSelectMapListIndex;

        /// <summary>
        /// * 조력소) 아이템 거래 팁업에서 사용되는 아이템 리스트 처리 Sort 타입
        /// 0. Favorite    1. Name    2. Rare
        /// </summary>
        public int itemTradeSortType;

        /// <summary>
        /// 최초 "아이템 거래 리스트" 진입 시 사용하는 isCheckbox 활성화 유무 판단 Flag
        /// </summary>
        public bool isCheckEnableItemTradeList;


        /// 아이템 강화 BasicInfo 중 주로 사용됨
        public int nowItemReinforceCostType;

        public bool isFromInGame;

        /* 인게임) 공중부양 상태 여부 */
        public bool isAutoPlay;


        public  BF_Enum.eAutoPlayTensionCheck    eAutoPlayTensionCheck;
        public float                                                                autoPlayCheckTensionValue;
        /// <summary>
        /// Starts at None until an auto-play cast sets a result.
        /// </summary>
        public eCastResult autoPlayCastResult = eCastResult.None;

        /* 인게임) 인게임 옵션 팝업 호출 여부 */
        public bool isFromInGamePopupMenu;


        /// <summary>
        /// Defaults to true. It is hidden from the inspector, so the scene cannot change it there.
        /// </summary>
        [HideInInspector]
        public bool isInGameStartSunglasses = true;

        //this players uid (we can save query other user if we need)
        public long UIdx;

        // define to reserved net work data when after landing
        // when landed, excute reserved operation after complete network operation : show popup / show landing scene / show item info popup
        public int reserveOpenEquipItemInfoType = -1;

        //In case map fishing item info show after see and item info then go back fishing
        public bool isItemInfoOpen = true;

        /// <summary>
        /// 데이터 최초 로딩
        /// </summary>
        public void Init()
        {
            // Init runs once. Later calls return here, so the data objects and the OnPreSuccess
            // handler below are created only on the first call.
            if (bInit)
            {
                return;
            }

            itemData = new ItemData();
            fishData = new FishData();
            fishEventData = new FishEventData();
            fishStatusData = new FishStatusData();
            missionData = new MissionData();
            masterCupData = new MasterCupData();
            mailData = new MailData();
            playerData = new PlayerData();

            // 진동
            BF_Vibration.LoadOnOff();

            // The flag is set before the handler is added, and the early return stops a second
            // subscription from piling up.
            bInit = true;

            // On every successful response, its perform_missions list goes to missionData. The
            // lambda reads the field when it runs, so it uses whatever instance is in the field
            // then.
            NetworkService.Instance.OnPreSuccess += (res) =>
            {
                missionData.SetNotifyCompleteMissionList(res.perform_missions);
            };
        }

        public void SaveHookChangeTime()
        {
            // Stores only a true flag, not a time. LoadHookChangeTime returns false until this is
            // called, and again after ClearHookChangeTime deletes the key.
            BF_PlayerPrefs.SetBool("KEY_CHANGE_HOOK_TIME", true);
        }

        public bool LoadHookChangeTime()
        {
            return BF_PlayerPrefs.GetBool("KEY_CHANGE_HOOK_TIME", false);
        }

        private void ClearHookChangeTime()
        {
            BF_PlayerPrefs.DeleteKey("KEY_CHANGE_HOOK_TIME");
        }

        public bool CheckAutoPlay()
        {
            return isAutoPlay;
        }

        public void SetAutoPlay(bool _isAuto)
        {
            isAutoPlay = _isAuto;
        }
    }
}
