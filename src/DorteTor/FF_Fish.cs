/*
 * Drives one hooked fish through a fishing fight and its catch, escape or predation. SetStatus and
 * SetFightingEvent switch phases; each phase sets HP, direction, jump type and speed, then calls
 * ChangeDirect. ChangeDirect either starts a tweened jump through Jump or turns fishParent left,
 * right, outward or back on a timer. Each frame, Update moves fishParent, turns tension-bar
 * crossings into HP damage in CheckTensionDamage, turns reel input into distance in
 * UpdateDistance, and checks for catch, predation and event jumps. Tween callbacks such as
 * CompleteJumpDown clear jumpType and resume steering after a jump lands. HP, distance and the
 * camera-follow target are shared with inGame, and an instance initialised as predator takes over
 * during predation.
 */
using UnityEngine;
using System.Collections;
using BaseFrame;
using static BaseFrame.BF_Enum;
using DG.Tweening;
using DorteTor.Data;
using HedgehogTeam.EasyTouch;
using CodeStage.AntiCheat.ObscuredTypes;

namespace DorteTor
{
	/// <summary>
	/// Init must run before any SetStatus call, because every phase reads inGame and fishAni.
	/// Bite_action or Predation must run before Fighting, since they set fishParent, initFishPos,
	/// maxHp and the scale that later phases rely on.
	/// </summary>
	public class FF_Fish : MonoBehaviour 
	{
		/// <summary>
		/// Left and Right are -1 and 1, so CompleteJumpDown can cast a random sign straight to a
		/// direction. Jump makes ChangeDirect start a tween instead of turning. None is the dying
		/// direction, which SetAngle turns to 180 degrees.
		/// </summary>
		public enum eFishMoveDirect
		{
			None = -10,

			Left	= -1,
			Far		=  0,
			Right	=  1,

			Jump	=  2,

			MAX,
		}

		/// <summary>
		/// Chooses which tween Jump builds and what CompleteJumpDown does on landing. None means no
		/// jump is running, and Update starts predation or event jumps only while it is None.
		/// </summary>
		public enum eJumpType
		{
			None = 0,
			Bite,
			Catch,
			Escape,

			Predation_prey,
			Predation_predator,

			Normal,
		}

		/// <summary>
		/// Direction applied by the next ChangeDirect call. After a left or right turn,
		/// ChangeDirect flips it in advance so the following timed call swaps sides.
		/// </summary>
		eFishMoveDirect moveDirect = eFishMoveDirect.None;
		/// <summary>
		/// Last side the fish actually steered. CompleteJumpDown resumes on this side after
		/// non-bite jumps, and BitePredatorFish reads it on the prey to choose its rotation in the
		/// predator's mouth.
		/// </summary>
		[HideInInspector] public bool isBeforeMoveLeft = false;
		[HideInInspector] public eJumpType jumpType = eJumpType.None;

		#region ### 고정 기획 수치 ###
		FF_InGame_Ui inGame;
		float targetAngle;
		[HideInInspector] public tb_FishEx tbFish;
		/// <summary>
		/// Speed once the fish is dead, halved for whales by SetMoveSpeed. NORMAL and STUN speeds
		/// both default to 2, so a fever changes nothing unless those public fields are changed.
		/// </summary>
		float DIE_MOVE_SPEED = 0.5f;
		[HideInInspector] public float NORMAL_MOVE_SPEED = 2f;
		[HideInInspector] public float STUN_MOVE_SPEED = 2f;
		float moveSpeed;

		/// <summary>
		/// nowHp is clamped to maxHp by both HP paths. addHp is the pending change AddFishHpNew
		/// consumes (negative for damage), and tempAddHp keeps a copy for
		/// inGame.tempTotalFishDamage. startNowHp is the HP the fight began with, which can be
		/// below maxHp on a retry.
		/// </summary>
		[HideInInspector] public ObscuredFloat		nowHp;
		[HideInInspector] public ObscuredFloat		addHp;
		[HideInInspector] public ObscuredFloat		tempAddHp;
		[HideInInspector] public ObscuredFloat		maxHp;
		[HideInInspector] public ObscuredFloat		startNowHp;

		/// <summary>
		/// Update does nothing until a bite or a predation sets this; an escape clears it.
		/// </summary>
		bool enableMove = false;
		GameObject fishMouthObj;
		[HideInInspector] public bool isLanding = false;

		/// <summary>
		/// Suffix of the pooled jump and splash effect names, chosen from the fish length by
		/// SetFishScale while fighting.
		/// </summary>
		int 		waterParticleIndex;
		Transform 	waterFishJumpUpEffect;
		Transform 	waterFishJumpDownEffect;

		FF_FishAni		fishAni;

		[HideInInspector] public bool		isPredator = false;

		bool isRunAway = false;
		bool isForceDirect;

		eFishMoveDirect forceMoveDirect;

		/// <summary>
		/// Point where the fish surfaces after a bite. CompleteBiteJumpTop and
		/// CompleteBitePredatorJumpTop drop fishParent back here.
		/// </summary>
		Vector3			initFishPos;
		/// <summary>
		/// Height fishParent is held at during the fight; predation starts the predator 2 below it.
		/// </summary>
		readonly float INIT_FISH_POS_Y = -1f;
		readonly int   INIT_LIMIT_X = 2;

		Vector3 jumpBeforePos;
		/// <summary>
		/// Working position for fishParent. Update steers its x and UpdateDistance rewrites its z
		/// from nowDistance. The y written to fishParent always comes from fightingFishPosY
		/// instead.
		/// </summary>
		Vector3 fishPos;

		/// <summary>
		/// Last event passed to SetFightingEvent; Update and UpdateDistance branch on it every
		/// frame.
		/// </summary>
		eFightingEvent 	fightingEvent;
		eInGameStatus	status;
		#endregion

        // 물고기와 파티클효과등을 Child에 넣어주기 위한 부모 ===
        [HideInInspector] public Transform 		fishParent;
		BoxCollider		fishCollider;
		QuickTap		fishTap;
		QuickSwipe		fishSwipe;
		
        [HideInInspector] public float nowDistance;     // 현재 캐스팅위치, ~ maxDistance 까지 이동
		[HideInInspector] public float maxDistance;     // 물고기 초기 이동

        /// <summary>
        /// Peak heights of the bite jump and the predator-bite jump, reset to 3 each time a bite or
        /// a predation starts.
        /// </summary>
        [HideInInspector] public float biteJumpHeight;
        [HideInInspector] public float bitePredatorJumpHeight;

        float limitPosX;
        float fightingFishPosY;
        /// <summary>
        /// Set when Update forces a turn at a side limit. ChangeDirect then keeps that forced side
        /// for one more timed period instead of flipping it.
        /// </summary>
        bool isCheckLimitX;
        /// <summary>
        /// Collects frame time so side limits are checked about every 0.3 seconds rather than every
        /// frame.
        /// </summary>
        float limitFishMoveLRCheckTime;
        /// <summary>
        /// One-shot request: the next steering frame of Update shows the fish info panel and clears
        /// this flag.
        /// </summary>
        bool isActiveFishInfo;
		float attackTime;
		float totalAttackSpeed;
		float normalJumpActiveRandomTime;

		float totalEventScoreForHp;
        float addEventScorePerReduceHpValue;
        float addEventScoreDistanceValue;

		/// <summary>
		/// Screen position of fishParent from the last Update, used there to decide whether the
		/// camera target slides left or right.
		/// </summary>
		[HideInInspector] public Vector3 fishScreenPos;

		bool isWhale;

		/// <summary>
		/// When set, the next catch jump first moves fishParent to a fixed x and z and clears the
		/// flag.
		/// </summary>
		[HideInInspector] public bool isCheatFishCatch = false;

		/// <summary>
		/// Length of a fish-event jump, read when the event starts; half is spent rising and half
		/// falling.
		/// </summary>
		float maxEventTime;

		/// <summary>
		/// Biting sizes below this use the normal jump, splash and struggle sounds; larger sizes
		/// use the large variants.
		/// </summary>
		const int fishSizeForWaterSound = 17000;

		/// <summary>
		/// isGroggyReelPress lets reeling haul a dead fish by a share of maxDistance per second. A
		/// delayed call after death sets it, and every status change clears it. isReservedGroggy
		/// holds that delayed call back until a run-away ends.
		/// </summary>
		bool isGroggyReelPress;
		bool isReservedGroggy;

		/// <summary>
		/// Whale-only rotation played during the slow-motion catch; CoroutineCatchAni kills it if
		/// it is still active.
		/// </summary>
		Sequence sqWhileCatchJump;

		void Awake()
		{
		}

		/// <summary>
		/// Stores the UI and records in the shared fish data whether this instance is the predator.
		/// It also makes sure an FF_FishAni exists for PlayAni.
		/// </summary>
		public void Init(FF_InGame_Ui _inGame, bool _isPredator = false)
		{
			inGame 		= _inGame;
			isPredator 	= _isPredator;
			fishAni		= gameObject.AddOrGetComponent<FF_FishAni>();

			BF_Singleton<BF_DataManager>.Instance.fishData.isPredator = isPredator;
		}

		/// <summary>
		/// Whales move at half the requested speed, so NORMAL_MOVE_SPEED 2 becomes 1.
		/// </summary>
		public void SetMoveSpeed(float _speed) 
		{
			if(isWhale)
				_speed /= 2f;

			moveSpeed = _speed; 
		}

