/*
 * Shows the end-of-fight result screen for a fishing round and walks the player through what
 * follows. SetResult reports success or failure to the server, or to the tutorial during its
 * chapter 3, and the server callbacks store the new player, partner, record, drop and penalty data
 * in fields. OnCompleteFishingResult then calls InvokeResult after a delay. InvokeResult fills
 * either the success popup or the retry/fail popup from those fields and chains the level-up and
 * landing-reward popups. The button handlers sell, keep or gift the fish, or retry or give up.
 * Each path ends in GoRestart, which hides the screen and restarts the in-game flow at Cast_ready.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using DorteTor;
using DorteTor.Data;
using DorteTor.Service;
using DorteTor.Service.Param;

namespace BaseFrame
{
	/// <summary>
	/// Behaves differently for BF_DataManager.inGameType Stage and MasterCup. Most fields are set
	/// by the server callbacks and read later by InvokeResult and the button handlers, so the order
	/// of calls matters.
	/// </summary>
	public class FF_InGame_FishingResult : IBaseUi
	{
		private FF_InGame_Ui inGame;
		/// <summary>
		/// Read from fishData in InvokeResult and used again by the retry, gift and result
		/// handlers, so those handlers depend on InvokeResult having run.
		/// </summary>
		private tb_Fish tbFish;

		[SerializeField] private GameObject popupSuccess;
		[SerializeField] private GameObject fishInfo;
		[SerializeField] private GameObject recordInfo;
		[SerializeField] private GameObject resultObj;
		[SerializeField] private GameObject resultStageObj;
		[SerializeField] private GameObject resultMasterCupObj;
		[SerializeField] private AtlasImage maxPriceIcon;
		[SerializeField] private GameObject[] successRarityIcon;

		[SerializeField] private GameObject resultButtons;
		[SerializeField] private FF_InGame_FishingResult_Record worldRecordInfo;
		[SerializeField] private FF_InGame_FishingResult_Record friendRecordInfo;

		/// <summary>
		/// Saved from the Stage success response and passed to worldRecordInfo.SetPlayerImage when
		/// the success popup is built. friendPlayerImageUrl is stored but the popup calls
		/// SetMyImage instead.
		/// </summary>
		private string worldRecordPlayerImageUrl;
		private string friendPlayerImageUrl;

		private float fishSize;
		private int fishCoin;
		private int fishExp;
		/// <summary>
		/// The player's own best length for this fish, from player_max_length, shown in
		/// my_length_label after unit conversion.
		/// </summary>
		private float playerRecordeFishSize;
		private int gainPartnerExp;

		/// <summary>
		/// Server data about the landed fish: coin, max_growth_coin and present_partner_exp.
		/// OpenLandingFishHandleResult checks it for null and falls back to 0 partner exp.
		/// </summary>
		private AfterLandingInfo afterLandingInfo;

		/// <summary>
		/// Pooled mark transforms spawned by CreateMark, one slot per mark. DespawnAllMark returns
		/// them to the pool and nulls the slots. Init sizes the array to four.
		/// </summary>
		private Transform[] markTrans;
		[SerializeField] private Transform markParent;

		/// <summary>
		/// These "old" values are captured before the server response is applied, so InvokeResult
		/// and CheckPartnerLevelUp can compare them with the updated values to detect a level-up.
		/// </summary>
		private int oldPlayerLevel;

		private int oldPartnerLevel;
		private int oldTier;
		private PartnerDesc partnerDataInfo;

		/// <summary>
		/// Flags that choose which marks CreateMark spawns, in this fixed order: new, best, boss,
		/// predator, mission.
		/// </summary>
		private bool isNew;
		private bool isBest;
		private bool isBoss;
		private bool isPredator;
		private bool isMission;
		/// <summary>
		/// Vertical step in local units between stacked marks, and the delay in seconds between
		/// spawning them.
		/// </summary>
		private int markGapY = -50;
		private float markGapTime = 0.3f;

		/// <summary>
		/// Index into stagePenaltyRate. Max is not a penalty; it is the slot count used to size the
		/// array.
		/// </summary>
		private enum eStagePenaltyType
		{
			Coin,
			Xp,
			RankingPoint,
			FightingAffection,
			FishPresentAffection,
			FishBowlPoint,
			Max,
		}

		[SerializeField] private GameObject popupFail;
		[SerializeField] private Transform partnerNoticeParent;
		[SerializeField] private GameObject[] failRarityIcon;
		[SerializeField] private AtlasImage iconRetryCost;
		private Transform failFishTrans;
		/// <summary>
		/// retryCostIndex is the item used to pay for a retry and retryCost is how many of it are
		/// needed. Both are set on the Stage fail screen and checked by OnBtnRetry.
		/// </summary>
		private int retryCostIndex, retryCost;

		[SerializeField] private GameObject predatorRadarInfo;
		private Transform partnerNotice;
		

		/// <summary>
		/// Set by SetResult and read by every later step to choose between the success and failure
		/// branches.
		/// </summary>
		private bool isSuccess;

		/// <summary>
		/// When true, the result panels are hidden so the caught fish can be viewed. It is toggled
		/// by OnBtnEnjoy and applied by SetEnjoy.
		/// </summary>
		[HideInInspector] public bool isEnjoy;

		/// <summary>
		/// Rank of the local player in the MasterCup response. If the player's nickname is not in
		/// the list, it keeps its previous value.
		/// </summary>
		private int myMasterCupRanking;
		/// <summary>
		/// Merged drops from the last success response, one entry per item index. The landing
		/// reward popup reads it through this component passed as a parameter.
		/// </summary>
		public List<LandingDropItemInfo> landingDropItemList;
		/// <summary>
		/// Values collected by the sell, keep and gift paths and handed to
		/// BF_PopupManager.OpenLandingFishHandleResult once any stage mission info has been
		/// refreshed.
		/// </summary>
		private string fishHandleResult_info, fishHandleResult_title;
		private eLandingFishHandleType landingFishHandleType;
		private int fishHandleResult_getCoin;
		private int fishHandleResult_oldPartnerLevel, fishHandleResult_oldPartnerFishbowlRewardCount, fishHandleResult_oldPartnerFishbowlPoint;
		/// <summary>
		/// Percent reductions, one per eStagePenaltyType up to Max. They are zeroed and refilled on
		/// each success callback, and a value above 0 turns the matching label red.
		/// </summary>
		private int[] stagePenaltyRate;

		/// <summary>
		/// Builds the base UI lookups used by the Labels and Sprites dictionaries, then allocates
		/// the six-slot penalty array. The Korean note lists those slots in enum order.
		/// </summary>
		private void Awake()
		{
			InitInternalButton();
			InitInternalLabel();
			InitInternalSprite();
			InitInternalTexture();

			// 스테이지 패널티 비율
			// 코인  경험치  기여도  어탁호감도  물고기공유호감도  물고기창판포인트
			stagePenaltyRate = new int[(int)eStagePenaltyType.Max];
		}

		/// <summary>
		/// Can be called more than once. The null check on inGame means markTrans and
		/// landingDropItemList are created only on the first call, so later calls keep their
		/// contents. Every call hides the screen until a result arrives.
		/// </summary>
		public void Init(FF_InGame_Ui _inGame)
		{
			if(this.inGame == null)
			{
				this.inGame = _inGame;
				this.markTrans = new Transform[4];
				this.landingDropItemList = new List<LandingDropItemInfo>();
			}
			this.gameObject.SetActive(false);
		}

		/// <summary>
		/// 결과 처리
		/// </summary>
		public void SetResult(bool _isSuccess)
		{
			// isSuccess and partnerDataInfo are stored before any request is sent, because the
			// callbacks and InvokeResult read them later. If IsConnectServer is false, nothing
			// else happens here and the screen stays hidden.
			this.isSuccess = _isSuccess;
			this.partnerDataInfo = GameIoc.PartnerViewModel.GetSelectedPartner();
			if(BF_Singleton_MonoBehaviour<BF_App>.Instance.IsConnectServer())
			{
				if(isSuccess)
				{
					// During tutorial chapter 3, the result is only reported to TutorialManager.
					// No server request is made and OnCompleteFishingResult is not called from
					// this method.
					if(BF_Singleton_MonoBehaviour<TutorialManager>.Instance.isTutorial && BF_Singleton_MonoBehaviour<TutorialManager>.Instance.nowChapterIndex == 3)
					{
						BF_Singleton_MonoBehaviour<TutorialManager>.Instance.CheckTutorialCondition(eTutorialNextConditionType.InGame_Success, 1);
					}
					else
					{
						FishingSuccService req = FishingSuccService.Spawn();
						// The accumulated damage is truncated to an int for the request.
						req.Context.fish_deal = (int)inGame.totalFishDamage;
						if(BF_Singleton<BF_DataManager>.Instance.inGameType == BF_Enum.eInGameType.MasterCup)
						{
							// Only MasterCup sends the fight duration, converted from seconds to
							// milliseconds; for example, 12.345 s becomes 12345.
							req.Context.fgt_dur = (int)(inGame.fightingTime*1000);
						}
						req.Request(true)
							.OnSuccess(res => { CallBackServerFishingSucc(res); })
							.OnError(res => { 
							                 // For result code 1006, all sounds stop and a
							                 // one-button popup is shown whose only action
							                 // restarts the app. Every other code goes to the
							                 // default network error handler.
							                 if(res.code == 1006)
							                 {
									inGame.StopAllSound();
									string desc = BF_Singleton<BF_Localization>.Instance.GetProtocolResult(res.code);
									var popUp = FlowNavigationHelper.PushSystem<BasePopup>("Popup", null);
									popUp.Open(ePopupType.ButtonType1, desc, string.Empty, ()=>{ BF_Singleton_MonoBehaviour<BF_App>.Instance.RestartApp(); }, true);
							                 }
							                 else
							                 {
									NetworkService.DefaultErrorHandler(res.code);
							                 }
							});
					}
				}
				else
				{
					if (BF_Singleton_MonoBehaviour<TutorialManager>.Instance.isTutorial && BF_Singleton_MonoBehaviour<TutorialManager>.Instance.nowChapterIndex == 3)
					{
						BF_Singleton_MonoBehaviour<TutorialManager>.Instance.CheckTutorialCondition(eTutorialNextConditionType.InGame_Fail, 1);
					}
					else
					{
						FishingFailService req = FishingFailService.Spawn();
						// Tells the server whether a predator was involved and how much fish HP
						// was left. The response can update the retry count and radar rate for
						// this stage index.
						req.Context.predator_seen = (BF_Singleton<BF_DataManager>.Instance.fishData.isPredator) ? 1 : 0;
                        req.Context.remain_hp = BF_Singleton<BF_DataManager>.Instance.fishData.remainFishHp;
                            req.Request(true)
						    .OnSuccess(res =>
						    {
								// Both fields are optional in the response and are applied only
								// when present, before the fail screen is scheduled.
								if (res.retry_info != null)
							    {
								    BF_Singleton<BF_DataManager>.Instance.playerData.SetRetryCount(this.inGame.tbStage.Index, res.retry_info.count);
							    }
                                if(res.predator_rate != null)
                                {
                                    BF_Singleton<BF_DataManager>.Instance.playerData.SetRadarRate(this.inGame.tbStage.Index, res.predator_rate);
                                }
							    this.OnCompleteFishingResult();
						    });
					}
				}
			}
		}

		/// <summary>
		/// Handles a successful catch on the server. It snapshots the old player level, tier and
		/// partner level first, then applies the new player data, so InvokeResult can detect a
		/// player level-up. It then resets and recalculates stage penalties, stores the record and
		/// drop data for Stage or the ranking data for MasterCup, and schedules the result screen.
		/// </summary>
		private void CallBackServerFishingSucc(FishingSuccService.ResponseContext res)
		{
			this.oldPlayerLevel = BF_Singleton<BF_DataManager>.Instance.playerData.PlayerLevel.Value;
			this.oldTier = BF_Singleton<BF_DataManager>.Instance.playerData.GetPlayerTier();
			this.oldPartnerLevel = this.partnerDataInfo.Level;

			var playerModel = GameIoc.ViewModel.GetInstance<PlayerViewModel>();
			playerModel.UpdatePlayer(res.player);
			GameIoc.ViewModel.GetInstance<CollectionViewModel>().UpdateFishInfo(BF_Singleton<BF_DataManager>.Instance.fishData.serverBitingFishIndex, res.player_max_length, res.world_record);

			// 스테이지 패널티 
			for (int i = 0; i < this.stagePenaltyRate.Length; ++i)
			{
				// Cleared on every success, so a penalty from an earlier catch never carries over
				// when this one has none.
				this.stagePenaltyRate[i] = 0;
			}

			// 권장레벨보다 높은 레벨로 스테이지 클리어시 패널티 항목
			var recommandLevel = TableData.Instance.GetTier(this.inGame.tbStage.TierMatch).StagePenaltyLevel;

			// Penalties apply only when the player level before the catch is above the tier's
			// StagePenaltyLevel.
			if(recommandLevel < oldPlayerLevel)
			{
				// Picks the first table row whose MinLevel..MaxLevel range contains the level gap
				// and copies its six rates. For example, with recommended level 10 and player
				// level 15, the gap is 5, so a row with MinLevel 1 and MaxLevel 5 is used. If no
				// row matches, all rates stay 0.
				var penaltyTb = TableData.Instance.GetStagePenalityRaw().Values.ToList();

				var diffLevel = oldPlayerLevel - recommandLevel;

				for (int i = 0; i < penaltyTb.Count; ++i)
				{
					var levelData = penaltyTb[i];
					if(levelData.MinLevel <= diffLevel && diffLevel <= levelData.MaxLevel)
					{
						this.stagePenaltyRate[(int)eStagePenaltyType.Coin] = levelData.CoinDec;
						this.stagePenaltyRate[(int)eStagePenaltyType.Xp] = levelData.XpDec;
						this.stagePenaltyRate[(int)eStagePenaltyType.RankingPoint] = levelData.RankpointDec;
						this.stagePenaltyRate[(int)eStagePenaltyType.FightingAffection] = levelData.FightingAffectionDec;
						this.stagePenaltyRate[(int)eStagePenaltyType.FishPresentAffection] = levelData.FishPresentAffectionDec;
						this.stagePenaltyRate[(int)eStagePenaltyType.FishBowlPoint] = levelData.FishbowlPointDec;
						break;
					}
				}
			}

			isNew = res.player_biting_is_new;
			isBest = res.player_biting_is_best;

			this.afterLandingInfo = res.after_landing;
			// The list is cleared for every mode, but only the Stage branch refills it. A
			// MasterCup success therefore leaves it empty and CheckLandingReward shows nothing.
			this.landingDropItemList.Clear();

			// Stage fills drops, world and friend records, partner exp and status, predator radar
			// rate and, when active, the sudden mission for this stage index.
			if (BF_Singleton<BF_DataManager>.Instance.inGameType == BF_Enum.eInGameType.Stage)
			{
				SetDropItem(res);

				worldRecordInfo.SetData(res.world_record);
				worldRecordPlayerImageUrl = res.world_record.pf_img;
				friendRecordInfo.SetData(res.friend_record);
				friendPlayerImageUrl = res.friend_record.pf_img;
				playerRecordeFishSize = res.player_max_length;
				
				this.gainPartnerExp = res.partner_exp;
				GameIoc.PartnerViewModel.UpdatePartnerInfo(res.partner_status);

				// 착수 정보
				afterLandingInfo = res.after_landing;

                // 어탁 레이더 정보
                BF_Singleton<BF_DataManager>.Instance.playerData.SetRadarRate(this.inGame.tbStage.Index, res.predator_rate);

				// 스테이지 미션 정보 
				if(res.sudden_mission_active)
				{
					BF_Singleton<BF_DataManager>.Instance.missionData.SetMissionDataInfo(res.sudden_mission, this.inGame.tbStage.Index);
				}
			}
			else if(BF_Singleton<BF_DataManager>.Instance.inGameType == BF_Enum.eInGameType.MasterCup)
			{
				GameIoc.MasterCupViewModel.masterCupRankingForInGame = res.mc_rankings;
				worldRecordInfo.SetDataMasterCup(res.mc_ranking_wr);

				// With no rankings, the friend record panel gets null. Otherwise the local
				// player's entry is found by exact nickname match and only that entry is used.
				if (res.mc_rankings == null || res.mc_rankings.Count == 0)
				{
					friendRecordInfo.SetDataMasterCup(null);
				}
				else
				{
					for (int i = 0; i < res.mc_rankings.Count; ++i)
					{
						if (string.Equals(res.mc_rankings[i].nickname, BF_Singleton<BF_DataManager>.Instance.playerData.nickName))
						{
							// 서버에서 로그인한 내 유저가 리스트에 몇 등으로 들어왔는지를 내려준다...
							friendRecordInfo.SetDataMasterCup(res.mc_rankings[i]);
							myMasterCupRanking = res.mc_rankings[i].rank;

							if( BF_Singleton<BF_DataManager>.Instance.masterCupType == BF_Enum.eMasterCupType.UFF)
							{
								// For UFF cups, the stored max score is raised, never lowered,
								// when this result's score is higher.
								if (inGame.masterCupInfo.maxScore < res.mc_rankings[i].score)
								{
									inGame.masterCupInfo.maxScore = res.mc_rankings[i].score;
								}
							}
							break;
						}
					}
				}
			}
			// Runs for both modes, so the result screen is scheduled even if no ranking entry
			// matched.
			OnCompleteFishingResult();
		}

		/// <summary>
		/// Adds each dropped thing to its own view model, then records it in landingDropItemList
		/// for display. Every category is skipped when null, so a response without drops leaves the
		/// list empty.
		/// </summary>
		private void SetDropItem(FishingSuccService.ResponseContext _res)
		{
			int itemIndex = 0;
			int itemCount = 0;
			// 드롭 아이템.
			if (_res.drop_items != null)
			{
				for (int i = 0; i < _res.drop_items.Count; ++i)
				{
					var inv = GameIoc.ViewModel.GetInstance<InventoryViewModel>();
					// Each inventory entry is added with count 1 to the inventory model, while the
					// display list uses the entry's own count.
					inv.AddItem(_res.drop_items[i], 1);
						itemIndex = _res.drop_items[i].item_idx;
						itemCount = _res.drop_items[i].count;
						SetDropItemData(itemIndex, itemCount);
				}
			}
			// 파트너 인벤토리
			if (_res.drop_partner_invens != null)
			{
				for (int i = 0; i < _res.drop_partner_invens.Count; ++i)
				{
					var pModel = GameIoc.ViewModel.GetInstance<PartnerViewModel>();
					pModel.AddItem(_res.drop_partner_invens[i], true);
						itemIndex = _res.drop_partner_invens[i].item_idx;
						itemCount = _res.drop_partner_invens[i].count;
						SetDropItemData(itemIndex, itemCount);
				}
			}
			// 상자
			if (_res.drop_supply_boxes != null)
			{
				for (int i = 0; i < _res.drop_supply_boxes.Count; ++i)
				{
					var spModel = GameIoc.ViewModel.GetInstance<SupplyBoxViewModel>();
					spModel.AddSupplyBox(_res.drop_supply_boxes[i], true);
						itemIndex = _res.drop_supply_boxes[i].item_idx;
						itemCount = _res.drop_supply_boxes[i].count;
						SetDropItemData(itemIndex, itemCount);
				}
			}
			// 재화
			if (_res.drop_currencies != null)
			{
				// The four currency fields are each mapped to a fixed item index and listed only
				// when greater than 0.
				if(_res.drop_currencies.coin > 0)
				{
					itemIndex = 6101;
					itemCount = _res.drop_currencies.coin;
					SetDropItemData(itemIndex, itemCount);
				}
				if(_res.drop_currencies.coral > 0)
				{
					itemIndex = 6201;
					itemCount = _res.drop_currencies.coral;
					SetDropItemData(itemIndex, itemCount);
				}
				if(_res.drop_currencies.pearl > 0)
				{
					itemIndex = 6301;
					itemCount = _res.drop_currencies.pearl;
					SetDropItemData(itemIndex, itemCount);
				}
				if(_res.drop_currencies.hook > 0)
				{
					itemIndex = 6001;
					itemCount = _res.drop_currencies.hook;
					SetDropItemData(itemIndex, itemCount);
				}
			}
			// 선물
			if (_res.drop_gifts != null)
			{
				for (int i = 0; i < _res.drop_gifts.Count; ++i)
				{
					itemIndex = _res.drop_gifts[i].item_idx;
					itemCount = _res.drop_gifts[i].item_count;
					SetDropItemData(itemIndex, itemCount);
				}
			}

			// 미션 아이템
			if (_res.perform_missions != null)
			{
				// At most one mission item is listed: the first performed mission whose group has
				// a MissionItem row. Its group's Attr1Value becomes the item index with count 1.
				var missionItemPosInfoList = TableData.Instance.GetMissionItemRaw().Values.ToList();

				foreach (var mission in _res.perform_missions)
				{
					var missionItemPosInfo = missionItemPosInfoList.Find(x => x.MissionGroupIndex == mission.group_idx);
					if(missionItemPosInfo != null)
					{
						var missionGroup = TableData.Instance.GetMissionGroup(mission.group_idx);
						itemIndex = missionGroup.Attr1Value;
						itemCount = 1;
						SetDropItemData(itemIndex, itemCount);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Merges by item index. If index 500 arrives with count 2 and then with count 3, the list
		/// holds one entry with 5.
		/// </summary>
		private void SetDropItemData(int _itemIndex, int _count)
		{
			var landingDropItemInfo = landingDropItemList.Find(x => x.dropItemIndex == _itemIndex);
			if(landingDropItemInfo == null)
			{
				landingDropItemList.Add(new LandingDropItemInfo(_itemIndex, _count));
			}
			else
			{
				landingDropItemInfo.dropItemCount += _count;
			}
		}

		/// <summary>
		/// On a Stage success, the predator radar fail count for this stage is reset; on a Stage
		/// failure it is incremented. Failure also waits 1 second before the screen appears.
		/// </summary>
		private void OnCompleteFishingResult()
		{
			var waitTime = 0f;
			if (isSuccess)
			{
				if(BF_Singleton<BF_DataManager>.Instance.inGameType == BF_Enum.eInGameType.Stage)
				{
					BF_Singleton<BF_DataManager>.Instance.playerData.ResetPredatorRadarFailCount(this.inGame.tbStage.Index);
				}
			}
			else
			{
				if(BF_Singleton<BF_DataManager>.Instance.inGameType == BF_Enum.eInGameType.Stage)
				{
					BF_Singleton<BF_DataManager>.Instance.playerData.AddPredatorRadarFailCount(this.inGame.tbStage.Index);
				}
				waitTime = 1.0f;
			}

			// Invoke finds the method by its string name, so renaming InvokeResult would silently
			// stop the screen from opening.
			Invoke("InvokeResult", waitTime);
		}

		/// <summary>
		/// Builds the visible result. Both popups are hidden first, and then exactly one path runs.
		/// Success fills fish, reward, record and rarity views, then chains the level-up and
		/// landing reward popups. Failure shows the Stage retry popup or the MasterCup fail popup.
		/// </summary>
		private void InvokeResult()
		{
			this.gameObject.SetActive(true);

			BF_Singleton_MonoBehaviour<BF_UiManager>.Instance.topInfo.SetActive(true);

			// Marks are hidden until CreateMark turns them back on, so marks from earlier use stay
			// out of view during setup.
			this.SetViewMark(false);

			tbFish = BF_Singleton<BF_DataManager>.Instance.fishData.GetTbFish();
			popupFail.SetActive(false);
			popupSuccess.SetActive(false);

			if (isSuccess)
			{
				popupSuccess.SetActive(true);

				if(BF_Singleton_MonoBehaviour<BF_App>.Instance.IsConnectServer())
				{
					// Size, coin and exp come from fishData only when connected. Otherwise the
					// values from the previous round stay in place.
					this.fishSize = BF_Singleton<BF_DataManager>.Instance.fishData.serverBitingFishSize;
					this.fishCoin = BF_Singleton<BF_DataManager>.Instance.fishData.serverBitingFishCoin;
					this.fishExp = BF_Singleton<BF_DataManager>.Instance.fishData.serverBitingFishExp;
				}

				isBoss = tbFish.IsBoss();
				isPredator = tbFish.IsPredator();
				isMission = false;

				// The coroutine spawns marks over time while the rest of this method continues
				// filling labels in the same frame.
				StartCoroutine(CreateMark());
				
				Labels["fish_name_landing"].text = tbFish.GetName();
				Labels["fish_length_label"].text = string.Format("{0:F2}", BF_Util.ConvertUnitFishSize(fishSize));
				Labels["fish_cm_label"].text = BF_Singleton<BF_DataManager>.Instance.distanceUnitType.ToString();
				Labels["fish_ponit_label"].text = tbFish.RankPoint.ToString();
				Labels["fish_ponit_label"].color = GetStagePenaltyColor(eStagePenaltyType.RankingPoint);
				// Rank points and their icon are hidden in MasterCup.
				Labels["fish_ponit_label"].gameObject.SetActive(BF_Singleton<BF_DataManager>.Instance.inGameType != BF_Enum.eInGameType.MasterCup);
				Sprites["icon_fish_ponit"].gameObject.SetActive(BF_Singleton<BF_DataManager>.Instance.inGameType != BF_Enum.eInGameType.MasterCup);

				resultStageObj.SetActive(false);
				resultMasterCupObj.SetActive(false);

				if (BF_Singleton<BF_DataManager>.Instance.inGameType == BF_Enum.eInGameType.Stage)
				{
					resultStageObj.SetActive(true);

					int penaltyRate = 0;

					// 상단 
					Labels["Text_ResultValueXp"].text = this.fishExp.ToString();

					// 페널티 경험치
					penaltyRate = stagePenaltyRate[(int)eStagePenaltyType.Xp];
					// Penalty text is shown only for a positive rate and formatted with a minus
					// sign, so a rate of 20 displays "(-20%)". The parent layout is rebuilt right
					// away so the extra text fits in this frame.
					Labels["Text_ResultValueXpPenalty"].gameObject.SetActive(0 < penaltyRate);
					if (0 < penaltyRate)
					{
						Labels["Text_ResultValueXpPenalty"].text = string.Format("({0}%)", -this.stagePenaltyRate[(int)eStagePenaltyType.Xp]);
						RectTransform valueXpRt = Labels["Text_ResultValueXpPenalty"].transform.parent.GetComponent<RectTransform>();
						LayoutRebuilder.ForceRebuildLayoutImmediate(valueXpRt);
					}

					// 파트너 경험치
					Labels["Text_ResultValuePartner"].text = this.gainPartnerExp.ToString();

					// 페널티 파트너 경험치
					penaltyRate = stagePenaltyRate[(int)eStagePenaltyType.FightingAffection];
					Labels["Text_ResultValuePartnerPenalty"].gameObject.SetActive(0 < penaltyRate);
					if (0 < penaltyRate)
					{
						Labels["Text_ResultValuePartnerPenalty"].text = string.Format("({0}%)", -this.stagePenaltyRate[(int)eStagePenaltyType.FightingAffection]);
						RectTransform valuePartnerRt = Labels["Text_ResultValuePartnerPenalty"].transform.parent.GetComponent<RectTransform>();
						LayoutRebuilder.ForceRebuildLayoutImmediate(valuePartnerRt);
					}

					// 하단
					// 판매가격
					Labels["Text_ResultValueSellPrice"].text = afterLandingInfo.coin.ToString();
					Labels["Text_ResultValueSellPrice"].color = GetStagePenaltyColor(eStagePenaltyType.Coin);
					RectTransform rt0 = Labels["Text_ResultValueSellPrice"].transform.parent.GetComponent<RectTransform>();
					LayoutRebuilder.ForceRebuildLayoutImmediate(rt0);

					// "내 보관함에 추가하고 판매가격으로 출력"
					var fishTankModel = GameIoc.ViewModel.GetInstance<FishTankViewModel>();
					// The max-growth price and its currency icon come from FishTankViewModel,
					// using the server's max_growth_coin. It is tinted by the coin penalty like
					// the sell price.
					var itemIdx = fishTankModel.GetFishMaxGrowthCurrencyType(tbFish.Index);
					var itemPrice = fishTankModel.GetFishMaxGrowthCurrencyPrice(tbFish.Index, afterLandingInfo.max_growth_coin);
					maxPriceIcon.spriteName = ResourceHelper.ItemSpriteName(0, itemIdx);
					Labels["Text_ResultValueMax"].text = itemPrice.ToString();
					Labels["Text_ResultValueMax"].color = GetStagePenaltyColor(eStagePenaltyType.Coin);
					RectTransform rt1 = Labels["Text_ResultValueMax"].transform.parent.GetComponent<RectTransform>();
					LayoutRebuilder.ForceRebuildLayoutImmediate(rt1);

					// "어탁호감도	물고기 선물(호감도"
					Labels["Text_ResultValueGift"].text = afterLandingInfo.present_partner_exp.ToString();
					Labels["Text_ResultValueGift"].color = GetStagePenaltyColor(eStagePenaltyType.FishPresentAffection);
					RectTransform rt2 = Labels["Text_ResultValueGift"].transform.parent.GetComponent<RectTransform>();
					LayoutRebuilder.ForceRebuildLayoutImmediate(rt2);
				}
				else
				{
					resultMasterCupObj.SetActive(true);

					string name1 = string.Empty;
					string value1 = string.Empty;
					string name2 = string.Empty;
					string value2 = string.Empty;
					// The first row always shows the rank. The second depends on the cup type:
					// damage for UFF, converted size plus unit for BIG_FISH, or fight time with
					// two decimals for TIME_ATTACK. For any other type, the second row is left
					// empty.
					name1 = BF_Singleton<BF_Localization>.Instance.GetText("MasterCup_Result_Rank", eTextCategory.MasterCup);
					value1 = this.myMasterCupRanking.ToString();

					switch(BF_Singleton<BF_DataManager>.Instance.masterCupType)
					{
						case BF_Enum.eMasterCupType.UFF:
							name2 = BF_Singleton<BF_Localization>.Instance.GetText("MasterCup_Result_Dmg", eTextCategory.MasterCup);
							value2 = ((int)inGame.totalFishDamage).ToString();
							break;

						case BF_Enum.eMasterCupType.BIG_FISH:
							name2 = BF_Singleton<BF_Localization>.Instance.GetText("MasterCup_Result_Size", eTextCategory.MasterCup);
							value2 = string.Format("{0:F2}{1}", BF_Util.ConvertUnitFishSize(fishSize), BF_Singleton<BF_DataManager>.Instance.distanceUnitType.ToString());
							break;
						case BF_Enum.eMasterCupType.TIME_ATTACK:
							name2 = BF_Singleton<BF_Localization>.Instance.GetText("MasterCup_Result_Time", eTextCategory.MasterCup);
							value2 = string.Format("{0:F2}", inGame.fightingTime);
							break;
					}
					
					Labels["Text_ResultName1"].text = name1;
					Labels["Text_ResultValue1"].text = value1;
					Labels["Text_ResultName2"].text = name2;
					Labels["Text_ResultValue2"].text = value2;
				}

				worldRecordInfo.SetPlayerImage(this.worldRecordPlayerImageUrl);
				friendRecordInfo.SetMyImage();
				
				Labels["my_length_label"].text = string.Format("{0:F2}", BF_Util.ConvertUnitFishSize(playerRecordeFishSize));
				Labels["my_sizeUnit"].text = BF_Singleton<BF_DataManager>.Instance.distanceUnitType.ToString();
				
				// Turns on the first Rarity icons and turns off the rest. For example, rarity 3
				// with 5 icons shows icons 0 to 2.
				for (int i = 0; i < successRarityIcon.Length; ++i)
				{
					if (i < tbFish.Rarity)
					{
						successRarityIcon[i].SetActive(true);
					}
					else
					{
						successRarityIcon[i].SetActive(false);
					}
				}

				// The screen always opens in the non-enjoy state. SetEnjoy also shows topInfo
				// again.
				isEnjoy = false;
				SetEnjoy();

				// In auto-play, the fish is kept in the tank automatically after the global close
				// time. The call is by method name through Invoke.
				if (BF_Singleton<BF_DataManager>.Instance.CheckAutoPlay())
				{
					Invoke("OnBtnContainFishTank", BF_Singleton_MonoBehaviour<BF_App>.Instance.GetGlobal(BF_Enum.eGlobal.AUTO_LANDING_CLOSE_TIME));
				}

				// 플레이어가 레벨업을 했는지 확인한다. 
				int newPlayerLevel = BF_Singleton<BF_DataManager>.Instance.playerData.PlayerLevel.Value;

				// If the player levelled up, the level-up popup runs first and calls
				// CheckLandingReward when it closes. Otherwise the landing reward step runs right
				// away.
				if(oldPlayerLevel < newPlayerLevel)
				{
					BF_PopupManager.PopupPlayerLevelUp(oldPlayerLevel, oldTier, CheckLandingReward);
				}
				else
				{
					CheckLandingReward();
				}
			}
			else
			{
				// The in-game partner notice is removed before the fail popup spawns its own
				// notice through SetPartnerNotice.
				inGame.DespawnInGamePartnerNotice();
			   
			   	switch(BF_Singleton<BF_DataManager>.Instance.inGameType)
			   	{
					case BF_Enum.eInGameType.Stage:
						popupFail.SetActive(true);
						
						Labels["fish_name_fail"].text = tbFish.GetName();
						
						for (int i = 0; i < failRarityIcon.Length; ++i)
						{
							if (i < tbFish.Rarity)
							{
								failRarityIcon[i].SetActive(true);
							}
							else
							{
								failRarityIcon[i].SetActive(false);
							}
						}
										
						// 리트라이 횟수에 의한 붕어 리스트 설정
						var retryData = TableData.Instance.GetRetry(tbFish.RetryType);
						var countIndex = BF_Singleton<BF_DataManager>.Instance.playerData.GetRetryCount(this.inGame.tbStage.Index);
                        // The retry count is clamped to the last entry of the cost table. With 3
                        // cost entries, counts 0, 1 and 2 map to themselves, and any higher count
                        // uses index 2. The same index selects both the cost item and the cost
                        // amount.
                        var retryCostIndex = ((retryData.CostIndex.Length - 1) < countIndex) ? (retryData.CostIndex.Length - 1) : countIndex;
						this.retryCostIndex = retryData.CostIndex[retryCostIndex];
						iconRetryCost.spriteName = ResourceHelper.ItemSpriteName(this.retryCostIndex);
						this.retryCost = retryData.CostCount[retryCostIndex];
						Labels["Text_retry_cost_count"].text = string.Format("{0}", this.retryCost);
						// Fills the retry fish display. OnCompleteRetry and GoRestart later call
						// DestroyFish to clear it.
						inGame.retryFishContainer.SetRetryFish();

						// 파트너 텍스트
						var isActivePredatorRadar = BF_Singleton<BF_DataManager>.Instance.fishData.IsReservePredator || BF_Singleton<BF_DataManager>.Instance.fishData.isPredator;
						// The radar info is shown when a predator is reserved or was present. The
						// same flag is passed to SetPartnerNotice.
						predatorRadarInfo.SetActive(isActivePredatorRadar);
						SetPartnerNotice(isActivePredatorRadar);

						// In auto-play, a Stage failure does not retry; GoRestart runs by name
						// after the global retry close time.
						if (BF_Singleton<BF_DataManager>.Instance.CheckAutoPlay())
						{
							Invoke("GoRestart", BF_Singleton_MonoBehaviour<BF_App>.Instance.GetGlobal(BF_Enum.eGlobal.AUTO_RETRY_CLOSE_TIME));
						}
						break;
					case BF_Enum.eInGameType.MasterCup:
						// 마스터컵 관련 실패 
						string failMasterCupMsg = BF_Singleton<BF_Localization>.Instance.GetText("MasterCup_Ingame_Fail", eTextCategory.MasterCup);
						// MasterCup failures have no retry. The popup's action is GoRestart.
						BF_PopupManager.Open(ePopupType.ButtonType0, failMasterCupMsg, string.Empty, GoRestart, false);
						break;
			   	}
			}
		}

		/// <summary>
		/// Red marks a category whose penalty rate is above 0; otherwise white.
		/// </summary>
		private Color GetStagePenaltyColor(eStagePenaltyType _stagePenaltyType)
		{
			return (0 < this.stagePenaltyRate[(int)_stagePenaltyType]) ? Color.red : Color.white;
		}

		/// <summary>
		/// Spawns a pooled PartnerNotice under partnerNoticeParent and opens it with retry text
		/// localized by the selected partner's index. DespawnPartnerNotice returns it to the pool.
		/// </summary>
		private void SetPartnerNotice(bool _isActivePredatorRadar)
		{
			partnerNotice = BF_Singleton_MonoBehaviour<BF_PoolManager>.Instance.SpawnUi(BF_PoolManager.ePoolMgrCategory.Ui, "PartnerNotice");
			partnerNotice.SetParent(partnerNoticeParent);

			string partnerNoticeKey = string.Empty;
			var partnerIndex = partnerDataInfo.PartnerIndex;
			partnerNoticeKey = BF_Singleton<BF_Localization>.Instance.GetText("InGame_PartnerNotice_Retry_" + partnerIndex, eTextCategory.InGame);
			partnerNotice.GetComponent<FF_InGame_PartnerNotice>().Open(partnerNoticeKey);
		}

		/// <summary>
		/// Safe to call when no notice exists; it clears the reference so the same transform is not
		/// despawned twice.
		/// </summary>
		private void DespawnPartnerNotice()
		{
			if(partnerNotice)
			{
				BF_Singleton_MonoBehaviour<BF_PoolManager>.Instance.DeSpawn(BF_PoolManager.ePoolMgrCategory.Ui, partnerNotice);
				partnerNotice = null;
			}
		}

		/// <summary>
		/// Shows the reward effect only when connected and at least one drop was recorded. When it
		/// finishes, ViewLandingReward opens the detailed list. With no drops, the chain stops
		/// here.
		/// </summary>
		private void CheckLandingReward()
		{
			if(BF_Singleton_MonoBehaviour<BF_App>.Instance.IsConnectServer() && 0 < landingDropItemList.Count)
			{
				Parameters param = FlowNavigationHelper.SpawnParam();
				param["did_ok"] = new System.Action(ViewLandingReward);
				FlowNavigationHelper.PushPopup(ePopupUi.Popup_LandingReward_Effect, param);
			}
		}

		/// <summary>
		/// Passes this component so the popup can read landingDropItemList, and checks for a
		/// partner level-up when the popup closes.
		/// </summary>
		private void ViewLandingReward()
		{
			Parameters param = FlowNavigationHelper.SpawnParam();
			param["ff_ingame_fishingresult"] = this;
			param["did_ok"] = new System.Action(CheckPartnerLevelUp);
			FlowNavigationHelper.PushPopup(ePopupUi.Popup_LandingReward, param);
		}

		/// <summary>
		/// Spawns up to one pooled mark per set flag, each with a sound and a wait of markGapTime
		/// before the next. The index goes up only for spawned marks, so marks stack without gaps.
		/// </summary>
		private IEnumerator CreateMark()
		{
			SetViewMark(true);

			int index = 0;
			string info = string.Empty;
			
			if (isNew)
			{
				BF_Singleton<BF_Sound>.Instance.PlayEffect(BF_Enum.eSound.FX_UI_Mark);

				info = "new";
				markTrans[index] = BF_Singleton_MonoBehaviour<BF_PoolManager>.Instance.SpawnUi(BF_PoolManager.ePoolMgrCategory.Ui, "InGame_Result_Mark");
				markTrans[index].SetParent(markParent);
				markTrans[index].localScale = Vector3.one;
				markTrans[index].GetComponent<InGame_Result_Mark>().Init(info);
				// Y offset is index times markGapY, so the first four marks sit at 0, -50, -100
				// and -150.
				markTrans[index].localPosition = new Vector3(0f, index * markGapY, 0f);
				index++;
				yield return new WaitForSeconds(markGapTime);
			}
			
			if (isBest)
			{
				BF_Singleton<BF_Sound>.Instance.PlayEffect(BF_Enum.eSound.FX_UI_Mark);

				info = "new r.";
				markTrans[index] = BF_Singleton_MonoBehaviour<BF_PoolManager>.Instance.SpawnUi(BF_PoolManager.ePoolMgrCategory.Ui, "InGame_Result_Mark");
				markTrans[index].SetParent(markParent);
				markTrans[index].localScale = Vector3.one;
				markTrans[index].GetComponent<InGame_Result_Mark>().Init(info);
				markTrans[index].localPosition = new Vector3(0f, index * markGapY, 0f);
				index++;
				yield return new WaitForSeconds(markGapTime);
			}
			
			if (isBoss)
			{
				BF_Singleton<BF_Sound>.Instance.PlayEffect(BF_Enum.eSound.FX_UI_Mark);

				info = "boss";
				markTrans[index] = BF_Singleton_MonoBehaviour<BF_PoolManager>.Instance.SpawnUi(BF_PoolManager.ePoolMgrCategory.Ui, "InGame_Result_Mark");
				markTrans[index].SetParent(markParent);
				markTrans[index].localScale = Vector3.one;
				markTrans[index].GetComponent<InGame_Result_Mark>().Init(info);
				markTrans[index].localPosition = new Vector3(0f, index * markGapY, 0f);
				index++;
				yield return new WaitForSeconds(markGapTime);
			}
			
			if (isPredator)
			{
				BF_Singleton<BF_Sound>.Instance.PlayEffect(BF_Enum.eSound.FX_UI_Mark);

				info = "predt";
				markTrans[index] = BF_Singleton_MonoBehaviour<BF_PoolManager>.Instance.SpawnUi(BF_PoolManager.ePoolMgrCategory.Ui, "InGame_Result_Mark");
				markTrans[index].SetParent(markParent);
				markTrans[index].localScale = Vector3.one;
				markTrans[index].GetComponent<InGame_Result_Mark>().Init(info);
				markTrans[index].localPosition = new Vector3(0f, index * markGapY, 0f);
				index++;
				yield return new WaitForSeconds(markGapTime);
			}
			
			if (isMission)
			{
				BF_Singleton<BF_Sound>.Instance.PlayEffect(BF_Enum.eSound.FX_UI_Mark);

				info = "mission";
				markTrans[index] = BF_Singleton_MonoBehaviour<BF_PoolManager>.Instance.SpawnUi(BF_PoolManager.ePoolMgrCategory.Ui, "InGame_Result_Mark");
				markTrans[index].SetParent(markParent);
				markTrans[index].localScale = Vector3.one;
				markTrans[index].GetComponent<InGame_Result_Mark>().Init(info);
				markTrans[index].localPosition = new Vector3(0f, index * markGapY, 0f);
			}
			
		}

		/// <summary>
		/// Shows or hides the whole mark container without despawning the marks.
		/// </summary>
		private void SetViewMark(bool isView)
		{
			markParent.gameObject.SetActive(isView);
		}

		/// <summary>
		/// Hides the info, record, result, mark and button panels and topInfo while isEnjoy is
		/// true, and swaps the on/off icons to match.
		/// </summary>
		private void SetEnjoy()
		{
			Sprites["Icon_enjoyOn"].gameObject.SetActive(!this.isEnjoy);
			Sprites["Icon_enjoyOff"].gameObject.SetActive(this.isEnjoy);

			fishInfo.SetActive(!this.isEnjoy);
			recordInfo.SetActive(!this.isEnjoy);
			resultObj.SetActive(!this.isEnjoy);
			SetViewMark(!this.isEnjoy);
			resultButtons.SetActive(!this.isEnjoy);
			
			BF_Singleton_MonoBehaviour<BF_UiManager>.Instance.topInfo.SetActive(!this.isEnjoy);
		}

		// 재시도 ///////////////////////////////////////////////////
		public void OnBtnRetry()
		{
            // Checks the owned count of the cost item against retryCost. If it is short, a lack
            // message is shown. Otherwise the player is asked to confirm, and CallBackRetry runs
            // on confirm.
            int nowItemCount = GameIoc.PlayerViewModel.GetConsumeItemCount(this.retryCostIndex);
            if(nowItemCount < this.retryCost)
            {
                string t = BF_Singleton<BF_Localization>.Instance.GetText("Common_Lack", eTextCategory.Common);
                string msg = string.Format(t, BF_Singleton_MonoBehaviour<BF_App>.Instance.GetConsumeItemName(this.retryCostIndex));
                BF_PopupManager.Open(ePopupType.ButtonType1, msg);
            }
            else
            {
                string msg = BF_Singleton<BF_Localization>.Instance.GetText("InGame_Popup_Retry", eTextCategory.InGame);
				BF_PopupManager.Open(ePopupType.ButtonType2, msg, string.Empty, CallBackRetry);
            }
        }

		/// <summary>
		/// The server charges the retry and returns the new retry count and player state; both are
		/// applied before the round restarts. When not connected, nothing happens.
		/// </summary>
		private void CallBackRetry()
		{
			if(BF_Singleton_MonoBehaviour<BF_App>.Instance.IsConnectServer())
			{
				RetryFishingService req = RetryFishingService.Spawn();
				req.Context.stage_idx = this.inGame.tbStage.Index;
				req.Request(true)
					.OnSuccess(res =>
					{
						BF_Singleton<BF_DataManager>.Instance.playerData.SetRetryCount(this.inGame.tbStage.Index, res.retry_info.count);
						var playerModel = GameIoc.ViewModel.GetInstance<PlayerViewModel>();
						playerModel.UpdatePlayer(res.player);
						OnCompleteRetry();
					});
			}
		}

		/// <summary>
		/// Clears the retry fish and partner notice, hides the screen and restarts at Cast_ready
		/// with both flags true.
		/// </summary>
		private void OnCompleteRetry()
		{
			inGame.retryFishContainer.DestroyFish();
			DespawnPartnerNotice();
			gameObject.SetActive(false);
			inGame.Restart(eInGameStatus.Cast_ready, true, true);
		}

		// 포기
		public void OnBtnGiveUp()
		{
			// Giving up ends the retry on the server before GoRestart runs. When not connected,
			// nothing happens.
			BF_Singleton<BF_Sound>.Instance.PlayUiButtonSound();

			if(BF_Singleton_MonoBehaviour<BF_App>.Instance.IsConnectServer())
			{
				RetryFishingEndService req = RetryFishingEndService.Spawn();
				req.Context.stage_idx = this.inGame.tbStage.Index;
				req.Request(true).OnSuccess(res =>
				{
					GoRestart();
				});
			}
		}

		// 재시작
		public void OnBtnRestart()
		{
			BF_Singleton<BF_Sound>.Instance.PlayUiButtonSound();
			GoRestart();
		}

		/// <summary>
		/// Common exit for every result path. For Stage, it resets this stage's retry count to 0
		/// and clears the retry fish and notice. Marks are despawned only after a success. Success
		/// on Stage also refreshes the mart main menu. The restart flag is the inverse of
		/// isSuccess.
		/// </summary>
		public void GoRestart()
		{
			if (BF_Singleton<BF_DataManager>.Instance.inGameType == BF_Enum.eInGameType.Stage)
			{
				BF_Singleton<BF_DataManager>.Instance.playerData.SetRetryCount(this.inGame.tbStage.Index, 0);
				this.inGame.retryFishContainer.DestroyFish();
				DespawnPartnerNotice();
			}

			if (isSuccess)
			{
				DespawnAllMark();
			}

			if (BF_Singleton<BF_DataManager>.Instance.inGameType == BF_Enum.eInGameType.Stage && isSuccess)
			{
				inGame.SetNewMartMainMenu();
			}

			// Cancels any pending Invoke calls on the NPC before the restart.
			inGame.npc.CancelInvoke();

			gameObject.SetActive(false);
			
			inGame.Restart(eInGameStatus.Cast_ready, !isSuccess, false);
		}

		/// <summary>
		/// Sells the caught fish. Online, the player data comes from the server; offline, fishCoin
		/// is added locally. Both paths lead to PopupResultSellFish.
		/// </summary>
		public void OnBtnSellFish()
		{
			BF_Singleton<BF_Sound>.Instance.PlayUiButtonSound();

			if(BF_Singleton_MonoBehaviour<BF_App>.Instance.IsConnectServer())
			{
				CaughtFishSellService req = CaughtFishSellService.Spawn();
				req.Request(true)
				.OnSuccess(res =>
				{
						var playerModel = GameIoc.ViewModel.GetInstance<PlayerViewModel>();
						playerModel.UpdatePlayer(res.player);
						PopupResultSellFish();
				})
				.OnError(res =>
				{
						ErrorConnectServer(res.code);
				});
			}
			else
			{
				GameIoc.PlayerViewModel.AddCoin(fishCoin);
				PopupResultSellFish();
			}
		}

		/// <summary>
		/// Fills the handle-result fields for a sale. The coin shown is fishCoin, and the partner
		/// and fishbowl values are 0 because nothing changes there.
		/// </summary>
		private void PopupResultSellFish()
		{
			this.fishHandleResult_info = BF_Singleton<BF_Localization>.Instance.GetText("InGame_PopupSellInfo", eTextCategory.InGame);
			this.fishHandleResult_title = string.Empty;
			this.landingFishHandleType = eLandingFishHandleType.Sell;
			this.fishHandleResult_getCoin = this.fishCoin;
			this.fishHandleResult_oldPartnerLevel = 0;
			this.fishHandleResult_oldPartnerFishbowlRewardCount = 0;
			this.fishHandleResult_oldPartnerFishbowlPoint = 0;
			CheckStageMissionInfo();
		}

		/// <summary>
		/// Puts the caught fish in the tank. This is also the auto-play action after a success.
		/// Unlike selling, it always sends a request, even when not connected.
		/// </summary>
		public void OnBtnContainFishTank()
		{
			BF_Singleton<BF_Sound>.Instance.PlayUiButtonSound();

			var fishTankViewModel = GameIoc.ViewModel.GetInstance<FishTankViewModel>();

			CaughtFishPutService req = CaughtFishPutService.Spawn();
			req.Request(true)
			.OnSuccess(res =>
					{
							GameIoc.PlayerViewModel.UpdatePlayer(res.player);
							var serverFish = res.fish;
							fishTankViewModel.AddHaveFish(serverFish);
							PopupResultContainFish();
					})
			.OnError(res =>
					{
							ErrorConnectServer(res.code);
					});
		}

		/// <summary>
		/// Same as the sell result, but with the Contain type and no coin.
		/// </summary>
		private void PopupResultContainFish()
		{
			this.fishHandleResult_info = BF_Singleton<BF_Localization>.Instance.GetText("InGame_PopupAddFishTankInfo", eTextCategory.InGame);
			this.fishHandleResult_title = string.Empty;
			this.landingFishHandleType = eLandingFishHandleType.Contain;
			this.fishHandleResult_getCoin = 0;
			this.fishHandleResult_oldPartnerLevel = 0;
			this.fishHandleResult_oldPartnerFishbowlRewardCount = 0;
			this.fishHandleResult_oldPartnerFishbowlPoint = 0;
			CheckStageMissionInfo();
		}

		/// <summary>
		/// Snapshots the partner level and fishbowl state before the gift request, because the
		/// response overwrites them. The result popup compares the snapshot with the new values,
		/// and CheckPartnerLevelUp compares oldPartnerLevel.
		/// </summary>
		public void OnBtnPartnerGift()
		{
			BF_Singleton<BF_Sound>.Instance.PlayUiButtonSound();

			// 물고기 선물하기 전에 레벨과 그릇의 정보를 갖고 있는다. 
			this.oldPartnerLevel = GameIoc.PartnerViewModel.GetSelectedPartner().Level;
			this.fishHandleResult_oldPartnerLevel = oldPartnerLevel;
			var fishBowlRewardInfo = GameIoc.PartnerViewModel.GetFishBowlByPartnerIndex(GameIoc.PartnerViewModel.GetSelectedPartner().PartnerIndex);
			// The normalized fishbowl point is truncated to an int reward count.
			this.fishHandleResult_oldPartnerFishbowlRewardCount = (int)fishBowlRewardInfo.PointNormalize.Value;
			this.fishHandleResult_oldPartnerFishbowlPoint = fishBowlRewardInfo.Point;

			PresentPartnerFishService req = PresentPartnerFishService.Spawn();
			var reqContext = req.Context;
			reqContext.fishbowl_id = GameIoc.PartnerViewModel.GetFishBowlByPartnerIndex().FishBowlId;
			reqContext.fish_idx = tbFish.Index;
			reqContext.partner_idx = partnerDataInfo.PartnerIndex;
			
			req.Request(true)
				.OnSuccess(res =>
				{
					GameIoc.PartnerViewModel.UpdatePartnerInfo(res.partner_status);
					GameIoc.PartnerViewModel.ReplaceFishbowl(res.user_fishbowl);
					PopupResultPartnerGift();
				})
				.OnError(res =>
				{
					ErrorConnectServer(res.code);
				});
		}

		/// <summary>
		/// Does not reset the old partner and fishbowl fields, unlike the sell and keep paths, so
		/// the values saved in OnBtnPartnerGift reach the result popup.
		/// </summary>
		private void PopupResultPartnerGift()
		{
			string resultInfo = BF_Singleton<BF_Localization>.Instance.GetText("PartnerDescription_ItemGift", eTextCategory.Partner);
			var partnerIndex = partnerDataInfo.PartnerIndex;
			var partnerName = TableData.Instance.GetPartner(partnerIndex).GetName();
			var fishName = tbFish.GetName();
			this.fishHandleResult_info = string.Format(resultInfo, partnerName, fishName);
			this.fishHandleResult_title = string.Empty;
			this.landingFishHandleType = eLandingFishHandleType.Gift;
			this.fishHandleResult_getCoin = 0;
			CheckStageMissionInfo();
		}

		/// <summary>
		/// Looks for a sudden mission on this stage first, then the stage's current mission. If
		/// either is found, its data is refreshed from the server before the result popup opens.
		/// With neither, the popup opens directly.
		/// </summary>
		private void CheckStageMissionInfo()
		{
			var missionDataInfo = BF_Singleton<BF_DataManager>.Instance.missionData.GetMissionDataInfoForSudden(this.inGame.tbStage.Index);
			if (missionDataInfo == null)
			{
				missionDataInfo = BF_Singleton<BF_DataManager>.Instance.missionData.GetMissionDataInfoForNowStage(this.inGame.tbStage.Index);
			}

			if (missionDataInfo != null)
			{
				MissionInfoService req = MissionInfoService.Spawn();
				req.Context.mission_idx = missionDataInfo.missionIndex;
				req.Request(true)
					.OnSuccess(res => { OnCompleteServerStageMissionInfo(res); });
			}
			else
			{
				OpenLandingFishHandleResult();
			}
		}

		private void OnCompleteServerStageMissionInfo(MissionInfoService.ResponseContext res)
		{
			BF_Singleton<BF_DataManager>.Instance.missionData.SetMissionDataInfo(res.mission, this.inGame.tbStage.Index);
			OpenLandingFishHandleResult();
		}

		/// <summary>
		/// The popup gets GoRestart as its close action. CheckPartnerLevelUp runs right after
		/// opening, not when the popup closes.
		/// </summary>
		private void OpenLandingFishHandleResult()
		{
			BF_PopupManager.OpenLandingFishHandleResult(this.fishHandleResult_info, this.fishHandleResult_title, 
				landingFishHandleType, this.fishHandleResult_getCoin,
				this.fishHandleResult_oldPartnerLevel, (this.afterLandingInfo != null) ? this.afterLandingInfo.present_partner_exp : 0,
				this.fishHandleResult_oldPartnerFishbowlRewardCount, fishHandleResult_oldPartnerFishbowlPoint, GoRestart);
			CheckPartnerLevelUp();
		}

		/// <summary>
		/// Compares the selected partner's current level with oldPartnerLevel and updates
		/// oldPartnerLevel after showing the popup. A second call after the same level-up therefore
		/// does not show it again.
		/// </summary>
		private void CheckPartnerLevelUp()
		{
			// 만약 파트너의 레벨이 올랐으면 연출을 띄워준다. 
			var nextPartnerLevel = GameIoc.PartnerViewModel.GetSelectedPartner().Level;
			if (oldPartnerLevel < nextPartnerLevel)
			{
				BF_PopupManager.PopupPartnerLevelUp();
				oldPartnerLevel = nextPartnerLevel;
			}
		}

		/// <summary>
		/// Toggles the view mode and reapplies all panel visibility through SetEnjoy.
		/// </summary>
		public void OnBtnEnjoy()
		{
			BF_Singleton<BF_Sound>.Instance.PlayUiButtonSound();
			this.isEnjoy = !this.isEnjoy;
			SetEnjoy();
		}

		public void OnBtnShare()
		{
			BF_Singleton<BF_Sound>.Instance.PlayUiButtonSound();
			BF_Singleton_MonoBehaviour<BF_App>.Instance.ActiveShare(0);
		}

		/// <summary>
		/// Returns every spawned mark to the pool and nulls its slot. Empty slots are skipped.
		/// </summary>
		private void DespawnAllMark()
		{
			for (int i = 0; i < markTrans.Length; ++i)
			{
				if (markTrans[i] != null)
				{
					BF_Singleton_MonoBehaviour<BF_PoolManager>.Instance.DeSpawn(BF_PoolManager.ePoolMgrCategory.Ui, markTrans[i]);
					markTrans[i] = null;
				}
			}
		}

		/// <summary>
		/// ErrNetFishSendedToAquarium gets a notice popup whose action reloads the owned fish list.
		/// Every other code uses the default network handler.
		/// </summary>
		private void ErrorConnectServer(int _resultCode)
		{
			ProtocolResultCode code = (ProtocolResultCode)_resultCode;
			switch(code)
			{
				// 수족관에 넣으려던 붕어가 넣을수 없는 조건일 경우 다시 보관함 리스트 갱신
				case ProtocolResultCode.ErrNetFishSendedToAquarium:
					string popupTitle = BF_Singleton<BF_Localization>.Instance.GetTextCommon("Common_Notify");
					string popupDesc = BF_Singleton<BF_Localization>.Instance.GetProtocolResult(_resultCode);
					var popupType = "Popup";
					var popupComp = FlowNavigationHelper.PushSystem<BasePopup>(popupType);
					popupComp.Open(ePopupType.ButtonType1, popupDesc, popupTitle, GetFishList);
					break;
				default:
					NetworkService.DefaultErrorHandler(_resultCode);
					break;
			}
		}

		/// <summary>
		/// Requests the fish list with aquarium_idx 0, replaces the local owned-fish list with the
		/// response, and then leaves the result screen through GoRestart.
		/// </summary>
		private void GetFishList()
		{
			var fishTankViewModel = GameIoc.ViewModel.GetInstance<FishTankViewModel>();

			FishListService req = FishListService.Spawn();
			req.Context.aquarium_idx = 0;
			req.Request(true)
			   .OnSuccess(res =>
			           {
				fishTankViewModel.ClearHaveFishList();
				fishTankViewModel.UpdateHaveFishes(res.fishes);
				GoRestart();
			           });
		}
	}
}
