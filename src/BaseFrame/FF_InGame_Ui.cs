/*
 * Drives the in-game fishing screen as a status machine. SetStatus switches among eInGameStatus
 * values, shows and hides the matching UI, camera motors and sounds, and passes each status on to
 * the npc and rod. SetFightingEvent does the same for the fever and run-away events inside a
 * fight. Steps are chained through SetInvoke coroutines and named Invoke calls, while Update
 * advances the fight timers, partner auto skill, brake buff and run-away countdown each frame.
 * InitSetting must run before Init, because it supplies the water, rod, npc, boat and scene
 * anchors that the statuses use. Server bite results, item and radar panels, partner view
 * switching, auto play and background handling all feed back into the same shared status fields.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using DorteTor;
using DorteTor.Data;
using DorteTor.Service;
using DorteTor.Service.Param;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace BaseFrame
{
	public partial class FF_InGame_Ui : IBaseUi
	{
		private enum eReelTensionAniValue
		{
			None = -1,
			Reel_Idle = 0,
			Reel_Appear = 1,
			Reel_TouchReady = 2,
			Reel_Dontouch = 3,
			Reel_Click = 4,
			Reel_Move = 5,
			Reel_fever_idle = 10,
			Reel_fever_Appear = 11,
			Reel_fever_Click = 12
		}

		/// <summary>
		/// Seconds for the camera move to or from the partner view. The same value delays the named
		/// Invoke that completes the move, so the camera and the completion stay in step.
		/// </summary>
		private const float MOVE_CAMERA_TO_PARTNER_DURATION = 0.7f;

		/// <summary>
		/// Result popup. Landing calls it with SetResult(true) and Fail with SetResult(false), and
		/// the back key forwards to its enjoy and restart actions.
		/// </summary>
		public FF_InGame_FishingResult popupResult;

		[SerializeField]
		private GameObject uiPlaceInfo;

		[SerializeField]
		private GameObject uiPartnerInfo;

		[SerializeField]
		private GameObject uiStartInfo;

		[SerializeField]
		private GameObject uiNeedHookInfo;

		[SerializeField]
		private GameObject uiButtons_Ready;

		[SerializeField]
		private FF_InGame_FxReadyButtons fxReadyButtons;

		[SerializeField]
		private GameObject uiButtons_Fishing;

		[SerializeField]
		private GameObject uiButton_Reel;

		/// <summary>
		/// Flash overlay. ShowWhiteFadeEffect turns it on, and the InvokeHideWhiteFadeEffect
		/// coroutine turns it off 0.4 s later.
		/// </summary>
		[SerializeField]
		private GameObject whiteFadeEffect;

		public GameObject warningEffect;

		[SerializeField]
		private GameObject barInfoObj;

		[SerializeField]
		private FF_InGameCast castBar;

		public FF_InGameBiteTime BiteTimeBar;

		public FF_InGameTension tensionBar;

		[SerializeField]
		private FF_InGameBrake brakeBar;

		/// <summary>
		/// Current status. It is written only by SetStatus and is read by the coroutine guard, auto
		/// play, the sound helpers, the back key and the pause handler.
		/// </summary>
		private eInGameStatus nowStatus;

		/// <summary>
		/// Event inside the Fighting status. None means normal reeling, and most input handlers and
		/// Update branches check this value before acting.
		/// </summary>
		private eFightingEvent nowFightingEvent;

		/// <summary>
		/// True while the reel is held, by the player or by auto play. It drives boat roll, tug
		/// shake and the filtering of repeated presses.
		/// </summary>
		[HideInInspector]
		public bool isReelPress;

		/// <summary>
		/// Pooled accessory. It is spawned onto the rod's R_Hand_Dummy in Fishing_Prepare_Delay and
		/// returned to the pool in Fishing_Hifive.
		/// </summary>
		private Transform sunGlasses;

		private eCameraAni nextCameraAni;

		public FF_InGameNotice_CastResult noticeCastResult;

		[SerializeField]
		private FF_InGameNotice_BrakeResult noticeBrakeResult;

		[SerializeField]
		private FF_InGameNotice_Strike noticeStrike;

		[SerializeField]
		private FF_InGameNotice_Predator noticePredator;

		[SerializeField]
		private CanvasGroup runAwayEffectCanvasGroup;

		[HideInInspector]
		public Renderer waterRenderer;
		private Vector4 initWaterWaveSpeed;
		private Vector4 runAwayWaterWaveSpeed;
		private WaterSplashOnCamera waterSplashOnCamera;

		[HideInInspector]
		public Transform fishMoveWaterEffect;

		/// <summary>
		/// Line renderer found by name in InitSetting. Only Landing enables it, and
		/// SetLandingLineColors copies the rod line's colors onto it.
		/// </summary>
		private LineRenderer landingLine;

		/// <summary>
		/// Whether the next cast retries the same fish. Restart sets it, and Init clears it
		/// whenever the intro status Fishing_Prepare_Delay starts again.
		/// </summary>
		private bool isRetrySameFish;

		/// <summary>
		/// Set by Restart and cleared by StartCastReady. When isFromResultFail is also true,
		/// Cast_ready delays the ready buttons by one second.
		/// </summary>
		[HideInInspector]
		public bool isFromResult;

		[HideInInspector]
		public bool isFromResultFail;

		/// <summary>
		/// Retry count for the stage, read from player data in Cast_ready and zero outside Stage
		/// mode. A positive count hides the radar setting button and shows a retry partner notice.
		/// </summary>
		[HideInInspector]
		public int retryCount;

		private int fishId;

		[HideInInspector]
		public Transform fishTransform;

		[HideInInspector]
		public FF_Fish fish;

		/// <summary>
		/// Anchor that the camera, arrows and effects aim at. Cast_ready resets it to
		/// originFishParent, and ApplyPredatorFishData switches it to predatorParent.
		/// </summary>
		[HideInInspector]
		public Transform fishParent;

		private Transform originFishParent;

		[HideInInspector]
		public Transform predatorFishTransform;

		[HideInInspector]
		public FF_Fish predatorFish;

		[HideInInspector]
		public Transform predatorParent;

		public FF_InGame_FishInfo fishInfo;

		public Transform fishDamageParent;

		public Transform partnerNoticeParent;

		public Transform partnerNoticeSmallParent;
		private FF_InGame_PartnerNotice_Small partnerNoticeSmall;

		[SerializeField]
		private Transform partnerRadarNoticeParent;

		[HideInInspector]
		public Transform inGamePartnerNotice;

		/// <summary>
		/// Scene transform found by name in InitSetting. InitFightingCameraTargetPosition puts it
		/// 60 units ahead on local z in every Cast_ready.
		/// </summary>
		[HideInInspector]
		public Transform CameraFightingTarget;

		[HideInInspector]
		public Vector3 cameraFightingTargetLocalPos;

		[HideInInspector]
		public float cameraFightingTargetMoveSpeed;

		private Transform cameraPosForFishLimitX;

		/// <summary>
		/// Tug multiplier. It is 1 while the reel is released, and Update raises it once the reel
		/// has been held longer than TUG_CONTINUE_TIME.
		/// </summary>
		[HideInInspector]
		public float shakePlusDistance = 1.2f;

		/// <summary>
		/// Seconds the reel has been held without a release. Each release and each Cast_ready reset
		/// it to zero.
		/// </summary>
		private float shakePlusDistanceTime;

		private float runawayStartFlowTime;

		private float runawayStartCameraFOV;

		/// <summary>
		/// Run-away pin countdown state. The flow time adds up to one second per tick, and the max
		/// time is the remaining count shown on the brake bar.
		/// </summary>
		private float runawayPinMoveFlowTime;

		private float runawayPinMoveMaxTime;

		private float fightingEventScoreTime;

		[HideInInspector]
		public FF_Rod rod;

		[HideInInspector]
		public Transform boat;

		[HideInInspector]
		public FF_NPC npc;

		public FF_InGameRetryFishContainer retryFishContainer;

		/// <summary>
		/// Arrow shared by the run-away brake and the partner auto skill. SetActiveBrakeArrow
		/// places it at a fixed world point before each flight to the fish.
		/// </summary>
		[HideInInspector]
		public Transform brakeArrow;

		[HideInInspector]
		public FishMoveDatumPoint fishMoveDatumPoint;

		[HideInInspector]
		public float feverTouchTime;

		/// <summary>
		/// While true during a calm fight, Update counts brakeResultBuffTime up to BRAKE_BUFF_TIME,
		/// then restores the fish's normal speed and a Miss brake value. Bite_action and Predation
		/// clear it.
		/// </summary>
		[HideInInspector]
		public bool isBrakeResultBuff;

		private float brakeResultBuffTime;

		[HideInInspector]
		public Transform LurePlop;

		/// <summary>
		/// Tension positions of the damage lines as fractions of the bar. InitSetting sizes the
		/// array from the table line count, and SetMovingTensionDamageLine fills it.
		/// </summary>
		[HideInInspector]
		public float[] tensionDamageLinePosionRate;

		[HideInInspector]
		public int checkedTensionDamageArr;

		[HideInInspector]
		public int nextTensionDamageArr;

		public FF_CastingDistanceInfo castingDistanceInfo;

		[SerializeField]
		private Transform equipItemObjTrans;

		/// <summary>
		/// Equipped items, fetched again in each Cast_ready. The equipment panel, the repair button
		/// and the slot buttons all read this list.
		/// </summary>
		private List<ItemInfo> equipItemList;

		[SerializeField]
		private FF_InGame_MasterCupRankingInfo masterCupRankingInfo;

		public FF_InGame_MasterCupInfo masterCupInfo;

		/// <summary>
		/// Fight damage totals stored as ObscuredFloat. Fighting zeroes this one and
		/// tempTotalFishDamage, the skill damage methods add to the temp value, and Update compares
		/// the pair.
		/// </summary>
		[HideInInspector]
		public ObscuredFloat totalFishDamage;

		/// <summary>
		/// Fight clock in seconds. Fighting zeroes it, and Update advances it only in master cup
		/// while no event is running.
		/// </summary>
		[HideInInspector]
		public ObscuredFloat fightingTime;

		[HideInInspector]
		public ObscuredFloat tempTotalFishDamage;

		public FF_InGame_TutorialInfo tutorialInfo;

		public FF_InGame_PartnerInfo partnerInfo;

		/// <summary>
		/// Partner skill data read in Biting. Update, SetBrakeResult and the auto skill arrow all
		/// read it, so it has to be set before the fight starts.
		/// </summary>
		private PartnerSkillDesc partnerSkillDesc;

		private tb_PartnerSkillAutoEx tbPartnerSkillAutoEx;

		/// <summary>
		/// Auto skill cooldown rolled by InitPartnerAutoSkillTime, together with the seconds that
		/// Update counts toward it.
		/// </summary>
		private float partnerAutoSkillCoolTime;

		private float partnerAutoSkillFlowTime;

		/// <summary>
		/// Equipment ability per eAbilityType index, with 33 slots. InitTotalPlayerAbility
		/// snapshots it in Biting, and GetTotalPlayerAbility combines it with the partner values.
		/// </summary>
		[HideInInspector]
		public float[] totalPlayerAbility;

		[HideInInspector]
		public tb_Stage tbStage;

		/// <summary>
		/// Partner view camera state: Cast_Ready, Moving_View while the camera moves, or
		/// Partner_View. The back key is ignored while the state is Moving_View.
		/// </summary>
		private eInGamePartnerViewStatus partnerViewStatus;

		[SerializeField]
		private GameObject newMarkMission;

		[SerializeField]
		private GameObject newMarkMainMenu;

		[SerializeField]
		private AtlasImage[] _equipIcons;

		[SerializeField]
		private RawImage[] _equipBgs;

		[SerializeField]
		private AtlasImage iconRadar;

		[SerializeField]
		private AtlasImage iconRadarCost;

		[SerializeField]
		private GameObject radarOnBgObj;

		public InGame_HighComboEffect highComboEffect;

		/// <summary>
		/// Subscription to the mission reward count. Show creates it and Hide disposes it through
		/// SetDisposeSafe.
		/// </summary>
		private System.IDisposable missionRewardCountDispose;
		private System.IDisposable stageTierLockDispose;

		[SerializeField]
		private FF_InGame_PartnerViewController _partnerViewController;

		public float fishGroggyCameraFishRemainHpRate;

		/// <summary>
		/// Seconds the groggy camera stays before StopFishGroggyCamera returns to the fighting
		/// camera.
		/// </summary>
		public float fishGroggyCameraTime;

		[SerializeField]
		private FF_InGameTouch inGameTouch;

		/// <summary>
		/// Durability text colors: index 0 for more than 3, index 1 for 1 to 3, index 2 at zero. At
		/// least three entries are needed.
		/// </summary>
		[SerializeField]
		private Color[] durabilityColor;

		/// <summary>
		/// World camera of the parent Canvas, cached in Show and used by SetReelPress to convert
		/// the pointer position.
		/// </summary>
		private Camera _targetCamera;

		public FF_InGame_Ui()
		{
		}

		/// <summary>
		/// Runs the internal setup calls at Awake, which comes before Show, InitSetting or any
		/// handler here that indexes the Buttons, Labels, Sprites and Textures lookups.
		/// </summary>
		private void Awake()
		{
			InitInternalButton();
			InitInternalLabel();
			InitInternalSprite();
			InitInternalTexture();
		}

		/// <summary>
		/// Returns the pooled fish wake effect to the pool if one is still referenced when this UI
		/// is destroyed.
		/// </summary>
		protected override void OnDestroy()
		{
			base.OnDestroy();

			if (fishMoveWaterEffect)
				BF_Singleton_MonoBehaviour<BF_PoolManager>.Instance.DeSpawn(BF_PoolManager.ePoolMgrCategory.Effect, fishMoveWaterEffect);
		}

		private void OnEnable()
		{
			SetNewMartMainMenu();
		}

		/// <summary>
		/// Shows the main menu badge when any of these is true: the collection reward count is
		/// positive, the fish tank growth check passes, the new item check passes, the partner new
		/// mark check passes, or stageTierLock is set.
		/// </summary>
		public void SetNewMartMainMenu()
		{
			var check1 = 0 < GameIoc.PlayerViewModel.FishCollectionRewardCount.Value;
			var fishTankViewModel = GameIoc.ViewModel.GetInstance<FishTankViewModel>();
			var check2 = fishTankViewModel.IsExistMaxGrowthFishForFishTank();
			var check3 = GameIoc.InventoryViewModel.IsExistNewHaveItem();
			var check4 = GameIoc.PartnerViewModel.CheckPartnerAllNewMark();
			var check5 = check1 || check2 || check3 || check4 || GameIoc.PlayerViewModel.stageTierLock.Value;
			newMarkMainMenu.SetActive(check5);
		}

		private void SetDisposeSafe()
		{
			missionRewardCountDispose.DisposeSafe();
		}

		/// <summary>
		/// The back key may close this page unless the app has locked it.
		/// </summary>
		public override bool IsCloseableAsBackKey()
		{
			return !BF_Singleton_MonoBehaviour<BF_App>.Instance.isLockBackKey;
		}

		/// <summary>
		/// Refreshes this page when a page on top of it closes. closedName is compared with the
		/// page enum names turned into strings.
		/// </summary>
		public override void OnForeground(string closedName)
		{
			base.OnForeground(closedName);

			// Equipment may have changed in the inventory, so the panel and rod are redrawn before
			// the ambience resumes.
			if (closedName.Equals(ePageUi.Inventory_Ui.ToString()))
			{
				SetAllEquipItemInfo();
				rod.RefreshAll();
				PlayEffectSeaRipple();
			}
			else if (closedName.Equals(ePageUi.Collection_Ui.ToString()))
			{
				PlayEffectSeaRipple();
			}
			else if (closedName.Equals(ePageUi.Shop_Ui.ToString()))
			{
				PlayEffectSeaRipple();
			}
			else if (closedName.Equals(ePageUi.Partner_Ui.ToString()))
			{
				// GoPartner hid sky and water when it opened the partner page. Here they come
				// back, the npc is set up again, and the partner skill panel is rebuilt from the
				// current selection.
				BF_Singleton<BF_Sound>.Instance.JustStopNowBgm();
				npc.Init(this);
				SetActiveSkyAndWater(true);
				PlayEffectSeaRipple();
				SetPartnerSkillInfo();
				npc.NpcAniPlay(BF_Enum.eNpcAniValue.stand_basic_loop);
			}

			// The radar panel is rebuilt after any page closes, so its affordability is checked
			// again.
			SetPredatorRadar();
		}

		/// <summary>
		/// Silences all sound when the shop or partner page comes on top. Other pages leave the
		/// sound running.
		/// </summary>
		public override void OnBackground(string foregroundName)
		{
			base.OnBackground(foregroundName);

			if (foregroundName.Equals(ePageUi.Shop_Ui.ToString()))
			{
				StopAllSound();
			}
			else if (foregroundName.Equals(ePageUi.Partner_Ui.ToString()))
			{
				StopAllSound();
			}
		}

		/// <summary>
		/// Back key precedence: tutorial rules first, then the partner view, then the result
		/// states, then the ready menu, and pause in every other status.
		/// </summary>
		public override void OnBackKey()
		{
			if (BF_Singleton_MonoBehaviour<TutorialManager>.Instance.isTutorial)
			{
				// In the tutorial, the back key can only open pause, and only after chapter 1, or
				// in chapter 1 when more chapters follow. InitSetting shows the pause button by
				// the same rule.
				if (1 < BF_Singleton_MonoBehaviour<TutorialManager>.Instance.nowChapterIndex ||
					(BF_Singleton_MonoBehaviour<TutorialManager>.Instance.nowChapterIndex == 1 &&
						BF_Singleton_MonoBehaviour<TutorialManager>.Instance.nowChapterIndex < BF_Singleton_MonoBehaviour<TutorialManager>.Instance.lastChapterIndex))
				{
					if (uiButtons_Fishing.activeSelf && Buttons["Button_Pause"].gameObject.activeSelf)
					{
						OnBtnPause();
					}
				}

				return;
			}

			// A camera move between the ready view and the partner view is still running, so the
			// key waits for it to finish.
			if (partnerViewStatus == eInGamePartnerViewStatus.Moving_View)
			{
				return;
			}

			if (partnerViewStatus == eInGamePartnerViewStatus.Partner_View)
			{
				OnBtnReturnAndViewPartner();
			}
			else if (nowStatus == eInGameStatus.Fail || nowStatus == eInGameStatus.Landing)
			{
				// Landing with the enjoy option calls its enjoy action, and Fail restarts. Landing
				// without enjoy does nothing.
				if (nowStatus == eInGameStatus.Landing && popupResult.isEnjoy)
				{
					popupResult.OnBtnEnjoy();
				}
				else if(nowStatus == eInGameStatus.Fail)
				{
					popupResult.GoRestart();
				}
			}
			else if (nowStatus == eInGameStatus.Cast_ready)
			{
				OnBtnMenu();
			}
			else
			{
				// In any other status the key opens pause if the pause button is shown, except in
				// master cup.
				if (BF_Singleton<BF_DataManager>.Instance.inGameType != BF_Enum.eInGameType.MasterCup)
				{
					if (uiButtons_Fishing.activeSelf && Buttons["Button_Pause"].gameObject.activeSelf)
					{
						OnBtnPause();
					}
				}
			}
		}

		/// <summary>
		/// Links the mission badge to the reward count and listens for bite messages until this
		/// component is disabled. Hide disposes the first subscription.
		/// </summary>
		public override void Show(Parameters parameters)
		{
			base.Show(parameters);

			var playerVm = GameIoc.ViewModel.GetInstance<PlayerViewModel>();

			missionRewardCountDispose = playerVm.MissionRewardCount.Subscribe(_ =>
			{
				SetNewMarkMissionRewardCount(_);
			});

			runAwayEffectCanvasGroup.gameObject.SetActive(false);

			MessageBroker.Default.Receive<Popup_DeviceBiteCheat.BiteCheatMessage>().TakeUntilDisable(this).Subscribe(this.OnMessageBiteCheat);
			// The screen-to-local conversion in SetReelPress needs the canvas camera. For a Screen
			// Space Overlay canvas, worldCamera is null, and RectTransformUtility accepts null for
			// that case.
			this._targetCamera = base.GetComponentInParent<Canvas>().worldCamera;
		}

		/// <summary>
		/// Undoes Show and InitSetting: drops the reward subscription, unregisters from
		/// GameMessenger and releases the npc character.
		/// </summary>
		public override void Hide()
		{
			base.Hide();

			SetDisposeSafe();

			GameMessenger.Instance.Unregister(this);

			npc.ReleaseCharacter();
		}

		private void SetNewMarkMissionRewardCount(int _missionRewardCount)
		{
			newMarkMission.SetActive(0 < _missionRewardCount);
		}

		private void SetActiveSkyAndWater(bool _isActive)
		{
			BF_Singleton_MonoBehaviour<SkyManager>.Instance.SetActive(_isActive);
			waterRenderer.gameObject.SetActive(_isActive);
		}

		/// <summary>
		/// One-time scene setup that must run before Init. It stores the scene objects, initializes
		/// the rod, npc and retry container with this UI, reads the stage table and fills the top
		/// labels.
		/// </summary>
		public void InitSetting(Renderer _waterRenderer, WaterSplashOnCamera _waterSplashOnCamera, Transform _boat, FF_Rod _rod, FF_NPC _npc, FF_InGameRetryFishContainer _retryFishContainer, Transform _brakeArrow, FishMoveDatumPoint _fishMoveDatumPoint, int _testFishIndex, float _testFishScale, float _feverTouchTime)
		{
			// While registered, every SelectItemMessage reopens the item info popup for the
			// reserved item type. Hide unregisters it.
			GameMessenger.Instance.Register<SelectItemMessage>(this, msg =>
			{
				this.SetPopupSelectedItemInfo();
			});

			transform.localPosition = Vector3.zero;
			waterRenderer = _waterRenderer;
			waterSplashOnCamera = _waterSplashOnCamera;
			boat = _boat;
			rod = _rod;
			rod.Init(this);
			npc = _npc;
			npc.Init(this);
			retryFishContainer.Init(this);
			tbStage = BF_Singleton<BF_DataManager>.Instance.playerData.GetTbStage();
			brakeArrow = _brakeArrow;
			SetActiveBrakeArrow(false);
			fishMoveDatumPoint = _fishMoveDatumPoint;
			feverTouchTime = _feverTouchTime;
			// Calm and run-away wave speeds for the water shader. SetRunAwayWater swaps between
			// them, and the calm one is the value restored after the brake.
			initWaterWaveSpeed = new Vector4(0f, -3f, 0f, -15f);
			runAwayWaterWaveSpeed = new Vector4(0f, 200f, 0f, 200f);
			BF_Camera.Instance.CameraControllerMotos(0, false, 1.5f);
			// Scene objects are looked up by exact name, and only while the cached field is empty.
			// The fish root goes into originFishParent, which Cast_ready then copies into
			// fishParent.
			if (fishParent == null)
			{
				originFishParent = GameObject.Find("fishParent").transform;
			}

			if (predatorParent == null)
			{
				predatorParent = GameObject.Find("predatorParent").transform;
			}

			if (CameraFightingTarget == null)
			{
				CameraFightingTarget = GameObject.Find("CameraFightingTarget").transform;
			}

			// The landing line starts hidden, and only Landing enables it.
			if (landingLine == null)
			{
				landingLine = GameObject.Find("LandingLine").GetComponent<LineRenderer>();
				landingLine.enabled = false;
			}

			if (cameraPosForFishLimitX == null)
			{
				cameraPosForFishLimitX = GameObject.Find("CameraPosForFishLimitX").transform;
			}

			// One slot per tension damage line in the table. SetMovingTensionDamageLine fills the
			// slots later.
			var tensionDamageCount = TableData.Instance.GetTbTensionDamageLineCount();
			tensionDamageLinePosionRate = new float[tensionDamageCount];

			// The place panel is shown only long enough to rebuild its layout with the new stage
			// name, so its size is correct when Cast_ready shows it.
			uiPlaceInfo.SetActive(true);
			Labels["place_text"].text = tbStage.GetName();
			RectTransform rectPlaceText = Labels["place_text"].transform.parent.GetComponent<RectTransform>();
			LayoutRebuilder.ForceRebuildLayoutImmediate(rectPlaceText);
			uiPlaceInfo.SetActive(false);

			PartnerDesc selectedPartner = GameIoc.PartnerViewModel.GetSelectedPartner();
			uiPartnerInfo.SetActive(false);
			// The partner label falls back to the localized default name when the partner has no
			// nickname.
			string text = BF_Singleton<BF_Localization>.Instance.GetText("OnlyEn_Lv_X", eTextCategory.OnlyEn);
			Labels["level_label"].text = string.Format(text, selectedPartner.Level);
			string nickName = selectedPartner.NickName;
			if (string.IsNullOrEmpty(nickName))
			{
				nickName = BF_Singleton<BF_Localization>.Instance.GetText(string.Format("PartnerName_{0}", selectedPartner.PartnerIndex), eTextCategory.Partner);
			}

			Labels["name_label"].text = nickName;
			uiStartInfo.SetActive(false);
			BF_Singleton<BF_DataManager>.Instance.SetAutoPlay(false);
			partnerInfo.Init(this);
			// Sized to the 33 ability types that InitTotalPlayerAbility walks.
			totalPlayerAbility = new float[33];
			barInfoObj.SetActive(true);
			BF_Singleton_MonoBehaviour<SkyManager>.Instance.SetSkyForInGame();
			// The mission, stage mission, pause and radar buttons exist only in Stage mode. The
			// tutorial rule below can turn pause back on.
			bool tester = BF_Singleton<BF_DataManager>.Instance.inGameType == BF_Enum.eInGameType.Stage;
			Buttons["Button_mission"].gameObject.SetActive(tester);
			Buttons["Button_stageMissionInfo"].gameObject.SetActive(tester);
			Buttons["Button_Pause"].gameObject.SetActive(tester);
			Buttons["Button_radarSetting"].gameObject.SetActive(tester);

			// The partner panel stays hidden for the whole tutorial.
			partnerInfo.SetActive(!BF_Singleton_MonoBehaviour<TutorialManager>.Instance.isTutorial);

			if (BF_Singleton_MonoBehaviour<TutorialManager>.Instance.isTutorial)
			{
				if (1 < BF_Singleton_MonoBehaviour<TutorialManager>.Instance.nowChapterIndex ||
					(BF_Singleton_MonoBehaviour<TutorialManager>.Instance.nowChapterIndex == 1 &&
						BF_Singleton_MonoBehaviour<TutorialManager>.Instance.nowChapterIndex < BF_Singleton_MonoBehaviour<TutorialManager>.Instance.lastChapterIndex))
				{
					Buttons["Button_Pause"].gameObject.SetActive(true);
				}
			}

			masterCupInfo.Init(this);
			BF_Singleton_MonoBehaviour<TutorialManager>.Instance.SetInGame(this);
			tutorialInfo.SetActive(false);
			highComboEffect.SetActive(false, true);
		}

		/// <summary>
		/// Flips the shared open flag in BF_DataManager, plays the matching slide sound and
		/// animates the panel to the new state.
		/// </summary>
		public void OnBtnItemInfoOpenClose()
		{
			BF_Singleton<BF_DataManager>.Instance.isItemInfoOpen = !BF_Singleton<BF_DataManager>.Instance.isItemInfoOpen;
			if (BF_Singleton<BF_DataManager>.Instance.isItemInfoOpen)
			{
				BF_Singleton<BF_Sound>.Instance.PlayEffect(BF_Enum.eSound.FX_BT_Slide_Open);
			}
			else
			{
				BF_Singleton<BF_Sound>.Instance.PlayEffect(BF_Enum.eSound.FX_BT_Slide_Close);
			}

			SetAniPlayItemInfo();
		}

		/// <summary>
		/// Slides the equipment panel to x 0 when open or to -215 when closed, over half a second.
		/// The arrow turns only when the tween finishes.
		/// </summary>
		private void SetAniPlayItemInfo()
		{
			if (BF_Singleton<BF_DataManager>.Instance.isItemInfoOpen)
			{
				equipItemObjTrans.DOLocalMoveX(0f, 0.5f, false).OnComplete(OnCompleteEquipItemMenuAni);
			}
			else
			{
				equipItemObjTrans.DOLocalMoveX(-215f, 0.5f, false).OnComplete(OnCompleteEquipItemMenuAni);
			}
		}

		/// <summary>
		/// Reads the flag when the tween completes, so after quick repeated toggles the arrow
		/// matches the final state, not the state that started this tween.
		/// </summary>
		private void OnCompleteEquipItemMenuAni()
		{
			if (BF_Singleton<BF_DataManager>.Instance.isItemInfoOpen)
			{
				Sprites["Image_equipItemMenuArrow"].transform.localEulerAngles = Vector3.zero;
			}
			else
			{
				Sprites["Image_equipItemMenuArrow"].transform.localEulerAngles = new Vector3(0f, 0f, 180f);
			}
		}

		/// <summary>
		/// Resets all eight slots to a default icon, a base rarity background and empty durability
		/// text. Then it fills each equipped item into the slot at itemType minus 1. Item types run
		/// from 1 to 8, and the Textures and Labels keys use that same number.
		/// </summary>
		public void SetAllEquipItemInfo()
		{
			for (int i = 0; i < 8; i++)
			{
				_equipIcons[i].spriteName = ResourceHelper.DefaultEquipIconSpriteName((BF_Enum.eItemType)(1 + i));
			}

			for (int i = 0; i < _equipBgs.Length; i++)
			{
				_equipBgs[i].texture = BF_Singleton_MonoBehaviour<BF_App>.Instance.GetTextureIcon(BF_Enum.eIconType.ItemRarity_Bg, 0);
			}

			for (int i = 0; i < 8; i++)
			{
				Labels[string.Concat("Text_Durability_", i + 1)].text = string.Empty;
			}

			for (int i = 0; i < equipItemList.Count; i++)
			{
				ItemInfo tempInfo = equipItemList[i];
				Textures["IconBg_" + tempInfo.itemType].texture = BF_Singleton_MonoBehaviour<BF_App>.Instance.GetTextureIcon(BF_Enum.eIconType.ItemRarity_Bg, tempInfo.itemRarity);
				_equipIcons[tempInfo.itemType - 1].spriteName = ResourceHelper.ItemSpriteName(tempInfo.itemType, tempInfo.itemIndex);
				Textures["IconFrame_" + tempInfo.itemType].texture = BF_Singleton_MonoBehaviour<BF_App>.Instance.GetTextureIcon(BF_Enum.eIconType.ItemRarity_Frame, tempInfo.itemRarity);
				string colorHex = string.Empty;
				// Worked example: with durability 2 of 10, the count falls in the 1 to 3 band, so
				// a type 1 to 4 item shows "2/10" with the 2 tinted by durabilityColor[1].
				if (tempInfo.durability == 0)
				{
					colorHex = durabilityColor[2].ToRGBHex();
				}
				else if (tempInfo.durability <= 3)
				{
					colorHex = durabilityColor[1].ToRGBHex();
				}
				else
				{
					colorHex = durabilityColor[0].ToRGBHex();
				}

				// Types 1 to 4 show current over max durability. Types 1 and 2 also show a "+N"
				// reinforce badge, which hides at zero. Other types show only "xN" with the
				// current count, and only when maxDurability is above 0.
				if (tempInfo.itemType == 1 || tempInfo.itemType == 2 || tempInfo.itemType == 3 || tempInfo.itemType == 4)
				{
					if (tempInfo.itemType == 1 || tempInfo.itemType == 2)
					{
						Sprites["Reinforce_bg_" + tempInfo.itemType].gameObject.SetActive(0 < tempInfo.reinforceCount);
						string reinforceText = string.Empty;
						if (0 < tempInfo.reinforceCount)
						{
							reinforceText = string.Format("+{0}", tempInfo.reinforceCount);
						}
						Labels["Text_Reinforce_" + tempInfo.itemType].text = reinforceText;
					}

					if (0 < tempInfo.maxDurability)
					{
						Labels["Text_Durability_" + tempInfo.itemType].text = string.Format("<color={0}>{1}</color>/{2}", colorHex, tempInfo.durability, tempInfo.maxDurability);
					}
				}
				else
				{
					if (0 < tempInfo.maxDurability)
					{
						Labels["Text_Durability_" + tempInfo.itemType].text = string.Format("x<color={0}>{1}</color>", colorHex, tempInfo.durability);
					}
				}
			}

			// The set background is checked only for item types 1 to 4.
			bool checker = false;
			for (int i = 0; i < 4; i++)
			{
				checker = BF_Singleton<BF_DataManager>.Instance.itemData.CheckEquipItemSet((BF_Enum.eItemType)(i + 1));
				Sprites["Image_SetBg_" + (i + 1)].gameObject.SetActive(checker);
			}
		}

		/// <summary>
		/// Prices a repair of item types 1 to 4 and asks the player to confirm. Only items below
		/// max durability add to the price.
		/// </summary>
		public void OnBtnRepairAll()
		{
			BF_Singleton<BF_Sound>.Instance.PlayUiButtonSound();

			int spendGoldCount = 0;
			for (int i = 1; i < 5; i++)
			{
				// Each type from 1 to 4 is looked up and its fields are read, so one equipped item
				// of each of these types is expected in equipItemList.
				ItemInfo nowInfo = equipItemList.Find((ItemInfo x) => x.itemType == i);
				if (nowInfo.durability < nowInfo.maxDurability)
				{
					tb_ItemEx item = TableData.Instance.GetItem(nowInfo.itemIndex);
					// Each damaged item costs its missing points times its repair price, with
					// missing points measured from the table's Durability. With table durability
					// 10, current 4 and repair price 5, the item adds 30 gold.
					spendGoldCount += ((item.Durability - nowInfo.durability) * item.DurabilityRepair);
				}
			}

			// If nothing is damaged, the total stays 0 and a notice popup is shown instead of the
			// repair popup.
			if (0 < spendGoldCount)
			{
				Parameters param = FlowNavigationHelper.SpawnParam();
				param["equip_item_list"] = equipItemList;
				param["price"] = spendGoldCount;
				param["did_ok"] = new System.Action(DidCallBack_RepairAll);
				FlowNavigationHelper.PushPopup(ePopupUi.Popup_ItemRepairAll, param);
			}
			else
			{
				string text = BF_Singleton<BF_Localization>.Instance.GetText("InGame_Popup_RepairAll_Impossible", eTextCategory.InGame);
				BF_PopupManager.Open(ePopupType.ButtonType1, text, string.Empty);
			}
		}

		/// <summary>
		/// Runs after the repair popup confirms. It repairs all four types through the inventory
		/// view model, then redraws the panel.
		/// </summary>
		private void DidCallBack_RepairAll()
		{
			for (int i = 1; i < 5; i++)
			{
				ItemInfo item = equipItemList.Find((ItemInfo x) => x.itemType == i);
				GameIoc.InventoryViewModel.SetRepairItem(item);
			}

			SetAllEquipItemInfo();

			string text = BF_Singleton<BF_Localization>.Instance.GetText("Common_Repair", eTextCategory.Common);
			BF_PopupManager.Open(ePopupType.ButtonType0, text, string.Empty);
		}

		/// <summary>
		/// An empty slot opens the inventory on the tab at itemType minus 1, or on tab 4 for
		/// capsule items. A filled slot reserves the type and opens item info, with the tab capped
		/// at 4, so item type 7 gives tab 4.
		/// </summary>
		public void OnBtnEquipItem(int _itemType)
		{
			ItemInfo itemInfo = equipItemList.Find((ItemInfo x) => x.itemType == _itemType);
			if (itemInfo == null)
			{
				BF_Singleton<BF_DataManager>.Instance.selectInventoryListType = _itemType - 1;
				if (ItemData.IsCapsuleItem(_itemType))
				{
					BF_Singleton<BF_DataManager>.Instance.selectInventoryListType = 4;
				}

				OpenPopupInventory();
			}
			else
			{
				BF_Singleton<BF_DataManager>.Instance.reserveOpenEquipItemInfoType = _itemType;
				BF_Singleton<BF_DataManager>.Instance.selectInventoryListType = _itemType - 1;
				if (4 <= BF_Singleton<BF_DataManager>.Instance.selectInventoryListType)
				{
					BF_Singleton<BF_DataManager>.Instance.selectInventoryListType = 4;
				}

				OpenPopupItemInfo();
			}
		}

		/// <summary>
		/// Opens item info for the type stored in reserveOpenEquipItemInfoType. It does nothing if
		/// no item of that type is equipped.
		/// </summary>
		public void OpenPopupItemInfo()
		{
			var item = GameIoc.InventoryViewModel.GetEquipItemByType(BF_Singleton<BF_DataManager>.Instance.reserveOpenEquipItemInfoType);
			if (item != null)
			{
				Popup_CommonItemInfo popup = FlowNavigationHelper.PushPopup<Popup_CommonItemInfo>(ePopupUi.Popup_CommonItemInfo);
				popup.Open(this, item, eCommonItemInfo_ButtonType.InGame);
			}
		}

		public void SetPopupSelectedItemInfo()
		{
			OpenPopupItemInfo();
		}

		/// <summary>
		/// The shop page opens only after the shop info request succeeds. Its did_ok callback
		/// redraws the equipment, radar and rod.
		/// </summary>
		public void OpenPopupHookShop()
		{
			Parameters param = FlowNavigationHelper.SpawnParam();
			param["shop_type"] = ShopType.Currency;
			param["tab_type"] = eCurrencyShopListType.Hook;
			param["did_ok"] = new System.Action(ResetTopInfoMode);
			StartCoroutine(RequestShopInfo(param));
		}

		/// <summary>
		/// Stops sound before pushing the inventory page. On return, ResetTopInfoMode redraws the
		/// panel.
		/// </summary>
		public void OpenPopupInventory()
		{
			StopAllSound();

			Parameters param = FlowNavigationHelper.SpawnParam();
			param["did_ok"] = new System.Action(ResetTopInfoMode);
			FlowNavigationHelper.PushPage(ePageUi.Inventory_Ui, param, null);
		}

		/// <summary>
		/// Converts the table's percent positions for the given perfect tension count into
		/// fractions, so a PositionRate of 35 becomes 0.35. Only the first list.Count slots are
		/// written, and any later slots keep their earlier values.
		/// </summary>
		public void SetMovingTensionDamageLine(int _perfectTensionCount)
		{
			float height = tensionBar.tensionBar.rectTransform.sizeDelta.y;
			float posY = 0f;
			List<tb_TensionDamage> list = TableData.Instance.GetTbTensionDamageList(_perfectTensionCount);
			for (int i = 0; i < list.Count; i++)
			{
				posY = list[i].PositionRate;
				tensionDamageLinePosionRate[i] = posY / 100f;
			}
		}

		/// <summary>
		/// Counts how many damage lines the tension has reached. The scan runs from the top line
		/// down and stops at the first line at or below the tension fraction. With lines at 0.2,
		/// 0.5 and 0.8, a tension of 60 and a MAX_TENSION of 100, the scan passes 0.8, stops at 0.5
		/// and returns 2. Below 0.2 it returns 0.
		/// </summary>
		public int GetNextTensionDamageArr(float _nowTension)
		{
			int count = 0;
			for (int i = tensionDamageLinePosionRate.Length - 1; -1 < i; i--)
			{
				if (tensionDamageLinePosionRate[i] <= _nowTension / BF_Singleton_MonoBehaviour<BF_App>.Instance.GetGlobal(BF_Enum.eGlobal.MAX_TENSION))
				{
					count = i + 1;
					break;
				}
			}

			return count;
		}

		/// <summary>
		/// Fixed world start point for each arrow flight. The caller then aims the arrow and tweens
		/// it to the fish.
		/// </summary>
		public void SetActiveBrakeArrow(bool _active)
		{
			brakeArrow.gameObject.SetActive(_active);
			if (_active)
			{
				brakeArrow.position = new Vector3(1.121f, 0.361f, 1.546f);
			}
		}

		/// <summary>
		/// Writes WaveSpeed on the water renderer's material. Renderer.material gives this renderer
		/// its own material instance, so other renderers that share the asset keep their speed.
		/// </summary>
		private void SetRunAwayWater(bool _isRunAway)
		{
			if (_isRunAway)
			{
				waterRenderer.material.SetVector("WaveSpeed", runAwayWaterWaveSpeed);
			}
			else
			{
				waterRenderer.material.SetVector("WaveSpeed", initWaterWaveSpeed);
			}
		}

		/// <summary>
		/// Resets every bar, notice and data helper against this UI, then applies the given status
		/// and clears the fight event. Restart and StartCastReady call it, and InitSetting must
		/// already have run, because SetStatus uses the npc, rod and scene anchors.
		/// </summary>
		public void Init(eInGameStatus _status)
		{
			whiteFadeEffect.SetActive(false);
			castingDistanceInfo.SetActive(false);
			popupResult.Init(this);
			castBar.Init(this);
			BiteTimeBar.Init(this);
			tensionBar.Init(this);
			brakeBar.Init(this);
			SetStatus(_status);
			SetFightingEvent(eFightingEvent.None);
			noticeCastResult.Init();
			noticeBrakeResult.Init(this);
			noticeStrike.Init(this);
			noticePredator.Init(this);
			fishInfo.Init(this);
			BF_Singleton<BF_DataManager>.Instance.fishEventData.Init(this);
			BF_Singleton<BF_DataManager>.Instance.fishStatusData.Init(this);
			SetReelPress(false);
			if (_status == eInGameStatus.Fishing_Prepare_Delay)
			{
				isRetrySameFish = false;
			}
		}

		/// <summary>
		/// Entry point from the result popup. The camera goes to motor 4, with a 0.5 s blend after
		/// a failure, and the flags set here change how Cast_ready shows the ready buttons.
		/// </summary>
		public void Restart(eInGameStatus _status, bool _fromFail, bool _isRetrySameFish)
		{
			if (_fromFail)
			{
				BF_Camera.Instance.CameraControllerMotos(4, true, 0.5f);
			}
			else
			{
				BF_Camera.Instance.CameraControllerMotos(4);
			}

			isFromResult = true;
			isFromResultFail = _fromFail;
			this.isRetrySameFish = _isRetrySameFish;
			Init(_status);
		}

		/// <summary>
		/// Hides all fight bars, then enters Cast_ready. If the player came back from the in-game
		/// popup menu, the flag is cleared and the menu reopens. partnerViewStatus is set last,
		/// after SetStatus has run.
		/// </summary>
		public void StartCastReady()
		{
			isFromResult = false;
			BF_Camera.Instance.CameraControllerMotos(4);
			castBar.SetActive(false);
			BiteTimeBar.SetActive(false);
			tensionBar.SetActive(false, true);
			brakeBar.SetActive(false);
			SetWarningEffect(false);
			Init(eInGameStatus.Cast_ready);
			if (BF_Singleton<BF_DataManager>.Instance.isFromInGamePopupMenu)
			{
				BF_Singleton<BF_DataManager>.Instance.isFromInGamePopupMenu = false;
				CallBackPopupMenu();
			}

			partnerViewStatus = eInGamePartnerViewStatus.Cast_Ready;
		}

		/// <summary>
		/// Shows the ready buttons and refreshes the master cup ranking panel. It is also called by
		/// name through Invoke, so renaming it breaks the delayed call.
		/// </summary>
		private void SetActiveReadyButtons()
		{
			uiButtons_Ready.SetActive(true);
			masterCupRankingInfo.Init();
		}

		private void SetPopupFailUpdate()
		{
			Parameters param = FlowNavigationHelper.SpawnParam();
			param["ingame_ui"] = this;
			FlowNavigationHelper.PushPopup(ePopupUi.InGame_PopupFailUpgrade, param);
		}

		/// <summary>
		/// Applies one status: it does the work for that status below, then passes the status to
		/// the npc and rod. The intro runs as a timed SetInvoke chain of 1, 1.2, 1, 1.3, 0.8, 0.5,
		/// 1.5 and 0.8 seconds, about 8.1 s from Fishing_Prepare_Delay to Fishing_Hifive_end. The
		/// cast path is Cast_pinMove, Casting, Bite_ready, Bite_action, Biting and Fighting, ending
		/// in Fish_catch and Landing or in Fish_escape and Fail.
		/// </summary>
		public void SetStatus(eInGameStatus _status)
		{
			nowStatus = _status;
			switch (_status)
			{
				case eInGameStatus.None:
					break;
				case eInGameStatus.Fishing_Prepare_Delay:
					PlayEffectSeaRipple();
					BF_Singleton<BF_Sound>.Instance.PlayBgm(BF_Enum.eSound.BGM_Enter);
					BF_Singleton_MonoBehaviour<BF_UiManager>.Instance.topInfo.SetActive(false);
					uiButtons_Ready.SetActive(false);
					fxReadyButtons.Init(this);
					fxReadyButtons.SetActive(false);
					_partnerViewController.gameObject.SetActive(false);
					uiButton_Reel.SetActive(false);
					SetViewActiveFishingButtons(false);
					castBar.SetActive(false);
					BiteTimeBar.SetActive(false);
					tensionBar.SetActive(false, true);
					brakeBar.SetActive(false);
					SetWarningEffect(false);
					landingLine.enabled = false;

					if (sunGlasses) {
						sunGlasses = null;
					}
					// The glasses are parented to the rod's R_Hand_Dummy bone with a zeroed local
					// transform, so they follow the hand.
					sunGlasses = BF_Singleton_MonoBehaviour<BF_PoolManager>.Instance.SpawnAccessories(BF_PoolManager.ePoolMgrCategory.PlayerAccessories, "SunGlasses", true);
					sunGlasses.SetParent(BF_Util.FindObject(rod.gameObject, "R_Hand_Dummy").transform);
					sunGlasses.localPosition = Vector3.zero;
					sunGlasses.localEulerAngles = Vector3.zero;
					sunGlasses.localScale = Vector3.one;
					SetInvoke(eCoroutineType.InvokeFishingPrepareDelay, 1f);
					break;
					case eInGameStatus.Fishing_Sunglasses_Give:
						BF_Singleton<BF_Sound>.Instance.PlayEffect("VC_Give_" + GameIoc.PartnerViewModel.GetSelectedPartner().PartnerIndex);
					SetInvoke(eCoroutineType.InvokeFishing_Sunglasses_Give, 1.2f);
					break;
				case eInGameStatus.Fishing_Sunglasses:
					SetInvoke(eCoroutineType.InvokeFishing_Sunglasses, 1f);
					break;
				case eInGameStatus.Fishing_Sunglasses_Info:
					uiPartnerInfo.SetActive(true);
					uiStartInfo.SetActive(true);
					SetInvoke(eCoroutineType.InvokeFishing_Sunglasses_Info, 1.3f);
					break;
				case eInGameStatus.Fishing_Hifive:
					// The glasses go back to the pool here, ending the loan made in
					// Fishing_Prepare_Delay.
					BF_Singleton_MonoBehaviour<BF_PoolManager>.Instance.DeSpawn(BF_PoolManager.ePoolMgrCategory.PlayerAccessories, sunGlasses);
					SetInvoke(eCoroutineType.InvokeFishingHiFive_1, 0.8f);
					break;
				case eInGameStatus.Fishing_Hifive_1:
					uiPartnerInfo.SetActive(false);
					BF_Camera.Instance.CameraControllerMotos(1, true, 0.5f);
					SetInvoke(eCoroutineType.InvokeFishingHiFive_2, 0.5f);
					break;
				case eInGameStatus.Fishing_Hifive_2:
					BF_Camera.Instance.CameraControllerMotos(2, true, 1.5f);
					SetInvoke(eCoroutineType.InvokeFishingHiFive_3, 1.5f);
					break;
				case eInGameStatus.Fishing_Hifive_3:
					BF_Camera.Instance.CameraControllerMotos(3, true, 0.8f);
					SetInvoke(eCoroutineType.InvokeFishingHiFive_end, 0.8f);
					break;
				case eInGameStatus.Fishing_Hifive_end:
					BF_Camera.Instance.CameraControllerMotos(4, true, 0.8f);
					fxReadyButtons.SetActive(true);
					break;
				// Cast_ready resets everything for a new cast: the crack flag, the auto play
				// tension check, equipment, camera, notices, fish objects, and the radar and
				// mission panels.
				case eInGameStatus.Cast_ready:
					isReservedFromCrack = false;
					landingLine.enabled = false;
					InitAutoPlayControl();
					PlayEffectSeaRipple();
					if (BF_Singleton<BF_DataManager>.Instance.inGameType == BF_Enum.eInGameType.Stage)
					{
						uiPlaceInfo.SetActive(true);
						retryCount = BF_Singleton<BF_DataManager>.Instance.playerData.GetRetryCount(tbStage.Index);
					}
					else
					{
						retryCount = 0;
					}

					equipItemList = GameIoc.InventoryViewModel.GetEquipItemList();
					SetAllEquipItemInfo();

					uiStartInfo.SetActive(false);
					InitBoatRotation();
					SetActiveMoveWaterEffect(false);

					shakePlusDistance = 1.0f;
					shakePlusDistanceTime = 0;
					BF_Camera.Instance.InitFightingFov();
					BF_Camera.Instance.SetInitCamera();
					InitFightingCameraTargetPosition();
					SetViewActiveFishingButtons(false);
					SetWarningEffect(false);
					SetFishDieNoti(false);
					partnerNoticeSmall = null;
					highComboEffect.SetActive(false, true);
					BF_Singleton_MonoBehaviour<BF_UiManager>.Instance.topInfo.SetActive(true);
					// After a failed result, the ready buttons wait one second through a named
					// Invoke. Otherwise they show at once.
					if (isFromResult && isFromResultFail)
					{
						Invoke("SetActiveReadyButtons", 1f);
					}
					else
					{
						SetActiveReadyButtons();
					}

					fxReadyButtons.SetActive(false);
					Buttons["Button_Start"].gameObject.AddOrGetComponent<CanvasGroup>().alpha = 1f;
					// The master cup overrides the hook cost only when its cost index is 6001.
					// CheckStartFishing repeats this rule, and the two must agree. The hook info
					// visibility below follows the same cost.
					int costHook = tbStage.CostHook;
					if (BF_Singleton<BF_DataManager>.Instance.inGameType == BF_Enum.eInGameType.MasterCup)
					{
						MasterCupScheduleDesc nowMasterCupDesc = GameIoc.MasterCupViewModel.GetNowMasterCupDesc();
						tb_Mastercup tb_Mastercup = TableData.Instance.GetMastercup(nowMasterCupDesc.MasterCups.MasterCupIndex);
						if (tb_Mastercup.CostIndex == 6001)
						{
							costHook = tb_Mastercup.CostCount;
						}
					}

					Labels["Text_needHookCount"].text = costHook.ToString();
					uiNeedHookInfo.SetActive(0 < costHook);
					_partnerViewController.gameObject.SetActive(false);
					uiButton_Reel.SetActive(true);
					// The FF_Fish component is destroyed immediately, before its transform returns
					// to the pool, so the pooled object carries no fish state into its next use.
					// Bite_action adds the component again through AddOrGetComponent.
					if (fish != null) {
					fish.SetDestroyTouchComponents();
					Object.DestroyImmediate(fish);
					BF_Singleton_MonoBehaviour<BF_PoolManager>.Instance.DeSpawn(BF_PoolManager.ePoolMgrCategory.Fish, fishTransform);
					fish = null;
					fishTransform = null;
					}
					if (predatorFish != null) {
						predatorFish.SetDestroyTouchComponents();
					Object.DestroyImmediate(predatorFish);
					BF_Singleton_MonoBehaviour<BF_PoolManager>.Instance.DeSpawn(BF_PoolManager.ePoolMgrCategory.Fish, predatorFishTransform);
					predatorFish = null;
					predatorFishTransform = null;
					}
					// Undoes the switch that ApplyPredatorFishData made to predatorParent and
					// clears the tilt left by Biting.
					fishParent = originFishParent;
					fishParent.localEulerAngles = Vector3.zero;
					SetPartnerSkillInfo();

					SetBtnStageMissionInfo();
					SetPredatorRadar();
					DespawnInGamePartnerNotice();
					if (BF_Singleton<BF_DataManager>.Instance.inGameType == BF_Enum.eInGameType.Stage)
					{
						Buttons["Button_radarSetting"].gameObject.SetActive(retryCount == 0);
					}

					// A retry shows a partner notice under the radar notice parent, with text
					// chosen by the partner index.
					if (0 < retryCount)
					{
						PartnerDesc partnerInfo = GameIoc.PartnerViewModel.GetSelectedPartner();
						string key = BF_Singleton<BF_Localization>.Instance.GetText("InGame_PartnerNotice_Retry_Check_" + partnerInfo.PartnerIndex, eTextCategory.InGame);
						SetPartnerNotice(partnerRadarNoticeParent, key, 0, 0f);
					}

					// If content was unlocked, the guide popup runs first and CheckReady waits for
					// its did_ok callback.
					if (0 < BF_Singleton<BF_DataManager>.Instance.unlockContentsType)
					{
						Parameters param = FlowNavigationHelper.SpawnParam();
						param["did_ok"] = new System.Action(CheckReady);
						FlowNavigationHelper.PushPopup(ePopupUi.Popup_ContentsOpenGuide, param);
					}
					else
					{
						CheckReady();
					}

					break;
				// Starting the cast hides the lobby UI and shows the fishing buttons. The
				// stop-auto button appears only while auto play is on.
				case eInGameStatus.Cast_pinMove:
					DespawnInGamePartnerNotice();
					BF_Singleton<BF_Sound>.Instance.StopBgm(BF_Enum.eSound.BGM_Enter);
					BF_Singleton<BF_Sound>.Instance.PlayEffect(BF_Enum.eSound.FX_UI_Pin_Cast);
					BF_Singleton_MonoBehaviour<BF_UiManager>.Instance.topInfo.SetActive(false);
					uiPlaceInfo.SetActive(false);
					uiButtons_Ready.SetActive(false);
					SetViewActiveFishingButtons(true);
					Buttons["Button_StopAuto"].gameObject.SetActive(BF_Singleton<BF_DataManager>.Instance.CheckAutoPlay());
					SetViewPartnerActiveSkill(false, true);
					if (isSkipCastPinMove())
					{
						SetStatus(eInGameStatus.Casting);
					}

					break;
				case eInGameStatus.Casting:
					BF_Singleton<BF_Sound>.Instance.StopEffect(BF_Enum.eSound.FX_UI_Pin_Cast);
					break;
				// Bite_ready decides the fish. The tutorial uses the stage's first fish with no
				// predator. Otherwise the bite request is sent with the radar settings, and the
				// bite bar starts from CallBackServerBiteFishInfo.
				case eInGameStatus.Bite_ready:
					{
						// If a bite message already filled the fish data, the else branch consumes
						// the flag and starts the bar without a server request.
						if (!isDeviceCheat)
						{
							if (BF_Singleton_MonoBehaviour<BF_App>.Instance.IsConnectServer())
							{
								if (BF_Singleton_MonoBehaviour<TutorialManager>.Instance.isTutorial)
								{
									BF_Singleton<BF_DataManager>.Instance.fishData.serverBait_FishIndex = tbStage.FishIndex[0];
									BF_Singleton<BF_DataManager>.Instance.fishData.IsReservePredator = false;
									StartBiteTimeBar();
								}
								else
								{
									PredatorRadarData predatorRadarData = BF_Singleton<BF_DataManager>.Instance.playerData.GetPredatorRadar(tbStage.Index);
									int isRadarUse = predatorRadarData.active ? 1 : 0;
									int radarType = (int)predatorRadarData.radarType;
									int costType = (int)predatorRadarData.radarCostType[radarType];

									var bitingFishService = BitingFishService.Spawn();
									bitingFishService.Context.ig_type = (int)BF_Singleton<BF_DataManager>.Instance.inGameType;
									bitingFishService.Context.stage_idx = tbStage.Index;
									bitingFishService.Context.radar_use = isRadarUse;
									bitingFishService.Context.radar_type = radarType;
									bitingFishService.Context.cost_type = costType;
									if (BF_Singleton<BF_DataManager>.Instance.inGameType == BF_Enum.eInGameType.MasterCup)
									{
										bitingFishService.Context.mts_idx = GameIoc.MasterCupViewModel.GetNowMasterCupDesc().Idx;
									}

									bitingFishService.Request(true)
										.OnSuccess(res =>
										{
											CallBackServerBiteFishInfo(res, res.code, res.player, res.biteFish, res.coupon_item, res.retry_info, res.predator_rate, res.server_time);
										})
										.OnError(res =>
										{
											// Error code 1402 gets the default handler with a
											// callback that goes to the master cup UI. All other
											// errors get the plain handler.
											if (res.code == 1402)
											{
												NetworkService.DefaultErrorHandler(res, masterCupRankingInfo.GoMasterCupUi);
											}
											else
											{
												NetworkService.DefaultErrorHandler(res);
											}
										});
								}
							}

							// The tutorial casting condition is reported whether or not a request
							// was sent.
							BF_Singleton_MonoBehaviour<TutorialManager>.Instance.CheckTutorialCondition(eTutorialNextConditionType.InGame_CompleteCasting, 1);
						}
						else
						{
							isDeviceCheat = false;
							StartBiteTimeBar();
						}
						break;
					}
				// The lure effect is replaced by the fish wake effect. When connected, the fish is
				// spawned from the server bait index; otherwise fishId keeps its previous value.
				// The brake buff and brake value are reset for the new fight.
				case eInGameStatus.Bite_action:
					BF_Camera.Instance.SetImpactShake(0.6f);
					BiteTimeBar.SetActive(false);
					BF_Vibration.Biting();
					castingDistanceInfo.SetActive(false);
					BF_Singleton_MonoBehaviour<BF_PoolManager>.Instance.DeSpawn(BF_PoolManager.ePoolMgrCategory.Effect, LurePlop);
					SetViewActiveFishingButtons(false);
					// Clearing the parent lets the pooled effect stay in world space, where
					// SetMoveWaterEffectPos later places it.
					fishMoveWaterEffect = BF_Singleton_MonoBehaviour<BF_PoolManager>.Instance.SpawnEffect(BF_PoolManager.ePoolMgrCategory.Effect, "Water_Move", true);
					fishMoveWaterEffect.parent = null;
					SetActiveMoveWaterEffect(true);
					if (BF_Singleton_MonoBehaviour<BF_App>.Instance.IsConnectServer())
					{
						fishId = BF_Singleton<BF_DataManager>.Instance.fishData.serverBait_FishIndex;
					}

					BF_Singleton<BF_DataManager>.Instance.fishData.SetTbFish(fishId);
					fishTransform = BF_Singleton_MonoBehaviour<BF_PoolManager>.Instance.SpawnFish(fishId, true);
					fishTransform.parent = null;
					fish = fishTransform.gameObject.AddOrGetComponent<FF_Fish>();
					fish.Init(this, false);
					fish.SetStatus(nowStatus);
					brakeResultBuffTime = 0f;
					isBrakeResultBuff = false;
					BF_Singleton<BF_DataManager>.Instance.fishData.SetBrakeValue(eBrakeResult.Miss);
					tensionBar.InitFever();
					break;
				// Biting frames the fish with camera motor 7, sized by fish scale, and tilts
				// fishParent 7 degrees on z. 0.5 s later, InvokeCameraStrikeMoveComplete slows
				// time and shows the strike notice. Partner skill data and ability totals are
				// taken here for the fight.
				case eInGameStatus.Biting:
					{
						if (fish.tbFish.IsBoss())
						{
							BF_Singleton<BF_Sound>.Instance.PlayEffect(BF_Enum.eSound.Jingle_Bite_Boss);
						}
						else
						{
							BF_Singleton<BF_Sound>.Instance.PlayEffect(BF_Enum.eSound.Jingle_Bite);
						}

						// Example: a fish scale of 1.2 puts the camera 4 units from the anchor
						// with an x offset of 0.4.
						float fishScale = fish.GetFishScale();
						float distance = GetCameraDistanceForBiteFish(fishScale);
						Vector3 offSet = GetCameraOffSetForFish(fishScale);
						BF_Camera.Instance.SetCameraControllerAnchorOffset(7, offSet);
						BF_Camera.Instance.SetCameraControllerAnchor(7, fishParent);
						BF_Camera.Instance.SetDistanceFromAnchor(7, distance);
						BF_Camera.Instance.CameraControllerMotos(7, true, 0.5f);
						fishParent.DORotate(new Vector3(0, 0, 7), 0.5f);
						SetInvoke(eCoroutineType.InvokeCameraStrikeMoveComplete, 0.5f);

						partnerSkillDesc = GameIoc.PartnerViewModel.GetPartnerSkill();
						if (partnerSkillDesc.Auto.Unlocked)
						{
							tbPartnerSkillAutoEx = tb_PartnerSkillAuto.Manager.GetItemByIndex(partnerSkillDesc.Auto.SkillIndex);
							InitPartnerAutoSkillTime();
						}

						InitTotalPlayerAbility();

						fish.SetStatus(nowStatus);
						break;
					}
				// Predation pauses the fight: the fight music stops, the reel is released, and the
				// predator is spawned from the server biting fish index when connected. The
				// predator becomes the fish being fought only when ApplyPredatorFishData is
				// called.
				case eInGameStatus.Predation:
					{
						BF_Singleton<BF_Sound>.Instance.StopBgm(BF_Enum.eSound.BGM_Fighting);
						SetReelPress(false);
						tensionBar.SetActive(false);
						SetViewActiveFishingButtons(false);
						SetViewPartnerActiveSkill(false, true);
						BF_Singleton<BF_DataManager>.Instance.fishData.IsReservePredator = false;

						if (BF_Singleton_MonoBehaviour<BF_App>.Instance.IsConnectServer())
						{
							fishId = BF_Singleton<BF_DataManager>.Instance.fishData.serverBitingFishIndex;
						}

						BF_Singleton<BF_DataManager>.Instance.fishData.SetPredatorFish(fishId);
						predatorFishTransform = BF_Singleton_MonoBehaviour<BF_PoolManager>.Instance.SpawnFish(fishId, true);
						predatorFishTransform.parent = null;
						predatorFish = predatorFishTransform.gameObject.AddOrGetComponent<FF_Fish>();
						predatorFish.Init(this, true);
						predatorFish.SetStatus(nowStatus);
						brakeResultBuffTime = 0f;
						isBrakeResultBuff = false;
						BF_Singleton<BF_DataManager>.Instance.fishData.SetBrakeValue(eBrakeResult.Miss);
						break;
					}
				// Fighting resets the damage totals and fight clock that Update compares and
				// advances. It picks normal music for rarity 4 or below and boss music above that,
				// then blends to the fighting camera in 0.2 s.
				case eInGameStatus.Fighting:
					SetViewActiveFishingButtons(true);
					SetViewPartnerActiveSkill(true, true);
					Buttons["Button_StopAuto"].gameObject.SetActive(BF_Singleton<BF_DataManager>.Instance.CheckAutoPlay());
					BF_Camera.Instance.SetActiveZoom(true);
					BF_Camera.Instance.SetIsActiveFightingFov(true);
					BF_Singleton<BF_Sound>.Instance.StopEffect(BF_Enum.eSound.FX_Environ_Sea);
					BF_Singleton<BF_Sound>.Instance.StopEffect(BF_Enum.eSound.FX_Environ_Gull);
					if (fish.tbFish.Rarity <= 4)
					{
						BF_Singleton<BF_Sound>.Instance.PlayBgm(BF_Enum.eSound.BGM_Fighting);
					}
					else
					{
						BF_Singleton<BF_Sound>.Instance.PlayBgm(BF_Enum.eSound.BGM_Fighting_Boss);
					}

					tensionBar.SetActive(true);

					totalFishDamage = 0;
					tempTotalFishDamage = 0;
					fightingTime = 0;
					masterCupInfo.SetStartFighting();
					fightingEventScoreTime = 0f;
					fish.SetStatus(nowStatus);

					SetFightingCamera(0.2f);

					break;
				// The catch ends the fight UI and effects. The camera then frames the fish with
				// motor 10 when isNewFishCatchCamera is set, or otherwise targets it at once with
				// motor 9.
				case eInGameStatus.Fish_catch:
					InitBoatRotation();
					masterCupInfo.SetActive(false);
					BF_Camera.Instance.InitFightingFov();
					BF_Vibration.Success();
					StopAllSound();
					ActiveWaterSplashOnCamera();
					SetViewActiveFishingButtons(false);
					SetViewPartnerActiveSkill(false, true);
					uiButton_Reel.SetActive(false);
					castBar.SetActive(false);
					tensionBar.SetActive(false, true);
					brakeBar.SetActive(false);
					SetWarningEffect(false);
					SetFishDieNoti(false);
					highComboEffect.SetActive(false, true);
					DespawnFishMoveWaterEffect();
					fish.SetStatus(nowStatus);

					if (BF_Singleton_MonoBehaviour<BF_App>.Instance.isNewFishCatchCamera)
					{
						float fishScale = fish.GetFishScale();
						float distance = GetCameraDistanceForBiteFish(fishScale);
						Vector3 offSet = GetCameraOffSetForFish(fishScale);
						BF_Camera.Instance.SetCameraControllerAnchorOffset(10, offSet);
						BF_Camera.Instance.SetCameraControllerAnchor(10, fishParent);
						BF_Camera.Instance.SetDistanceFromAnchor(10, distance);
						BF_Camera.Instance.CameraControllerMotos(10, true, 1.1f);
					}
					else
					{
						SetFightingCamera(0f);
						Vector3 offSet = GetCameraOffSetForFish(fish.GetFishScale());
						BF_Camera.Instance.SetCameraControllerTargetOffset(9, offSet);
						BF_Camera.Instance.SetCameraControllerTarget(9, fishParent);
						BF_Camera.Instance.CameraControllerMotos(9, true, 0f);
					}

					break;
				// CancelInvoke stops the named Invoke calls but not SetInvoke coroutines, which
				// stop themselves through the status check in SetCoroutine. The time scale is
				// restored in case the strike or predation slow motion is still active.
				case eInGameStatus.Landing:
					PlayEffectSeaRipple();
					CancelInvoke();
					Time.timeScale = 1f;
					ShowWhiteFadeEffect();
					landingLine.enabled = true;
					SetLandingLineColors();
					fish.SetStatus(nowStatus);
					DespawnFishMoveWaterEffect();
					BF_Camera.Instance.CameraControllerMotos(14);
					BF_Camera.Instance.SetForLandingCamera(fish.GetFishScale());
					popupResult.SetResult(true);
					break;
				// Escape has the same teardown as the catch, plus the line-cut sound. The camera
				// goes back to the fighting view and the fish receives the status.
				case eInGameStatus.Fish_escape:
					InitBoatRotation();
					masterCupInfo.SetActive(false);
					BF_Camera.Instance.SetIsUpFightingFov(false);
					BF_Vibration.Fail();
					StopAllSound();
					BF_Singleton<BF_Sound>.Instance.PlayEffect(BF_Enum.eSound.FX_Rod_Cut);
					PlayEffectSeaRipple();
					CancelInvoke();
					tensionBar.SetActive(false, true);
					uiButton_Reel.SetActive(false);
					SetViewActiveFishingButtons(false);
					SetViewPartnerActiveSkill(false, true);
					SetFishDieNoti(false);
					highComboEffect.SetActive(false, true);
					fish.SetStatus(nowStatus);
					SetFightingCamera();
					break;
				// Fail passes the result to popupResult with false.
				case eInGameStatus.Fail:
					InitBoatRotation();
					fish.SetStatus(nowStatus);
					popupResult.SetResult(false);
					SetWarningEffect(false);
					break;
			}

			npc.SetStatus(nowStatus);
			rod.SetStatus(nowStatus);

			// Every status change marks the reel as released, and auto play then has its turn to
			// act on the new status.
			SetReelPress(false);
			AutoPlayControlReelPress();
		}

		/// <summary>
		/// Runs the ready check for the current mode: the stage mission story, which then refreshes
		/// the mission button, or the tutorial ready condition. Other modes do nothing.
		/// </summary>
		private void CheckReady()
		{
			switch (BF_Singleton<BF_DataManager>.Instance.inGameType)
			{
				case BF_Enum.eInGameType.Stage:
					BF_Singleton_MonoBehaviour<MissionStageStoryManager>.Instance.CheckStageMissionStory(new System.Action(SetBtnStageMissionInfo));
					break;
				case BF_Enum.eInGameType.Tutorial:
					BF_Singleton_MonoBehaviour<TutorialManager>.Instance.CheckTutorialCondition(eTutorialNextConditionType.InGame_Ready, 1);
					break;
			}
		}

		/// <summary>
		/// Motor 15 is the fighting camera. Its offsets are set again on each call, so other code
		/// can return to it with CameraControllerMotos(15) alone.
		/// </summary>
		public void SetFightingCamera(float _transSpeed = 0f)
		{
			BF_Camera.Instance.SetCameraControllerOffset(15, -0.21f, 2.45f, 1.08f);
			BF_Camera.Instance.SetCameraControllerTargetOffset(15, 0f, -2.51f, 0f);
			BF_Camera.Instance.CameraControllerMotos(15, true, _transSpeed);
		}

		/// <summary>
		/// Groggy camera: motor 16, anchored 3 up and 3 back from fishParent. A named Invoke ends
		/// it after fishGroggyCameraTime, and Update shakes it while motor 16 is active.
		/// </summary>
		public void SetFightingFishGroggyCamera()
		{
			Vector3 offSet = new Vector3(0f, 3f, 3f);
			BF_Camera.Instance.SetCameraControllerAnchorOffset(16, offSet);
			BF_Camera.Instance.SetCameraControllerAnchor(16, fishParent);
			BF_Camera.Instance.CameraControllerMotos(16, true, 0.2f);
			Invoke("StopFishGroggyCamera", fishGroggyCameraTime);
		}

		public void StopFishGroggyCamera()
		{
			BF_Camera.Instance.CameraControllerMotos(15, true, 0.2f);
		}

		/// <summary>
		/// Cancels the pending return and returns now, so the fighting camera is restored exactly
		/// once.
		/// </summary>
		public void CancelInvokeFishGroggyCamera()
		{
			CancelInvoke("StopFishGroggyCamera");
			StopFishGroggyCamera();
		}

		/// <summary>
		/// The fishing buttons and the partner buff icons are always shown and hidden together.
		/// </summary>
		private void SetViewActiveFishingButtons(bool _isView)
		{
			uiButtons_Fishing.SetActive(_isView);
			partnerInfo.SetActivePartnerBuffParent(_isView);
		}

		private void SetViewPartnerActiveSkill(bool _isActive, bool _enablePress = true)
		{
			partnerInfo.SetReadyPartnerActiveSkill(_isActive, _enablePress);
		}

		/// <summary>
		/// Applies item set bonuses, then copies the 33 total abilities into the fight snapshot.
		/// Index 5 is scaled by one minus the fish's Ability[8], so a total of 200 with 0.25
		/// becomes 150.
		/// </summary>
		private void InitTotalPlayerAbility()
		{
			BF_Singleton<BF_DataManager>.Instance.itemData.SetItemSetAbility();
			float totalAbility = 0f;
			for (int i = 0; i < 33; i++)
			{
				totalAbility = BF_Singleton<BF_DataManager>.Instance.playerData.GetTotalAbility((BF_Enum.eAbilityType)i);
				if (i == 5)
				{
					totalAbility *= (1f - fish.tbFish.Ability[8]);
				}

				totalPlayerAbility[i] = totalAbility;
			}
		}

		/// <summary>
		/// Sums the fight snapshot with the partner's base and buff values, for example 120 + 30 +
		/// 10 = 160. Partner values are read live, so buffs gained during the fight count.
		/// </summary>
		public float GetTotalPlayerAbility(BF_Enum.eAbilityType _eAbilityType)
		{
			float rtnValue = 0f;
			float equipAbility = totalPlayerAbility[(int)_eAbilityType];
			float partnerBaseAbility = partnerInfo.GetBaseAbility(_eAbilityType);
			float partnerBuffAbility = partnerInfo.GetBuffAbility(_eAbilityType);
			rtnValue = equipAbility + partnerBaseAbility + partnerBuffAbility;
			return rtnValue;
		}

		/// <summary>
		/// Clears the auto tension check state and takes a fresh check value from the tension bar.
		/// </summary>
		private void InitAutoPlayControl()
		{
			BF_Singleton<BF_DataManager>.Instance.eAutoPlayTensionCheck = BF_Enum.eAutoPlayTensionCheck.None;
			BF_Singleton<BF_DataManager>.Instance.autoPlayCheckTensionValue = tensionBar.GetAutoPlayCheckTensionValue(true);
		}

		/// <summary>
		/// Schedules the next auto input for the current state. Cast_ready starts fishing after 0.1
		/// s. Cast_pinMove stops the pin after AUTO_CASTING_TIME unless a cast result is preset. A
		/// calm fight presses the reel at once. The run-away pin is stopped after a random 1 to 2
		/// s. The delayed calls are named Invokes, which OnBtnStopAuto cancels.
		/// </summary>
		public void AutoPlayControlReelPress()
		{
			if (!BF_Singleton<BF_DataManager>.Instance.CheckAutoPlay())
			{
				return;
			}

			switch (nowStatus)
			{
				case eInGameStatus.Cast_ready:
					Invoke("OnBtnStartFishing", 0.1f);
					break;
				case eInGameStatus.Cast_pinMove:
					if (BF_Singleton<BF_DataManager>.Instance.autoPlayCastResult == eCastResult.None)
					{
						Invoke("OnReelPressForAutoPlay", BF_Singleton_MonoBehaviour<BF_App>.Instance.GetGlobal(BF_Enum.eGlobal.AUTO_CASTING_TIME));
					}

					break;
				case eInGameStatus.Fighting:
					if (nowFightingEvent == eFightingEvent.None || nowFightingEvent == eFightingEvent.RunAway_warning)
					{
						OnReelPressForAutoPlay();
						InitAutoPlayControl();
					}
					else if (nowFightingEvent == eFightingEvent.RunAway_pinMove)
					{
						Invoke("OnReelPressForAutoPlay", BF_Util.RandomRange(1f, 2f));
					}

					break;
			}
		}

		/// <summary>
		/// Auto release applies only during Fighting with no event or a run-away warning.
		/// </summary>
		public void AutoPlayControlReelRelease()
		{
			if (!BF_Singleton<BF_DataManager>.Instance.CheckAutoPlay())
			{
				return;
			}

			if (nowStatus == eInGameStatus.Fighting)
			{
				if (nowFightingEvent == eFightingEvent.None || nowFightingEvent == eFightingEvent.RunAway_warning)
				{
					OnReelReleaseForAutoPlay();
				}
			}
		}

		public eInGameStatus GetStatus()
		{
			return nowStatus;
		}

		public bool IsGameStatus(eInGameStatus _status)
		{
			return nowStatus == _status;
		}

		/// <summary>
		/// Scale bands for the x offset: up to 1 gives 0.22, up to 1.5 gives 0.4, up to 2 gives
		/// 0.66, and above 2 gives 0.7. Only x is set.
		/// </summary>
		public Vector3 GetCameraOffSetForFish(float _fishScale)
		{
			float addX = 0f;
			if (_fishScale <= 1f)
			{
				addX = 0.22f;
			}
			else if (_fishScale <= 1.5f)
			{
				addX = 0.4f;
			}
			else if (_fishScale <= 2f)
			{
				addX = 0.66f;
			}
			else
			{
				addX = 0.7f;
			}

			return new Vector3(addX, 0f, 0f);
		}

		/// <summary>
		/// Distance bands: up to 1 gives 3, up to 2 gives 4, up to 3 gives 3.5, and above 3 gives
		/// 3.
		/// </summary>
		private float GetCameraDistanceForBiteFish(float _fishScale)
		{
			float rtnValue = 0f;
			if (_fishScale <= 1f)
			{
				rtnValue = 3f;
			}
			else if (_fishScale <= 1.5f)
			{
				rtnValue = 4f;
			}
			else if (_fishScale <= 2f)
			{
				rtnValue = 4f;
			}
			else if (_fishScale <= 3f)
			{
				rtnValue = 3.5f;
			}
			else
			{
				rtnValue = 3f;
			}

			return rtnValue;
		}

		private float GetCameraDistanceForCatchedFish(float _fishScale)
		{
			float rtnValue = 0f;
			if (_fishScale <= 1f)
			{
				rtnValue = 2f;
			}
			else if (_fishScale <= 1.5f)
			{
				rtnValue = 3f;
			}
			else if (_fishScale <= 2f)
			{
				rtnValue = 3f;
			}
			else if (_fishScale <= 3f)
			{
				rtnValue = 2.5f;
			}
			else
			{
				rtnValue = 2f;
			}

			return rtnValue;
		}

		/// <summary>
		/// Applies one fight event, then passes it to the fish, rod and npc when they exist.
		/// Fever_end and RunAway_end are transitional: after their work, the method calls itself
		/// with None. That call re-enables the fighting FOV and the partner active skill and,
		/// during Fighting, lets auto play press again.
		/// </summary>
		public void SetFightingEvent(eFightingEvent _event)
		{
			nowFightingEvent = _event;

			string key = string.Empty;
			switch (nowFightingEvent)
			{
				case eFightingEvent.None:
					if (nowStatus == eInGameStatus.Fighting)
					{
						AutoPlayControlReelPress();
					}
					break;
				// The fever notice hides the tension bar and the warning, and asks the player to
				// touch the screen.
				case eFightingEvent.Fever_notice:
					tensionBar.SetActive(false, true);
					SetWarningEffect(false);
					SetViewPartnerActiveSkill(false, true);
					key = BF_Singleton<BF_Localization>.Instance.GetText("InGame_PartnerNotice_FeverTouchScreen", eTextCategory.InGame);
					SetPartnerNotice(partnerNoticeParent, key, 0, 0f);
					break;
				case eFightingEvent.Fever_start:
					DespawnInGamePartnerNotice();
					InitBoatRotation();
					SetReelPress(false);
					ShowWhiteFadeEffect();
					break;
				case eFightingEvent.Fever_result:
					break;
				case eFightingEvent.Fever_end:
					BF_Camera.Instance.SetInitCamera();
					BF_Camera.Instance.InitFightingFov();
					ShowWhiteFadeEffect();
					tensionBar.SetActive(true, true);
					break;
				// The warning notice gets a duration of 2.0, and the run-away is scheduled 3 s
				// later. It starts only if the fish is still alive and the event has not changed
				// by then.
				case eFightingEvent.RunAway_warning:
					key = BF_Singleton<BF_Localization>.Instance.GetText("InGame_PartnerNotice_RunAwayWarning", eTextCategory.InGame);
					SetPartnerNotice(partnerNoticeParent, key, 0, 2.0f);
					SetInvoke(eCoroutineType.InvokeCompleteRunAwayWarning, 3f);
					break;
				// Run-away start clears the fight UI and the reel, speeds up the water and shows
				// the run-away overlay at full alpha. A zero-delay coroutine then starts the pin
				// countdown on a later frame.
				case eFightingEvent.RunAway_start:
					BF_Singleton<BF_Sound>.Instance.StopEffect(BF_Enum.eSound.FX_Rod_Spool);
					BF_Singleton<BF_Sound>.Instance.StopEffect(BF_Enum.eSound.FX_Rod_Unwind);
					BF_Singleton<BF_Sound>.Instance.PlayEffect(BF_Enum.eSound.FX_Water_Divide);
					masterCupInfo.SetActive(false);
					SetViewActiveFishingButtons(false);
					SetViewPartnerActiveSkill(false, true);
					InitBoatRotation();
					SetReelPress(false);
					ShowWhiteFadeEffect();
					tensionBar.SetActive(false);
					SetWarningEffect(false);
					highComboEffect.SetActive(false, false);
					SetRunAwayWater(true);
					runAwayEffectCanvasGroup.alpha = 1f;
					runAwayEffectCanvasGroup.gameObject.SetActive(true);
					SetInvoke(eCoroutineType.InvokeCompleteRunAwayStart, 0f);
					break;
				// The brake pin moves now. The player or auto play stops it, or Update stops it
				// when the countdown runs out.
				case eFightingEvent.RunAway_pinMove:
					SetViewActiveFishingButtons(true);
					SetViewPartnerActiveSkill(false, true);
					Buttons["Button_StopAuto"].gameObject.SetActive(BF_Singleton<BF_DataManager>.Instance.CheckAutoPlay());
					brakeBar.SetActive(true);
					AutoPlayControlReelPress();
					break;
				// Pause is hidden for the rest of the run-away and comes back in RunAway_end
				// outside master cup.
				case eFightingEvent.RunAway_pinStop:
					Buttons["Button_Pause"].gameObject.SetActive(false);
					SetInvoke(eCoroutineType.InvokeCompleteRunAwayPinStop, 0.3f);
					break;
				case eFightingEvent.RunAway_brake_npcAni:
					rod.SetActiveSkinnedMeshRenderers(false);
					brakeBar.SetActive(false);
					SetInvoke(eCoroutineType.InvokeCompleteRunAwayBrakeNpcAni, 1.3f);
					break;
				// The arrow flies from its fixed start point to the fish in 0.5 s, and its
				// completion applies the brake result.
				case eFightingEvent.RunAway_brake_arrow:
					rod.SetActiveSkinnedMeshRenderers(true);
					BF_Camera.Instance.CameraControllerMotos(15, false);
					SetActiveBrakeArrow(true);
					brakeArrow.LookAt(fishParent);
					brakeArrow.DOMove(fishParent.position, 0.5f, false).OnComplete(OnCompleteRunAwayBrakeArrow);
					BF_Singleton<BF_Sound>.Instance.PlayEffect(BF_Enum.eSound.FX_Skill_Shot);
					break;
				// Calm water returns. Update then fades the overlay by one alpha per second and
				// raises RunAway_end at zero, about one second later.
				case eFightingEvent.RunAway_brake:
					SetRunAwayWater(false);
					break;
				// If the fish escaped or the fight failed in the meantime, the UI restore is
				// skipped, but the None chain below still runs.
				case eFightingEvent.RunAway_end:
					if (nowStatus != eInGameStatus.Fish_escape && nowStatus != eInGameStatus.Fail)
					{
						ShowWhiteFadeEffect();
						fishInfo.SetNowDistanceFontSize(34);
						runAwayEffectCanvasGroup.gameObject.SetActive(false);
						tensionBar.SetActive(true);
						highComboEffect.SetActive(true, false);
						if (BF_Singleton<BF_DataManager>.Instance.inGameType == BF_Enum.eInGameType.MasterCup)
						{
							if (BF_Singleton<BF_DataManager>.Instance.masterCupType != BF_Enum.eMasterCupType.BIG_FISH)
							{
								masterCupInfo.SetActive(true);
							}
						}
						else
						{
							Buttons["Button_Pause"].gameObject.SetActive(true);
						}

						BF_Singleton<BF_Sound>.Instance.PlayEffect(BF_Enum.eSound.FX_Rod_Unwind);
					}
					break;
			}

			if (fish)
			{
				fish.SetFightingEvent(_event);
			}

			if (rod)
			{
				rod.SetFightingEvent(nowFightingEvent);
			}

			if (npc)
			{
				npc.SetFightingEvent(nowFightingEvent);
			}

			if (nowFightingEvent == eFightingEvent.Fever_end || nowFightingEvent == eFightingEvent.RunAway_end)
			{
				BF_Camera.Instance.SetIsActiveFightingFov(true);
				SetFightingEvent(eFightingEvent.None);
				SetViewPartnerActiveSkill(true, true);
			}
		}

		public eFightingEvent GetFightingEvent()
		{
			return nowFightingEvent;
		}

		/// <summary>
		/// Ends the arrow flight: a splash appears at the arrow, a voice line plays by grade, and
		/// SetBrakeResult applies damage before RunAway_brake starts the fade.
		/// </summary>
		private void OnCompleteRunAwayBrakeArrow()
		{
			BF_Camera.Instance.SetImpactShake(0.3f);
			string _effectName = "Water_BrakeEffect";
			Transform tempEffect = BF_Singleton_MonoBehaviour<BF_PoolManager>.Instance.SpawnEffect(BF_PoolManager.ePoolMgrCategory.Effect, _effectName, true);
			tempEffect.parent = null;
			tempEffect.position = brakeArrow.position;
			SetActiveBrakeArrow(false);

			BF_Singleton<BF_Sound>.Instance.StopEffect(BF_Enum.eSound.FX_Water_Divide);

			switch (brakeBar.areaResult)
			{
				case eBrakeResult.Perfect:
					BF_Singleton<BF_Sound>.Instance.PlayEffect(BF_Enum.eSound.FX_UI_Pin_Stop);
					BF_Singleton<BF_Sound>.Instance.PlayEffect("VC_Cool_" + GameIoc.PartnerViewModel.GetSelectedPartner().PartnerIndex);
					break;
					case eBrakeResult.Good:
						BF_Singleton<BF_Sound>.Instance.PlayEffect("VC_Nice_" + GameIoc.PartnerViewModel.GetSelectedPartner().PartnerIndex);
					break;
				case eBrakeResult.Miss:
						BF_Singleton<BF_Sound>.Instance.PlayEffect("VC_Oops_" + GameIoc.PartnerViewModel.GetSelectedPartner().PartnerIndex);
					break;
			}

			SetBrakeResult(brakeBar.areaResult);
			BF_Vibration.RunAway_Brake(brakeBar.areaResult);
			SetFightingEvent(eFightingEvent.RunAway_brake);
		}

		/// <summary>
		/// The hide step runs as a SetInvoke coroutine, so it is also subject to the status check
		/// in SetCoroutine.
		/// </summary>
		public void ShowWhiteFadeEffect()
		{
			whiteFadeEffect.SetActive(true);
			SetInvoke(eCoroutineType.InvokeHideWhiteFadeEffect, 0.4f);
		}

		/// <summary>
		/// Cancels named Invokes on this UI, the rod, the rod line, the npc and the fish, hides the
		/// casting info and stops sound. It then loads the lobby or reloads InGame.
		/// </summary>
		public void StopGame(bool _isGoLobby)
		{
			CancelInvoke();
			rod.CancelInvoke();
			rod.rodLine.CancelInvoke();
			npc.CancelInvoke();
			if (fish)
			{
				fish.CancelInvoke();
			}

			AllDeSpawn();
			StopAllSound();

			if (_isGoLobby)
			{
				FlowNavigationHelper.ChangeScene(eScene.Lobby);
			}
			else
			{
				FlowNavigationHelper.ChangeScene(eScene.InGame);
			}
		}

		/// <summary>
		/// Only Casting and Bite_ready have something to hide here: the casting distance panel.
		/// </summary>
		public void AllDeSpawn()
		{
			switch (nowStatus)
			{
				case eInGameStatus.Casting:
				case eInGameStatus.Bite_ready:
					castingDistanceInfo.SetActive(false);
					break;
			}
		}

		/// <summary>
		/// Restores normal time after the strike slow motion, then enters Fighting.
		/// </summary>
		public void SetFightingStatus()
		{
			Time.timeScale = 1f;
			SetStatus(eInGameStatus.Fighting);
		}

		public void OnBtnPause()
		{
			Parameters param = FlowNavigationHelper.SpawnParam();
			param["ingame_ui"] = this;
			param["did_ok"] = new System.Action(DidCallBack_Pause);
			FlowNavigationHelper.PushPopup(ePopupUi.InGame_PopupPause, param);
		}

		/// <summary>
		/// Turns auto play off first, then cancels any pending auto press. The release comes last
		/// because OnReelRelease returns early while auto play is on.
		/// </summary>
		public void OnBtnStopAuto()
		{
			BF_Singleton<BF_DataManager>.Instance.SetAutoPlay(false);
			Buttons["Button_StopAuto"].gameObject.SetActive(false);

			switch (nowStatus)
			{
				case eInGameStatus.Cast_pinMove:
					CancelInvoke("OnReelPressForAutoPlay");
					break;
				case eInGameStatus.Fighting:
					if (nowFightingEvent == eFightingEvent.None || nowFightingEvent == eFightingEvent.RunAway_warning)
					{
						CancelInvoke("OnReelPressForAutoPlay");
					}
					else if (nowFightingEvent == eFightingEvent.RunAway_pinMove)
					{
						CancelInvoke("OnReelPressForAutoPlay");
					}

					break;
			}

			if (isReelPress)
			{
				OnReelRelease();
			}
		}

		public void OnBtnMenu()
		{
			StopAllSound();
			Parameters param = FlowNavigationHelper.SpawnParam();
			param["ingame_ui"] = this;
			FlowNavigationHelper.PushPopup(ePopupUi.InGame_PopupMenu, param);
		}

		/// <summary>
		/// Connected play fetches every mission, sending type -1, before opening the popup. Offline
		/// play, or play with the local mission flag set, opens the popup with the current data.
		/// </summary>
		public void OnBtnMission()
		{
			BF_Singleton<BF_Sound>.Instance.PlayUiButtonSound();

			if (BF_Singleton_MonoBehaviour<BF_App>.Instance.IsConnectServer() && !BF_Singleton_MonoBehaviour<BF_App>.Instance.CheatUseLocalMissionData)
			{
				var reqMissionInfoListService = MissionInfoListService.Spawn();
				reqMissionInfoListService.Context.mission_type = -1;
				reqMissionInfoListService.Request(true)
					.OnSuccess(res =>
					{
						OnCompleteServerMissionInfoList(res);
					});
			}
			else
			{
				OnCompleteMissionInfoList();
			}
		}

		/// <summary>
		/// Rebuilds the mission data from the response. Type 3 missions are kept only in state 1 or
		/// 2 and are bound to the stage from the sudden mission table. Other types are stored with
		/// stage 0.
		/// </summary>
		private void OnCompleteServerMissionInfoList(MissionInfoListService.ResponseContext res)
		{
			BF_Singleton<BF_DataManager>.Instance.missionData.ClearAllMissionDataInfo();
			foreach (Mission mission in res.missions)
			{
				if (mission.type == 3)
				{
					if (mission.state == 1 || mission.state == 2)
					{
						tb_MissionSudden tbMissionSudden = TableData.Instance.GetMissionSudden(mission.mission_idx);
						int stageIndex = tbMissionSudden.StageIndex;
						BF_Singleton<BF_DataManager>.Instance.missionData.SetMissionDataInfo(mission, stageIndex);
					}
				}
				else
				{
					BF_Singleton<BF_DataManager>.Instance.missionData.SetMissionDataInfo(mission, 0);
				}
			}

			OnCompleteMissionInfoList();
		}

		private void OnCompleteMissionInfoList()
		{
			Parameters param = FlowNavigationHelper.SpawnParam();
			param["mission_type"] = 0;
			param["stage_index"] = tbStage.Index;
			FlowNavigationHelper.PushPopup(ePopupUi.Popup_Mission, param);
		}

		/// <summary>
		/// The ranking request is sent only when connected; offline, the button does nothing.
		/// </summary>
		public void OnBtnMasterCupRanking()
		{
			if (BF_Singleton_MonoBehaviour<BF_App>.Instance.IsConnectServer())
			{
				var reqData = MastercupRankingInfoService.Spawn();
				reqData.Context.mts_idx = GameIoc.MasterCupViewModel.GetNowMasterCupDesc().Idx;
				reqData.Request(true).OnSuccess(res =>
				{
					OnCompleteServerMasterCupRanking(res);
				});
			}
		}

		private void OnCompleteServerMasterCupRanking(MastercupRankingInfoService.ResponseContext res)
		{
			GameIoc.MasterCupViewModel.SelectMstCupType = BF_Singleton<BF_DataManager>.Instance.masterCupType;
			GameIoc.MasterCupViewModel.UpdateSelectMasterCupInfo(res);
			FlowNavigation.Instance.Push<MasterCup_PopupRankingInfo>(FlowNavigation.UiLayer.Popup, "MasterCup_PopupRankingInfo", null);
		}

		/// <summary>
		/// Turns auto play on and runs the auto step for the current status at once.
		/// </summary>
		public void OnBtnAuto()
		{
			BF_Singleton<BF_DataManager>.Instance.SetAutoPlay(true);
			Buttons["Button_StopAuto"].gameObject.SetActive(true);
			AutoPlayControlReelPress();
		}

		/// <summary>
		/// After pause closes, the distance info is refreshed, and the top info stays hidden except
		/// in Cast_ready.
		/// </summary>
		private void DidCallBack_Pause()
		{
			fishInfo.SetMaxDistanceInfo();
			if (nowStatus != eInGameStatus.Cast_ready)
			{
				BF_Singleton_MonoBehaviour<BF_UiManager>.Instance.topInfo.SetActive(false);
			}
		}

		/// <summary>
		/// Schedules a status step as a coroutine. WaitForSeconds uses scaled time, so under the
		/// 0.1 slow motion a 0.5 s wait takes 5 real seconds.
		/// </summary>
		public void SetInvoke(eCoroutineType _type, float _waitTime = 0f)
		{
			StartCoroutine(SetCoroutine(_type, _waitTime));
		}

		private IEnumerator SetCoroutine(eCoroutineType _type, float _waitTime)
		{
			yield return new WaitForSeconds(_waitTime);

			// No scheduled step runs once the fight has ended in Fish_catch, Landing, Fish_escape
			// or Fail. This is how pending coroutines are dropped, since CancelInvoke does not
			// stop them.
			if (nowStatus != eInGameStatus.Fish_catch && nowStatus != eInGameStatus.Landing && nowStatus != eInGameStatus.Fish_escape && nowStatus != eInGameStatus.Fail)
			{
				switch (_type)
				{
					case eCoroutineType.InvokeFishingPrepareDelay:
						SetStatus(eInGameStatus.Fishing_Sunglasses_Give);
						break;
					case eCoroutineType.InvokeFishing_Sunglasses_Give:
						SetStatus(eInGameStatus.Fishing_Sunglasses);
						break;
					case eCoroutineType.InvokeFishing_Sunglasses:
						SetStatus(eInGameStatus.Fishing_Sunglasses_Info);
						break;
					case eCoroutineType.InvokeFishing_Sunglasses_Info:
						SetStatus(eInGameStatus.Fishing_Hifive);
						break;
					case eCoroutineType.InvokeFishingHiFive_1:
						SetStatus(eInGameStatus.Fishing_Hifive_1);
						break;
					case eCoroutineType.InvokeFishingHiFive_2:
						SetStatus(eInGameStatus.Fishing_Hifive_2);
						break;
					case eCoroutineType.InvokeFishingHiFive_3:
						SetStatus(eInGameStatus.Fishing_Hifive_3);
						break;
					case eCoroutineType.InvokeFishingHiFive_end:
						SetStatus(eInGameStatus.Fishing_Hifive_end);
						break;
					case eCoroutineType.InvokeCastReady:
						SetStatus(eInGameStatus.Cast_ready);
						break;
					case eCoroutineType.InvokeSetBiteReady:
						SetStatus(eInGameStatus.Bite_ready);
						break;
					// Bite_action chains into Biting 0.3 s later.
					case eCoroutineType.InvokeSetBiteAction:
						SetStatus(eInGameStatus.Bite_action);
						SetInvoke(eCoroutineType.InvokeSetBiting, 0.3f);
						break;
					case eCoroutineType.InvokeSetBiting:
						SetStatus(eInGameStatus.Biting);
						break;
					// The slow motion lasts until SetFightingStatus restores the scale. The anchor
					// on motor 7 is released, so the camera stops following the fish.
					case eCoroutineType.InvokeCameraStrikeMoveComplete:
						Time.timeScale = 0.1f;
						noticeStrike.SetActive(true);
						BF_Camera.Instance.SetCameraControllerAnchor(7, null);
						break;
					case eCoroutineType.InvokeCompleteFeverResult:
						SetFightingEvent(eFightingEvent.Fever_end);
						break;
					case eCoroutineType.InvokeCompleteRunAwayWarning:
						// Skips the run-away if the fish died or the event changed during the 3 s
						// wait.
						if (!fish.IsDie() && nowFightingEvent == eFightingEvent.RunAway_warning)
						{
							SetFightingEvent(eFightingEvent.RunAway_start);
						}
						break;
					case eCoroutineType.InvokeCompleteRunAwayStart:
						// The countdown starts from PARTNER_ACTIVE_SKILL_WAIT_TIME with the tick
						// timer at zero.
						runawayPinMoveFlowTime = 0f;
						runawayPinMoveMaxTime = BF_Singleton_MonoBehaviour<BF_App>.Instance.GetGlobal(BF_Enum.eGlobal.PARTNER_ACTIVE_SKILL_WAIT_TIME);
						SetFightingEvent(eFightingEvent.RunAway_pinMove);
						break;
					case eCoroutineType.InvokeCompleteRunAwayPinStop:
						SetFightingEvent(eFightingEvent.RunAway_brake_npcAni);
						break;
					case eCoroutineType.InvokeCompleteRunAwayBrakeNpcAni:
						SetFightingEvent(eFightingEvent.RunAway_brake_arrow);
						break;
					case eCoroutineType.InvokeHideWhiteFadeEffect:
						whiteFadeEffect.SetActive(false);
						break;
					// Predation notice with slow motion. Camera 13 is used unless it is already
					// active, in which case 12 is used.
					case eCoroutineType.InvokeCameraPredationMoveComplete:
						Time.timeScale = 0.1f;
						noticePredator.SetActive(true);
						BF_Singleton<BF_Sound>.Instance.StopEffect(BF_Enum.eSound.FX_Rod_Spool);
						BF_Singleton<BF_Sound>.Instance.StopEffect(BF_Enum.eSound.FX_Rod_Unwind);
						int _indexValue = 13;
						if (BF_Camera.Instance.IsActiveCameraControllerMotos(_indexValue))
						{
							_indexValue = 12;
						}

						BF_Camera.Instance.CameraControllerMotos(_indexValue, true, 0.5f);
						break;
				}
			}
		}

		/// <summary>
		/// Predation camera sequence: motor 11 over 0.3 s, then after 0.2 s a flash and a top view
		/// on 12 or 13, then the slow-motion notice 0.1 s later.
		/// </summary>
		public void SetPredationCameraMove()
		{
			BF_Camera.Instance.CameraControllerMotos(11, true, 0.3f);
			Invoke("SetPredationTopViewCamera", 0.2f);
		}

		private void SetPredationTopViewCamera()
		{
			ShowWhiteFadeEffect();
			int index = 12;
			// Uses view 13 when the fish last moved left, otherwise 12.
			if (fish.isBeforeMoveLeft)
			{
				index = 13;
			}

			BF_Camera.Instance.CameraControllerMotos(index, true, 0.1f);
			SetInvoke(eCoroutineType.InvokeCameraPredationMoveComplete, 0.1f);
		}

		/// <summary>
		/// Makes the predator the fish being fought. The old fish's component is destroyed and its
		/// transform pooled, the fish data is switched, and fish, fishTransform and fishParent now
		/// point at the predator.
		/// </summary>
		public void ApplyPredatorFishData()
		{
			if (fish != null) {
				fish.SetDestroyTouchComponents();
			Destroy(fish);
			BF_Singleton_MonoBehaviour<BF_PoolManager>.Instance.DeSpawn(BF_PoolManager.ePoolMgrCategory.Fish, fishTransform);
			fish = null;
			fishTransform = null;
			}
			
			BF_Singleton<BF_DataManager>.Instance.fishData.ApplyPredatorFishData();

			fishTransform = predatorFishTransform;
			fish = predatorFish;
			fishParent = predatorParent;
			fish.tbFish = BF_Singleton<BF_DataManager>.Instance.fishData.GetTbFish();
			fish.fishParent = fishParent;
			fish.SetFishMouthObj();
		}

		/// <summary>
		/// Keeps the boat's x and y rotation and sets its roll to zero.
		/// </summary>
		private void InitBoatRotation()
		{
			boat.rotation = Quaternion.Euler(boat.eulerAngles.x, boat.eulerAngles.y, 0f);
		}

		/// <summary>
		/// Rolls the boat toward the fish while the reel is held and the fish angle is 8 degrees or
		/// more either way. Otherwise it eases the roll back toward 0 at 5 degrees per second. The
		/// roll is first mapped from 0..360 to -180..180, so 350 becomes -10. With _angle 20, the
		/// target is -4 × 20 / 35 ≈ -2.29, and the roll only decreases while it is above that. With
		/// -20, it only rises while below +2.29.
		/// </summary>
		public void SetBoatRotation(float _angle)
		{
			float limitAngle = 8f;
			float limitDistance = 35f;
			float minusLimit = -limitAngle;
			float minusLimitDistance = -limitDistance;
			float nowAngle = boat.eulerAngles.z;
			float fishAngle = 4f;
			float fishMinusAngle = -fishAngle;
			nowAngle = 180 < nowAngle ? nowAngle - 360f : nowAngle;
			float boatMoveSpeed = Time.deltaTime * 5f;
			if (isReelPress)
			{
				if (limitAngle <= _angle || _angle <= minusLimit)
				{
					if (limitAngle <= _angle)
					{
						if (fishMinusAngle * _angle / limitDistance < nowAngle)
						{
							nowAngle -= boatMoveSpeed;
						}
					}
					else if (_angle <= minusLimit)
					{
						if (nowAngle < fishAngle * _angle / minusLimitDistance)
						{
							nowAngle += boatMoveSpeed;
						}
					}
				}
				else
				{
					if (0 < nowAngle)
					{
						nowAngle -= boatMoveSpeed;
					}
					else if (nowAngle < 0)
					{
						nowAngle += boatMoveSpeed;
					}
				}
			}
			else
			{
				// Each frame moves the roll by Time.deltaTime × 5, about 0.083 degrees at 60 fps.
				// The step can pass 0, and the next frame then turns it back.
				if (0 < nowAngle)
				{
					nowAngle -= boatMoveSpeed;
				}
				else if (nowAngle < 0)
				{
					nowAngle += boatMoveSpeed;
				}
			}

			boat.rotation = Quaternion.Euler(boat.eulerAngles.x, boat.eulerAngles.y, nowAngle);
		}

		/// <summary>
		/// Used when returning from the popup menu: redraws the panels, then reopens the menu.
		/// </summary>
		public void CallBackPopupMenu()
		{
			ResetTopInfoMode();
			OnBtnMenu();
		}

		/// <summary>
		/// Redraws what a shop, inventory or menu visit can change: the equipment panel, the radar
		/// and the rod.
		/// </summary>
		public void ResetTopInfoMode()
		{
			SetAllEquipItemInfo();
			SetPredatorRadar();
			rod.RefreshAll();
		}

		/// <summary>
		/// Toggles between the ready view and the partner view with a 0.7 s camera move, to motor
		/// 19 or back to 4. The state becomes Moving_View at once, and the named Invoke completion
		/// sets the final view. Pressing while already moving only plays the sound.
		/// </summary>
		public void OnBtnReturnAndViewPartner()
		{
			BF_Singleton<BF_Sound>.Instance.PlayUiButtonSound();
			if (partnerViewStatus == eInGamePartnerViewStatus.Partner_View)
			{
				_partnerViewController.gameObject.SetActive(false);
				BF_Camera.Instance.CameraControllerMotos(4, true, MOVE_CAMERA_TO_PARTNER_DURATION);
				Invoke("OnCompleteMoveReadyFromViewPartner", MOVE_CAMERA_TO_PARTNER_DURATION);
			}
			else if (partnerViewStatus == eInGamePartnerViewStatus.Cast_Ready)
			{
				uiButtons_Ready.SetActive(false);
				partnerInfo.SetActivePartnerBuffParent(false);
				BF_Camera.Instance.CameraControllerMotos(19, true, MOVE_CAMERA_TO_PARTNER_DURATION);
				Invoke("OnCompleteMoveViewPartner", MOVE_CAMERA_TO_PARTNER_DURATION);
				npc.NpcAniPlay(BF_Enum.eNpcAniValue.stand_basic_loop);
				npc.SetStatus(eInGameStatus.Partner_View);
			}

			partnerViewStatus = eInGamePartnerViewStatus.Moving_View;
		}

		/// <summary>
		/// Finishes the move into the partner view and shows the partner view controller.
		/// </summary>
		private void OnCompleteMoveViewPartner()
		{
			partnerViewStatus = eInGamePartnerViewStatus.Partner_View;
			_partnerViewController.gameObject.SetActive(true);
			_partnerViewController.Show(null);
		}

		/// <summary>
		/// Finishes the move back: the ready buttons and buff icons return, and the npc goes back
		/// to Cast_ready.
		/// </summary>
		private void OnCompleteMoveReadyFromViewPartner()
		{
			SetActiveReadyButtons();
			partnerInfo.SetActivePartnerBuffParent(true);
			partnerInfo.SetPartnerBuffImage();
			npc.SetStatus(eInGameStatus.Cast_ready);
			partnerViewStatus = eInGamePartnerViewStatus.Cast_Ready;
		}

		/// <summary>
		/// Acts only in Cast_ready. The tutorial click is registered before the checks, and a
		/// failed check leaves the status unchanged.
		/// </summary>
		public void OnBtnStartFishing()
		{
			if (nowStatus == eInGameStatus.Cast_ready)
			{
				BF_Singleton<BF_Sound>.Instance.PlayEffect(BF_Enum.eSound.FX_BT_Start);

				BF_Singleton_MonoBehaviour<TutorialManager>.Instance.OnClickTutorialObject();

				if (!CheckStartFishing())
				{
					return;
				}

				SetStatus(eInGameStatus.Cast_pinMove);
				if (!isSkipCastPinMove())
				{
					castBar.SetActive(true);
				}
			}
		}

		/// <summary>
		/// Runs three checks in order: enough hooks, usable equipment, and, in Stage mode, a free
		/// fish tank slot. Each failure turns auto play off, which stops the auto loop, and opens a
		/// popup leading to the hook shop, the inventory tab of the blocking item, or the fish
		/// tank.
		/// </summary>
		private bool CheckStartFishing()
		{
			int hookCount = GameIoc.PlayerViewModel.GetHook();
			int costHook = tbStage.CostHook;
			if (BF_Singleton<BF_DataManager>.Instance.inGameType == BF_Enum.eInGameType.MasterCup)
			{
				MasterCupScheduleDesc nowMasterCupDesc = GameIoc.MasterCupViewModel.GetNowMasterCupDesc();
				tb_Mastercup tb_Mastercup = TableData.Instance.GetMastercup(nowMasterCupDesc.MasterCups.MasterCupIndex);
				if (tb_Mastercup.CostIndex == 6001)
				{
					costHook = tb_Mastercup.CostCount;
				}
			}

			if (hookCount < costHook)
			{
				BF_Singleton<BF_DataManager>.Instance.SetAutoPlay(false);
				// The shortage message names the consume item with index 6001, the same index the
				// master cup cost check uses.
				string text = BF_Singleton_MonoBehaviour<BF_App>.Instance.GetConsumeItemName(6001);
				string text2 = BF_Singleton<BF_Localization>.Instance.GetText("Common_X_Lack_Question_Buy", eTextCategory.Common);
				text2 = string.Format(text2, text);
				BF_PopupManager.Open(ePopupType.ButtonType2, text2, string.Empty, new System.Action(OpenPopupHookShop));
				return false;
			}

			BF_Enum.eItemType itemTypeForFishing = BF_Singleton<BF_DataManager>.Instance.itemData.CheckEquipItemForFishing();
			if (itemTypeForFishing != BF_Enum.eItemType.None)
			{
				BF_Singleton<BF_DataManager>.Instance.SetAutoPlay(false);
				BF_Singleton<BF_DataManager>.Instance.selectInventoryListType = (int)itemTypeForFishing - 1;
				string itemName = BF_Singleton<BF_Localization>.Instance.GetText("Item_Name_" + (int)itemTypeForFishing, eTextCategory.Item);
				string text2 = BF_Singleton<BF_Localization>.Instance.GetText("InGame_Warning_CantUseItem", eTextCategory.InGame);
				text2 = string.Format(text2, itemName);
				BF_PopupManager.Open(ePopupType.ButtonType2, text2, string.Empty, new System.Action(OpenPopupInventory));
				return false;
			}

				if (BF_Singleton<BF_DataManager>.Instance.inGameType == BF_Enum.eInGameType.Stage)
				{
					bool existFishTank = GameIoc.ViewModel.GetInstance<FishTankViewModel>().CheckExistEmptyFishTank();
					if (!existFishTank)
					{
						BF_Singleton<BF_DataManager>.Instance.SetAutoPlay(false);
						string btnOkText = BF_Singleton<BF_Localization>.Instance.GetText("Common_ShortCut", eTextCategory.Common);
						string text2 = BF_Singleton<BF_Localization>.Instance.GetText("InGame_Warning_FullFishTank", eTextCategory.InGame);
						BF_PopupManager.OpenOkText(ePopupType.ButtonType2, text2, string.Empty, btnOkText, new System.Action(DidCallBack_FullFishTank));
						return false;
					}
				}
			return true;
		}

		private bool isSkipCastPinMove()
		{
			bool tester = false;

			return tester;
		}

		public void OnBtnReel()
		{
		}

		/// <summary>
		/// Auto play's press. It has the same effects as OnReelPress, without the auto-play guard
		/// and the repeated-press guard.
		/// </summary>
		private void OnReelPressForAutoPlay()
		{
			switch (nowStatus)
			{
				case eInGameStatus.Cast_pinMove:
					BF_Singleton<BF_Sound>.Instance.PlayEffect(BF_Enum.eSound.FX_UI_Pin_Stop);
					castBar.StopMovePin();
					break;
				case eInGameStatus.Fighting:
					if (nowFightingEvent == eFightingEvent.None || nowFightingEvent == eFightingEvent.RunAway_warning)
					{
						SetReelPress(true);
						BF_Singleton<BF_Sound>.Instance.StopEffect(BF_Enum.eSound.FX_Rod_Unwind);
						if (!BF_Singleton_MonoBehaviour<TutorialManager>.Instance.isTutorialChapter)
						{
							BF_Singleton<BF_Sound>.Instance.PlayEffect(BF_Enum.eSound.FX_Rod_Spool);
						}

						tensionBar.SetTensionBarMoveType(eTensionBarMoveType.Up);
						BF_Camera.Instance.SetIsUpFightingFov(true);
					}
					else if (nowFightingEvent == eFightingEvent.RunAway_pinMove)
					{
						StopMovePinForRunAway();
					}
					break;
			}
		}

		/// <summary>
		/// Mirrors OnReelRelease's sound, font, tension and FOV changes, without calling
		/// CheckFinalPin.
		/// </summary>
		private void OnReelReleaseForAutoPlay()
		{
			if (nowStatus == eInGameStatus.Fighting)
			{
				if (nowFightingEvent == eFightingEvent.None || nowFightingEvent == eFightingEvent.RunAway_warning)
				{
					isReelPress = false;
					shakePlusDistance = 1f;
					shakePlusDistanceTime = 0;
					fishInfo.SetNowDistanceFontSize(34);
					BF_Singleton<BF_Sound>.Instance.StopEffect(BF_Enum.eSound.FX_Rod_Spool);
					if (!BF_Singleton_MonoBehaviour<TutorialManager>.Instance.isTutorialChapter)
					{
						BF_Singleton<BF_Sound>.Instance.PlayEffect(BF_Enum.eSound.FX_Rod_Unwind);
					}

					tensionBar.SetTensionBarMoveType(eTensionBarMoveType.Down);
					BF_Camera.Instance.SetIsUpFightingFov(false);
				}
			}
		}

		/// <summary>
		/// Player press. While auto play is on, presses are ignored except during Fever_start. In
		/// Cast_pinMove it stops the cast pin. In a calm fight it holds the reel once and ignores
		/// repeats. During the run-away pin it stops the brake pin.
		/// </summary>
		public void OnReelPress()
		{
			if (BF_Singleton<BF_DataManager>.Instance.CheckAutoPlay())
			{
				if (nowFightingEvent != eFightingEvent.Fever_start)
				{
					return;
				}
			}

			switch (nowStatus)
			{
				case eInGameStatus.Cast_pinMove:
					BF_Singleton<BF_Sound>.Instance.PlayEffect(BF_Enum.eSound.FX_UI_Pin_Stop);
					castBar.StopMovePin();
					break;
				case eInGameStatus.Fighting:
					if (nowFightingEvent == eFightingEvent.None || nowFightingEvent == eFightingEvent.RunAway_warning)
					{
						if (isReelPress)
						{
							return;
						}

						SetReelPress(true);
						BF_Singleton<BF_Sound>.Instance.StopEffect(BF_Enum.eSound.FX_Rod_Unwind);
						if (!BF_Singleton_MonoBehaviour<TutorialManager>.Instance.isTutorialChapter)
						{
							BF_Singleton<BF_Sound>.Instance.PlayEffect(BF_Enum.eSound.FX_Rod_Spool);
						}

						tensionBar.SetTensionBarMoveType(eTensionBarMoveType.Up);
						BF_Camera.Instance.SetIsUpFightingFov(true);
					}
					else if (nowFightingEvent == eFightingEvent.RunAway_pinMove)
					{
						StopMovePinForRunAway();
					}
					break;
			}
		}

		/// <summary>
		/// Stops the brake pin and starts the pin-stop chain. Touch, auto play and the countdown
		/// timeout all come through here.
		/// </summary>
		public void StopMovePinForRunAway()
		{
			brakeBar.StopMovePin();
			SetFightingEvent(eFightingEvent.RunAway_pinStop);
		}

		/// <summary>
		/// Sets the held flag and places the touch marker at the pointer, converting from screen
		/// space to canvas-local space and then to world space.
		/// </summary>
		private void SetReelPress(bool _isPress)
		{
			isReelPress = _isPress;
			inGameTouch.SetActive(isReelPress);
			if (isReelPress)
			{
				Vector2 pos = Vector2.zero;
				RectTransformUtility.ScreenPointToLocalPointInRectangle(transform as RectTransform, Input.mousePosition, this._targetCamera, out pos);
				inGameTouch.SetPosition(transform.TransformPoint(pos));
			}
		}

		/// <summary>
		/// Player release in a calm fight or during the warning. It resets the tug multiplier and
		/// timer, swaps the spool sound for the unwind sound, lowers the tension and FOV, and ends
		/// with tensionBar.CheckFinalPin. The release is ignored while auto play is on or when the
		/// reel is not held.
		/// </summary>
		public void OnReelRelease()
		{
			if (BF_Singleton<BF_DataManager>.Instance.CheckAutoPlay())
			{
				return;
			}

			if (nowStatus == eInGameStatus.Fighting)
			{
				if (nowFightingEvent == eFightingEvent.None || nowFightingEvent == eFightingEvent.RunAway_warning)
				{
					if (!isReelPress)
					{
						return;
					}

					SetReelPress(false);
					shakePlusDistance = 1f;
					shakePlusDistanceTime = 0;
					fishInfo.SetNowDistanceFontSize(34);
					BF_Singleton<BF_Sound>.Instance.StopEffect(BF_Enum.eSound.FX_Rod_Spool);
					if (!BF_Singleton_MonoBehaviour<TutorialManager>.Instance.isTutorialChapter)
					{
						BF_Singleton<BF_Sound>.Instance.PlayEffect(BF_Enum.eSound.FX_Rod_Unwind);
					}

					tensionBar.SetTensionBarMoveType(eTensionBarMoveType.Down);
					BF_Camera.Instance.SetIsUpFightingFov(false);
					tensionBar.CheckFinalPin();
				}
			}
		}

		/// <summary>
		/// Per-frame fight logic. None of it runs while nowFightingEvent is Fever_start.
		/// </summary>
		private void Update()
		{
			if (nowFightingEvent != eFightingEvent.Fever_start)
			{
				if (nowStatus == eInGameStatus.Fighting)
				{
					//마스터컵 일때 타임측정
					if (BF_Singleton<BF_DataManager>.Instance.inGameType == BF_Enum.eInGameType.MasterCup)
					{
						if (nowFightingEvent == eFightingEvent.None)
						{
							fightingTime += Time.deltaTime;
							masterCupInfo.SetTime(fightingTime);
						}
					}
					if (nowFightingEvent == eFightingEvent.None || nowFightingEvent == eFightingEvent.RunAway_warning)
					{
						if (isReelPress)
						{
							// Holding past TUG_CONTINUE_TIME raises the tug multiplier to 1.1 plus
							// 0.05 per rarity, giving 1.3 at rarity 4, and shakes the camera every
							// frame.
							shakePlusDistanceTime += Time.deltaTime;
							if (BF_Define.TUG_CONTINUE_TIME < shakePlusDistanceTime)
							{
								shakePlusDistance = 1.1f + BF_Singleton<BF_DataManager>.Instance.fishData.GetTbFish().Rarity * 0.05f;
								fishInfo.SetNowDistanceFontSize(34);
								BF_Camera.Instance.CameraControllerShake(0.02f, 0.1f);
							}
						}

						// The auto skill fires when the cooldown elapses, except on the tutorial
						// stage or once the fish is dead. The cooldown is rolled again before the
						// skill starts.
						if (partnerSkillDesc.Auto.Unlocked && tbStage.Index != BF_Define.TUTORIAL_STAGE_INDEX && !fish.IsDie())
						{
							partnerAutoSkillFlowTime += Time.deltaTime;
							if (partnerAutoSkillCoolTime <= partnerAutoSkillFlowTime)
							{
								InitPartnerAutoSkillTime();
								ActivePartnerAutoSkill(true);
							}
						}
					}

					if (isBrakeResultBuff && nowFightingEvent == eFightingEvent.None)
					{
						brakeResultBuffTime += Time.deltaTime;
						if (BF_Define.BRAKE_BUFF_TIME <= brakeResultBuffTime)
						{
							brakeResultBuffTime = 0f;
							isBrakeResultBuff = false;
							fish.SetMoveSpeed(fish.NORMAL_MOVE_SPEED);
							BF_Singleton<BF_DataManager>.Instance.fishData.SetBrakeValue(eBrakeResult.Miss);
							fishInfo.SetFishStatus();
						}
					}

					if (BF_Camera.Instance.GetCameraController().ActiveMotorIndex == 16)
					{
						BF_Camera.Instance.CameraControllerShake(0.1f, 0.1f);
					}

					// The skill damage methods write the damage pair and the fish's addHp pair
					// together. When both pairs disagree during a calm fight, one ResultCrack is
					// scheduled 1.5 to 3.3 s later, and isReservedFromCrack blocks another until
					// Cast_ready clears it.
					if (tempTotalFishDamage != totalFishDamage &&
						fish.addHp != fish.tempAddHp &&
						nowFightingEvent == eFightingEvent.None &&
						!isReservedFromCrack)
					{
						isReservedFromCrack = true;
						ObscuredFloat delay = BF_Util.RandomRange(1.5f, 3.3f);
						Invoke("ResultCrack", delay);
					}
				}

				switch (nowFightingEvent)
				{
					case eFightingEvent.RunAway_start:
						break;
					case eFightingEvent.RunAway_pinMove:
						// One tick per second: the bar shows the remaining count, then the count
						// drops by one, and the pin stops after the tick that shows 0. Starting
						// from 5, the ticks show 5, 4, 3, 2, 1 and 0, so the pin stops about 6 s
						// in.
						runawayPinMoveFlowTime += Time.deltaTime;
						if (1f <= runawayPinMoveFlowTime)
						{
							runawayPinMoveFlowTime = 0f;
							brakeBar.SetPinMoveTime(runawayPinMoveMaxTime);
							runawayPinMoveMaxTime--;
							if (runawayPinMoveMaxTime <= -1f)
							{
								StopMovePinForRunAway();
							}
						}

						break;
					case eFightingEvent.RunAway_brake:
						runAwayEffectCanvasGroup.alpha -= Time.deltaTime;
						if (runAwayEffectCanvasGroup.alpha <= 0f)
						{
							SetFightingEvent(eFightingEvent.RunAway_end);
						}

						break;
				}
			}

			// Fish events and statuses update only during a calm fight outside the tutorial.
			if (nowStatus == eInGameStatus.Fighting)
			{
				if (!BF_Singleton_MonoBehaviour<TutorialManager>.Instance.isTutorial)
				{
					if (nowFightingEvent == eFightingEvent.None)
					{
						BF_Singleton<BF_DataManager>.Instance.fishEventData.UpdateFishEvent();
						BF_Singleton<BF_DataManager>.Instance.fishStatusData.UpdateFishStatus();
					}
				}
			}
		}

		/// <summary>
		/// Shows a one-button popup with the protocol text for 400. Closing it stops sound and
		/// restarts the app.
		/// </summary>
		private void ResultCrack()
		{
			string text = BF_Singleton<BF_Localization>.Instance.GetProtocolResult(400);
			BasePopup popup = FlowNavigationHelper.PushSystem<BasePopup>("Popup", null);
			popup.Open(ePopupType.ButtonType1, text, string.Empty, RestartApp, true);
		}

		private void RestartApp()
		{
			StopAllSound();
			BF_Singleton_MonoBehaviour<BF_App>.Instance.RestartApp();
		}

		public void SetLandingLinePosition(int _index, Vector3 _pos)
		{
			landingLine.SetPosition(_index, _pos);
		}

		/// <summary>
		/// Copies the rod line's colors. A hex string that fails to parse leaves that end's color
		/// unchanged.
		/// </summary>
		public void SetLandingLineColors()
		{
			string startHex = rod.rodLine.startHexColor;
			string endHex = rod.rodLine.endHexColor;

			Color color;
			if (ColorUtility.TryParseHtmlString(startHex, out color))
			{
				landingLine.startColor = color;
			}
			if (ColorUtility.TryParseHtmlString(endHex, out color))
			{
				landingLine.endColor = color;
			}
		}

		public void ActiveWaterSplashOnCamera()
		{
			waterSplashOnCamera.ActiveSplash();
		}

		/// <summary>
		/// Damage from the run-away brake. It starts from the active skill damage plus the unlocked
		/// buff percents and is scaled by the Perfect, Good or Miss global. Then it subtracts the
		/// fish's total Dp, multiplies by one minus the fish's Ability[2] and keeps at least 1.
		/// Finally it is capped at maxHp × LIMIT_MAX_FISH_DAMAGE, multiplied by -10 and applied as
		/// addHp.
		/// </summary>
		private void SetBrakeResult(eBrakeResult _areaResult)
		{
			noticeBrakeResult.SetActive(true, _areaResult);

			ObscuredFloat skillDamage = TableData.Instance.GetPartnerSkillActive(partnerSkillDesc.Active.SkillIndex).Damage;

			PartnerSkillBuffDesc[] buffs = partnerSkillDesc.Active.Buffs;
			float totalBuffDmgPer = 0f;
			for (var i = 0; i < buffs.Length; i++)
			{
				if (buffs[i].Unlocked == true)
				{
					tb_PartnerSkillActiveBuffEx tableItem = tb_PartnerSkillActiveBuff.Manager.GetItemBySkillId(buffs[i].SkillId);
					totalBuffDmgPer += tableItem.DamageIncPer;
				}
			}
			// Worked example: damage 100 with 20% in buffs gives 120. A grade value of 1.5 gives
			// 180, Dp 30 leaves 150, and Ability[2] at 0.2 leaves 120.
			skillDamage = skillDamage + (skillDamage * totalBuffDmgPer / 100f);

			if (_areaResult == eBrakeResult.Perfect)
			{
				skillDamage *= BF_Singleton_MonoBehaviour<BF_App>.Instance.GetGlobal(BF_Enum.eGlobal.PARTNER_ACTIVE_SKILL_PERFECT_VALUE);
			}
			else if (_areaResult == eBrakeResult.Good)
			{
				skillDamage *= BF_Singleton_MonoBehaviour<BF_App>.Instance.GetGlobal(BF_Enum.eGlobal.PARTNER_ACTIVE_SKILL_GOOD_VALUE);
			}
			else if (_areaResult == eBrakeResult.Miss)
			{
				skillDamage *= BF_Singleton_MonoBehaviour<BF_App>.Instance.GetGlobal(BF_Enum.eGlobal.PARTNER_ACTIVE_SKILL_MISS_VALUE);
			}

			FishData fishData = BF_Singleton<BF_DataManager>.Instance.fishData;
			tb_FishEx tbFish = BF_Singleton<BF_DataManager>.Instance.fishData.GetTbFish();
			float totalDp = fishData.GetTotalFishAbility(BF_Enum.eFishAbilityType.Dp);
			float totalFishDefenceRate = tbFish.Ability[2];
			skillDamage = (skillDamage - totalDp) * (1f - totalFishDefenceRate);
			if (skillDamage <= 0f)
			{
				skillDamage = 1;
			}

			// The damage popup receives the value before the cap.
			BF_Singleton_MonoBehaviour<BF_PoolManager>.Instance.SpawnEffect(BF_PoolManager.ePoolMgrCategory.Effect, "Effect_Damage", true).GetComponent<FF_InGame_EffectDamage>().Init(this, fish.maxHp, (int)skillDamage, 0, true);
			fish.addHp = skillDamage;
			// Cap example: maxHp 1000 with a limit of 0.1 gives 100, so 120 is cut to 100, and
			// addHp becomes -1000.
			ObscuredFloat limitDamage = fish.maxHp * BF_Singleton_MonoBehaviour<BF_App>.Instance.GetGlobal(BF_Enum.eGlobal.LIMIT_MAX_FISH_DAMAGE);
			if (limitDamage < fish.addHp)
			{
				fish.addHp = limitDamage;
			}

			fish.addHp = fish.addHp * -10f;
			fish.tempAddHp = fish.addHp;
			fish.AddFishHpNew();
			// tempAddHp is negative here, so this raises tempTotalFishDamage, by 1000 in the
			// example.
			tempTotalFishDamage -= fish.tempAddHp;

			// Active skill status effects are reserved only on Perfect or Good. A table index of 0
			// or less means no effect.
			if (_areaResult == eBrakeResult.Perfect || _areaResult == eBrakeResult.Good)
			{
				tb_PartnerSkillActiveEx tbPartnerSkillActive = tb_PartnerSkillActive.Manager.GetItemByIndex(partnerSkillDesc.Active.SkillIndex);

				int statusIndex = tbPartnerSkillActive.SkillStatuseffect;
				if (0 < statusIndex)
				{
					BF_Singleton<BF_DataManager>.Instance.fishStatusData.SetReserveFishStatus(statusIndex, eFishStatusBuffType.Partner_Skill_Active);
				}

				statusIndex = tbPartnerSkillActive.SkillStatuseffect2;
				if (0 < statusIndex)
				{
					BF_Singleton<BF_DataManager>.Instance.fishStatusData.SetReserveFishStatus(statusIndex, eFishStatusBuffType.Partner_Skill_Active);
				}
			}
		}

		public void SetWarningEffect(bool _active)
		{
			warningEffect.SetActive(_active);
		}

		public void SetActiveMoveWaterEffect(bool _active)
		{
			if (fishMoveWaterEffect)
			{
				fishMoveWaterEffect.gameObject.SetActive(_active);
			}
		}

		public void SetMoveWaterEffectPos(Vector3 _pos)
		{
			if (fishMoveWaterEffect)
			{
				fishMoveWaterEffect.transform.localPosition = _pos;
			}
		}

		public void DespawnFishMoveWaterEffect()
		{
			if (fishMoveWaterEffect)
			{
				BF_Singleton_MonoBehaviour<BF_PoolManager>.Instance.DeSpawn(BF_PoolManager.ePoolMgrCategory.Effect, fishMoveWaterEffect);
			}
		}

		private void InitFightingCameraTargetPosition()
		{
			CameraFightingTarget.localPosition = new Vector3(0f, 0f, 60f);
		}

		/// <summary>
		/// The escape notice text depends on the cause, tension or distance, and on the partner. It
		/// is shown with emotion type 2 and duration 0.
		/// </summary>
		public void SetFishEscapePartnerNotice(bool _isTensionFail)
		{
			string key = string.Empty;
			int partnerIndex = GameIoc.PartnerViewModel.GetSelectedPartner().PartnerIndex;
			if (_isTensionFail)
			{
				key = BF_Singleton<BF_Localization>.Instance.GetText("InGame_PartnerNotice_FailTension_" + partnerIndex, eTextCategory.InGame);
			}
			else
			{
				key = BF_Singleton<BF_Localization>.Instance.GetText("InGame_PartnerNotice_FailDistance_" + partnerIndex, eTextCategory.InGame);
			}

			SetPartnerNotice(partnerNoticeParent, key, 2, 0f);
		}

		/// <summary>
		/// Spawns a pooled partner notice under _parent. The field holds the latest notice, which
		/// DespawnInGamePartnerNotice returns to the pool.
		/// </summary>
		public void SetPartnerNotice(Transform _parent, string _info, int _emotionType, float _during)
		{
			inGamePartnerNotice = BF_Singleton_MonoBehaviour<BF_PoolManager>.Instance.SpawnUi(BF_PoolManager.ePoolMgrCategory.Ui, "PartnerNotice", true);
			inGamePartnerNotice.SetParent(_parent);
			inGamePartnerNotice.GetComponent<FF_InGame_PartnerNotice>().Open(_info, _emotionType, _during);
		}

		public void DespawnInGamePartnerNotice()
		{
			if (inGamePartnerNotice)
			{
				BF_Singleton_MonoBehaviour<BF_PoolManager>.Instance.DeSpawn(BF_PoolManager.ePoolMgrCategory.Ui, inGamePartnerNotice);
				inGamePartnerNotice = null;
			}
		}

		/// <summary>
		/// Restarts the auto skill timer with a cooldown rolled between the table's min and max,
		/// each shortened by the unlocked buffs. With 10 to 20 s and buffs cutting 2 and 3, the
		/// roll falls between 8 and 17 s.
		/// </summary>
		private void InitPartnerAutoSkillTime()
		{
			partnerAutoSkillFlowTime = 0f;

			tb_PartnerSkillAutoBuffEx tableItem = null;
			PartnerSkillBuffDesc[] autoSkillBuffDescs = partnerSkillDesc.Auto.Buffs;
			float minusMinTime = 0f;
			float minusMaxTime = 0f;
			for (int i = 0; i < autoSkillBuffDescs.Length; i++)
			{
				PartnerSkillBuffDesc autoSkillBuffDesc = autoSkillBuffDescs[i];
				if (autoSkillBuffDesc.Unlocked == true)
				{
					tableItem = tb_PartnerSkillAutoBuff.Manager.GetItemBySkillId(autoSkillBuffDesc.SkillId);
					minusMinTime += tableItem.MinTimeDe;
					minusMaxTime += tableItem.MaxTimeDe;
				}
			}

			partnerAutoSkillCoolTime = BF_Util.RandomRange(tbPartnerSkillAutoEx.SkillTimeMin - minusMinTime, tbPartnerSkillAutoEx.SkillTimeMax - minusMaxTime);
		}

		/// <summary>
		/// Launches the auto skill: the arrow flies to the fish in 0.5 s and a small partner notice
		/// announces the skill. The damage lands when the arrow arrives.
		/// </summary>
		private void ActivePartnerAutoSkill(bool _isActive)
		{
			SetActiveBrakeArrow(_isActive);
			if (_isActive)
			{
				brakeArrow.LookAt(fishParent);
				brakeArrow.DOMove(fishParent.position, 0.5f, false).OnComplete(OnCompletePartnerAutoSkillArrow);
				BF_Singleton<BF_Sound>.Instance.PlayEffect(BF_Enum.eSound.FX_Skill_Auto);
				Transform partnerNoticeSmallTrans = BF_Singleton_MonoBehaviour<BF_PoolManager>.Instance.SpawnUi(BF_PoolManager.ePoolMgrCategory.Ui, "PartnerNotice_Small", true);
				partnerNoticeSmallTrans.SetParent(partnerNoticeSmallParent);
				partnerNoticeSmall = partnerNoticeSmallTrans.GetComponent<FF_InGame_PartnerNotice_Small>();
				partnerNoticeSmall.OpenAutoSkill();
			}
		}

		/// <summary>
		/// Uses the same damage steps as SetBrakeResult, without the grade multiplier. Both status
		/// effects are reserved whenever their table index is above 0.
		/// </summary>
		private void OnCompletePartnerAutoSkillArrow()
		{
			SetActiveBrakeArrow(false);

			string _effectName = "Water_BrakeEffect";

			Transform tempEffect = BF_Singleton_MonoBehaviour<BF_PoolManager>.Instance.SpawnEffect(BF_PoolManager.ePoolMgrCategory.Effect, _effectName, true);
			tempEffect.parent = null;
			tempEffect.position = brakeArrow.position;

			ObscuredFloat skillDamage = tbPartnerSkillAutoEx.Damage;

			PartnerSkillBuffDesc[] buffs = partnerSkillDesc.Auto.Buffs;
			float totalBuffDmgPer = 0f;
			for (var i = 0; i < buffs.Length; i++)
			{
				if (buffs[i].Unlocked == true)
				{
					tb_PartnerSkillAutoBuffEx tableItem = tb_PartnerSkillAutoBuff.Manager.GetItemBySkillId(buffs[i].SkillId);
					totalBuffDmgPer += tableItem.DamageIncPer;
				}
			}
			skillDamage = skillDamage + (skillDamage * totalBuffDmgPer / 100f);

			FishData fishData = BF_Singleton<BF_DataManager>.Instance.fishData;
			tb_FishEx tbFish = BF_Singleton<BF_DataManager>.Instance.fishData.GetTbFish();
			float totalDp = fishData.GetTotalFishAbility(BF_Enum.eFishAbilityType.Dp);
			float totalFishDefenceRate = tbFish.Ability[2];
			skillDamage = (skillDamage - totalDp) * (1f - totalFishDefenceRate);
			if (skillDamage <= 0f)
			{
				skillDamage = 1;
			}

			BF_Singleton_MonoBehaviour<BF_PoolManager>.Instance.SpawnEffect(BF_PoolManager.ePoolMgrCategory.Effect, "Effect_Damage", true).GetComponent<FF_InGame_EffectDamage>().Init(this, fish.maxHp, (int)skillDamage, 0, true);
			fish.addHp = skillDamage;
			ObscuredFloat limitDamage = fish.maxHp * BF_Singleton_MonoBehaviour<BF_App>.Instance.GetGlobal(BF_Enum.eGlobal.LIMIT_MAX_FISH_DAMAGE);
			if (limitDamage < fish.addHp)
			{
				fish.addHp = limitDamage;
			}

			fish.addHp = fish.addHp * -10f;
			fish.tempAddHp = fish.addHp;
			fish.AddFishHpNew();
			tempTotalFishDamage -= fish.tempAddHp;

			int statusIndex = tbPartnerSkillAutoEx.SkillStatusEffect;
			if (0 < statusIndex)
			{
				BF_Singleton<BF_DataManager>.Instance.fishStatusData.SetReserveFishStatus(statusIndex, eFishStatusBuffType.Partner_Skill_Auto);
			}

			statusIndex = tbPartnerSkillAutoEx.SkillStatusEffect2;
			if (0 < statusIndex)
			{
				BF_Singleton<BF_DataManager>.Instance.fishStatusData.SetReserveFishStatus(statusIndex, eFishStatusBuffType.Partner_Skill_Auto);
			}
		}

		/// <summary>
		/// Revives the fish with the given HP and restores the fight view: the die notice, the info
		/// scale and status, the camera and the active skill button.
		/// </summary>
		public void SetFishResurrection(float _fishHp)
		{
			fish.SetResurrection(_fishHp);
			SetFishDieNoti(false);
			fishInfo.InitFishInfoObjScale();
			fishInfo.SetFishStatus();
			CancelInvokeFishGroggyCamera();
			partnerInfo.activeSkillInfo.SetInteractableActiveSkillButton(true);
			SetFightingCamera(0.2f);
		}

		/// <summary>
		/// True replaces any small notice with the fish-die notice and enlarges the fish info.
		/// False plays the pop-off animation and drops the reference.
		/// </summary>
		public void SetFishDieNoti(bool _isActive)
		{
			if (_isActive)
			{
				if (partnerNoticeSmall != null)
				{
					partnerNoticeSmall.Despawn();
					partnerNoticeSmall = null;
				}

				Transform partnerNoticeSmallTrans = BF_Singleton_MonoBehaviour<BF_PoolManager>.Instance.SpawnUi(BF_PoolManager.ePoolMgrCategory.Ui, "PartnerNotice_Small", true);
				partnerNoticeSmallTrans.SetParent(partnerNoticeSmallParent);
				partnerNoticeSmall = partnerNoticeSmallTrans.GetComponent<FF_InGame_PartnerNotice_Small>();
				partnerNoticeSmall.OpenFishDie();
				fishInfo.SetFishInfoObjChangeScale(true);
			}
			else
			{
				if (partnerNoticeSmall != null)
				{
					partnerNoticeSmall.AniPlayPopOff();
					partnerNoticeSmall = null;
				}
			}
		}

		private void DidCallBack_FullFishTank()
		{
			StopAllSound();
			GoFishTank();
		}

		/// <summary>
		/// Marks the trip to the fish tank scene as coming from in-game, and optionally from the
		/// popup menu, which StartCastReady uses to reopen the menu.
		/// </summary>
		public void GoFishTank(bool _isFromInGamePopupMenu = false)
		{
			BF_Singleton<BF_DataManager>.Instance.isFromInGamePopupMenu = _isFromInGamePopupMenu;
			BF_Singleton<BF_DataManager>.Instance.isFromInGame = true;
			FlowNavigationHelper.ChangeScene(eScene.FishTank, null);
		}

		/// <summary>
		/// Pushes the partner page over this one and hides sky and water until OnForeground
		/// restores them.
		/// </summary>
		public void GoPartner(bool _isFromInGamePopupMenu = false)
		{
			BF_Singleton<BF_DataManager>.Instance.isFromInGamePopupMenu = _isFromInGamePopupMenu;
			FlowNavigationHelper.PushCustomPage(ePageUi.Partner_Ui);
			SetActiveSkyAndWater(false);
		}

		public void StopAllSound()
		{
			BF_Singleton<BF_Sound>.Instance.StopEverything();
		}

		/// <summary>
		/// Starts the sea and gull ambience if it is not already playing. This happens only in
		/// statuses with enum value 0 to 14 or in Fish_escape, Fail or Landing. Fighting turns both
		/// sounds off.
		/// </summary>
		public void PlayEffectSeaRipple()
		{
			if ((0 <= (int)nowStatus && (int)nowStatus < 15) || nowStatus == eInGameStatus.Fish_escape || nowStatus == eInGameStatus.Fail || nowStatus == eInGameStatus.Landing)
			{
				if (!BF_Singleton<BF_Sound>.Instance.IsPlaying(BF_Enum.eSound.FX_Environ_Sea))
				{
					BF_Singleton<BF_Sound>.Instance.PlayEffect(BF_Enum.eSound.FX_Environ_Sea);
				}

				if (!BF_Singleton<BF_Sound>.Instance.IsPlaying(BF_Enum.eSound.FX_Environ_Gull))
				{
					BF_Singleton<BF_Sound>.Instance.PlayEffect(BF_Enum.eSound.FX_Environ_Gull);
				}
			}
		}

		/// <summary>
		/// Pauses or resumes sound for the current state: the ambience in the same statuses
		/// PlayEffectSeaRipple uses, the fight music in Fighting, the cast pin sound, the rod
		/// sounds, and the run-away water and target sounds.
		/// </summary>
		public void CheckPauseInGameSound(bool _isPause)
		{
			if ((0 <= (int)nowStatus && (int)nowStatus < 15) || nowStatus == eInGameStatus.Fish_escape || nowStatus == eInGameStatus.Fail || nowStatus == eInGameStatus.Landing)
			{
				if (_isPause)
				{
					BF_Singleton<BF_Sound>.Instance.StopEffect(BF_Enum.eSound.FX_Environ_Sea);
					BF_Singleton<BF_Sound>.Instance.StopEffect(BF_Enum.eSound.FX_Environ_Gull);
				}
				else
				{
					BF_Singleton<BF_Sound>.Instance.PlayEffect(BF_Enum.eSound.FX_Environ_Sea);
					BF_Singleton<BF_Sound>.Instance.PlayEffect(BF_Enum.eSound.FX_Environ_Gull);
				}
			}
			else if (nowStatus == eInGameStatus.Fighting)
			{
				if (_isPause)
				{
					if (BF_Singleton<BF_Sound>.Instance.IsPlaying(BF_Enum.eSound.BGM_Fighting) || BF_Singleton<BF_Sound>.Instance.IsPlaying(BF_Enum.eSound.BGM_Fighting_Boss))
					{
						BF_Singleton<BF_Sound>.Instance.PauseNowBgm();
					}
				}
				else
				{
					BF_Singleton<BF_Sound>.Instance.PlayNowBgm();
				}
			}

			switch (nowStatus)
			{
				case eInGameStatus.Cast_pinMove:
					if (_isPause)
					{
						if (BF_Singleton<BF_Sound>.Instance.IsPlaying(BF_Enum.eSound.FX_UI_Pin_Cast))
						{
							BF_Singleton<BF_Sound>.Instance.PauseEffect(BF_Enum.eSound.FX_UI_Pin_Cast);
						}
					}
					else
					{
						BF_Singleton<BF_Sound>.Instance.PlayEffect(BF_Enum.eSound.FX_UI_Pin_Cast);
					}
					break;
				case eInGameStatus.Fighting:
					if (_isPause)
					{
						BF_Singleton<BF_Sound>.Instance.StopEffect(BF_Enum.eSound.FX_Rod_Spool);
						BF_Singleton<BF_Sound>.Instance.StopEffect(BF_Enum.eSound.FX_Rod_Unwind);
					}
					else
					{
						// On resume, the unwind sound returns only during a calm fight.
						if (nowFightingEvent == eFightingEvent.None)
						{
							BF_Singleton<BF_Sound>.Instance.PlayEffect(BF_Enum.eSound.FX_Rod_Unwind);
						}
					}
					break;
			}

			switch (nowFightingEvent)
			{
				case eFightingEvent.RunAway_start:
				case eFightingEvent.RunAway_pinMove:
				case eFightingEvent.RunAway_pinStop:
				case eFightingEvent.RunAway_brake_npcAni:
				case eFightingEvent.RunAway_brake_arrow:
					if (_isPause)
					{
						BF_Singleton<BF_Sound>.Instance.PauseEffect(BF_Enum.eSound.FX_Water_Divide);
						if (nowFightingEvent == eFightingEvent.RunAway_pinMove)
						{
							BF_Singleton<BF_Sound>.Instance.PauseEffect(BF_Enum.eSound.FX_UI_Skill_Target);
						}
					}
					else
					{
						BF_Singleton<BF_Sound>.Instance.PlayEffect(BF_Enum.eSound.FX_Water_Divide);
						if (nowFightingEvent == eFightingEvent.RunAway_pinMove)
						{
							BF_Singleton<BF_Sound>.Instance.PlayEffect(BF_Enum.eSound.FX_UI_Skill_Target);
						}
					}
					break;
			}
		}

		public void OnBtnFishTank()
		{
			DidCallBack_FullFishTank();
		}

		/// <summary>
		/// Rebuilds the radar panel for this stage. If the chosen payment, gold or ticket, falls
		/// short, active is cleared on the radar data before display.
		/// </summary>
		private void SetPredatorRadar()
		{
			PredatorRadarData predatorRadarData = BF_Singleton<BF_DataManager>.Instance.playerData.GetPredatorRadar(tbStage.Index);
			tb_PredationInfo tbPredationInfo = TableData.Instance.GetPredationInfo(tbStage.Index, (int)predatorRadarData.radarType);

			if (predatorRadarData.selectRadarCostType == BF_Enum.eRadarCostType.Gold)
			{
				if (!GameIoc.PlayerViewModel.CompareConsumeItemCount(tbPredationInfo.CostIndex, tbPredationInfo.CostCount))
				{
					predatorRadarData.active = false;
				}
			}
			else
			{
				if (GameIoc.InventoryViewModel.CompareStackItemCount(tbPredationInfo.TicketIndex, tbPredationInfo.TicketCount) < 0)
				{
					predatorRadarData.active = false;
				}
			}

			bool isActive = predatorRadarData.active;

			SetRadarOnOff(isActive);

			iconRadar.spriteName = string.Format("radar_{0}", (int)predatorRadarData.radarType);
			int radarRate = BF_Singleton<BF_DataManager>.Instance.playerData.GetRadarRate(tbStage.Index, (int)predatorRadarData.radarType);
			// The shown rate is capped at the table maximum, so 120 with a maximum of 100 shows
			// "100%".
			if (tbPredationInfo.MaxRate < radarRate)
			{
				radarRate = tbPredationInfo.MaxRate;
			}

			Labels["Text_RadarRateInfo"].text = string.Format("{0}%", radarRate);
			Labels["Text_RadarRateInfo"].gameObject.SetActive(isActive);

			int iconId = 0;
			int costCount = 0;
			// The cost icon and count follow the selected payment type.
			if (predatorRadarData.selectRadarCostType == BF_Enum.eRadarCostType.Gold)
			{
				iconId = tbPredationInfo.CostIndex;
				costCount = tbPredationInfo.CostCount;
			}
			else
			{
				iconId = tbPredationInfo.TicketIndex;
				costCount = tbPredationInfo.TicketCount;
			}

			iconRadarCost.spriteName = ResourceHelper.ItemSpriteName(iconId);
			Labels["Text_RadarCost"].text = string.Format("x{0}", costCount);
		}

		/// <summary>
		/// The radar popup calls SetPredatorRadar back on confirm.
		/// </summary>
		public void OnBtnRadarSetting()
		{
			Parameters param = FlowNavigationHelper.SpawnParam();
			param["ingame_ui"] = this;
			param["did_ok"] = new System.Action(SetPredatorRadar);
			FlowNavigationHelper.PushPopup(ePopupUi.InGame_PopupRadar, param);
			BF_Singleton_MonoBehaviour<TutorialManager>.Instance.OnClickTutorialObject();
		}

		private void SetRadarOnOff(bool _isActive)
		{
			radarOnBgObj.SetActive(_isActive);
			Sprites["Image_Radar_Off"].gameObject.SetActive(!_isActive);
			string radarOnOffText = _isActive ? BF_Singleton<BF_Localization>.Instance.GetText("Common_On", eTextCategory.Common) : BF_Singleton<BF_Localization>.Instance.GetText("Common_Off", eTextCategory.Common);
			Labels["Text_RadarOnOff"].text = radarOnOffText;
		}

		private void SetPartnerSkillInfo()
		{
			partnerInfo.SetPartnerSkill();
			SetViewPartnerActiveSkill(false, true);
			partnerInfo.SetActivePartnerBuffParent(true);
			partnerInfo.SetPartnerBuffImage();
		}

		/// <summary>
		/// Stage mode only. It shows a sudden mission for this stage if one exists, otherwise the
		/// stage mission while it is in progress, and hides the button in every other case.
		/// </summary>
		public void SetBtnStageMissionInfo()
		{
			SetActiveBtnStageMissionInfo(false);
			if (BF_Singleton<BF_DataManager>.Instance.inGameType != BF_Enum.eInGameType.Stage)
			{
				return;
			}

			MissionDataInfo missionDataInfo = BF_Singleton<BF_DataManager>.Instance.missionData.GetMissionDataInfoForSudden(tbStage.Index);
			if (missionDataInfo != null)
			{
				SetActiveBtnStageMissionInfo(true);
				tb_MissionSudden tb_MissionSudden = TableData.Instance.GetMissionSudden(missionDataInfo.missionIndex);
				Labels["Text_stageMissionTitle"].text = tb_MissionSudden.GetTitle();
				Labels["Text_stageMissionName"].text = BF_Singleton<BF_DataManager>.Instance.missionData.GetMissionName(tb_MissionSudden.GetName(), missionDataInfo);
				Labels["Text_stageMissionProgress"].text = string.Format("({0} / {1})", missionDataInfo.nowCount, missionDataInfo.target_count);
			}
			else
			{
				missionDataInfo = BF_Singleton<BF_DataManager>.Instance.missionData.GetMissionDataInfoForNowStage(tbStage.Index);
				if (missionDataInfo != null)
				{
					bool existMisson = missionDataInfo.missionStatus == eMissionStatus.Progress;
					SetActiveBtnStageMissionInfo(existMisson);
					if (existMisson)
					{
						tb_MissionStage tb_MissionStage = TableData.Instance.GetMissionStage(missionDataInfo.missionIndex);
						Labels["Text_stageMissionTitle"].text = tb_MissionStage.GetTitle();
						Labels["Text_stageMissionName"].text = BF_Singleton<BF_DataManager>.Instance.missionData.GetMissionName(tb_MissionStage.GetName(), missionDataInfo);
						Labels["Text_stageMissionProgress"].text = string.Format("({0} / {1})", missionDataInfo.nowCount, missionDataInfo.target_count);
					}
				}
			}
		}

		private void SetActiveBtnStageMissionInfo(bool _isActive)
		{
			Buttons["Button_stageMissionInfo"].gameObject.SetActive(_isActive);
		}

		/// <summary>
		/// Opens stage mission info using the same lookup order as SetBtnStageMissionInfo. The
		/// result passed on can be null.
		/// </summary>
		public void OnBtnStageMissionInfo()
		{
			MissionDataInfo missionDataInfo = BF_Singleton<BF_DataManager>.Instance.missionData.GetMissionDataInfoForSudden(tbStage.Index);
			if (missionDataInfo == null)
			{
				missionDataInfo = BF_Singleton<BF_DataManager>.Instance.missionData.GetMissionDataInfoForNowStage(tbStage.Index);
			}

			BF_Singleton_MonoBehaviour<MissionStageStoryManager>.Instance.OpenMissionStageInfo(missionDataInfo);
		}

		/// <summary>
		/// Waits for the shop info request and pushes the shop page only on success.
		/// </summary>
		private IEnumerator RequestShopInfo(Parameters param)
		{
			var waitFor = GameIoc.ViewModel.GetInstance<ShopViewModel>().RequestShopInfo();
			yield return waitFor;
			if (waitFor.IsSuccess())
				FlowNavigationHelper.PushPage(ePageUi.Shop_Ui, param, null);
		}

		public void OnBtnCheat()
		{
			if (BF_Singleton_MonoBehaviour<BF_App>.Instance.IsConnectServer())
			{
				return;
			}

		}

		/// <summary>
		/// Handles a bite result. Only code 1000 is applied, and any other code goes to the default
		/// error handler. The player, coupon item, retry HP and radar rate are updated when
		/// present. Then the bait and biting fish fields are stored, the predator reservation is
		/// copied from the server flag, and the server time is parsed.
		/// </summary>
		private void CallBackServerBiteFishInfo(ResponseContextBase res, int resultCode, Player player, BiteFish biteFish, Item couponItem, RetryInfo retryInfo,
										PredatorRateInfo predatorRateInfo, string server_time)
		{
			if (resultCode == 1000)
			{
				PlayerViewModel playerVm = GameIoc.ViewModel.GetInstance<PlayerViewModel>();
				playerVm.UpdatePlayer(player);
				if (couponItem != null)
				{
					GameIoc.InventoryViewModel.UpdateItem(couponItem);
				}

				if (retryInfo != null)
				{
					BF_Singleton<BF_DataManager>.Instance.fishData.remainFishHp = retryInfo.remain_hp;
				}

				if (predatorRateInfo != null)
				{
					BF_Singleton<BF_DataManager>.Instance.playerData.SetRadarRate(tbStage.Index, predatorRateInfo);
				}

				BF_Singleton<BF_DataManager>.Instance.fishData.serverIsReservePredator = (biteFish.is_predator == 1);
				BF_Singleton<BF_DataManager>.Instance.fishData.serverBait_FishIndex = biteFish.bait_fish_idx;
				BF_Singleton<BF_DataManager>.Instance.fishData.serverBitingFishIndex = biteFish.bite_fish.fish_idx;
				BF_Singleton<BF_DataManager>.Instance.fishData.serverBitingFishSize = biteFish.bite_fish.fish_length;
				BF_Singleton<BF_DataManager>.Instance.fishData.serverBitingFishExp = biteFish.bite_fish.exp;
				BF_Singleton<BF_DataManager>.Instance.fishData.serverBitingFishCoin = biteFish.bite_fish.coin;
				BF_Singleton<BF_DataManager>.Instance.fishData.IsReservePredator = BF_Singleton<BF_DataManager>.Instance.fishData.serverIsReservePredator;

				BF_Singleton_MonoBehaviour<BF_App>.Instance.Parsing_server_time(server_time);

				// On the device bite path, the bar is started later by Bite_ready, which consumes
				// the flag.
				if (!isDeviceCheat)
				{
					StartBiteTimeBar();
				}

				// Equipped items are used up after each applied bite result.
				GameIoc.InventoryViewModel.UseEquipedItem();
			}
			else
			{
				NetworkService.DefaultErrorHandler(res);
			}
		}

		/// <summary>
		/// Starts the bite bar and schedules Bite_action after a random wait between
		/// MIN_BITING_TIME and MAX_BITING_TIME.
		/// </summary>
		private void StartBiteTimeBar()
		{
			BiteTimeBar.StartTime();
			SetInvoke(eCoroutineType.InvokeSetBiteAction, BF_Util.RandomRange(BF_Define.MIN_BITING_TIME, BF_Define.MAX_BITING_TIME));
		}

		/// <summary>
		/// Time the app went to the background, compared on resume against
		/// APP_RESTART_TIME_FOR_BACKGROUND.
		/// </summary>
		private System.DateTime suspendTime;

		/// <summary>
		/// On resume, opens pause if the status value is above 9, the pause button is visible and
		/// pause is not already open. If the app was away longer than
		/// APP_RESTART_TIME_FOR_BACKGROUND minutes, it offers an app restart, except during
		/// Bite_action, Biting and Fighting. In Landing, the restart is offered only while the
		/// landing result popup is not open.
		/// </summary>
		private void OnApplicationPause(bool _bPause)
		{
			if (_bPause)
			{
				suspendTime = BF_Time.GetNowDateTime();
			}
			else
			{
				if (9 < (int)nowStatus && uiButtons_Fishing.activeSelf && Buttons["Button_Pause"].gameObject.activeSelf && !FlowNavigationHelper.HasPopup(ePopupUi.InGame_PopupPause))
				{
					OnBtnPause();
				}

				float appRestartTime = BF_Singleton_MonoBehaviour<BF_App>.Instance.GetGlobal(BF_Enum.eGlobal.APP_RESTART_TIME_FOR_BACKGROUND);
				System.DateTime compareTime = BF_Time.GetNowDateTime().AddMinutes(-appRestartTime);

				// Example: with a limit of 10 minutes and 15 minutes away, suspendTime falls
				// before now minus 10 minutes, so the restart check runs.
				if (suspendTime < compareTime)
				{
					bool isAppRestart = false;
					string text = string.Empty;
					switch (nowStatus)
					{
						case eInGameStatus.Landing:
							if (!FlowNavigationHelper.HasPopup(ePopupUi.Popup_LandingFishHandleResult))
							{
								isAppRestart = true;
								text = BF_Singleton<BF_Localization>.Instance.GetProtocolResult(401);
							}
							break;
						case eInGameStatus.Bite_action:
						case eInGameStatus.Biting:
						case eInGameStatus.Fighting:
							break;
						default:
							isAppRestart = true;
							text = BF_Singleton<BF_Localization>.Instance.GetProtocolResult(401);
							break;
					}

					// BF_App.isAppRestart keeps a second resume from opening another restart
					// popup.
					if (isAppRestart && !BF_Singleton_MonoBehaviour<BF_App>.Instance.isAppRestart)
					{
						StopAllSound();
						BF_Singleton_MonoBehaviour<BF_App>.Instance.isAppRestart = true;
						BF_PopupManager.Open(ePopupType.ButtonType1, text, string.Empty, new System.Action(BF_Singleton_MonoBehaviour<BF_App>.Instance.RestartApp));
					}
				}
			}
		}

		/// <summary>
		/// Set by OnMessageBiteCheat when a bite message has filled the fish data. Bite_ready
		/// clears it and starts the bite bar without a request.
		/// </summary>
		bool isDeviceCheat;

		/// <summary>
		/// Blocks more than one scheduled ResultCrack at a time, and Cast_ready clears it.
		/// </summary>
		[HideInInspector]
		public ObscuredBool isReservedFromCrack;

		/// <summary>
		/// Applies the message's bite response through the same handler as the server call, passing
		/// no coupon, retry or radar data.
		/// </summary>
		private void OnMessageBiteCheat(Popup_DeviceBiteCheat.BiteCheatMessage msg)
		{
			isDeviceCheat = true;
			var res = msg.ResponseContext;
			CallBackServerBiteFishInfo(res, res.code, res.player, res.biteFish, null, null, null, res.server_time);
		}

	}
}