		/// <summary>
		/// Each phase sets up position, HP and jump state, and most end in ChangeDirect. Every call
		/// finishes by cancelling a pending groggy timer and clearing isGroggyReelPress, so groggy
		/// hauling never carries over into a new phase.
		/// </summary>
		public void SetStatus(eInGameStatus _status)
		{
			status = _status;
			switch(_status)
			{
				case eInGameStatus.Bite_action :

					isReservedGroggy = false;
					// Reparents under the shared fish parent and starts the fight at the lure's
					// casting distance.
					fishParent = inGame.fishParent;
					transform.SetParent(fishParent);
					nowDistance = inGame.rod.lure.castingDistance;

					fishMouthObj = GetFishMouthObj();

					// 기획 수치 가져오기 (테이블)
					tbFish 			= BF_Singleton<BF_DataManager>.Instance.fishData.GetTbFish();
					maxHp 			= tbFish.Ability[5];
					// A first attempt starts at full HP. A retry reuses remainFishHp, which
					// Fish_escape saved in stage mode.
					nowHp 			= inGame.retryCount == 0 ? (float) maxHp : BF_Singleton<BF_DataManager>.Instance.fishData.remainFishHp;
					// A retry with no HP left restarts at a global fraction of maxHp; with maxHp
					// 1000 and a fraction of 0.5 that is 500.
					if(nowHp <= 0)
					{
						nowHp = maxHp * BF_Singleton_MonoBehaviour<BF_App>.Instance.GetGlobal(eGlobal.RETRY_FISH_HP_VALUE);
					}
					startNowHp		= nowHp;
					isWhale 		= tbFish.IsWhale();

					fishAni.SetFishAni(tbFish.FishType);

					fightingFishPosY = INIT_FISH_POS_Y;
					// The fish surfaces at x 0, at a z proportional to the casting distance.
					initFishPos = new Vector3(0f, fightingFishPosY, nowDistance / BF_Define.CALCULATE_CASTING_FISH_POS_FOR_DISTANCE);
					fishPos = initFishPos;
					fishParent.position = fishPos;
					fishParent.localEulerAngles = Vector3.zero;

					transform.localPosition 	= Vector3.zero;
					transform.localEulerAngles 	= Vector3.zero;

					// Online, the size comes from the server, except in the tutorial and when a
					// predator is reserved, which use fixed lengths. Offline, the table minimum is
					// used. Passing true also picks the splash effect set.
					if(BF_Singleton_MonoBehaviour<BF_App>.Instance.IsConnectServer())
					{
						if(BF_Singleton_MonoBehaviour<TutorialManager>.Instance.isTutorial)
						{
							SetFishScale(10000f, true);
						}
						else if(BF_Singleton<BF_DataManager>.Instance.fishData.IsReservePredator)
						{
							SetFishScale(8000f, true);
						}
						else
						{
							SetFishScale(BF_Singleton<BF_DataManager>.Instance.fishData.serverBitingFishSize, true);
						}
					}
					else
					{
						SetFishScale(tbFish.MinLength, true);
					}

			        totalEventScoreForHp = 0f;
			        // HP per event-score step is maxHp / (25 + FishLevel / 2); maxHp 1000 at level
			        // 10 gives 1000 / 30, about 33.3.
			        addEventScorePerReduceHpValue = maxHp / (25f + tbFish.FishLevel / 2f);
			        BF_Singleton<BF_DataManager>.Instance.fishEventData.InitFishEvent(tbFish);
					BF_Singleton<BF_DataManager>.Instance.fishStatusData.InitFishStatus();

					biteJumpHeight = 3f;
					// Works out to one minus the reel speed, so 0.2 gives 0.8; predation adds 0.3
					// to the same value.
					totalAttackSpeed = (100 - 100 * BF_Singleton<BF_DataManager>.Instance.playerData.GetReelSpeed()) / 100;

					limitPosX 	= INIT_LIMIT_X;

					enableMove 	= true;

					isRunAway = false;

					SetMoveSpeed(NORMAL_MOVE_SPEED);
					isActiveFishInfo = false;

					// Starts the bite jump. The fish hangs near the top until SetStatus(Fighting)
					// drops it through CompleteBiteJumpTop.
					jumpType = eJumpType.Bite;
					moveDirect = eFishMoveDirect.Jump;
					ChangeDirect();

					inGame.fishInfo.SetFishStatus();


					break;

				case eInGameStatus.Biting :
					
					// Records the line-length ability as the distance ceiling that groggy hauling
					// scales with.
					maxDistance 	= inGame.GetTotalPlayerAbility(eAbilityType.LineLength);

					break;

				// Runs on the predator instance. It takes over predatorParent, copies the prey's
				// distance, and starts 2 below water level, slightly farther out than a Bone004
				// object found under inGame.fishParent.
				case eInGameStatus.Predation :

					fishParent = inGame.predatorParent;
					transform.SetParent(fishParent);
					nowDistance 	= inGame.fish.nowDistance;
					maxDistance 	= inGame.GetTotalPlayerAbility(eAbilityType.LineLength);

					tb_FishEx tbPredatorFish = BF_Singleton<BF_DataManager>.Instance.fishData.GetPredatorFish();
					// The predator always starts at full HP from its own table row.
					nowHp 			= tbPredatorFish.Ability[5];
					maxHp 			= nowHp;
					isWhale 		= tbPredatorFish.IsWhale();

					fishAni.SetFishAni(tbPredatorFish.FishType);

					fightingFishPosY = INIT_FISH_POS_Y;

					Vector3 predatorFishPos = BF_Util.FindObject(inGame.fishParent.gameObject, "Bone004", false).transform.position;
					initFishPos = new Vector3(predatorFishPos.x, fightingFishPosY - 2f, predatorFishPos.z + 0.1f);
					fishPos = initFishPos;
					inGame.predatorParent.position = fishPos;
					inGame.predatorParent.localEulerAngles = Vector3.zero;

					transform.localPosition 	= Vector3.zero;
					transform.localEulerAngles 	= Vector3.zero;

					if(BF_Singleton_MonoBehaviour<BF_App>.Instance.IsConnectServer())
					{
						SetFishScale(BF_Singleton<BF_DataManager>.Instance.fishData.serverBitingFishSize, true);
					}
					else
					{
						SetFishScale(tbPredatorFish.MinLength, true);
					}

			        totalEventScoreForHp = 0f;
			        addEventScorePerReduceHpValue = maxHp / (25f + tbPredatorFish.FishLevel / 2f);
			        BF_Singleton<BF_DataManager>.Instance.fishEventData.InitFishEvent(tbPredatorFish);
					BF_Singleton<BF_DataManager>.Instance.fishStatusData.InitFishStatus();

					bitePredatorJumpHeight = 3f;
					totalAttackSpeed = (100 - 100 * BF_Singleton<BF_DataManager>.Instance.playerData.GetReelSpeed()) / 100 + 0.3f;

					limitPosX 	= INIT_LIMIT_X;

					enableMove 	= true;

					isRunAway = false;

					SetMoveSpeed(NORMAL_MOVE_SPEED);
					isActiveFishInfo = false;

					jumpType = eJumpType.Predation_predator;
					moveDirect = eFishMoveDirect.Jump;
					ChangeDirect();

					inGame.fishInfo.SetFishStatus();

					break;

				case eInGameStatus.Fighting :

					// Drops whichever bite jump is hanging at its peak back to initFishPos;
					// CompleteJumpDown then resumes steering.
					SetNormalJumpActiveRandomTime();

					if(isPredator)
					{
						CompleteBitePredatorJumpTop();
					}
					else
					{
						CompleteBiteJumpTop();
					}

					inGame.fishInfo.SetHp();

					break;

				case eInGameStatus.Fish_catch :

					BF_Singleton<BF_Sound>.Instance.PlayEffect(eSound.Jingle_Landing);

					jumpType = eJumpType.Catch;
					moveDirect = eFishMoveDirect.Jump;
					ChangeDirect();

					inGame.fishInfo.SetActive(false);
					isActiveFishInfo = false;

					break;

				// Switches to a display pose at a fixed world position and the non-fighting scale,
				// then hooks tap and swipe on the skinned mesh child. Assigning fresh event
				// objects drops listeners from any earlier landing.
				case eInGameStatus.Landing :


					jumpType = eJumpType.None;

					fishParent.position 			= Vector3.zero;
					fishParent.localEulerAngles 	= Vector3.zero;

					transform.position      		= new Vector3(0.634f, 2.914f, 2.626f);
					transform.localRotation 		= Quaternion.Euler(new Vector3(-90f, 0, 25f));

					if(BF_Singleton_MonoBehaviour<BF_App>.Instance.IsConnectServer())
					{
						SetFishScale(BF_Singleton<BF_DataManager>.Instance.fishData.serverBitingFishSize, false);
					}
					else
					{
						SetFishScale(tbFish.MinLength, false);
					}

					GameObject fishMeshObj = gameObject.GetComponentInChildren<SkinnedMeshRenderer>().gameObject;
					fishCollider          			= fishMeshObj.AddOrGetComponent<BoxCollider>();
					fishTap               			= fishMeshObj.AddOrGetComponent<QuickTap>();
					fishTap.onTap         			= new QuickTap.OnTap();
					fishTap.onTap.AddListener(PlayLandingStruggleFromTouch);
					fishSwipe             			= fishMeshObj.AddOrGetComponent<QuickSwipe>();
					fishSwipe.onSwipeAction         = new QuickSwipe.OnSwipeAction();
					fishSwipe.onSwipeAction.AddListener(PlayLandingFishSwipe);

					PlayLandingStruggle();

					break;

				case eInGameStatus.Fish_escape :

					// Stage mode keeps the remaining HP so a retry resumes from it. Clearing
					// enableMove stops Update from moving the fish.
					if(BF_Singleton<BF_DataManager>.Instance.inGameType == eInGameType.Stage)
						BF_Singleton<BF_DataManager>.Instance.fishData.remainFishHp = (int)nowHp;
					enableMove = false;

					jumpType = eJumpType.Escape;
					moveDirect = eFishMoveDirect.Jump;
					ChangeDirect();

					inGame.fishInfo.SetActive(false);
					isActiveFishInfo = false;

					break;

				case eInGameStatus.Fail:
					
					break;
			}

			CancelInvokeSetGroggyReelPress();
		}

