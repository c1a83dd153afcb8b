/*
 * Drives the lobby screen by wiring each lobby button to one dispatcher, OnBtnMenuType. That
 * dispatcher plays a click sound, closes any open partner menu, then opens the matching page,
 * popup, scene or server request. Show subscribes badge marks to view-model values and calls
 * InitSetting, which pulls the boat, rod, water and partner NPCs from the scene controller and
 * picks the first tutorial, unlock or attendance popup. Tapping a partner NPC toggles a floating
 * partner menu through touchedPartnerArrIndex, and Update keeps a selection mark over the selected
 * partner once the NPC array exists. Hide releases the subscriptions and NPC characters, and the
 * rest handles server callbacks for mail, missions, stage select, ads and platform account
 * linking.
 */
using System;
using BaseFrame;
using static BaseFrame.BF_Enum;
using DorteTor;
using DorteTor.Data;
using DorteTor.Service;
using DorteTor.Service.Param;
using GoogleMobileAds.Api;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace DorteTor
{
public class LobbyViewController : BaseFrame.ViewController
{
    /// <summary>
    /// Menu through PartnerFishing take 0 to 10, and Option restarts the count at 100, so Help is
    /// 101 and AdRewrad is 113. OnBtnMenuType picks its click sound by comparing against Option, so
    /// a new entry must go on the correct side of it.
    /// </summary>
    public enum eLobbyMenuType { Menu, Mail, Mission, FishTank, Inventory, Shop, GradeShop, MasterCup, FishingTour, Partner, PartnerFishing, Option = 100, Help, Attendance, FishBook, Ranking, Friends, Google,    Apple, More, ItemTrade, SupplyBox, DailyPackage, ItemPackageShop, AdRewrad, }

    /// <summary>
    /// Holds the ranking panel's widgets. SetRankingView fills the two texts, and Start wires the
    /// button to ButtonRankUiShow.
    /// </summary>
    [System.Serializable]
    public class RankingViewInfo
    {
        public Text SeasonName;
        public Text RankingText;
        public Button RankUiShowBtn;
    }
    public GameObject RankingObj;
    public GameObject MenuObj;
    public GameObject SubMenuObj;
    public GameObject PartnerMenuObj;
    public GameObject MasterCupMenuObj;
    public Lobby_PartnerMenu partnerMenu;
    public Transform partnerSelectedMark;
    /// <summary>
    /// selectedPartnerArrIndex is the NPC slot whose partner is marked Selected, set in
    /// SetPartnerSelectedMark. touchedPartnerArrIndex is the slot whose floating menu is open, or
    /// -1 when none is.
    /// </summary>
    int selectedPartnerArrIndex;
    int touchedPartnerArrIndex;
    [SerializeField] RawImage iconBtnPartner;
    [SerializeField] Text textPartnerLevel;

    [Header("-buttons-")]
    [SerializeField] Button _menuButton;
    [SerializeField] Button _mailButton;
    [SerializeField] Button _missionButton;
    [SerializeField] Button _fishTankButton;
    [SerializeField] Button _tackleButton;
    [SerializeField] Button _shopButton;
    [SerializeField] Button _gradeShopButton;
    [SerializeField] Button _optionButton;
    [SerializeField] Button _profileButton;
    [SerializeField] Button _attendanceButton;
    [SerializeField] Button _helpButton;
    [SerializeField] Button _moreButton;
    [SerializeField] Button _googleButton;
    [SerializeField] Button _appleButton;
    [SerializeField] Button _rankButton;
    [SerializeField] Button _fishBookButton;
    [SerializeField] Button _friendsButton;
    [SerializeField] Button _itemTradeButton;
    [SerializeField] Button _masterButton;
    [SerializeField] GameObject _masterEffectObj;
    [SerializeField] Button _fishingButton;
    [SerializeField] Button _partnerButton;
    [SerializeField] Button _partnerFishingButton;
    [SerializeField] Button _supplyBoxButton;
    [SerializeField] Button _dailyPackageButton;
    [SerializeField] Button _itemPackageShopButton;
    [SerializeField] Button _adRewardButton;

    [Header("-contentsUnLockInfo-")]
    [SerializeField] private ContentsUnLockInfo[] contentsUnLockInfos;

    [Header("-new mark-")]
    [SerializeField] private GameObject _newMarkMenu;
    [SerializeField] private GameObject _newMenuFishCollection;
    [SerializeField] private GameObject _newMarkMail;
    [SerializeField] private GameObject _newMarkMission;
    [SerializeField] private GameObject _newMarkFishTank;
    [SerializeField] private GameObject _newMarkTackle;
    [SerializeField] private GameObject _newMarkSupplyBox;
    [SerializeField] private GameObject _newMarkPartnerFishing;
    [SerializeField] private GameObject _newMarkPartnerRoom;
    [SerializeField] private RankingViewInfo _rankingInfo;
    [SerializeField] private GameObject _dailyPackageAniObj;

    private RectTransform rectTransform;
    /// <summary>
    /// True while SubMenuObj is open. The Menu button toggles it, OnBackKey closes it before
    /// offering to quit, and tapping an NPC forces it shut.
    /// </summary>
    private bool isActiveSubMenu;
    /// <summary>
    /// isNextPopOn and isAttendancePop carry the attendance request's progress and its outcome from
    /// RequestAttendanceRewardData to the waiting CoShowChainPopups.
    /// </summary>
    private bool isNextPopOn = false;
    private bool isAttendancePop = false;
    private Animator btnPartnerObjAni;
    private Animator btnSubObjAni;
    private LobbySceneController sceneMain;
    private Lobby_Boat boat;
    private FF_RodLobby rod;
    private Renderer waterRenderer;
    private FF_NPCLobby[] npc;
    private PartnerDesc[] partnerList;
    private Transform[] npcTransform;
    [HideInInspector]
    public Camera targetCamera;
    /// <summary>
    /// Subscriptions made in Show, kept so SetDisposeSafe can end them on Hide or before Show
    /// subscribes again.
    /// </summary>
    private IDisposable mailCountDispose;
    private IDisposable missionRewardCountDispose;
    private IDisposable supplyBoxDispose;
    private IDisposable dailyPackageDispose;
    private RewardBasedVideoAd adVideo;

    private Transform targetTrans;
    private int targetSiblingIndex;
    private Vector3 targetPosition;
    private Vector3 targetLocalPosition;
    private Vector3 targetLocalScale;
    private Vector3 targetLocalEulerAngles;
    private Transform targetParentTrans;
    private BasePopup pop;

    /// <summary>
    /// Every menu button except profile goes through OnBtnMenuType with its enum value cast to int,
    /// so they all get the sound choice and partner-menu closing done there. Profile pushes its
    /// popup directly and skips both.
    /// </summary>
    private void Start()
    {
        _menuButton.onClick.AddListener(() => OnBtnMenuType((int)eLobbyMenuType.Menu));
        _mailButton.onClick.AddListener(() => OnBtnMenuType((int)eLobbyMenuType.Mail));
        _missionButton.onClick.AddListener(() => OnBtnMenuType((int)eLobbyMenuType.Mission));
        _fishTankButton.onClick.AddListener(() => OnBtnMenuType((int)eLobbyMenuType.FishTank));
        _tackleButton.onClick.AddListener(() => OnBtnMenuType((int)eLobbyMenuType.Inventory));
        _shopButton.onClick.AddListener(() => OnBtnMenuType((int)eLobbyMenuType.Shop));
        _gradeShopButton.onClick.AddListener(() => OnBtnMenuType((int)eLobbyMenuType.GradeShop));
        _masterButton.onClick.AddListener(() => OnBtnMenuType((int)eLobbyMenuType.MasterCup));
        _fishingButton.onClick.AddListener(() => OnBtnMenuType((int)eLobbyMenuType.FishingTour));
        _partnerButton.onClick.AddListener(() => OnBtnMenuType((int)eLobbyMenuType.Partner));
        _partnerFishingButton.onClick.AddListener(() => OnBtnMenuType((int)eLobbyMenuType.PartnerFishing));
        _optionButton.onClick.AddListener(() => OnBtnMenuType((int)eLobbyMenuType.Option));
        _profileButton.onClick.AddListener(() => FlowNavigationHelper.PushPopup(ePopupUi.Popup_MyProfile));
        _attendanceButton.onClick.AddListener(() => OnBtnMenuType((int)eLobbyMenuType.Attendance));
        _helpButton.onClick.AddListener(() => OnBtnMenuType((int)eLobbyMenuType.Help));
        _moreButton.onClick.AddListener(() => OnBtnMenuType((int)eLobbyMenuType.More));
        _googleButton.onClick.AddListener(() => OnBtnMenuType((int)eLobbyMenuType.Google));
        _appleButton.onClick.AddListener(() => OnBtnMenuType((int)eLobbyMenuType.Apple));
        _rankButton.onClick.AddListener(() => OnBtnMenuType((int)eLobbyMenuType.Ranking));
        _fishBookButton.onClick.AddListener(() => OnBtnMenuType((int)eLobbyMenuType.FishBook));
        _friendsButton.onClick.AddListener(() => OnBtnMenuType((int)eLobbyMenuType.Friends));
        _itemTradeButton.onClick.AddListener(() => OnBtnMenuType((int)eLobbyMenuType.ItemTrade));

        // The ranking panel's own button goes through ButtonRankUiShow rather than the Ranking
        // menu case, so the season chart is requested before the ranking page opens.
        _rankingInfo.RankUiShowBtn.onClick.AddListener(ButtonRankUiShow);

        _supplyBoxButton.onClick.AddListener(() => OnBtnMenuType((int)eLobbyMenuType.SupplyBox));
        _dailyPackageButton.onClick.AddListener(() => OnBtnMenuType((int)eLobbyMenuType.DailyPackage));
        _itemPackageShopButton.onClick.AddListener(() => OnBtnMenuType((int)eLobbyMenuType.ItemPackageShop));
        _adRewardButton.onClick.AddListener(() => OnBtnMenuType((int)eLobbyMenuType.AdRewrad));

        // Both platform buttons start hidden, and Show turns only the Google one back on.
        _googleButton.gameObject.SetActive(false);
        _appleButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Refreshes badge marks whenever the object is enabled. It reads only view models, not the
    /// scene objects InitSetting assigns, so it can run before Show.
    /// </summary>
    private void OnEnable()
    {
        CheckNewMark();
    }

    /// <summary>
    /// Ends all four view-model subscriptions. Show calls it before subscribing and Hide calls it
    /// too, so a lobby shown again holds one subscription per source instead of piling up more.
    /// </summary>
    private void SetDisposeSafe()
    {
        mailCountDispose.DisposeSafe();
        missionRewardCountDispose.DisposeSafe();
        supplyBoxDispose.DisposeSafe();
        dailyPackageDispose.DisposeSafe();
    }

    /// <summary>
    /// Sets the MoreGame pref, starts the selected partner's theme, binds badge marks to the mail,
    /// mission reward, supply box and daily package values, then runs InitSetting.
    /// </summary>
    public override void Show(Parameters parameters)
    {

        base.Show(parameters);

        BF_PlayerPrefs.SetBool("MoreGame", true);

        int partnerIdx = GameIoc.PartnerViewModel.GetSelectedPartner().PartnerIndex;

        // The theme name comes from the selected partner's index, so index 2 gives BGM_Theme_2.
        // Enum.Parse throws if eSound has no member with that name. The check keeps an already
        // playing theme from restarting when the lobby is shown again.
        if (!BF_Singleton<BF_Sound>.Instance.IsPlaying((eSound)Enum.Parse(typeof(eSound), "BGM_Theme_" + partnerIdx)))
        {
            BF_Singleton<BF_Sound>.Instance.PlayBgm("BGM_Theme_" + partnerIdx);
        }

        SetDisposeSafe();

        PlayerViewModel vm = GameIoc.ViewModel.GetInstance<PlayerViewModel>();
        mailCountDispose = vm.MailCount
            .Subscribe((int value) => {
                SetNewMarkMailCount(value);                
            });

        missionRewardCountDispose = vm.MissionRewardCount
            .Subscribe((int value) => {
                SetNewMarkMissionRewardCount(value);
            });

        supplyBoxDispose = GameIoc.SupplyBoxViewModel.IsNewSupplyBox
            .Subscribe((bool value) => {
                _newMarkSupplyBox.SetActive(value);
            });

        dailyPackageDispose = GameIoc.ViewModel.GetInstance<ShopViewModel>().IsDailyPackage
            .Subscribe((bool value) => {
                _dailyPackageAniObj.SetActive(value);
            });
        
        _googleButton.gameObject.SetActive(true);

        InitSetting();

    }

    /// <summary>
    /// Releases the subscriptions, then each partner NPC's character. partnerList and npc are
    /// filled in InitLobbyPartner, so Hide depends on Show having run first.
    /// </summary>
    public override void Hide()
    {
        base.Hide();
        SetDisposeSafe();
        for (int i = 0; i < partnerList.Length; i++)
            npc[i].RelaseCharacter();
    }

    /// <summary>
    /// The back key first closes an open sub menu by reusing the Menu toggle, which also plays the
    /// main click sound and closes any partner menu. Only when the sub menu is shut does it show
    /// the exit popup, with GameQuit as the confirm action.
    /// </summary>
    public override void OnBackKey()
    {
        if (isActiveSubMenu)
        {
            OnBtnMenuType((int)eLobbyMenuType.Menu);
        }
        else
        {            
            string popupContent = BF_Singleton<BF_Localization>.Instance.GetText("Popup_Exit_Info", eTextCategory.Popup);
            BF_PopupManager.OpenPopupLobby(ePopupType.ExitPopupType, popupContent, string.Empty, BF_App.Instance.GameQuit);
        }
    }

    /// <summary>
    /// Matches the closed screen by its enum name. When the partner page closes, the NPCs are
    /// rebuilt from partner data that may have changed, and the scene objects the Partner case hid
    /// are restored. When options closes, the ranking labels are refreshed.
    /// </summary>
    public override void OnForeground(string closedName)
    {
        base.OnForeground(closedName);
        if (closedName.Equals(ePageUi.Partner_Ui.ToString()))
        {
            InitLobbyPartner();
            SetActiveForOptimize(true);
        }
        else if (closedName.Equals(ePopupUi.Popup_Option.ToString()))
        {
            SetRankingView();
        }
    }

    /// <summary>
    /// Shows or hides the sky, water, the rod's glass and the boat together. The Partner case hides
    /// them while its page covers the lobby, and OnForeground brings them back.
    /// </summary>
    private void SetActiveForOptimize(bool _isActive)
    {
        SkyManager.Instance.SetActive(_isActive);
        waterRenderer.gameObject.SetActive(_isActive);
        rod.SetActiveWineGlass(_isActive);
        boat.SetActive(_isActive);
    }

    /// <summary>
    /// Order matters here. sceneMain must be found before the boat, rod, water and InitLobbyPartner
    /// read from it. targetCamera, set here, is what Update uses to place the selection mark. The
    /// sub menu is reset to closed on each call.
    /// </summary>
    private void InitSetting()
    {
        sceneMain = (LobbySceneController)GameObject.FindObjectOfType(typeof(LobbySceneController));
        // The canvas's world camera is the UI camera. It converts NPC head positions into UI space
        // for the selection mark and the partner menu.
        targetCamera = base.GetComponentInParent<Canvas>().worldCamera;

        boat = sceneMain.boat;
        boat.Init(this);
        rod = sceneMain.rod;
        rod.Init(this);
        isActiveSubMenu = false;
        SubMenuObj.SetActive(isActiveSubMenu);
        SkyManager.Instance.SetSkyForLobby();



        waterRenderer = sceneMain.waterRenderer;
        InitLobbyPartner();

        for (int i = 0; i < contentsUnLockInfos.Length; i++)
        {
            contentsUnLockInfos[i].SetData();
        }

        // Runs as a coroutine, so the master cup effect may change after this method returns.
        StartCoroutine(RequestMasterCupAllInfo());

        // Ensures the fishing button has a CanvasGroup and sets its alpha to 1, whatever value it
        // was left at.
        _fishingButton.gameObject.AddOrGetComponent<CanvasGroup>().alpha = 1f;

        CheckNewMark();

        if (TutorialManager.Instance.isTutorialPrologue)
            TutorialManager.Instance.SetTutorialPrologue(this, TutorialManager.Instance.TUTORIAL_CHAPTER1_PROLOGUE_INDEX);

        // Runs after the prologue setup, so the tutorial flags it reads are already current when
        // it picks the entry popup.
        CheckLobbyPopupContents();

        GameIoc.ViewModel.GetInstance<ShopViewModel>().IsDailyPackageIconActivate();
        GameIoc.ViewModel.GetInstance<ShopViewModel>().RefreshDailyPackageInfo(null);        

        // Requests an ad only when none is loaded, so the AdRewrad button can find one ready.
        if (!OP_AdsManager.Instance.IsRoadAdmob())
            OP_AdsManager.Instance.RequestGoogleAdmob();
    }

    /// <summary>
    /// Picks at most one entry step: tutorial chapter 0 or 1, else pending unlocked content, else
    /// the attendance chain. None of this runs during the prologue, including the season ranking
    /// refresh.
    /// </summary>
    public void CheckLobbyPopupContents()
    {
        if (!TutorialManager.Instance.isTutorialPrologue)
        {
            // 튜토리얼이 아직 시작이 안되었는지 체크 후 콘텐츠 재생
            if (TutorialManager.Instance.lastChapterIndex == 0 || TutorialManager.Instance.lastChapterIndex == 1)
            {
                TutorialManager.Instance.CheckTutorialChapter(TutorialManager.Instance.lastChapterIndex);
            }
            // 해금콘텐츠가 있는지 체크
            else if (0 < BF_DataManager.Instance.unlockContentsType)
            {
                FlowNavigationHelper.PushPopup(ePopupUi.Popup_LobbyContentsOpen, null);
            }
            else
            {
                StartCoroutine(CoShowChainPopups());                
            }
            // 시즌랭킹 최신화 하기.
            StartCoroutine(RequestSeasonRankingChart());
        }

        // Lobby chrome is hidden only during a tutorial that isn't the prologue. isTutorial true
        // with isTutorialPrologue false gives false; the prologue, or no tutorial, gives true.
        bool _isActive = !TutorialManager.Instance.isTutorial || TutorialManager.Instance.isTutorialPrologue;
        BF_UiManager.Instance.topInfo.SetActive(_isActive);
        RankingObj.SetActive(_isActive);
        MenuObj.SetActive(_isActive);
        _supplyBoxButton.gameObject.SetActive(_isActive);
        PartnerMenuObj.SetActive(_isActive);
        MasterCupMenuObj.SetActive(_isActive);
        partnerSelectedMark.gameObject.SetActive(_isActive);
        _dailyPackageButton.gameObject.SetActive(_isActive);
        _itemPackageShopButton.gameObject.SetActive(_isActive);
        _moreButton.gameObject.SetActive(_isActive);
        _adRewardButton.gameObject.SetActive(_isActive);

        if (TutorialManager.Instance.isTutorial)
            npc[0].InitNpcAniPlay();
    }

    /// <summary>
    /// Binds NPC slot i to partner i, so sceneMain.npc must hold at least as many NPCs as there are
    /// partners. Each NPC's Root child is cached in npcTransform.
    /// </summary>
    private void InitLobbyPartner()
    {
        partnerList = GameIoc.PartnerViewModel.GetPartners();
        npc = sceneMain.npc;
        for (int i = 0; i < partnerList.Length; i++)
            npc[i].Init(this, partnerList[i], i);

        npcTransform = new Transform[partnerList.Length];
        for (int i = 0; i < partnerList.Length; i++)
            npcTransform[i] = BF_Util.FindObject(npc[i].gameObject, "Root", false).transform;

        // Starts with the floating menu hidden, the selection mark shown and no NPC touched, so
        // the next tap on any NPC opens a menu.
        partnerMenu.SetActive(false);

        SetActivePartnerSelectedMark(true);
        SetPartnerSelectedMark(false);

        touchedPartnerArrIndex = -1;
    }

    /// <summary>
    /// The effect needs both conditions. The contents row with code 4 unlocks at
    /// ContentsUnlockCondCount: with a count of 10, a level 9 player never sees it. At level 10 it
    /// shows only if some cup is IN_PROGRESS.
    /// </summary>
    private void CheckMasterCup()
    {
        var contentsunlock = TableData.Instance.GetContentsunlockRaw().ToList().Find(x => x.Value.ContentsCode == 4).Value;
        int playerLevel = BF_DataManager.Instance.playerData.PlayerLevel.Value;
        bool isUnlcok = playerLevel < contentsunlock.ContentsUnlockCondCount ? false : true;
        bool isInProgress = GameIoc.MasterCupViewModel.GetMasterCupListDesc().Any(x => x.Status == MasterCupStatus.IN_PROGRESS);
        bool isEnableShow = isUnlcok && isInProgress ? true : false;
        _masterEffectObj.SetActive(isEnableShow);
    }

    /// <summary>
    /// While the content is locked, it hides the effect and sends no request. After a failed
    /// request, the effect keeps whatever state it had.
    /// </summary>
    private IEnumerator RequestMasterCupAllInfo()
    {
        var contentsunlock = TableData.Instance.GetContentsunlockRaw().ToList().Find(x => x.Value.ContentsCode == 4).Value;
        int playerLevel = BF_DataManager.Instance.playerData.PlayerLevel.Value;
        bool isUnlcok = playerLevel < contentsunlock.ContentsUnlockCondCount ? false : true;
        if (!isUnlcok)
        {
            _masterEffectObj.SetActive(false);
            yield break;
        }
        WaitForResponse waitFor = GameIoc.MasterCupViewModel.RequestMasterCupInfo();
        yield return waitFor;
        if (waitFor.IsSuccess())
        {
            CheckMasterCup();
            BF_UiManager.Instance.notifyMessage.CheckMasterCupNotify();
        }
    }

    // -- util method
    IEnumerator CoShowChainPopups()
    {
        // The flag is raised before the attendance request starts. The response clears it whether
        // or not it succeeded, and the loop waits one frame at a time until it does.
        isNextPopOn = true;
        AttandanceCheck();
        do
        {
            yield return null;
        } while (isNextPopOn);

        // Shows the popup only when the info request succeeded and this isn't the first
        // attendance. Yielding the popup's WaitForRun keeps this coroutine waiting until that
        // popup finishes.
        if (isAttendancePop && !GameIoc.AttendanceViewModel.IsFirstAttendance)
        {
            yield return TryAttandancePopup();
        }
    }

    void AttandanceCheck()
    {
        StartCoroutine(RequestAttendanceRewardData());
    }

    /// <summary>
    /// Returns the pushed popup's WaitForRun so the caller can yield on it.
    /// </summary>
    private WaitForTask<int> TryAttandancePopup()
    {
        var popup = FlowNavigationHelper.PushPopup<AttendanceViewController>(ePopupUi.Popup_Attendance, null);
        return popup.WaitForRun;
    }

    /// <summary>
    /// Does nothing without a texture. Otherwise it instantiates the canvas prefab, turns on its
    /// popup child and assigns the texture to the first RawImage found under it.
    /// </summary>
    static void TryCrossPromotion()
    {
        if (BF_CrossPromotion.Instance.GetTexture() == null)
            return;

        GameObject crossPromotionObject = Instantiate(Resources.Load("Prefabs/Scene/Bf_CrossPromotion_Canvas")) as GameObject;
        crossPromotionObject.transform.Find("CrossPromotion_Popup").gameObject.SetActive(true);
        crossPromotionObject.GetComponentInChildren<RawImage>().texture = BF_CrossPromotion.Instance.GetTexture();
    }

    /// <summary>
    /// Fills the season title from a localized format with the year and order, then sets the rank
    /// label. The switch picks the suffix: 1 gives 1st, 3 gives 3rd, and 4 or 11 give 4th or 11th.
    /// </summary>
    private void SetRankingView()
    {
        RankingViewModel vm = GameIoc.RankingViewModel;
        RankingSeasonDesc rankingSeasonDesc = vm.GetRankingSeasonInfo();
        _rankingInfo.SeasonName.text = string.Format(BF_Singleton<BF_Localization>.Instance.GetText("Ranking_Name", eTextCategory.Ranking), rankingSeasonDesc.SeasonYear, rankingSeasonDesc.SeasonOrder);
        RankingInfoDesc rankingInfoDesc = vm.GetMyRankingData();
        if (0 < rankingInfoDesc.Rank)
        {
            switch (rankingInfoDesc.Rank)
            {
                case 1:
                    _rankingInfo.RankingText.text = string.Format("{0}st", rankingInfoDesc.Rank).ToLower();
                    break;
                case 2:
                    _rankingInfo.RankingText.text = string.Format("{0}nd", rankingInfoDesc.Rank).ToLower();
                    break;
                case 3:
                    _rankingInfo.RankingText.text = string.Format("{0}rd", rankingInfoDesc.Rank).ToLower();
                    break;
                default:
                    _rankingInfo.RankingText.text = string.Format("{0}th", rankingInfoDesc.Rank).ToLower();
                    break;
            }
        }
        else
        {
            // A rank of zero or less shows a placeholder label instead of a number.
            _rankingInfo.RankingText.text = "-- th".ToLower();
        }
    }

    /// <summary>
    /// The shop page opens only after the shop info loads; on failure nothing opens. did_ok is
    /// SetTopInfoMode, so badge marks refresh when the page invokes it.
    /// </summary>
    private IEnumerator RequestShopInfo()
    {
        WaitForResponse waitFor = GameIoc.ViewModel.GetInstance<ShopViewModel>().RequestShopInfo();
        yield return waitFor;
        if (waitFor.IsSuccess())
        {
            Parameters _parameters = FlowNavigationHelper.SpawnParam();
            _parameters["did_ok"] = (System.Action)SetTopInfoMode;            
            FlowNavigationHelper.PushPage(ePageUi.Shop_Ui, _parameters);
        }
    }

    private IEnumerator RequestItemPackageShopInfo()
    {
        WaitForResponse waitFor = GameIoc.ViewModel.GetInstance<ShopViewModel>().RequestShopInfo();
        yield return waitFor;
        if (waitFor.IsSuccess())
        {
            Parameters _parameters = FlowNavigationHelper.SpawnParam();
            _parameters["did_ok"] = (System.Action)SetTopInfoMode;
            // Sends the same request as RequestShopInfo. The only difference is that shop_type
            // passes ShopType.Package to the page.
            _parameters["shop_type"] = ShopType.Package;
            FlowNavigationHelper.PushPage(ePageUi.Shop_Ui, _parameters);
        }
    }

    /// <summary>
    /// A call with no arguments binds to this overload rather than the int one below, because C#
    /// prefers the candidate that fills no optional parameter. This one only updates the lobby's
    /// ranking labels; the int overload opens the ranking page.
    /// </summary>
    private IEnumerator RequestSeasonRankingChart()
    {
        WaitForResponse waitTask = GameIoc.RankingViewModel.RequestSeasonRankingChart(0);
        yield return waitTask;
        if (waitTask.IsSuccess())
        {
            SetRankingView();
        }
    }

    public void ButtonRankUiShow()
    {
        BF_Sound.Instance.PlayUiButtonSound();

        // Passing 0 explicitly selects the int overload, so a successful chart request opens the
        // ranking page.
        StartCoroutine(RequestSeasonRankingChart(0));
    }

    private IEnumerator RequestSeasonRankingChart(int index = 0)
    {
        WaitForResponse waitTask = GameIoc.RankingViewModel.RequestSeasonRankingChart(index);
        yield return waitTask;
        if (waitTask.IsSuccess())
        {
            FlowNavigationHelper.PushPage(ePageUi.Ranking_Ui);
        }
    }

    private IEnumerator RequestAttendanceRewardData()
    {
        WaitForResponse waitTask = GameIoc.AttendanceViewModel.RequestAttendanceInfo();
        yield return waitTask;
        // Success is stored before the flag is cleared, so CoShowChainPopups reads the final
        // isAttendancePop when its wait loop ends.
        isAttendancePop = waitTask.IsSuccess();
        isNextPopOn = false;
    }

    /// <summary>
    /// The daily package popup opens only after the shop info request succeeds.
    /// </summary>
    private IEnumerator RequestDailyPackageShopInfo()
    {
        WaitForResponse waitFor = GameIoc.ViewModel.GetInstance<ShopViewModel>().RequestShopInfo();
        yield return waitFor;
        if (waitFor.IsSuccess())
        {
            FlowNavigationHelper.PushPopup(ePopupUi.Popup_Shop_Daily);
        }
    }

    /// <summary>
    /// The partner fishing popup opens only after the fishing request succeeds, with SetTopInfoMode
    /// as its did_ok callback.
    /// </summary>
    private IEnumerator RequestPartnerFishInfo()
    {
        WaitForResponse waitFor = GameIoc.ViewModel.GetInstance<PartnerFishingViewModel>().RequestFishing();
        yield return waitFor;
        if (waitFor.IsSuccess()){
            Parameters _parameters = FlowNavigationHelper.SpawnParam();
            _parameters["did_ok"] = (System.Action)SetTopInfoMode;
            FlowNavigationHelper.PushPopup(ePopupUi.Popup_PartnerFishing, _parameters);
        }
    }

    /// <summary>
    /// Does nothing until InitLobbyPartner fills npc. After that, the selection mark follows the
    /// selected NPC's head every frame, so it keeps up with moving NPCs or cameras.
    /// </summary>
    private void Update()
    {
        if (null == npc) return;
        if(null != npc[selectedPartnerArrIndex])
        {
            SetPartnerSelectedMarkPos();
        }
    }

    private void UpdateTestTutorial()
    {
    }

    void UpdateTestNotifyCompleteMission()
    {

    }

    //-- PartnerMenu

    // partner menu method
    public void SetPartnerSelectedMark(bool _isChange = false)
    {
        // Reloads partners, rebinds each NPC, then takes the slot whose partner is marked
        // Selected. If several are marked, the last one wins; if none is, the previous index
        // stays.
        partnerList = GameIoc.PartnerViewModel.GetPartners();
        for (int i = 0; i < partnerList.Length; i++)
        {
            npc[i].RefreshInfo(partnerList[i], i);
            if (npc[i].partnerInfo.Selected)
            {
                selectedPartnerArrIndex = i;
            }
        }
        // Passing true also runs SetActivePartnerMenu(true) for the partner currently touched.
        if (_isChange)
            SetActivePartnerMenu(true);

        iconBtnPartner.texture = BF_App.Instance.GetTextureIcon(eIconType.Lobby_Btn_Partner, npc[selectedPartnerArrIndex].partnerInfo.PartnerIndex);
        textPartnerLevel.text = npc[selectedPartnerArrIndex].partnerInfo.Level.ToString();
    }
    private void SetPartnerSelectedMarkPos()
    {
        // Projects the head from world space to the viewport with the main camera, then back to
        // world space with the UI camera. The viewport z, which is the head's distance from the
        // main camera, is reused as the distance from the UI camera. The mark is then lifted 0.2
        // units.
        Vector3 targetPos = targetCamera.ViewportToWorldPoint(Camera.main.WorldToViewportPoint(npc[selectedPartnerArrIndex].npcHeadDummy.position));
        targetPos.y += 0.2f;
        partnerSelectedMark.position = targetPos;
    }
    private void SetActivePartnerSelectedMark(bool _isActive)
    {
        partnerSelectedMark.gameObject.SetActive(_isActive);
    }
    /// <summary>
    /// Passes the current touched index to OnBtnNpc, which therefore always takes its closing
    /// branch: touched resets to -1 and the menu hides. Every button routed through OnBtnMenuType
    /// calls this first.
    /// </summary>
    public void OnBtnTrans()
    {
        OnBtnNpc(touchedPartnerArrIndex);
    }
    /// <summary>
    /// Tapping toggles the menu. Tapping the same NPC again closes it, and tapping a different NPC
    /// moves it. From touched -1, tapping slot 2 sets touched to 2, resets every other NPC's
    /// animation and opens the menu; tapping 2 again resets touched to -1.
    /// </summary>
    public void OnBtnNpc(int _touchNpcArrIndex)
    {
        if (touchedPartnerArrIndex == _touchNpcArrIndex)
        {
            touchedPartnerArrIndex = -1;
            // -1 means no NPC was touched, so there is no animation to reset.
            if (0 <= _touchNpcArrIndex)
            {
                npc[_touchNpcArrIndex].InitNpcAniPlay();
            }
            SetActivePartnerMenu(false);
        }
        else
        {
            touchedPartnerArrIndex = _touchNpcArrIndex;
            for (int i = 0; i < partnerList.Length; i++)
            {
                if (_touchNpcArrIndex != i)
                {
                    npc[i].InitNpcAniPlay();
                }
            }
            SetActivePartnerMenu(true);

            // Places the menu above the touched NPC's head with the same projection and 0.2 lift
            // used for the selection mark.
            Vector3 targetPos = targetCamera.ViewportToWorldPoint(Camera.main.WorldToViewportPoint(npc[touchedPartnerArrIndex].npcHeadDummy.position));
            targetPos.y += 0.2f;
            partnerMenu.transform.position = targetPos;

            // The sub menu is closed here so it doesn't stay open beside the partner menu.
            if (isActiveSubMenu)
            {
                isActiveSubMenu = false;
                SubMenuObj.SetActive(isActiveSubMenu);
            }
        }
    }
    public void OnBtnDoubleTouchNpc()
    {

    }
    /// <summary>
    /// Every branch leaves the selection mark shown; only the menu differs. Opening is refused when
    /// the touched NPC is the selected partner. With selected 1, touched 1 keeps the menu hidden,
    /// while touched 2 shows it with that NPC's data.
    /// </summary>
    private void SetActivePartnerMenu(bool _isActive)
    {
        if (false == _isActive)
        {
            SetActivePartnerSelectedMark(!_isActive);
        }
        else if (_isActive && selectedPartnerArrIndex != touchedPartnerArrIndex)
        {
            SetActivePartnerSelectedMark(true);
        }
        else if (_isActive && selectedPartnerArrIndex == touchedPartnerArrIndex)
        {
            SetActivePartnerSelectedMark(true);
            _isActive = false;
        }
        partnerMenu.SetActive(_isActive);
        if (_isActive)
            partnerMenu.SetData(npc[touchedPartnerArrIndex]);
    }



    /// <summary>
    /// Passed as the did_ok callback to pages and popups, so badge marks refresh when they report
    /// back.
    /// </summary>
    public void SetTopInfoMode()
    {
        CheckNewMark();
    }

    // 메뉴 이벤트
    private void OnBtnMenuType(int _type)
    {
        // FishingTour (8) plays the start sound. Other values below Option play the main sound
        // (Shop, 5, for example), and Option and above play the sub sound (Help, 101, for
        // example).
        switch (_type)
        {
            case (int)eLobbyMenuType.FishingTour:
            BF_Sound.Instance.PlayEffect(eSound.FX_BT_Start);
            break;
            default:
            if (_type < (int)eLobbyMenuType.Option)
            {   
                BF_Sound.Instance.PlayEffect(eSound.FX_BT_Main);
            }
            else
            {
                BF_Sound.Instance.PlayEffect(eSound.FX_BT_Sub);
            }
            break;
        }

        // Closes any open partner menu before the button's own action runs.
        OnBtnTrans();
        switch ((eLobbyMenuType)_type)
        {
            case eLobbyMenuType.Menu:
                // Menu toggles the sub menu, and OnBackKey depends on this toggle to close it.
                isActiveSubMenu = !isActiveSubMenu;                
                SubMenuObj.SetActive(isActiveSubMenu);
                break;
            // 우편
            case eLobbyMenuType.Mail:
                // When connected, the server gift list refills the mail data and then opens the
                // mailbox. Otherwise SetMailMockUpData fills the mail data and the mailbox opens
                // at once.
                if (BF_App.Instance.IsConnectServer())
                {
                    GiftListService service = GiftListService.Spawn();
                    service.Request(true)
                        .OnSuccess(res => CallBackServerGiftListInfo(res.gifts));
                }
                else
                {
                    SetMailMockUpData();
                    OnCompleteServerResponseMail();
                }
                break;
            // 미션
            case eLobbyMenuType.Mission:
                // Uses local data when offline or when CheatUseLocalMissionData is set. That path
                // opens the popup on whatever mission data is already stored.
                if (BF_App.Instance.IsConnectServer() && !BF_App.Instance.CheatUseLocalMissionData)
                {
                    MissionInfoListService service = MissionInfoListService.Spawn();
                    service.Context.mission_type = -1;
                    service.Request(true)
                        .OnSuccess(res => OnCompleteServerMissionInfoList(res));
                }
                else
                {
                    OnCompleteMissionInfoList();
                }
                break;
            // 수족관
            case eLobbyMenuType.FishTank:
                FlowNavigationHelper.ChangeScene(eScene.FishTank);
                break;
            // 장비창
            case eLobbyMenuType.Inventory:
                BF_DataManager.Instance.selectInventoryListType = 0;
                // The switch block is one scope, so this declaration also serves the
                // FishBook, ItemTrade and SupplyBox cases, which only assign
                // _parameters. Moving or deleting this case breaks those cases at compile time.
                Parameters _parameters = FlowNavigationHelper.SpawnParam();
                _parameters["did_ok"] = (System.Action)SetTopInfoMode;
                FlowNavigationHelper.PushPage(ePageUi.Inventory_Ui, _parameters);
                break;
            // 상점
            case eLobbyMenuType.Shop:
                StartCoroutine(RequestShopInfo());
                break;
            // 등급상점
            case eLobbyMenuType.GradeShop:
                // The grade shop popup opens only after its list request succeeds.
                GameIoc.ViewModel.GetInstance<GradeShopViewModel>().RequestList()
                    .OnSuccessContinueWith(() => FlowNavigationHelper.PushPopup(ePopupUi.Popup_GradeShop));
                break;
            // 마스터컵
            case eLobbyMenuType.MasterCup:
                FlowNavigationHelper.PushPage(ePageUi.MasterCup_Ui, null);
                break;
            // 낚시여행
            case eLobbyMenuType.FishingTour:
                // Without a server connection, this button does nothing beyond its sound and
                // closing the partner menu.
                if (BF_App.Instance.IsConnectServer())
                {
                    StageSelectService service = StageSelectService.Spawn();
                    service.Request(true)
                        .OnSuccess(CallBackServiceStageSelect);
                }
                break;
            // 파트너
            case eLobbyMenuType.Partner:
                FlowNavigationHelper.PushCustomPage(ePageUi.Partner_Ui, null);
				// Hides the scene objects behind the partner page. OnForeground restores them when
				// Partner_Ui closes.
				SetActiveForOptimize(false);
				break;
            // 파트너 낚시
            case eLobbyMenuType.PartnerFishing:
                StartCoroutine(RequestPartnerFishInfo());
                break;
            // 환경설정
            case eLobbyMenuType.Option:
                FlowNavigationHelper.PushPopup(ePopupUi.Popup_Option);
                break;
            // 게임설명
            case eLobbyMenuType.Help:
                FlowNavigationHelper.PushPopup(ePopupUi.Popup_Help);
                break;
            // 출첵
            case eLobbyMenuType.Attendance:
                FlowNavigationHelper.PushPopup(ePopupUi.Popup_Attendance);
                break;
            // 어류도감
            case eLobbyMenuType.FishBook:                
                _parameters = FlowNavigationHelper.SpawnParam();
                _parameters["did_ok"] = (System.Action)SetTopInfoMode;
                FlowNavigationHelper.PushPage(ePageUi.Collection_Ui, _parameters);
                break;
            // 랭킹
            case eLobbyMenuType.Ranking:
                FlowNavigationHelper.PushPage(ePageUi.Ranking_Ui);                
                break;
            // 친구초대
            case eLobbyMenuType.Friends:
                break;
            // GooglePlay
            case eLobbyMenuType.Google:
            case eLobbyMenuType.Apple:
                // Guest users go through the warning and login flow, while linked users get the
                // achievements UI. Apple shares this path.
                if (PlatformService.Instance.Game.IsGuestUser)
                    OnClickGoogle();
                else
                    PlatformService.Instance.Game.ShowAchievementsUi();
                break;
            // 모어게임
            case eLobbyMenuType.More:
                if (MoreManager.Instance.isMoreViewOk())
                {
                    // The view is parented under the overlay canvas with its local transform
                    // reset. A zero sizeDelta then matches it to the canvas size when its anchors
                    // stretch.
                    GameObject uiCanvas = GameObject.Find("Canvas (System-Overlay)");
                    var moreView = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/0_Pool/UI/MoreSceneUI"));
                    moreView.transform.SetParentLocalReset(uiCanvas.transform);
                    moreView.transform.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
                    moreView.SetActive(true);
                }
                else
                {
                    // When the in-app view can't be shown, an external store page opens in the
                    // browser instead.
                    string url = null;
                    url = "https://play.google.com/store/apps/dev?id=DEVELOPER_ID";
                    Application.OpenURL(url);
                }
                break;
            // 아이템 교환
            case eLobbyMenuType.ItemTrade:
                _parameters = FlowNavigationHelper.SpawnParam();
                // A null did_ok means this popup's close triggers no badge refresh.
                _parameters["did_ok"] = null;
                FlowNavigationHelper.PushPopup(ePopupUi.Popup_ItemTrade, _parameters);
                break;
            // 보급상자
            case eLobbyMenuType.SupplyBox:
                _parameters = FlowNavigationHelper.SpawnParam();
                _parameters["did_ok"] = (System.Action)SetTopInfoMode;
                FlowNavigationHelper.PushPopup(ePopupUi.Popup_SupplyBox, _parameters);
                break;
            // 데일리패키지
            case eLobbyMenuType.DailyPackage:
                StartCoroutine(RequestDailyPackageShopInfo());
                break;
            // 아이템 팩키지샵
            case eLobbyMenuType.ItemPackageShop:
                StartCoroutine(RequestItemPackageShopInfo());
                break;
            // 광고 보상받기
            case eLobbyMenuType.AdRewrad:
                // Without a loaded reward ad, the user gets the failure notice instead of an ad.
                if (!OP_AdsManager.Instance.IsAdmobRewardLoad)
                {
                    ResultShowFail();
                }
                else
                {
                    ShowAd();
                }
                break;
        }
    }

    private void ShowAd()
    {        
        // ResultReward runs when the ad completes, and ResultShowFail runs when it fails to show.
        OP_AdsManager.Instance.Show(ResultReward, ResultShowFail, true);            
    }

    private void ResultReward()
    {
        StartCoroutine(ReceiveAdRewardCoral());
    }

    private void ResultShowFail()
    {
        string title = BF_Singleton<BF_Localization>.Instance.GetText("Common_Notify", eTextCategory.Common);
        string content = BF_Singleton<BF_Localization>.Instance.GetText("Popup_Free_Error", eTextCategory.Popup);
        BF_PopupManager.Open(ePopupType.ButtonType1, content, title, null);
    }

    /// <summary>
    /// Does the same work as ResultReward, using the event-handler signature from the ads library.
    /// </summary>
    private void OnAdRewardedHandle(object sender, Reward e)
    {
        StartCoroutine(ReceiveAdRewardCoral());
    }

    private IEnumerator ReceiveAdRewardCoral()
    {
        UserAdvertiseRewardService service = UserAdvertiseRewardService.Spawn();
        UserAdvertiseRewardService.RequestContext req = service.Context;
        req.advertising = true;
        // This method is not an iterator: it returns the request chain itself, which
        // StartCoroutine drives. The reward popup gets empty partner item, item and gift lists,
        // plus the dropped currencies, or a new Currency when the response has none.
        return service.Request(true)
            .OnSuccess(res =>
            {
                GameIoc.PlayerViewModel.UpdatePlayer(res.player);
                Parameters _parameters = FlowNavigationHelper.SpawnParam();
                _parameters["PartnerItems"] = new List<Service.Param.PartnerInven>();
                _parameters["Items"] = new List<Item>();
                _parameters["Gifts"] = new List<Gift>();
                _parameters["Currencies"] = res.drop_currencies != null ? res.drop_currencies : new Currency();                     
                AdRewardPopUp(_parameters);
            });
    }

    private void AdRewardPopUp(Parameters items)
    {
        FlowNavigationHelper.PushPopup<PartnerRewardViewContoller>(ePopupUi.Popup_PartnerlReward, items);
    }

    // 미션 리스트 데이터 획득 이후 미션 팝업으로 이동
    private void OnCompleteServerMissionInfoList(MissionInfoListService.ResponseContext res)
    {
        // Mission data is cleared first, so missions missing from this response drop out of the
        // stored set.
        BF_DataManager.Instance.missionData.ClearAllMissionDataInfo();
        foreach (Mission itMission in res.missions)
        {
            // 서든 미션은 선택과 진행상태인 미션만 담는다(해금하기만)
            if (itMission.type == 3)
            {
                // Type 3 in state 0, for example, is skipped. Kept type 3 missions store the
                // StageIndex from the sudden-mission table, while every other type stores stage 0.
                if (itMission.state == 1 || itMission.state == 2)
                {
                    tb_MissionSudden stMissionS = TableData.Instance.GetMissionSudden(itMission.mission_idx);
                    int iUnlockStage = stMissionS.StageIndex;                    
                    BF_DataManager.Instance.missionData.SetMissionDataInfo(itMission, iUnlockStage);
                }
            }
            else
            {
                BF_DataManager.Instance.missionData.SetMissionDataInfo(itMission, 0);
            }
        }

        OnCompleteMissionInfoList();
    }
    private void OnCompleteMissionInfoList()
    {
        Parameters _parameters = FlowNavigationHelper.SpawnParam();
        // The popup opens on mission_type 0 at the first map index, whichever path led here.
        _parameters["mission_type"] = 0;
        _parameters["stage_index"] = BF_Define.FIRST_MAP_INDEX;        
        FlowNavigationHelper.PushPopup(ePopupUi.Popup_Mission, _parameters);
    }

    // -- New Mark
    private void CheckNewMark()
    {
        // count is raised only by the fish collection check, so the menu badge mirrors that single
        // count. Two pending collection rewards show both marks, and none hides both.
        int count = 0;
        bool isNewMark = false;

        // 도감 보상 체크
        isNewMark = GameIoc.PlayerViewModel.FishCollectionRewardCount.Value > 0;
        _newMenuFishCollection.SetActive(isNewMark);
        if (isNewMark)
            count++;

        _newMarkMenu.SetActive(0 < count);

        // 파트너 낚시 체크
        isNewMark = GameIoc.PlayerViewModel.PartnerFishingResultCount.Value > 0;
        _newMarkPartnerFishing.SetActive(isNewMark);

        FishTankViewModel fishTankVM = GameIoc.ViewModel.GetInstance<FishTankViewModel>();
        isNewMark = fishTankVM.IsExistMaxGrowthFishForFishTank();
        _newMarkFishTank.SetActive(isNewMark);

        // 받은 아이템이 있는지 체크
        isNewMark = GameIoc.InventoryViewModel.IsExistNewHaveItem();
        _newMarkTackle.SetActive(isNewMark);

        isNewMark = GameIoc.PartnerViewModel.CheckPartnerAllNewMark();
        _newMarkPartnerRoom.SetActive(isNewMark);

        // The supply box mark is set by the IsNewSupplyBox subscription made in Show, not by this
        // method.
        GameIoc.SupplyBoxViewModel.CheckSupplyBoxNotification();
    }

    /// <summary>
    /// Any positive count shows the mark, and zero or a negative count hides it.
    /// </summary>
    private void SetNewMarkMailCount(int _mailCount)
    {
        _newMarkMail.SetActive(0 < _mailCount);
    }

    private void SetNewMarkMissionRewardCount(int _missionRewardCount)
    {
        _newMarkMission.SetActive(0 < _missionRewardCount);
    }

    // 우편함 리스트 데이터 획득 이후 우편함 팝업으로 이동
    private void CallBackServerGiftListInfo(List<Gift> _gift)
    {
        // 우편함 데이터 초기화
        BF_DataManager.Instance.mailData.ClearMailDataInfoList();

        // Mail data was cleared just before, so the mailbox holds exactly this response's gifts,
        // in response order.
        for (int i = 0; i < _gift.Count; i++)
        {
            BF_DataManager.Instance.mailData.AddMailDataInfo(_gift[i]);
        }
        OnCompleteServerResponseMail();
    }

    private void OnCompleteServerResponseMail()
    {
        Parameters _parameters = FlowNavigationHelper.SpawnParam();
        _parameters["did_ok"] = (System.Action)SetTopInfoMode;
        FlowNavigationHelper.PushPage(ePageUi.Mail_Ui, _parameters);
    }

    /// <summary>
    /// Builds 30 gifts without a server. The first 20 take an item index chosen by i % 10; then 10
    /// more use item 6001 with counts 1 to 10 and indices 21 to 30.
    /// </summary>
    private void SetMailMockUpData()
    {
        BF_DataManager.Instance.mailData.ClearMailDataInfoList();
        int randomItemIndex = 0;
        for (int i = 0; i < 20; i++)
        {
            // i % 10 picks the item range. i = 12 gives 2 and draws from the 3001 to 3022 range,
            // while remainder 8 matches no branch and falls to the fixed item.
            if (i % 10 == 0)
            {
                randomItemIndex = BF_Util.RandomRange(1001, 1022);
            }
            else if (i % 10 == 1)
            {
                randomItemIndex = BF_Util.RandomRange(2001, 2022);
            }
            else if (i % 10 == 2)
            {
                randomItemIndex = BF_Util.RandomRange(3001, 3022);
            }
            else if (i % 10 == 3)
            {
                randomItemIndex = BF_Util.RandomRange(4001, 4022);
            }
            else if (i % 10 == 4)
            {
                randomItemIndex = BF_Util.RandomRange(5001, 5002);
            }
            else if (i % 10 == 5)
            {
                randomItemIndex = BF_Util.RandomRange(5101, 5102);
            }
            else if (i % 10 == 6)
            {
                randomItemIndex = BF_Util.RandomRange(5201, 5202);
            }
            else if (i % 10 == 7)
            {
                randomItemIndex = BF_Util.RandomRange(5301, 5302);
            }
            else if (i % 10 == 9)
            {
                randomItemIndex = BF_Util.RandomRange(5501, 5525);
            }
            else
            {
                // Remainder 8 lands here, so i = 8 and i = 18 both get item 6101.
                randomItemIndex = 6101;
            }
            Gift gift = new Gift { idx = i + 1, sender_name = "아무개" + i, item_idx = randomItemIndex, item_count = 10, title_code = 1 };
            BF_DataManager.Instance.mailData.AddMailDataInfo(gift);
        }

        for (int i = 0; i < 10; i++)
        {
            Gift gift = new Gift { idx = 20 + i + 1, sender_name = "바늘" + i, item_idx = 6001, item_count = i + 1, title_code = 1 };
            BF_DataManager.Instance.mailData.AddMailDataInfo(gift);
        }
    }

    // 스테이지 선택 가능 리스트 데이터 획득 이후 스테이지 선택 팝업으로 이동
    private void CallBackServiceStageSelect(StageSelectService.ResponseContext _res)
    {
        // Reports the tutorial click and stores the stage data from the response before the map
        // selection page opens.
        TutorialManager.Instance.OnClickTutorialObject();
        BF_DataManager.Instance.playerData.UpdateStageExtra(_res);
        FlowNavigationHelper.PushPage(ePageUi.SelectMap_Ui, null);
    }

    private void OnClickGoogle()
    {
        WarningLogin(GoGoogleLogin);
    }

    private void GoGoogleLogin()
    {
        BF_UiManager.Instance.SetLoading(true);
        // Loading stays up until the login callback returns. Only a successful login clears the
        // guest flag and links the account on the server; a failed one just hides loading.
        PlatformService.Instance.Game.Login((bool gameRes) =>
        {
            BF_UiManager.Instance.SetLoading(false);
            if (gameRes)
            {
                PlatformService.Instance.Game.SetGuestUser(false);
                OnCompletePlatformLogin();
            }
        });
    }

    private void OnClickGameCenter()
    {
        WarningLogin(GoGameCenterLogin);
    }

    /// <summary>
    /// Same flow as GoGoogleLogin, reached through OnClickGameCenter.
    /// </summary>
    private void GoGameCenterLogin()
    {
        BF_UiManager.Instance.SetLoading(true);
        PlatformService.Instance.Game.Login((bool gameRes) =>
        {
            BF_UiManager.Instance.SetLoading(false);
            if (gameRes)
            {
                PlatformService.Instance.Game.SetGuestUser(false);
                OnCompletePlatformLogin();
            }
        });
    }

    /// <summary>
    /// Wraps a login action in a two-button warning popup, so the action runs only through that
    /// popup.
    /// </summary>
    private void WarningLogin(System.Action _didAction)
    {
        string warningTxt = BF_Singleton<BF_Localization>.Instance.GetText("Option_Login_Warning", eTextCategory.Option);
        BF_PopupManager.OpenPopupLobby(ePopupType.ButtonType2, warningTxt, string.Empty, _didAction);
    }

    private void OnCompletePlatformLogin()
    {
        // Sends the platform tag, player id and image URL for the server to link to this account.
        LinkPlatformService service = LinkPlatformService.Spawn();
        service.Context.platform = PlatformService.Instance.Game.PlatformTag;
        service.Context.platform_id = PlatformService.Instance.Game.PlayerId;
        service.Context.pf_img = PlatformService.Instance.Game.PlayerImageUrl;
        service.Request(true)
            .OnSuccess(res => OnCompleteLinkPlatform())
            .OnError(res =>
            {
                // 이미 연동되어 있는 아이디
                if (res.code == 1133)
                {
                    string duplicateLoginWarning = BF_Singleton<BF_Localization>.Instance.GetText("Option_Login_Warning_Error", eTextCategory.Option);
                    // For this code, the message is filled with the level and nickname from the
                    // error response. Cancel calls CancelLinkPlatform and confirm calls
                    // OnCompleteLinkPlatform.
                    string content = string.Format(duplicateLoginWarning, res.level, res.nickname);
                    BF_PopupManager.Open2did(ePopupType.ButtonType2, content, string.Empty, CancelLinkPlatform, OnCompleteLinkPlatform, false);
                }
                else
                {
                    // Any other error code goes to the shared network error handler.
                    NetworkService.DefaultErrorHandler(res, null);
                }
            });
    }

    private void CancelLinkPlatform()
    {
        // Declining the link logs back in as a guest with the stored user id.
        PlatformService.Instance.Game.LoginGuest(BF_SystemInformation.USER_ID);
    }

    private void OnCompleteLinkPlatform()
    {
        string content = BF_Singleton<BF_Localization>.Instance.GetText("Option_Login_GooglePlay", eTextCategory.Option);
        // The restart flag is set before the popup opens, and the popup's confirm action restarts
        // the app.
        BF_App.Instance.isAppRestart = true;

        BF_PopupManager.Open(ePopupType.ButtonType0, content, string.Empty, BF_App.Instance.RestartApp);
    }
}
}