		/// <summary>
		/// Sets speed and the info panel for fever and run-away events. Events whose case is empty
		/// only update fightingEvent, which Update and UpdateDistance read.
		/// </summary>
		public void SetFightingEvent(eFightingEvent _event)
		{
			fightingEvent = _event;

			switch(_event)
			{
				case eFightingEvent.None :
				case eFightingEvent.Fever_end :

					SetMoveSpeed(NORMAL_MOVE_SPEED);
					inGame.fishInfo.SetFishStatus();

					break;

				case eFightingEvent.Fever_start :

					SetMoveSpeed(STUN_MOVE_SPEED);
					inGame.fishInfo.SetFishStatus();

					break;

				// Run-away freezes steering: isRunAway stops ChangeDirect from rescheduling, speed
				// drops to 0, and the fish faces straight out.
				case eFightingEvent.RunAway_start :

					isRunAway = true;

					inGame.fishInfo.SetActive(false);
					isActiveFishInfo = false;

					SetMoveSpeed(0f);
					moveDirect = eFishMoveDirect.Far;
					ChangeDirect();
							
					break;

				case eFightingEvent.RunAway_pinMove :

					break;

				case eFightingEvent.RunAway_pinStop :

					inGame.fishInfo.SetActive(false);

					break;

				case eFightingEvent.RunAway_brake_npcAni :

					break;

				case eFightingEvent.RunAway_brake_arrow :

					break;

				case eFightingEvent.RunAway_brake :

					break;

				// Steering restarts from the Far direction, so this ChangeDirect faces outward,
				// schedules the next turn and queues Right for it. A groggy timer held back by
				// SetFishDie starts here.
				case eFightingEvent.RunAway_end :

					isActiveFishInfo = true;

					isRunAway = false;
					ChangeDirect();
					SetMoveSpeed(NORMAL_MOVE_SPEED);

					if(isReservedGroggy)
					{
						isReservedGroggy = false;
						Invoke("SetGroggyReelPress", BF_Singleton_MonoBehaviour<BF_App>.Instance.GetGlobal(eGlobal.FISH_EVENT_CHECK_TIME));
					}

					break;
			}
		}

		/// <summary>
		/// Cancels any pending timed call first, so only one turn timer exists. Jump hands off to
		/// Jump. Otherwise fishParent turns to SetAngle's yaw, and while the fish is alive and not
		/// running away the next call is scheduled after Random.Range(2, 5), which with integers
		/// gives 2, 3 or 4 seconds.
		/// </summary>
		void ChangeDirect()
		{
			CancelInvoke("ChangeDirect");

	        if (moveDirect == eFishMoveDirect.Jump)
			{
	            Jump();
	            return;
	        }

			targetAngle = SetAngle(moveDirect);

	        if (moveDirect != eFishMoveDirect.Jump) 
			{
	            fishParent.localEulerAngles = new Vector3(0f, targetAngle, 0f);

	            if (moveDirect != eFishMoveDirect.None) 
				{
	                if (moveDirect == eFishMoveDirect.Left)
	                    isBeforeMoveLeft = true;
	                else
	                    isBeforeMoveLeft = false;
	            }
	        }

	        if (moveDirect != eFishMoveDirect.Jump && !isRunAway && !IsDie()) 
			{
	            float randomTime = Random.Range(2, 5);
	            Invoke("ChangeDirect", randomTime);

	            // After a forced limit turn, the flag is cleared without flipping, so the forced
	            // side is applied again on the next timed call. Otherwise the direction is flipped
	            // in advance, and Far or None become Right.
	            if (isCheckLimitX) 
				{
	                isCheckLimitX = false;
	            }
				else 
				{
	                if (moveDirect == eFishMoveDirect.Right)
	                    moveDirect = eFishMoveDirect.Left;
	                else
	                    moveDirect = eFishMoveDirect.Right;
	            }
	        }
		}

	    /// <summary>
	    /// Yaw around y for each direction: Far 0 faces +z, Right 90 and Left -90 steer along x,
	    /// and None 180 faces back. Jump has no case and would give 0.
	    /// </summary>
	    float SetAngle(eFishMoveDirect _direct)
		{
	        float angle = 0f;
	        switch (_direct)
			{
	            case eFishMoveDirect.None:
	                angle = 180f;
	                break;
	            case eFishMoveDirect.Far:
	                angle = 0f;
	                break;
	            case eFishMoveDirect.Left:
	                angle = -90f;
	                break;
	            case eFishMoveDirect.Right:
	                angle = 90f;
	                break;
	        }
	        return angle;
	    }

		/// <summary>
		/// Looks up named children under this fish. The mouth is where the line is attached, and
		/// Fish_root is where a bitten prey is parented.
		/// </summary>
		GameObject GetFishRootObj()
		{
			return BF_Util.FindObject(gameObject, "Fish_root", false);
		}
		GameObject GetFishMouthObj()
		{
			return BF_Util.FindObject(gameObject, "Fish_mouth", false);
		}

		public void SetFishMouthObj()
		{
			fishMouthObj = GetFishMouthObj();
		}

	    /// <summary>
	    /// Plays the jump sound and animation, hides the moving-water effect and spawns a splash,
	    /// then builds the tween for jumpType. The prey jump has no completion callback, and the
	    /// bite jump stops near its peak.
	    /// </summary>
	    void Jump()
		{
			if(jumpType == eJumpType.Predation_predator)
			{
				BF_Singleton<BF_Sound>.Instance.PlayEffect(eSound.FX_Water_Jump_Large);
				PlayAni(eFishAni.landing_idle);
			}
			else
			{
				// No jump sound during a catch, because SetStatus has just played the landing
				// jingle.
				if(status != eInGameStatus.Fish_catch)
				{
					if(BF_Singleton<BF_DataManager>.Instance.fishData.serverBitingFishSize < fishSizeForWaterSound)
						BF_Singleton<BF_Sound>.Instance.PlayEffect(eSound.FX_Water_Jump);
					else
						BF_Singleton<BF_Sound>.Instance.PlayEffect(eSound.FX_Water_Jump_Large);
				}

				if(isWhale)
				{
					if(status != eInGameStatus.Fish_catch)
					{
						BF_Singleton<BF_Sound>.Instance.PlayEffect(eSound.FX_Fish_Whale);
					}

					PlayAni(eFishAni.landing_idle);
				}
				else
				{
					PlayAni(eFishAni.Struggle);
				}
			}

			inGame.SetActiveMoveWaterEffect(false);
			SpawnWaterFishJumpUpEffect(transform.position);

	        switch (jumpType)
			{
	            case eJumpType.Bite:
				{
					if(isWhale)
					{
						transform.localEulerAngles = new Vector3(-30f, -90f, 0f);
						Sequence sq = DOTween.Sequence();
						// Rises to biteJumpHeight in 0.5 s, then CompleteBiteJumpTopRotation
						// settles it at height 2.9 over the start point.
						sq.Append(fishParent.DOMove(new Vector3(fishParent.position.x, biteJumpHeight, fishParent.position.z), 0.5f));
						sq.Insert(0f, transform.DOLocalRotate(new Vector3(-30f, -90f, -60f), 0.5f));
						sq.OnComplete(CompleteBiteJumpTopRotation);
					}
					else
					{
						transform.localEulerAngles = new Vector3(-45f, -90f, 0);
						fishParent.DOMove(new Vector3(fishParent.position.x, biteJumpHeight, fishParent.position.z), 0.5f).OnComplete(CompleteBiteJumpTopRotation);
					}

					break;
				}

	            case eJumpType.Catch:
				{
					if(isCheatFishCatch)
					{
						isCheatFishCatch = false;
						fishParent.position = new Vector3(0.67f, fishParent.position.y, 2.34f);
					}

					fishParent.localEulerAngles = Vector3.zero;

					// Catch height is random between 5 and 5.5. After the 1 s rise,
					// CompleteCatchJump starts the slow-motion pause.
					float catchHeight = BF_Util.RandomRange(5f, 5.5f);

					if(isWhale)
					{
						transform.localEulerAngles = new Vector3(-30f, -90f, 60f);
						Sequence sq = DOTween.Sequence();
						sq.Append(fishParent.DOMove(new Vector3(fishParent.position.x, catchHeight, fishParent.position.z), 1f).SetEase(Ease.OutCirc));
						sq.Insert(0f, transform.DOLocalRotate(new Vector3(-30f, -90f, 20f), 1f));
						sq.OnComplete(CompleteCatchJump);
					}
					else
					{
						transform.localEulerAngles = new Vector3(-45f, -90f, 0);
						fishParent.DOMove(new Vector3(fishParent.position.x, catchHeight, fishParent.position.z), 1f).SetEase(Ease.OutCirc).OnComplete(CompleteCatchJump);
					}

					break;
				}

	            // Goes up to height 2 and back under water in 1 s; CompleteJumpDown then hides the
	            // fish and fails the fight.
	            case eJumpType.Escape:
				{
					if(isWhale)
					{
						Sequence sq = DOTween.Sequence();
						sq.Append(fishParent.DOMoveY(2f, 0.5f).SetEase(Ease.OutCirc));
						sq.Append(fishParent.DOMoveY(-1.1f, 0.5f).SetEase(Ease.InCirc));
						sq.Insert(0f, transform.DOLocalRotate(new Vector3(-15f, 0, -120f), 1f));
						sq.OnComplete(CompleteJumpDown);
					}
					else
					{
						fishParent.localEulerAngles = Vector3.zero;

						transform.localEulerAngles = new Vector3(-45f, -90f, 0);

						jumpBeforePos = fishParent.position;
						Sequence sq = DOTween.Sequence();
						sq.Append(fishParent.DOMoveY(2f, 0.5f).SetEase(Ease.OutCirc));
						sq.Append(fishParent.DOMoveY(-0.5f, 0.5f).SetEase(Ease.InCirc));
						sq.Insert(0f, transform.DOLocalRotate(new Vector3(45f, -90f, 0f), 1f));
						sq.OnComplete(CompleteJumpDown);
					}

					break;
				}

				// Only lifts the prey to 1.5; from then on it moves with the predator once
				// BitePredatorFish reparents it.
				case eJumpType.Predation_prey :
					
					jumpBeforePos = fishParent.position;
					Sequence sqPrey = DOTween.Sequence();
					sqPrey.Append(fishParent.DOMoveY(1.5f, 0.5f).SetEase(Ease.OutCirc));
					break;

				case eJumpType.Predation_predator :
					
					// The predator rises after 0.5 s, and CheckPreyPosition runs on every tween
					// update to catch the moment of the bite.
					jumpBeforePos = inGame.predatorParent.position;
					Sequence sqq = DOTween.Sequence();
					sqq.SetDelay(0.5f);
					sqq.Append(inGame.predatorParent.DOMoveY(bitePredatorJumpHeight, 0.5f).SetEase(Ease.OutCirc));
					sqq.OnUpdate(CheckPreyPosition);
					sqq.Insert(0f, transform.DOLocalRotate(new Vector3(-40f, -180f, 0f), 0f));
					sqq.OnComplete(OnCompletePredatorJumpBite);
					break;

	            case eJumpType.Normal:
				{
					// Rises to 2 and falls to -2.5 over maxEventTime, so 2 s gives 1 s each way.
					// Meanwhile Update keeps moving the fish forward at half speed.
					BF_Camera.Instance.SetInstanceZoom(0.1f);

					jumpBeforePos = fishParent.position;

					if(isWhale)
					{
						Sequence sqq2 = DOTween.Sequence();
						sqq2.Append(fishParent.DOMoveY(2f, maxEventTime / 2f).SetEase(Ease.OutCirc));
						sqq2.Append(fishParent.DOMoveY(-2.5f, maxEventTime / 2f).SetEase(Ease.InCirc));
						sqq2.Insert(0f, transform.DOLocalRotate(new Vector3(-15f, 0, -120f), 1f));
						sqq2.OnComplete(CompleteJumpDown);
					}
					else
					{
						Sequence sqq2 = DOTween.Sequence();
						sqq2.Append(fishParent.DOMoveY(2f, maxEventTime / 2f).SetEase(Ease.OutCirc));
						sqq2.Append(fishParent.DOMoveY(-2.5f, maxEventTime / 2f).SetEase(Ease.InCirc));
						sqq2.Insert(0f, transform.DOLocalRotate(new Vector3(15f, 0, 0f), 1f));
						sqq2.OnComplete(CompleteJumpDown);
					}

					break;
				}
			}
		}

		/// <summary>
		/// Ends the bite rise hanging at height 2.9, 0.1 left of initFishPos. Nothing lands it
		/// until the Fighting status.
		/// </summary>
		void CompleteBiteJumpTopRotation()
		{
			if(isWhale == false)
			{
				transform.DOLocalRotate(new Vector3(-30f, -90f, 0f), 0.5f);
			}

			fishParent.DOMove(new Vector3(initFishPos.x - 0.1f, 2.9f, initFishPos.z), 0.5f);
		}

		/// <summary>
		/// Second half of the bite jump, started by SetStatus(Fighting): a 0.3 s drop to
		/// initFishPos followed by the normal landing.
		/// </summary>
		void CompleteBiteJumpTop()
		{
			if(isWhale == false)
			{
				transform.DOLocalRotate(new Vector3(45f, -90f, 0f), 0.3f);
			}

			fishParent.DOMove(initFishPos, 0.3f).OnComplete(CompleteJumpDown);
		}

		/// <summary>
		/// Runs on the predator at each tween update. Until the prey's parent is named Fish_root,
		/// it compares the height of Bone004 under inGame.fishParent with this fish's Fish_root.
		/// When the bone is above 1 and not above Fish_root, it snaps the prey to this fish's
		/// height and bites. After BitePredatorFish reparents inGame.fishTransform under Fish_root,
		/// the parent-name test stops repeats.
		/// </summary>
		void CheckPreyPosition()
		{
			if(inGame.fish.transform.parent.name != "Fish_root")
			{
				float preyFishRootPosY = GetFishRootObj().transform.position.y;
				float predatorFishMouthPosY = BF_Util.FindObject(inGame.fishParent.gameObject, "Bone004", false).transform.position.y;
				if(1f < predatorFishMouthPosY && predatorFishMouthPosY <= preyFishRootPosY)
				{
					inGame.fish.transform.position = new Vector3(inGame.fish.transform.position.x, gameObject.transform.position.y, inGame.fish.transform.position.z);
					BitePredatorFish();
				}
			}
		}

		/// <summary>
		/// Attaches the prey under this fish's Fish_root, rotated according to the prey's last
		/// steering side. It then plays the bitten animation on both fish and anchors the camera to
		/// predatorParent.
		/// </summary>
		void BitePredatorFish()
		{
			BF_Vibration.BitePredator();
			inGame.fishTransform.SetParent(GetFishRootObj().transform);
			if(inGame.fish.isBeforeMoveLeft)
			{
				inGame.fishTransform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 100f));
			}
			else
			{
				inGame.fishTransform.localRotation = Quaternion.Euler(new Vector3(0f, 180f, -100f));
			}
			inGame.fish.PlayAni(eFishAni.f_bitten);
			PlayAni(eFishAni.f_bitten);
			BF_Camera.Instance.SetCameraControllerAnchor(11, inGame.predatorParent);
		}

		/// <summary>
		/// After the predator's bite peak, plays the jingle, moves the camera, and keeps lifting
		/// predatorParent to height 2 over 5 s.
		/// </summary>
		public void OnCompletePredatorJumpBite()
		{
			BF_Singleton<BF_Sound>.Instance.PlayEffect(eSound.Jingle_Bite_Predator);
			inGame.SetPredationCameraMove();
			Sequence sq = DOTween.Sequence();
			sq.Append(inGame.predatorParent.DOMoveY(2f, 5f).SetEase(Ease.OutCirc));
		}

		public void CompleteBitePredatorJumpTop()
		{
			fishParent.DOMove(initFishPos, 0.5f).OnComplete(CompleteJumpDown);
		}

	    /// <summary>
	    /// Shared landing for bite, escape, event and predator jumps. It plays the splash, shakes
	    /// the camera for scale 2 or more (0.1 below 3, 0.2 from 3), then either fails the fight on
	    /// an escape or picks a new steering direction. jumpType is cleared last, because Update
	    /// starts new predation or event jumps only while it is None.
	    /// </summary>
	    void CompleteJumpDown()
		{
			if(BF_Singleton<BF_DataManager>.Instance.fishData.serverBitingFishSize < fishSizeForWaterSound)
				BF_Singleton<BF_Sound>.Instance.PlayEffect(eSound.FX_Water_Splash);
			else
				BF_Singleton<BF_Sound>.Instance.PlayEffect(eSound.FX_Water_Splash_Large);

			transform.localEulerAngles = Vector3.zero;
			PlayAni(eFishAni.f_swim);

	        switch (jumpType)
			{
	            case eJumpType.Bite :
				{
					isActiveFishInfo = true;
                    BF_Singleton_MonoBehaviour<TutorialManager>.Instance.CheckTutorialCondition(eTutorialNextConditionType.InGame_CompleteBiting);
					break;
				}

	            case eJumpType.Catch :

					break;

	            case eJumpType.Escape :

					break;

	            case eJumpType.Predation_prey :

					break;

	            case eJumpType.Predation_predator :

					fishParent.localEulerAngles = Vector3.zero;
					isActiveFishInfo = true;

					break;

	            case eJumpType.Normal:

					break;
	        }

			SpawnWaterFishJumpDownEffect(transform.position);
			float fishScale = GetFishScale();
			if(2f <= fishScale)
			{
				if(fishScale < 3f)
					BF_Camera.Instance.CameraControllerShake(0.1f, 0f, 0.5f, 0.1f);
				else
					BF_Camera.Instance.CameraControllerShake(0.2f, 0f, 0.5f, 0.1f);
			}

			if(jumpType == eJumpType.Escape)
			{
				transform.localPosition = new Vector3(transform.localPosition.x, -5f, transform.localPosition.z);
				inGame.SetStatus(eInGameStatus.Fail);
			}
			else
			{
				inGame.SetActiveMoveWaterEffect(true);

				if(jumpType == eJumpType.Bite)
				{
					// After a bite, the first side is random: an even roll gives Left (-1) and an
					// odd roll gives Right (1).
					moveDirect = (eFishMoveDirect)(BF_Util.RandomRange(0, 100) % 2 == 0 ? -1 : 1);
				}
				else
				{
					moveDirect = isBeforeMoveLeft ? eFishMoveDirect.Left : eFishMoveDirect.Right;
				}

				ChangeDirect();
			}

			jumpType = eJumpType.None;
		}

		/// <summary>
		/// Slows the game to a tenth of normal speed and waits 2 s through
		/// BF_Util.WaitForRealSeconds before SetStatus(Landing). Whales also rotate level during
		/// that pause.
		/// </summary>
		void CompleteCatchJump()
		{
			Time.timeScale = 0.1f;
			float duration = 2f;
			if(isWhale)
			{
				sqWhileCatchJump = DOTween.Sequence();
				sqWhileCatchJump.Insert(0f, transform.DOLocalRotate(new Vector3(0f, -90f, 0f), duration));
			}
			StartCoroutine("CoroutineCatchAni", duration);
		}

		IEnumerator CoroutineCatchAni(float _duration)
		{
			yield return StartCoroutine(BF_Util.WaitForRealSeconds(_duration));
			if(isWhale && sqWhileCatchJump.IsActive())
			{
				sqWhileCatchJump.Kill();
			}
			inGame.SetStatus(eInGameStatus.Landing);
		}

		/// <summary>
		/// Caps one hit at maxHp times LIMIT_MAX_FISH_DAMAGE, then applies it as negative HP. With
		/// maxHp 1000 and a cap of 0.1, a 250 hit becomes 100.
		/// </summary>
		public void AddFishDamage(ObscuredFloat _damage)
		{
			float limitMaxFishDamage = maxHp * BF_Singleton_MonoBehaviour<BF_App>.Instance.GetGlobal(eGlobal.LIMIT_MAX_FISH_DAMAGE);
			if(limitMaxFishDamage < (float)_damage)
			{
				_damage = limitMaxFishDamage;
			}
			AddFishHp(-_damage);
		}

		/// <summary>
		/// Applies an HP change, then updates the damage total, the camera and the death state. A
		/// dead fish ignores further damage but can still be healed. In stage chapters other than 3
		/// and in MasterCup UFF, HP is never changed here, yet damage still counts toward
		/// totalFishDamage.
		/// </summary>
		public void AddFishHp(ObscuredFloat _addHp)
		{
			#region 죽은 물고기는 공격받지 않도록 (그래프 등, 에러 방지)
			if(IsDie() && _addHp <= 0f)
			{
				return;
			}
			#endregion

			#region 스테이지(챕터 3 제외) & 마스터컵 UFF는 공격 받지 않음
			if(BF_Singleton<BF_DataManager>.Instance.inGameType == eInGameType.Stage
				&& BF_Singleton_MonoBehaviour<TutorialManager>.Instance.nowChapterIndex != 3)
			{
			}
			else if(BF_Singleton<BF_DataManager>.Instance.inGameType == eInGameType.MasterCup
				&& BF_Singleton<BF_DataManager>.Instance.masterCupType == eMasterCupType.UFF)
			{
			}
			else
			{
				nowHp += (float)_addHp;
			}
			#endregion

			if(maxHp < nowHp)
			{
				nowHp = maxHp;
			}
            
			#region 마스터컵 UFF 피해량
			// Subtracting a negative change adds the damage dealt, so -35 raises totalFishDamage
			// by 35.
			if((float)_addHp < 0f)
			{
				inGame.totalFishDamage -= _addHp;
				inGame.masterCupInfo.SetUffDamage(inGame.totalFishDamage);
			}
			#endregion

			#region 그로기 화면 & 위치 설정
			// fishGroggyCameraFishRemainHpRate is a percentage: with 30 and maxHp 1000, the groggy
			// camera is requested at 300 HP or less. Each camera call is skipped while the
			// controller's active motor index is 16 or 15 respectively.
			if(nowHp <= maxHp * (float)inGame.fishGroggyCameraFishRemainHpRate / 100f)
			{
				if(BF_Camera.Instance.GetCameraController().ActiveMotorIndex != 16)
				{
					inGame.SetFightingFishGroggyCamera();
				}
			}
			else
			{
				if(BF_Camera.Instance.GetCameraController().ActiveMotorIndex != 15)
				{
					inGame.SetFightingCamera(0f);
				}
			}
			#endregion

			#region 물고기 사망
			if(nowHp <= 0)
			{
				SetFishDie();
			}
			#endregion

			inGame.fishInfo.SetHp();
		}

		/// <summary>
		/// Zeroes HP. Without a running fight event, it arms groggy hauling after
		/// FISH_EVENT_CHECK_TIME; during an event the call is reserved until RunAway_end. The fish
		/// then turns back at DIE_MOVE_SPEED with no turn timer, since ChangeDirect does not
		/// reschedule for a dead fish.
		/// </summary>
		public void SetFishDie()
		{
			nowHp = 0;

			if(inGame.GetFightingEvent() == eFightingEvent.None)
			{
				Invoke("SetGroggyReelPress", BF_Singleton_MonoBehaviour<BF_App>.Instance.GetGlobal(eGlobal.FISH_EVENT_CHECK_TIME));
			}
			else
			{
				isReservedGroggy = true;
			}

			inGame.fishInfo.SetFishStatus();

			BF_Singleton<BF_DataManager>.Instance.fishEventData.InitFishEvent();

			SetMoveSpeed(DIE_MOVE_SPEED);
			moveDirect = eFishMoveDirect.None;

			ChangeDirect();
			// 엑티브 액션 버튼 비활성화 
			inGame.partnerInfo.activeSkillInfo.SetInteractableActiveSkillButton(false);

			inGame.SetFishDieNoti(true);

			BF_Singleton<BF_DataManager>.Instance.fishStatusData.InitFishStatus();
		}

		/// <summary>
		/// Called through Invoke by name; renaming it breaks the string calls in SetFishDie,
		/// SetFightingEvent and CancelInvokeSetGroggyReelPress.
		/// </summary>
		void SetGroggyReelPress()
		{
			isGroggyReelPress = true;
		}

		void CancelInvokeSetGroggyReelPress()
		{
			if(IsInvoking("SetGroggyReelPress"))
			{
				CancelInvoke("SetGroggyReelPress");
			}

			isGroggyReelPress = false;
		}

		/// <summary>
		/// Same flow as AddFishHp, but reads the pending change from the addHp field, which callers
		/// set first. Here the maxHp clamp runs only when HP was actually changed.
		/// </summary>
		public void AddFishHpNew()
		{
			#region 죽은 물고기는 공격받지 않도록 (그래프 등, 에러 방지)
			if(IsDie() && addHp <= 0f)
			{
				return;
			}
			#endregion

			#region 스테이지(챕터 3 제외) & 마스터컵 UFF는 공격 받지 않음
			if(BF_Singleton<BF_DataManager>.Instance.inGameType == eInGameType.Stage
				&& BF_Singleton_MonoBehaviour<TutorialManager>.Instance.nowChapterIndex != 3)
			{
			}
			else if(BF_Singleton<BF_DataManager>.Instance.inGameType == eInGameType.MasterCup
				&& BF_Singleton<BF_DataManager>.Instance.masterCupType == eMasterCupType.UFF)
			{
			}
			else
			{
				nowHp += addHp;
				if(maxHp < nowHp)
				{
					nowHp = maxHp;
				}
			}
			#endregion

			#region 마스터컵 UFF 피해량
			if(addHp < 0)
			{
				inGame.totalFishDamage -= addHp;
				inGame.masterCupInfo.SetUffDamage(inGame.totalFishDamage);
			}
			#endregion

			#region 그로기 화면 & 위치 설정
			if(nowHp <= maxHp * (float)inGame.fishGroggyCameraFishRemainHpRate / 100f)
			{
				if(BF_Camera.Instance.GetCameraController().ActiveMotorIndex != 16)
				{
					inGame.SetFightingFishGroggyCamera();
				}
			}
			else
			{
				if(BF_Camera.Instance.GetCameraController().ActiveMotorIndex != 15)
				{
					inGame.SetFightingCamera(0f);
				}
			}
			#endregion

			#region 물고기 사망
			if(nowHp <= 0)
			{
				SetFishDie();
			}
			#endregion

			inGame.fishInfo.SetHp();
		}

		/// <summary>
		/// Heals through AddFishHpNew on inGame.fish, restores normal speed and cancels groggy
		/// hauling. It does not call ChangeDirect.
		/// </summary>
		public void SetResurrection(ObscuredFloat _fishHp)
		{
			inGame.fish.addHp = _fishHp;
			inGame.fish.tempAddHp = inGame.fish.addHp;
			inGame.fish.AddFishHpNew();
			SetMoveSpeed(NORMAL_MOVE_SPEED);
			CancelInvokeSetGroggyReelPress();
		}

		/// <summary>
		/// Dead means HP at or below 0; SetFishDie also sets it to exactly 0.
		/// </summary>
		public bool IsDie()
		{
			return nowHp <= 0f;
		}

	    /// <summary>
	    /// Runs only while enableMove is set. During Landing it only keeps the line on the mouth,
	    /// and escape, fail and predation leave the fish to its tweens. Otherwise it moves
	    /// fishParent, applies tension damage and distance, checks for catch, predation and event
	    /// jumps, then keeps the line and camera on the fish.
	    /// </summary>
	    void Update()
		{
			if(enableMove)
			{
				if(status == eInGameStatus.Landing)
				{
					inGame.SetLandingLinePosition(1, fishMouthObj.transform.position);
					return;
				}
				else if(status == eInGameStatus.Fish_escape || status == eInGameStatus.Fail)
				{
					return;
				}
				else if(status == eInGameStatus.Predation)
				{
					return;
				}
				else
				{
					if(moveDirect == eFishMoveDirect.Jump)
					{
						switch(jumpType)
						{
							case eJumpType.Predation_prey: 

								break;

							case eJumpType.Predation_predator: 

								break;

							case eJumpType.Normal: 
								
								// During an event jump only x and z advance, at half speed, so the
								// tween keeps control of height.
								Vector3 curPos = fishParent.position + (fishParent.TransformDirection(Vector3.forward) * Time.deltaTime * moveSpeed / 2f);
								fishParent.position = new Vector3(curPos.x, fishParent.position.y, curPos.z);
								fishPos = fishParent.position;
								break;
						}
					}
					else
					{
						if(fightingEvent == eFightingEvent.RunAway_start)
						{
							// Run-away slides x toward 0 at moveSpeed per second without updating
							// distance or tension.
							if(0f < fishPos.x)
							{
								fishPos.x -= Time.deltaTime * moveSpeed;
							}
							else if(fishPos.x < 0)
							{
								fishPos.x += Time.deltaTime * moveSpeed;
							}
						}
						else
						{
							// Forward step along fishParent's facing. UpdateDistance below
							// replaces its z part, so in effect it steers x.
							fishPos = fishPos + (fishParent.TransformDirection(Vector3.forward) * Time.deltaTime * moveSpeed);

							limitFishMoveLRCheckTime += Time.deltaTime;
							if(0.3f <= limitFishMoveLRCheckTime && isCheckLimitX == false && IsDie() == false)
							{
								limitFishMoveLRCheckTime = 0f;
								// A negative result turns the fish Right and a positive one Left;
								// isCheckLimitX makes ChangeDirect keep that side for one more
								// period.
								int checkLimit = inGame.fishMoveDatumPoint.CheckLimitPos(fishPos);
								if(checkLimit != 0)
								{
									isCheckLimitX = true;

									if(checkLimit < 0)
										moveDirect = eFishMoveDirect.Right;
									else
										moveDirect = eFishMoveDirect.Left;
									
									ChangeDirect();
								}
							}
							
							// pin 강제 고정 이벤트 시 가운데로
							if(fightingEvent == eFightingEvent.RunAway_pinMove)
							{
								// The pin event pulls x toward 0 on top of the forward step.
								if(0f < fishPos.x)
								{
									fishPos.x -= Time.deltaTime * moveSpeed;
								}
								else if(fishPos.x < 0)
								{
									fishPos.x += Time.deltaTime * moveSpeed;
								}
							}

							CheckTensionDamage();
							UpdateDistance();
						}

						fishParent.position = new Vector3(fishPos.x, fightingFishPosY, fishPos.z);

						if(isActiveFishInfo)
						{
							isActiveFishInfo = false;
							inGame.fishInfo.SetActive(true);
						}

						// Once fishParent's z reaches POINT_ZERO, the fight ends in a catch.
						if(fishParent.position.z <= BF_Define.POINT_ZERO)
						{
							inGame.SetStatus(eInGameStatus.Fish_catch);
						}

						Vector3 lastMoveWaterPos = new Vector3(transform.position.x, -0.5f, transform.position.z);
						inGame.SetMoveWaterEffectPos(lastMoveWaterPos);

						// 예약 공격 중으로 스턴, 피버, 런어웨이가 아니며, 체력 조건 이하 이고, 희귀도가 2 이하일때 
						if(status == eInGameStatus.Fighting
							&& fightingEvent == eFightingEvent.None
							&& IsDie() == false
							&& BF_Singleton<BF_DataManager>.Instance.fishData.IsReservePredator
							&& tbFish.Rarity <= 2
							&& jumpType == eJumpType.None)
						{
							// A reserved predator strikes only in a plain fight, on a living fish
							// of rarity 2 or lower with no jump running, once HP falls to the
							// table's HpCondition percent; 30 means 300 of 1000.
							PredatorRadarData predatorData = BF_Singleton<BF_DataManager>.Instance.playerData.GetPredatorRadar(inGame.tbStage.Index);
							tb_PredationInfo tbPredation = TableData.Instance.GetPredationInfo(inGame.tbStage.Index, (int)predatorData.radarType);
							float hpCondition = (float)(tbPredation.HpCondition / 100f);
							if(nowHp <= maxHp * hpCondition)
							{
								BF_Singleton<BF_DataManager>.Instance.fishEventData.InitFishEvent();

								jumpType = eJumpType.Predation_prey;

								inGame.fishInfo.SetActive(false);
								isActiveFishInfo = false;

								inGame.SetStatus(eInGameStatus.Predation);
								moveDirect = eFishMoveDirect.Jump;
								ChangeDirect();
							}
						}
						// 물고디 이벤트 점프(점프 or 리셋 콤보) 체크
						else if(jumpType == eJumpType.None)
						{
							// Event jumps are one-shot: the matching enable flag is consumed here.
							// If the flag is not set, the method returns early, which also skips
							// the line and camera updates below for that frame.
							if(BF_Singleton<BF_DataManager>.Instance.fishEventData.IsFishEventType(eFishEventType.Jumping)
								|| BF_Singleton<BF_DataManager>.Instance.fishEventData.IsFishEventType(eFishEventType.ResetCombo))
							{
								if(BF_Singleton<BF_DataManager>.Instance.fishEventData.IsFishEventType(eFishEventType.Jumping))
								{
									if(BF_Singleton<BF_DataManager>.Instance.fishEventData.isEnableJumpMotionForFishEventJumping == false)
									{
										return;
									}
									else
									{
										BF_Singleton<BF_DataManager>.Instance.fishEventData.isEnableJumpMotionForFishEventJumping = false;
									}
								}
								else if(BF_Singleton<BF_DataManager>.Instance.fishEventData.IsFishEventType(eFishEventType.ResetCombo))
								{
									if(BF_Singleton<BF_DataManager>.Instance.fishEventData.isEnableJumpMotionForFishEventResetCombo == false)
									{
										return;
									}
									else
									{
										BF_Singleton<BF_DataManager>.Instance.fishEventData.isEnableJumpMotionForFishEventResetCombo = false;
									}
								}

								maxEventTime = BF_Singleton<BF_DataManager>.Instance.fishEventData.GetMaxEventTime();
								jumpType = eJumpType.Normal;
								moveDirect = eFishMoveDirect.Jump;
								ChangeDirect();
							}
						}
					}

					// 낚시줄 위치 좀 위쪽으로
					if(fishMouthObj)
						inGame.rod.SetLineTarget(fishMouthObj.transform);

					#region 물고기 체력바 위치 & UI 위치
					inGame.fishInfo.UpdateInfo();
					fishScreenPos = Camera.main.WorldToScreenPoint(fishParent.position);
					inGame.cameraFightingTargetLocalPos = inGame.CameraFightingTarget.localPosition;

					// Keeps the fish between 30% and 60% of the screen width by sliding the camera
					// target at the speed SetCameraFightingTargetMoveSpeed gives.
					if(fishScreenPos.x < Screen.width * 3 / 10f)
					{
						SetCameraFightingTargetMoveSpeed();
						inGame.cameraFightingTargetLocalPos.x -= Time.deltaTime * inGame.cameraFightingTargetMoveSpeed;
						inGame.CameraFightingTarget.localPosition = inGame.cameraFightingTargetLocalPos;
					}
					else if(Screen.width * 6f / 10f < fishScreenPos.x)
					{
						SetCameraFightingTargetMoveSpeed();
						inGame.cameraFightingTargetLocalPos.x += Time.deltaTime * inGame.cameraFightingTargetMoveSpeed;
						inGame.CameraFightingTarget.localPosition = inGame.cameraFightingTargetLocalPos;
					}
					#endregion
				}
			}
		}

		/// <summary>
		/// Camera target speed is the fish speed times a factor that grows as the fish comes
		/// closer. The factor is 12 at POINT_ZERO or closer, then 10, 8, 4 and 2 up to
		/// POINT_LAST_LIMIT, and 1 beyond.
		/// </summary>
		void SetCameraFightingTargetMoveSpeed()
		{
			inGame.cameraFightingTargetMoveSpeed = moveSpeed;
			if(nowDistance <= BF_Define.POINT_ZERO)
			{
				inGame.cameraFightingTargetMoveSpeed *= 12f;
			}
			else if(nowDistance <= BF_Define.POINT_CASTING / 2f)
			{
				inGame.cameraFightingTargetMoveSpeed *= 10f;
			}
			else if(nowDistance <= BF_Define.POINT_CASTING)
			{
				inGame.cameraFightingTargetMoveSpeed *= 8f;
			}
			else if(nowDistance <= BF_Define.POINT_FIRST_LIMIT)
			{
				inGame.cameraFightingTargetMoveSpeed *= 4f;
			}
			else if(nowDistance <= BF_Define.POINT_LAST_LIMIT)
			{
				inGame.cameraFightingTargetMoveSpeed *= 2f;
			}
		}

		void PlayAni(eFishAni _eAni)
		{
			fishAni.PlayAni(_eAni);
		}
				
		/// <summary>
		/// A tap counts only while the landing_idle animation is showing, so taps during a struggle
		/// are ignored.
		/// </summary>
		void PlayLandingStruggleFromTouch(Gesture _gesture)
		{
			AnimatorStateInfo asi = fishAni.GetAnimatorStateInfo();

			if(asi.IsName(eFishAni.landing_idle.ToString()))
			{
				inGame.ActiveWaterSplashOnCamera();

				PlayLandingStruggle(true);

				inGame.npc.SetNpcAniValueFromeFishTouch();
			}

		}

		/// <summary>
		/// Picks the struggle sound by fish kind, then by the size threshold. A player tap plays
		/// Struggle, and the automatic call from Landing plays Landing_Struggle.
		/// </summary>
		public void PlayLandingStruggle(bool _isPlayerTouch = false)
		{
			BF_Vibration.Struggle();

			if(tbFish.IsWhale())
				BF_Singleton<BF_Sound>.Instance.PlayEffect(eSound.FX_Fish_Whale_Struggle);
			else if(tbFish.IsShark())
				BF_Singleton<BF_Sound>.Instance.PlayEffect(eSound.FX_Fish_Shark_Struggle);
			else
			{
				if(BF_Singleton<BF_DataManager>.Instance.fishData.serverBitingFishSize < fishSizeForWaterSound)
					BF_Singleton<BF_Sound>.Instance.PlayEffect(eSound.FX_Fish_Struggle);
				else
					BF_Singleton<BF_Sound>.Instance.PlayEffect(eSound.FX_Fish_Struggle_Big);
			}

			if(_isPlayerTouch)
				PlayAni(eFishAni.Struggle);
			else
				PlayAni(eFishAni.Landing_Struggle);
		}

		// 40652 상어 이팅이 좌, 우 턴 할 때 제자리에서 움직이는 문제. 스윺 방향에 따라서 돌리도록
		void PlayLandingFishSwipe(Gesture _gesture)
		{
			// Turns the fish around y by a third of the horizontal swipe, so a swipe x of 90
			// subtracts 30 degrees.
			transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y - (_gesture.swipeVector.x / 3f), transform.localEulerAngles.z);
		}

		/// <summary>
		/// Looks up the pooled effect by name plus waterParticleIndex, detaches it from any parent,
		/// and places it at water height 0 under the fish.
		/// </summary>
		void SpawnWaterFishJumpUpEffect(Vector3 _pos)
		{
			string effectName = "Water_Jumping_" + waterParticleIndex;
			waterFishJumpUpEffect = BF_Singleton_MonoBehaviour<BF_PoolManager>.Instance.SpawnEffect(BF_PoolManager.ePoolMgrCategory.Effect, effectName);
			waterFishJumpUpEffect.parent = null;
			waterFishJumpUpEffect.position = new Vector3(_pos.x, 0, _pos.z);
		}

		void SpawnWaterFishJumpDownEffect(Vector3 _pos)
		{
			string effectName = "Water_Splash_" + waterParticleIndex;
			waterFishJumpDownEffect = BF_Singleton_MonoBehaviour<BF_PoolManager>.Instance.SpawnEffect(BF_PoolManager.ePoolMgrCategory.Effect, effectName);
			waterFishJumpDownEffect.parent = null;
			waterFishJumpDownEffect.position = new Vector3(_pos.x, 0, _pos.z);
		}

		/// <summary>
		/// Turns reel input into a change of nowDistance, where positive means away. It clamps the
		/// result for the game mode, eases x toward the camera when reeling close, and maps
		/// distance to fishPos.z. Run-away, fever phases, a stunned fish without reeling and a held
		/// fish while reeling leave amount at 0.
		/// </summary>
		void UpdateDistance()
		{
			float amount 			= 0f;
			float totalCommonDrag 	= inGame.GetTotalPlayerAbility(eAbilityType.DragLength);
			float elasticity 		= inGame.GetTotalPlayerAbility(eAbilityType.Elasticity);

			float dragLength 		= BF_Singleton_MonoBehaviour<BF_App>.Instance.GetGlobal(eGlobal.DRAG_LENGTH);
			float tensionValue 		= BF_Singleton_MonoBehaviour<BF_App>.Instance.GetGlobal(eGlobal.TENSION_VALUE_FOR_FISH_DRAG);

			float tensionBarUpVal 	= inGame.tensionBar.addTensionUpValue;

			// This local moveSpeed is the fish's ability value and hides the field of the same
			// name.
			float moveSpeed			= BF_Singleton<BF_DataManager>.Instance.fishData.GetTotalFishAbility(eFishAbilityType.MoveSpeed);

			float Dex				= BF_Singleton<BF_DataManager>.Instance.fishData.GetTotalFishAbility(eFishAbilityType.Dex);

			// Decides whether amount is a per-second rate scaled by deltaTime or a finished
			// per-frame step.
			bool 	isFDelta 		= true;

			// 런어웨이
			if(isRunAway)
			{

			}
			else if(fightingEvent == eFightingEvent.Fever_notice || fightingEvent == eFightingEvent.Fever_start || fightingEvent == eFightingEvent.Fever_result)
			{

			}
			else if(BF_Singleton<BF_DataManager>.Instance.fishStatusData.IsPlayFishStatusType(eFishStatusType.Stun)
				&& inGame.isReelPress == false)
			{

			}
			else if(BF_Singleton<BF_DataManager>.Instance.fishEventData.IsFishEventType(eFishEventType.Hold)
				&& inGame.isReelPress)
			{

			}
			else
			{
				bool isReelPress = inGame.isReelPress;

				if(isGroggyReelPress)
				{
					if(inGame.isReelPress)
					{
						// Groggy hauling pulls harder the farther out the fish is, per second.
						// With maxDistance 100 and nowDistance 50, progress 50 falls in the
						// under-60 band and the pull is 50 per second.
						float progress = (nowDistance / maxDistance) * 100;
						if(progress < 20f)
						{
							amount += -maxDistance * 0.3f;
						}
						else if(progress < 40f)
						{
							amount += -maxDistance * 0.4f;
						}
						else if(progress < 60f)
						{
							amount += -maxDistance * 0.5f;
						}
						else if(progress < 80f)
						{
							amount += -maxDistance * 0.6f;
						}
						else
						{
							amount += -maxDistance * 0.7f;
						}
					}
				}
				else if(IsDie() && inGame.isReelPress == false)
				{
					amount 	= 0f;
				}
				else
				{
					#region 정상적인 연산
					// The HP bands from 90% down use the same two formulas; only the lowest band
					// triples the pull on a dead fish.
					if(maxHp * 0.9f <= nowHp)
					{
						if(isReelPress)
						{
							// The reeling pull is applied per frame, not per second. dragLength 1,
							// drag ability 0.5, tensionValue 10 and a tension up value of 2 give
							// -1.5 / 10 * 2 = -0.3 per frame.
							amount 	= -(dragLength * (1f + totalCommonDrag));
							amount = amount / tensionValue * tensionBarUpVal;
							isFDelta = false;
						}
						else
						{
							// Free run per second: with Dex 20, elasticity 0.5 and ElasticityDec
							// 0, the factor is 1 + 0.1 + 0.1 * 0.5 = 1.15, so speed 2 gives 2.3.
							amount 	= (
									moveSpeed *
								   (1f + Dex / 2f / 100f + Dex / 2f / 100f * 
									(1f - elasticity * (1f - BF_Singleton<BF_DataManager>.Instance.fishData.GetTotalFishAbility(eFishAbilityType.ElasticityDec))))
							);
						}
					}
					else if(maxHp * 0.75f <= nowHp)
					{
						if(isReelPress)
						{
							amount 	= -(dragLength * (1f + totalCommonDrag));
							amount = amount / tensionValue * tensionBarUpVal;
							isFDelta = false;
						}
						else
						{
							amount 	= (
									moveSpeed *
								   (1f + Dex / 2f / 100f + Dex / 2f / 100f * 
									(1f - elasticity * (1f - BF_Singleton<BF_DataManager>.Instance.fishData.GetTotalFishAbility(eFishAbilityType.ElasticityDec))))
							);
						}
					}
					else if(maxHp * 0.5f <= nowHp)
					{
						if(isReelPress)
						{
							amount 	= -(dragLength * (1f + totalCommonDrag));
							amount = amount / tensionValue * tensionBarUpVal;
							isFDelta = false;
						}
						else
						{
							amount 	= (
									moveSpeed *
								   (1f + Dex / 2f / 100f + Dex / 2f / 100f * 
									(1f - elasticity * (1f - BF_Singleton<BF_DataManager>.Instance.fishData.GetTotalFishAbility(eFishAbilityType.ElasticityDec))))
							);
						}
					}
					else if(maxHp * 0.25f <= nowHp)
					{
						if(isReelPress)
						{
							amount 	= -(dragLength * (1f + totalCommonDrag));
							amount = amount / tensionValue * tensionBarUpVal;
							isFDelta = false;
						}
						else
						{
							amount 	= (
									moveSpeed *
								   (1f + Dex / 2f / 100f + Dex / 2f / 100f * 
									(1f - elasticity * (1f - BF_Singleton<BF_DataManager>.Instance.fishData.GetTotalFishAbility(eFishAbilityType.ElasticityDec))))
							);
						}
					}
					else if(maxHp * 0.1f <= nowHp)
					{
						if(isReelPress)
						{
							amount 	= -(dragLength * (1f + totalCommonDrag));
							amount = amount / tensionValue * tensionBarUpVal;
							isFDelta = false;
						}
						else
						{
							amount 	= (
									moveSpeed *
								   (1f + Dex / 2f / 100f + Dex / 2f / 100f * 
									(1f - elasticity * (1f - BF_Singleton<BF_DataManager>.Instance.fishData.GetTotalFishAbility(eFishAbilityType.ElasticityDec))))
							);
						}
					}
					else
					{
						if(isReelPress)
						{
							amount 	= -(dragLength * (1f + totalCommonDrag));
							amount = amount / tensionValue * tensionBarUpVal;
							isFDelta = false;

							if(IsDie())
							{
								amount *= 3f;
							}
						}
						else
						{
							amount 	= (
									moveSpeed *
								   (1f + Dex / 2f / 100f + Dex / 2f / 100f *
									(1f - elasticity * (1f - BF_Singleton<BF_DataManager>.Instance.fishData.GetTotalFishAbility(eFishAbilityType.ElasticityDec))))
							);
						}
					}
					#endregion

					#region 마스터컵 UFF 예외 처리
					// In stage chapters other than 3 and in MasterCup UFF, the free run is
					// replaced by a global value picked by 10-unit distance bands.
					if((BF_Singleton<BF_DataManager>.Instance.inGameType == eInGameType.Stage
						&& BF_Singleton_MonoBehaviour<TutorialManager>.Instance.nowChapterIndex != 3)
						|| (BF_Singleton<BF_DataManager>.Instance.inGameType == eInGameType.MasterCup
						&& BF_Singleton<BF_DataManager>.Instance.masterCupType == eMasterCupType.UFF)
					)
					{
						if(inGame.isReelPress == false)
						{
							if(50 <= nowDistance)
							{
								amount = BF_Singleton_MonoBehaviour<BF_App>.Instance.GetGlobal(eGlobal.UFF_1);
							}
							else if(40 <= nowDistance && nowDistance < 50)
							{
								amount = BF_Singleton_MonoBehaviour<BF_App>.Instance.GetGlobal(eGlobal.UFF_2);
							}
							else if(30 <= nowDistance && nowDistance < 40)
							{
								amount = BF_Singleton_MonoBehaviour<BF_App>.Instance.GetGlobal(eGlobal.UFF_3);
							}
							else if(20 <= nowDistance && nowDistance < 30)
							{
								amount = BF_Singleton_MonoBehaviour<BF_App>.Instance.GetGlobal(eGlobal.UFF_4);
							}
							else if(10 <= nowDistance && nowDistance < 20)
							{
								amount = BF_Singleton_MonoBehaviour<BF_App>.Instance.GetGlobal(eGlobal.UFF_5);
							}
							else if(nowDistance < 10)
							{
								amount = BF_Singleton_MonoBehaviour<BF_App>.Instance.GetGlobal(eGlobal.UFF_6);
							}
						}
					}
					#endregion

					// 릴 힘 < 물고기 힘 = 뒤로,          반대는 앞으로
					if(isReelPress == true)
					{
						if(0 <= amount)
						{
							amount = -1f;
						}
					}
					else
					{
						if(amount <= 0f)
						{
							amount = 1f;
						}
					}
				}
			}

			// Distance does not change while the game is paused at time scale 0.
			float delta = isFDelta ? amount * Time.deltaTime : amount;
			if(Time.timeScale != 0)
			{
				nowDistance += delta;
			}

			#region 거리 제한

			// 캐스팅 거리 이상 제한
			if(BF_Singleton<BF_DataManager>.Instance.inGameType == eInGameType.Stage
				&& BF_Singleton_MonoBehaviour<TutorialManager>.Instance.nowChapterIndex != 3)
			{
				// These modes never let the fish go past the casting distance; UFF also keeps a
				// living fish at UFF_MIN_DISTANCE or farther.
				if(inGame.rod.lure.castingDistance < nowDistance)
				{
					nowDistance = inGame.rod.lure.castingDistance;
				}
			}
			else if(BF_Singleton<BF_DataManager>.Instance.inGameType == eInGameType.MasterCup
				&& BF_Singleton<BF_DataManager>.Instance.masterCupType == eMasterCupType.UFF)
			{
				if(inGame.rod.lure.castingDistance < nowDistance)
				{
					nowDistance = inGame.rod.lure.castingDistance;
				}
				else if(IsDie() == false && nowDistance < BF_Singleton_MonoBehaviour<BF_App>.Instance.GetGlobal(eGlobal.UFF_MIN_DISTANCE))
				{
					nowDistance = BF_Singleton_MonoBehaviour<BF_App>.Instance.GetGlobal(eGlobal.UFF_MIN_DISTANCE);
				}
			}
			#endregion
			#region 낚시줄 텐션 강도 계산 — 릴조작이고 캐스팅 지점 안쪽일 때만 계산

			if(inGame.isReelPress && nowDistance <= BF_Define.POINT_CASTING)
			{
				float focusX 			= Camera.main.transform.position.x;
				if(focusX < fishPos.x)
				{
					// Each frame moves x a fraction 2 * deltaTime of the way to the camera's x,
					// about 3% at 60 fps.
					fishPos.x = Mathf.Lerp(fishPos.x, focusX, Time.deltaTime * 2f);         // 낚시줄 텐션 부드럽게 이동
				}
				else if(fishPos.x < focusX)
				{
					fishPos.x = Mathf.Lerp(fishPos.x, focusX, Time.deltaTime * 2f);
				}
			}
			#endregion
			#region 물고기 실제 이동
			// Maps distance to z: 0 at POINT_ZERO or less, distance / 2.5 up to POINT_FIRST_LIMIT,
			// then (distance + POINT_FIRST_LIMIT) / 5. Both formulas give 2L/5 at L =
			// POINT_FIRST_LIMIT, so z is continuous and grows half as fast beyond it.
			if(nowDistance <= BF_Define.POINT_ZERO)
			{
				nowDistance = 0;
				fishPos.z = 0;
			}
			else if(nowDistance <= BF_Define.POINT_FIRST_LIMIT)
			{
				fishPos.z = nowDistance / 2.5f;
			}
			else
			{
				fishPos.z = (nowDistance + BF_Define.POINT_FIRST_LIMIT) / 5f;
			}
			#endregion

			// 카메라 그로기 강제 취소
			if(0 < nowDistance && fishPos.z <= BF_Define.POINT_CAMERA_FIGHTING)
			{
				// Outside stage mode, a fish this close calls CancelInvokeFishGroggyCamera while
				// motor 16 is active.
				if(BF_Singleton<BF_DataManager>.Instance.inGameType != eInGameType.Stage)
				{
					if(BF_Camera.Instance.GetCameraController().ActiveMotorIndex == 16)
					{
						inGame.CancelInvokeFishGroggyCamera();
					}
				}
			}
		}

		/// <summary>
		/// Tension lines are thresholds on the bar fill, walked with inGame.nextTensionDamageArr.
		/// While reeling, crossing the next line deals one hit. When the reel is released, each
		/// frame the fill sits below the last reached line steps the index back by one.
		/// </summary>
		void CheckTensionDamage()
		{
			float amount = inGame.tensionBar.GetTensionBarFillAmount();

			if(inGame.isReelPress)
			{
				ObscuredFloat damage = 0;
				bool isCri = false;
				if(inGame.nextTensionDamageArr < inGame.tensionDamageLinePosionRate.Length && inGame.tensionDamageLinePosionRate[inGame.nextTensionDamageArr] <= amount)
				{
					if(inGame.checkedTensionDamageArr == inGame.nextTensionDamageArr)
					{
						inGame.nextTensionDamageArr++;

						return;
					}

					inGame.checkedTensionDamageArr = inGame.nextTensionDamageArr;
					inGame.nextTensionDamageArr++;

					damage = GetNormalDamage();

					inGame.tensionBar.CheckedDamageLineEffect(inGame.checkedTensionDamageArr);

					// A hit is critical if a roll in 0..1 is at or below CriRate minus CriRateDec.
					// Critical damage is multiplied by CRI_MULTIPLE plus CriDamage minus
					// CriDamageDec.
					float critProb = BF_Util.RandomRange(0f, 1f);
					float ra = inGame.GetTotalPlayerAbility(eAbilityType.CriRate) - BF_Singleton<BF_DataManager>.Instance.fishData.GetTotalFishAbility(eFishAbilityType.CriRateDec);
				
					if(critProb <= ra)
					{
						damage *= BF_Singleton_MonoBehaviour<BF_App>.Instance.GetGlobal(eGlobal.CRI_MULTIPLE) +
							(inGame.GetTotalPlayerAbility(eAbilityType.CriDamage) - BF_Singleton<BF_DataManager>.Instance.fishData.GetTotalFishAbility(eFishAbilityType.CriDamageDec));
						isCri = true;
					}

					// An evaded hit becomes 0 and shows a miss; a hit whose formula went negative
					// still deals 1.
					if(IsApplyDamage() == false)
						damage = 0f;

					if(damage < 0)
					{
						damage = 1;
					}

					if(0 < damage)
					{
						BF_Vibration.DamageTensionLine();
						BF_Singleton<BF_Sound>.Instance.PlayEffect(eSound.FX_UI_Pin_On);

						inGame.tensionBar.AddDamageLineStackCount();
						ObscuredFloat commonDamage = inGame.GetTotalPlayerAbility(eAbilityType.AddDamage);
						// AddDamage is added, the sum is capped at maxHp * LIMIT_MAX_FISH_DAMAGE,
						// and the result is scaled by -10 before applying. 30 + 5 = 35 under a cap
						// of 100 removes 350 HP.
						ObscuredFloat attackValue = damage + commonDamage;
						inGame.fishInfo.SetDamageEffect(maxHp, (int)damage, (int)commonDamage, isCri);

						// 체력 상태 갱신
						inGame.fish.addHp = attackValue;
						float limitMaxFishDamage = inGame.fish.maxHp * BF_Singleton_MonoBehaviour<BF_App>.Instance.GetGlobal(eGlobal.LIMIT_MAX_FISH_DAMAGE);
						if(limitMaxFishDamage < (float)inGame.fish.addHp)
						{
							inGame.fish.addHp = limitMaxFishDamage;
						}
						inGame.fish.addHp *= -10;
						inGame.fish.tempAddHp = inGame.fish.addHp;
						inGame.fish.AddFishHpNew();

						// Subtracting the negative change adds 350 to the running damage.
						inGame.tempTotalFishDamage -= inGame.fish.tempAddHp;
					}
					else
					{
						BF_Singleton_MonoBehaviour<BF_PoolManager>.Instance.SpawnEffect(BF_PoolManager.ePoolMgrCategory.Effect, "Effect_Damage").GetComponent<FF_InGame_EffectDamage>().SetMiss(inGame);
					}

					if(BF_Singleton_MonoBehaviour<TutorialManager>.Instance.isTutorial)
					{
						// Index 4 is the fifth line.
						if(inGame.checkedTensionDamageArr == 4)
						{
							BF_Singleton_MonoBehaviour<TutorialManager>.Instance.CheckTutorialCondition(eTutorialNextConditionType.InGame_Up_5thDamagePin);
						}
						BF_Singleton_MonoBehaviour<TutorialManager>.Instance.CheckTutorialCondition(eTutorialNextConditionType.InGame_Up_DamagePin);
					}
				}
			}
			else
			{
				if(0 < inGame.nextTensionDamageArr && amount < inGame.tensionDamageLinePosionRate[inGame.nextTensionDamageArr - 1])
				{
					inGame.nextTensionDamageArr--;

					if(inGame.nextTensionDamageArr == 0)
					{
						BF_Singleton_MonoBehaviour<TutorialManager>.Instance.CheckTutorialCondition(eTutorialNextConditionType.InGame_Down_1stDamagePin);
					}
				}
			}
		}

		/// <summary>
		/// Computes (Atk - Dp) * (1 - Ability[2]) * (1 + DamageInc) * (1 - DamageDec), reading the
		/// fish row fresh from fishData rather than the field. 100 Atk, 20 Dp, 0.1, 0.5 and 0.2
		/// give 80 * 0.9 * 1.5 * 0.8 = 86.4. The result can be negative, and CheckTensionDamage
		/// raises that to 1.
		/// </summary>
		public float GetNormalDamage()
		{
			FishData fishData 	= BF_Singleton<BF_DataManager>.Instance.fishData;
			tb_FishEx tbFish 	= BF_Singleton<BF_DataManager>.Instance.fishData.GetTbFish();

			// 캐릭터(Atk수치) - (몬스터(dp 수치)&(콤보))
			// (전체 Atk 수치 - 전체 피해량 감소 ) * (1-(몬스터 pDp) * (1 + (전체 피해량)) * (1 - (전체 몬스터 피해량 감소)) 
		    float dp         	= fishData.GetTotalFishAbility(eFishAbilityType.Dp);			// ### 물고기 총 증감된 dp
		    float damageDec  	= fishData.GetTotalFishAbility(eFishAbilityType.DamageDec);     // ### 물고기 총 피해량 감소

		    float damage 		= (inGame.GetTotalPlayerAbility(eAbilityType.Atk) - dp) * (1f - tbFish.Ability[2]) * (1f + inGame.GetTotalPlayerAbility(eAbilityType.DamageInc)) * (1f - damageDec);
			return damage;
		}

		/// <summary>
		/// Normal damage times FEVER_NORMAL_DAMAGE_MULTIPLE times (1 + FeverDamage -
		/// FeverDamageDec).
		/// </summary>
		public float GetFeverDamage()
		{
			float damage = 0f;

			damage = GetNormalDamage() * BF_Singleton_MonoBehaviour<BF_App>.Instance.GetGlobal(eGlobal.FEVER_NORMAL_DAMAGE_MULTIPLE) * (1f + (inGame.GetTotalPlayerAbility(eAbilityType.FeverDamage) - BF_Singleton<BF_DataManager>.Instance.fishData.GetTotalFishAbility(eFishAbilityType.FeverDamageDec)));

			return damage;
		}

		/// <summary>
		/// Hit chance in percent is 100 * (1 - (evasion - accuracy)). Evasion 0.3 and accuracy 0.1
		/// give 80, and accuracy at or above evasion gives 100 or more.
		/// </summary>
		bool IsApplyDamage()
		{
			bool isApplyDamage = false;
			
			float addEvadeUpValue 	= BF_Singleton<BF_DataManager>.Instance.fishData.GetTotalFishAbility(eFishAbilityType.EvasionRate);                               // ### 물고기 총 증감된 회피율
			float addHitUpValue 	= inGame.GetTotalPlayerAbility(eAbilityType.AccuracyRate);                  // ### 플레이어 총 증감된 명중률

			float applyDamagePer  	= 100f * (1f - (addEvadeUpValue - addHitUpValue));
			float percent        	= BF_Util.RandomRange(0f, 100f); 

			if(percent < applyDamagePer)
			{
				isApplyDamage = true;
			}

			return isApplyDamage;
		}

		public void SetNormalJumpActiveRandomTime()
		{
			// A new value between 2 and 3.5 is drawn each time fighting starts.
			normalJumpActiveRandomTime = BF_Util.RandomRange(2f, 3.5f);
		}

		/// <summary>
		/// The length picks a uniform scale from the table for fighting or for landing display.
		/// Only fighting updates the splash effect set, so landing keeps the one chosen during the
		/// fight.
		/// </summary>
		void SetFishScale(float _fishLength, bool _isFighting)
		{
			float scale = TableData.Instance.GetFishScale(_fishLength, _isFighting);
			if(_isFighting)
			{
				waterParticleIndex = TableData.Instance.GetFishWaterParticleIndex(_fishLength);
			}
			transform.localScale = new Vector3(scale, scale, scale);
		}

		public float GetFishScale()
		{
			return transform.localScale.x;
		}

		/// <summary>
		/// A run-away is allowed only for rarity 3 or higher, above 15% HP, and with fishParent
		/// farther out than z 10.
		/// </summary>
		public bool CheckRunaway()
		{
			if(3 <= tbFish.Rarity && maxHp * 0.15f < nowHp)
			{
				if(10f < fishParent.position.z)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Removes the tap and swipe handlers added at Landing immediately rather than at the end
		/// of the frame.
		/// </summary>
		public void SetDestroyTouchComponents()
		{
			if(fishTap)
			{
				DestroyImmediate(fishTap);
			}
			if(fishSwipe)
			{
				DestroyImmediate(fishSwipe);
			}
		}

		public void OnBtnFishJump()
		{
		}

		public void OnBtnPredation()
		{
		}
	}
}
