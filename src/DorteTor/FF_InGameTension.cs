/*
 * Drives the tension gauge of the in-game fishing fight for FF_InGame_Ui. Each frame, Update
 * raises or lowers nowTensionValue from the reel direction, the fish and player strength abilities
 * and any active fish event. It redraws the bar, steers auto play and forces an escape when
 * tension stays at either limit too long. Rising tension feeds the fever gauge. CheckFinalPin
 * turns the current tension ratio into a table-driven pin result that lowers tension, damages the
 * fish, and updates the combo, stack count and damage lines. Init must run before SetActive,
 * because SetActive reads the cached maximum, colours and inGame reference.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using BaseFrame;
using DorteTor;
using DorteTor.Data;
using DG.Tweening;
using Newtonsoft.Json;
using CodeStage.AntiCheat.ObscuredTypes;

namespace DorteTor
{
	public class FF_InGameTension : MonoBehaviour {

		/// <summary>
		/// Set by the first Init call, which also acts as the one-time setup guard; SetActive,
		/// Update and CheckFinalPin all dereference it.
		/// </summary>
		private FF_InGame_Ui inGame = null;
		private bool isActive                           = false;
		public UnityEngine.UI.Image tensionBar          = null;
		public Color[] tensionBarComboColor             = null;

		private enum eTensionBarShakeType
		{
			Normal,
			Hold,			// 물리친다
			Die,			// 체력깎이기 10프로 남으면
		}

		private bool isTension                          = false;
		/// <summary>
		/// Working tension from 0 up to G_MAX_TENSION plus the fail margin; the bar shows it as a
		/// fraction of G_MAX_TENSION, so it can go past full.
		/// </summary>
		[HideInInspector]
		public float nowTensionValue                    = 0f;
		private float tensionAddTime                    = 0f;
		private bool isFeverReady                       = false;
		private float nowFeverValue                     = 0f;

		/// <summary>
		/// One animator per damage line, indexed alongside tensionDamageBaseLine by
		/// SetDamageLinePosition.
		/// </summary>
		[SerializeField]
		private Animator[] pinAni                       = null;
		[SerializeField]
		private GameObject[] tensionDamageBaseLine      = null;
		[SerializeField]
		private GameObject[] tensionDamageLine          = null;
		/// <summary>
		/// Index of the damage line currently flashed by CheckedDamageLineEffect, so a later call
		/// or the timed hide can switch it off.
		/// </summary>
		private int arrCheckedDamageLine                = 0;
		[SerializeField]
		private InGame_Tension_EffectFinalPin finalPinEffect	= null;
		/// <summary>
		/// Copies of the high and low image colours taken once in Init; Color is a struct, so
		/// changing these entries does not touch the images until they are assigned back.
		/// </summary>
		private Color[] textTensionColor		        = null;
		[SerializeField]
		private Image imageLow					        = null;
		[SerializeField]
		private Image imageHigh					        = null;

		private float addFeverValueTime                 = 0;

		private bool tensionFail                        = false;

		private bool isEventHold                        = false;
		private float eventJumpReduceTensionValue       = 0f;
		private float eventJumpReduceTensionSpeed       = 0f;

		private float tensionBarShakeTime               = 0f;
		private bool isTensionBarPlusShake              = false;

		/// <summary>
		/// Tension gained while at or below MAX_NORMAL_TENSION, accumulated until it reaches the
		/// fever threshold; the high counterpart below does the same above that level.
		/// </summary>
		private float totalNormalTensionUpValue         = 0f;
		private float totalHighTensionUpValue           = 0f;

		/// <summary>
		/// Logical combo used for table lookups and colour indexing, capped at the table's maximum;
		/// displayComboCount is the uncapped number shown to the player.
		/// </summary>
		private int comboCount                          = 0;
		private int displayComboCount                   = 0;

		[SerializeField]
		private GameObject textStackInfoObj				= null;

		/// <summary>
		/// Count shown in textDamageLineStackCount; it adds a damage bonus to Awesome pins and is
		/// cleared by an Awesome pin or a combo reset.
		/// </summary>
		private int damageLineStackCount				= 0;
		[SerializeField]
		private Text textDamageLineStackCount			= null;

		/// <summary>
		/// Cached MAX_TENSION global; every ratio and limit in this class is relative to it, and a
		/// zero value would make the bar ratios divide by zero.
		/// </summary>
		private float G_MAX_TENSION                     = 0f;

		[SerializeField]
		private AtlasImage finalPinBar                  = null;
		[SerializeField]
		private GameObject finalPinBarMoveEffect        = null;
		[SerializeField]
		private Image finalPinResetTimeBar              = null;
		[SerializeField]
		private Text textComboCount                     = null;
		[SerializeField]
		private Animator comboCountEffect               = null;
		[SerializeField]
		private Image[] finalPinResultRange             = null;

		/// <summary>
		/// Last row looked up by CheckFinalPin; SetFinalPinBar and SetFinalPinResult read its
		/// CoolTime and Result, so they depend on a pin having been checked.
		/// </summary>
		private tb_FinalPinInfoEx tbFinalPinInfo        = null;
		private float flowFinalPinTime                  = 0f;
		private float finalPinCoolTime                  = 0f;
		private float finalPinResetTime                 = 0f;
		private float maxFinalPinResetTime				= 0f;

		[SerializeField]
		private GameObject[] finalPinResultObj          = null;

		[SerializeField]
		private Animator stackEffect                    = null;

		/// <summary>
		/// Seconds tension has stayed at zero and at the fail maximum; either reaching its
		/// configured delay triggers SetFail.
		/// </summary>
		private float tensionLowFlowTime                = 0f;
		private float tensionHighFlowTime               = 0f;

		public void Init(FF_InGame_Ui _inGame)
		{
			// The block runs only on the first call; later calls skip it but still refresh the
			// range markers, pin bar, combo and reset timer below.
			if (inGame == null)
			{
				inGame = _inGame;
				G_MAX_TENSION = BF_Singleton_MonoBehaviour<BF_App>.Instance.GetGlobal(BF_Enum.eGlobal.MAX_TENSION);

				int damageLineCount = TableData.Instance.GetTbTensionDamageLineCount ();
				bool acitveState = false;
				// Lines beyond the table's damage-line count are hidden; tensionDamageLine must
				// have at least as many entries as tensionDamageBaseLine.
				for (int i = 0; i < tensionDamageBaseLine.Length; i++) 
				{
					acitveState = false;
					if (i < damageLineCount) {
						acitveState = true;
					}

					tensionDamageBaseLine [i].SetActive (acitveState);
					tensionDamageLine [i].SetActive (acitveState);
				}

				textTensionColor = new Color[2];
				textTensionColor[0] = imageHigh.color;
				textTensionColor[1] = imageLow.color;

				InitFinalPinResult();
			}

			// 타이밍표 범위 샹ㅇ
			List<tb_FinalPinInfoEx> tbFinalPinInfoList = TableData.Instance.GetTbFinalPinInfo(inGame.tbStage.FinalFinGroupMatch);
			// Uses rows 1 to 3 of the stage's pin table, so the list needs at least four rows; a
			// MinRange of 0.7 gives a marker fill of 0.3.
			finalPinResultRange[0].fillAmount = 1f - tbFinalPinInfoList[1].MinRange;
			finalPinResultRange[1].fillAmount = 1f - tbFinalPinInfoList[2].MinRange;
			finalPinResultRange[2].fillAmount = 1f - tbFinalPinInfoList[3].MinRange;

			SetFinalPinBar(true);
			SetActiveFinalPinMoveEffect(false);

			SetComboCount(0);
			SetActiveTextStackInfoObj(true);

			flowFinalPinTime = 0f;
			finalPinCoolTime = 0f;
			finalPinResetTime = 0f;
			SetFinalPinResetTimeBar(0f,true);
		}



		/// <summary>
		/// Activates or hides the gauge; on activation tension restarts at half the maximum, e.g.
		/// 500 for a maximum of 1000.
		/// </summary>
		public void SetActive(bool _isActive, bool _isFeverReset = true)
		{
			isActive = _isActive;
			this.gameObject.SetActive(_isActive);

			// Skipping the fever reset with false keeps fever progress across a deactivate and
			// reactivate.
			if (_isFeverReset == true) {
				InitFever ();
				isFeverReady = false;
			}

			if (isActive == true)
			{
				SetTensionBarMoveType(eTensionBarMoveType.Down);
				nowTensionValue = G_MAX_TENSION / 2f;
				tensionFail = false;

				InitTextTensionColor();

				SetTensionBar();

				// 핀 이펙트는 싸대기 맞아서 놓친 용도
				finalPinEffect.Init();

				SetFeverBar();

				// -1 marks that no damage line has been crossed yet, and the next line is
				// recomputed from the fresh mid-point tension.
				inGame.checkedTensionDamageArr = -1;
				inGame.nextTensionDamageArr = inGame.GetNextTensionDamageArr(nowTensionValue);
				for (int i = 0; i < tensionDamageLine.Length; i++)
				{
					tensionDamageLine[i].SetActive(false);
				}

			}
			else
			{
				addFeverValueTime = 0f;
			}
		}


		public void InitFever()
		{
			nowFeverValue = 0f;
			totalNormalTensionUpValue = 0f;
			totalHighTensionUpValue = 0f;
		}

		/// <summary>
		/// Makes both warning images transparent by zeroing the alpha of the stored colours and
		/// assigning them back; SetTensionBar reapplies these same stored colours.
		/// </summary>
		private void InitTextTensionColor()
		{
			for (int i = 0; i < textTensionColor.Length; i++)
			{
				textTensionColor[i].a = 0f;
			}
			imageHigh.color = textTensionColor[0];
			imageLow.color = textTensionColor[1];
		}

		/// <summary>
		/// Writes the bar fill, runs the auto-play reel state machine and toggles the warning
		/// effect from the fill ratio.
		/// </summary>
		private void SetTensionBar()
		{
			tensionBar.fillAmount = nowTensionValue / G_MAX_TENSION;

			if (BF_Singleton<BF_DataManager>.Instance.CheckAutoPlay() == true)
			{
				// In the High state, auto play waits for tension to fall to the threshold, then
				// presses the reel and draws the next threshold from the HIGH range. In the Low
				// state it waits for tension to climb to the threshold, then releases and draws
				// from the LOW range. None just enters Low with the existing threshold.
				if (BF_Singleton<BF_DataManager>.Instance.eAutoPlayTensionCheck == BF_Enum.eAutoPlayTensionCheck.High)
				{
					if (nowTensionValue <= BF_Singleton<BF_DataManager>.Instance.autoPlayCheckTensionValue)
					{
						BF_Singleton<BF_DataManager>.Instance.eAutoPlayTensionCheck = BF_Enum.eAutoPlayTensionCheck.Low;
						BF_Singleton<BF_DataManager>.Instance.autoPlayCheckTensionValue = GetAutoPlayCheckTensionValue(true);
						inGame.AutoPlayControlReelPress();
					}
				}
				else if (BF_Singleton<BF_DataManager>.Instance.eAutoPlayTensionCheck == BF_Enum.eAutoPlayTensionCheck.Low)
				{
					if (BF_Singleton<BF_DataManager>.Instance.autoPlayCheckTensionValue <= nowTensionValue)
					{
						BF_Singleton<BF_DataManager>.Instance.eAutoPlayTensionCheck = BF_Enum.eAutoPlayTensionCheck.High;
						BF_Singleton<BF_DataManager>.Instance.autoPlayCheckTensionValue = GetAutoPlayCheckTensionValue(false);
						inGame.AutoPlayControlReelRelease();
					}
				}
				else if (BF_Singleton<BF_DataManager>.Instance.eAutoPlayTensionCheck == BF_Enum.eAutoPlayTensionCheck.None)
				{
					BF_Singleton<BF_DataManager>.Instance.eAutoPlayTensionCheck = BF_Enum.eAutoPlayTensionCheck.Low;
				}
			}

			// The warning zone is a fill of 0 to 0.2 or 0.8 up to, but not including, 1. The low
			// image is recoloured only above exactly 0.
			if ((0f <= tensionBar.fillAmount && tensionBar.fillAmount <= 0.2f) || (0.8f <= tensionBar.fillAmount && tensionBar.fillAmount < 1f))
			{
				if (inGame.warningEffect.activeSelf == false) {
					inGame.SetWarningEffect(true);
				}

				if (0f < tensionBar.fillAmount && tensionBar.fillAmount <= 0.2f) 
				{
					imageLow.color = textTensionColor[1];
				} else if (0.8f <= tensionBar.fillAmount && tensionBar.fillAmount < 1f) {
					imageHigh.color = textTensionColor[0];
				}
			}
			else if (inGame.warningEffect.activeSelf == true)
			{
				inGame.SetWarningEffect(false);
			}
		}

		/// <summary>
		/// Picks a random threshold from the LOW min/max globals when releasing, or from the HIGH
		/// globals when pressing, as used by the auto-play switch in SetTensionBar.
		/// </summary>
		public float GetAutoPlayCheckTensionValue(bool _isPress)
		{
			float resultValue = 0f;

			if (_isPress == false) {
				resultValue = BF_Util.RandomRange (BF_Singleton_MonoBehaviour<BF_App>.Instance.GetGlobal (BF_Enum.eGlobal.AUTO_LOW_TENSION_MIN_VALUE),
					BF_Singleton_MonoBehaviour<BF_App>.Instance.GetGlobal (BF_Enum.eGlobal.AUTO_LOW_TENSION_MAX_VALUE));
			} else {
				resultValue = BF_Util.RandomRange (BF_Singleton_MonoBehaviour<BF_App>.Instance.GetGlobal (BF_Enum.eGlobal.AUTO_HIGH_TENSION_MIN_VALUE),
					BF_Singleton_MonoBehaviour<BF_App>.Instance.GetGlobal (BF_Enum.eGlobal.AUTO_HIGH_TENSION_MAX_VALUE));
			}

			return resultValue;
		}

		/// <summary>
		/// Only tension increases count toward fever; a call with false does nothing. Under the
		/// Reverse event the amount passed in is negative, which lowers the running total.
		/// </summary>
		private void CheckTotalTensionValueForFever(bool _isTensionUp, float _addValue)
		{
			if (_isTensionUp == true)
			{
				if (nowTensionValue <= BF_Singleton_MonoBehaviour<BF_App>.Instance.GetGlobal(BF_Enum.eGlobal.MAX_NORMAL_TENSION))
				{
					totalNormalTensionUpValue += _addValue;
					// When the total reaches the threshold it resets to zero, so any excess beyond
					// the threshold is dropped rather than carried over.
					if (BF_Singleton_MonoBehaviour<BF_App>.Instance.GetGlobal(BF_Enum.eGlobal.NORMAL_TENSION_AMOUNT_FOR_FEVER) <= totalNormalTensionUpValue)
					{
						totalNormalTensionUpValue = 0f;
						// For example, an increment of 5 with player NormalFeverInc 0.2 and fish
						// NormalFeverDec 0.1 gives 5 × 1.1 = 5.5 fever.
						float addFeverValue = (BF_Singleton_MonoBehaviour<BF_App>.Instance.GetGlobal(BF_Enum.eGlobal.NORMAL_FEVER_DEFAULT_INC) *(1 + inGame.GetTotalPlayerAbility(BF_Enum.eAbilityType.NormalFeverInc) - BF_Singleton<BF_DataManager>.Instance.fishData.GetTotalFishAbility(BF_Enum.eFishAbilityType.NormalFeverDec)));
						AddFeverValue(addFeverValue);
					}
				}
				else
				{
					totalHighTensionUpValue += _addValue;
					if (BF_Singleton_MonoBehaviour<BF_App>.Instance.GetGlobal(BF_Enum.eGlobal.HIGH_TENSION_AMOUNT_FOR_FEVER) <= totalHighTensionUpValue)
					{
						totalHighTensionUpValue = 0f;
						// High-band fever applies both the normal and the high factors; for
						// example, 10 × 1.1 × (1 + 0.3 − 0.1) = 13.2.
						float addFeverValue = (BF_Singleton_MonoBehaviour<BF_App>.Instance.GetGlobal(BF_Enum.eGlobal.HIGH_FEVER_DEFAULT_INC) 
							* (1 + inGame.GetTotalPlayerAbility(BF_Enum.eAbilityType.NormalFeverInc) - BF_Singleton<BF_DataManager>.Instance.fishData.GetTotalFishAbility(BF_Enum.eFishAbilityType.NormalFeverDec)))
							* (1 + inGame.GetTotalPlayerAbility(BF_Enum.eAbilityType.HighFeverInc) - BF_Singleton<BF_DataManager>.Instance.fishData.GetTotalFishAbility(BF_Enum.eFishAbilityType.HighFeverDec));

						AddFeverValue(addFeverValue);
					}
				}
				
			}
		}

		public float GetTensionBarFillAmount()
		{
			return tensionBar.fillAmount;
		}

		int barMoveDirect;
		public void SetTensionBarMoveType(eTensionBarMoveType _moveType)
		{
			// Stores the enum's numeric value; Update multiplies each frame's change by it, so the
			// value sets both the sign and the scale of movement.
			barMoveDirect = (int)_moveType;
		}

		/// <summary>
		/// The per-frame rise from the last Up frame, before it is multiplied by barMoveDirect; it
		/// stays at the last value while tension is not rising.
		/// </summary>
		[HideInInspector]
		public float addTensionUpValue = 0f;
		/// <summary>
		/// Per-frame tension step, followed by the fail timers, final-pin cooldown, bar redraw and
		/// pin animator reset; nothing runs while inactive.
		/// </summary>
		private void Update()
		{
			if (isActive == true)
			{
				float addTensionValue = 0f;
				if (barMoveDirect == (int)eTensionBarMoveType.Up)
				{
					float defaultAddValue = BF_Singleton_MonoBehaviour<BF_App>.Instance.GetGlobal(BF_Enum.eGlobal.DEFAULT_TENSION_UP_SPEED);
					float totalFishStrAbility = BF_Singleton<BF_DataManager>.Instance.fishData.GetTotalFishAbility(BF_Enum.eFishAbilityType.Str);
					float totalPlayerStrAbility = inGame.GetTotalPlayerAbility(BF_Enum.eAbilityType.Str);
					// Strength difference scales the base speed by one percent per point; for
					// example, base 100, fish 30 and player 10 give 100 × 1.2 = 120, then clamped
					// to the min/max speed.
					addTensionValue = defaultAddValue * (1f + ((totalFishStrAbility - totalPlayerStrAbility) / 100f));

					float minAddValue = BF_Singleton_MonoBehaviour<BF_App>.Instance.GetGlobal(BF_Enum.eGlobal.MIN_TENSION_UP_SPEED);
					float maxAddValue = BF_Singleton_MonoBehaviour<BF_App>.Instance.GetGlobal(BF_Enum.eGlobal.MAX_TENSION_UP_SPEED);

					if (addTensionValue < minAddValue)
					{
						addTensionValue = minAddValue;
					}
					else if (maxAddValue < addTensionValue)
					{
						addTensionValue = maxAddValue;
					}

					// In the tutorial step that waits for a fish event, the event modifiers are
					// skipped; otherwise only the first matching event applies.
					if (BF_Singleton<BF_DataManager>.Instance.inGameType == BF_Enum.eInGameType.Tutorial
					   && BF_Singleton_MonoBehaviour<TutorialManager>.Instance.nextTbTutorialChapter != null
					   && BF_Singleton_MonoBehaviour<TutorialManager>.Instance.nextTbTutorialChapter.NextStepConditionType == (int)eTutorialNextConditionType.InGame_FF_Event)
					{
					}
					else if (BF_Singleton<BF_DataManager>.Instance.fishEventData.IsFishEventType(eFishEventType.Jumping))
					{
						addTensionValue *= (1f + BF_Singleton_MonoBehaviour<BF_App>.Instance.GetGlobal(BF_Enum.eGlobal.TENSION_UP_FOR_FISH_EVENT_JUMPING));
					}
					else if (BF_Singleton<BF_DataManager>.Instance.fishEventData.IsFishEventType(eFishEventType.Reverse))
					{
						addTensionValue = -1f * addTensionValue;

						inGame.nextTensionDamageArr = inGame.GetNextTensionDamageArr(nowTensionValue);
					}
					else if (BF_Singleton<BF_DataManager>.Instance.fishEventData.IsFishEventType(eFishEventType.Runaway))
					{
						addTensionValue -= (addTensionValue * BF_Singleton_MonoBehaviour<BF_App>.Instance.GetGlobal(BF_Enum.eGlobal.TENSION_RATE_FOR_FISH_EVENT_RUNAWAY));
					}
					else if (BF_Singleton<BF_DataManager>.Instance.fishEventData.IsFishEventType(eFishEventType.Hold))
					{
						// Hold replaces the speed after clamping, so its value is not limited by
						// the min/max speeds.
						addTensionValue = BF_Singleton_MonoBehaviour<BF_App>.Instance.GetGlobal(BF_Enum.eGlobal.HOLD_EVENT_TENSION_UP_SPEED);
					}

					// A dead fish only shakes the bar here; the regular rise and the fever
					// accumulation are skipped.
					if (inGame.fish.IsDie() == true)
					{
						SetTensionBarShake(eTensionBarShakeType.Die);
					}
					else
					{
						if (BF_Singleton<BF_DataManager>.Instance.fishEventData.IsFishEventType(eFishEventType.Hold) == true)
						{
							SetTensionBarShake(eTensionBarShakeType.Hold);
						}
						else
						{
							SetTensionBarShake(eTensionBarShakeType.Normal);
						}

						float totalAddValue = addTensionValue * Time.deltaTime;
						addTensionUpValue = totalAddValue;

						nowTensionValue += totalAddValue * barMoveDirect;
						CheckTotalTensionValueForFever(true, totalAddValue);
					}


					// The fail ceiling sits above the visible maximum; for example, a maximum of
					// 1000 with a rate of 0.1 caps tension at 1100, and holding there for the
					// delay time fails the fight.
					float failMaxValue = G_MAX_TENSION + (G_MAX_TENSION * BF_Singleton_MonoBehaviour<BF_App>.Instance.GetGlobal(BF_Enum.eGlobal.FAIL_MAX_TENSION_RATE));
					if (failMaxValue <= nowTensionValue)
					{
						nowTensionValue = failMaxValue;
						tensionHighFlowTime += Time.deltaTime;
						// 마지막까지 버틸시에 강제 실패
						if (BF_Singleton_MonoBehaviour<BF_App>.Instance.GetGlobal(BF_Enum.eGlobal.FAIL_MAX_TENSION_DELAY_TIME) <= tensionHighFlowTime)
						{
							SetFail(G_MAX_TENSION);
						}
					}
					else
					{
						tensionHighFlowTime = 0f;
					}
				}
				else
				{
					// Falling branch: a dead fish drops at 70% of the default speed, Reverse turns
					// the fall into a rise, and Hold speeds the fall by its global rate.
					addTensionValue = BF_Singleton_MonoBehaviour<BF_App>.Instance.GetGlobal(BF_Enum.eGlobal.DEFAULT_TENSION_DOWN_SPEED);

					if (inGame.fish.IsDie() == true)
					{
						// 죽으면 장력 떨어지게
						addTensionValue = addTensionValue - (addTensionValue * 0.3f);
					}
					else if (BF_Singleton<BF_DataManager>.Instance.fishEventData.IsFishEventType(eFishEventType.Reverse))
					{
						addTensionValue = -1f * addTensionValue;
						inGame.nextTensionDamageArr = inGame.GetNextTensionDamageArr(nowTensionValue);
					}
					else if (BF_Singleton<BF_DataManager>.Instance.fishEventData.IsFishEventType(eFishEventType.Hold))
					{
						addTensionValue *= 1f + BF_Singleton_MonoBehaviour<BF_App>.Instance.GetGlobal(BF_Enum.eGlobal.HOLD_EVENT_TENSION_DOWN_SPEED);
					}
					

					// In the tutorial step that waits for a failure, tension is frozen while
					// falling so the step can be reached without the player being pushed out.
					if (BF_Singleton<BF_DataManager>.Instance.inGameType == BF_Enum.eInGameType.Tutorial
						&& BF_Singleton_MonoBehaviour<TutorialManager>.Instance.nextTbTutorialChapter != null
						&& BF_Singleton_MonoBehaviour<TutorialManager>.Instance.nextTbTutorialChapter.NextStepConditionType == (int)eTutorialNextConditionType.InGame_FF_Failure)
					{
					}
					else
					{
						// During Jumping or Runaway the regular fall is replaced by the Hold
						// shake, which only oscillates the value.
						if (BF_Singleton<BF_DataManager>.Instance.fishEventData.IsFishEventType(eFishEventType.Jumping)
						   || BF_Singleton<BF_DataManager>.Instance.fishEventData.IsFishEventType(eFishEventType.Runaway))
						{
							SetTensionBarShake(eTensionBarShakeType.Hold);
						}
						else
						{
							float totalAddValue = addTensionValue * Time.deltaTime;

							nowTensionValue += totalAddValue * barMoveDirect;
							CheckTotalTensionValueForFever(false, totalAddValue);
						}
					}
				}

				// Counts the final-pin cooldown down and redraws the pin bar each frame; reaching
				// zero clamps it and hides the move effect.
				if (0f < finalPinCoolTime)
				{
					finalPinCoolTime -= Time.deltaTime;
					if (finalPinCoolTime <= 0f)
					{
						SetFinalPinColor(255, 0, 0);
						finalPinCoolTime = 0f;
						SetActiveFinalPinMoveEffect(false);
					}

					SetFinalPinBar();
				}

				// Tension is clamped at zero, and staying there for FAIL_MIN_TENSION_DELAY_TIME
				// fails the fight.
				if (nowTensionValue <= 0f)
				{
					if (nowTensionValue < 0f) {
						nowTensionValue = 0f;
					}

					tensionLowFlowTime += Time.deltaTime;
					// 마지막까지 버틸시에 강제 실패
					if (BF_Singleton_MonoBehaviour<BF_App>.Instance.GetGlobal(BF_Enum.eGlobal.FAIL_MIN_TENSION_DELAY_TIME) <= tensionLowFlowTime)
					{
						SetFail(-1f);
					}
				}
				else
				{
					tensionLowFlowTime = 0;
				}

				SetTensionBar();

				// Resets every pin animator's action parameter to -1 each frame while the gauge is
				// shown.
				if (gameObject.activeSelf == true) {
					for (int i = 0; i < pinAni.Length; i++) {
						pinAni [i].SetInteger (BF_Define.PIN_ACTION, -1);
					}
				}
			}
		}

		/// <summary>
		/// Flashes one damage line for 0.2 seconds; switching to a different index first hides the
		/// old line and cancels its pending hide.
		/// </summary>
		public void CheckedDamageLineEffect(int _arrDamageLine)
		{
			if (_arrDamageLine != arrCheckedDamageLine) {
				if (tensionDamageLine [arrCheckedDamageLine].activeSelf == true) {
					CancelInvoke ("UnCheckDamageLineEffect");
					tensionDamageLine [arrCheckedDamageLine].SetActive (false);
				}
			}

			arrCheckedDamageLine = _arrDamageLine;
			tensionDamageLine[_arrDamageLine].SetActive(true);

			Invoke("UnCheckDamageLineEffect", 0.2f);
		}

		private void UnCheckDamageLineEffect()
		{
			tensionDamageLine[arrCheckedDamageLine].SetActive(false);
		}

		public float GetFeverValue()
		{
			return nowFeverValue;
		}

		/// <summary>
		/// Rejects positive gains at full fever, any change while the fish is dead or after a fail,
		/// and zero amounts. Otherwise it adds the value and clamps the result to 0 through
		/// MAX_FEVER.
		/// </summary>
		public void AddFeverValue(float _add)
		{
			if (BF_Define.MAX_FEVER <= nowFeverValue && 0f < _add)
			{
				return;
			}

			if (inGame.fish.IsDie() == true)
			{
				return;
			}

			if (tensionFail == true)
			{
				return;
			}

			if (_add == 0)
			{
				return;
			}

			nowFeverValue += _add;
			SetFeverBar();

			if (BF_Define.MAX_FEVER <= nowFeverValue)
			{
				nowFeverValue = BF_Define.MAX_FEVER;
			}
			else
			{
				// Dropping below full clears the ready flag; reaching full leaves it as it was.
				isFeverReady = false;
				if (nowFeverValue < 0)
				{
					nowFeverValue = 0;
				}
			}
				
			// The partner is told the clamped value so fever-triggered skills can react.
			inGame.partnerInfo.CheckActiveSkillForFever(nowFeverValue);
		}

		private void SetFeverBar()
		{
			// 피버 Bar UI 표시 하다가 때려 쳤다.
		}

		/// <summary>
		/// Flips the shake direction once more than 0.1 seconds have accumulated. Hold and Die move
		/// tension by 200 units per second, while Normal moves it by 2 units per call regardless of
		/// frame time.
		/// </summary>
		private void SetTensionBarShake(eTensionBarShakeType _type)
		{
			tensionBarShakeTime += Time.deltaTime;
			if (0.1f < tensionBarShakeTime)
			{
				tensionBarShakeTime = 0f;
				isTensionBarPlusShake = !isTensionBarPlusShake;
			}

			if (_type == eTensionBarShakeType.Hold)
			{
				if (isTensionBarPlusShake == true)
				{
					nowTensionValue += (Time.deltaTime * 200f);
				}
				else
				{
					nowTensionValue -= (Time.deltaTime * 200f);
				}
			}
			else if (_type == eTensionBarShakeType.Die)
			{
				if (isTensionBarPlusShake == true)
				{
					nowTensionValue += (Time.deltaTime * 200f);
				}
				else
				{
					nowTensionValue -= (Time.deltaTime * 200f);
				}
			}
			else if (_type == eTensionBarShakeType.Normal)
			{
				if (isTensionBarPlusShake == true)
				{
					nowTensionValue += 2f;
				}
				else
				{
					nowTensionValue -= 2f;
				}
			}
		}

		/// <summary>
		/// Spends the whole fever gauge and hands control to the fever notice event.
		/// </summary>
		public void OnBtnActiveFever()
		{
			nowFeverValue = 0f;

			inGame.SetFightingEvent(eFightingEvent.Fever_notice);
		}

		/// <summary>
		/// In tutorial chapters other than index 3, hitting a limit just recentres tension and
		/// reports the tension-limit condition. Otherwise the fish escapes and tensionFail blocks
		/// further fever gains.
		/// </summary>
		private void SetFail(float _nowTension)
		{
			if (BF_Singleton<BF_DataManager>.Instance.inGameType == BF_Enum.eInGameType.Tutorial
				&& BF_Singleton_MonoBehaviour<TutorialManager>.Instance.nowChapterIndex != 3) {
				nowTensionValue = G_MAX_TENSION / 2f;

				BF_Singleton_MonoBehaviour<TutorialManager>.Instance.CheckTutorialCondition(eTutorialNextConditionType.InGame_TensionLimit, 1);
			} else {
				nowTensionValue = _nowTension;
				inGame.SetWarningEffect(false);
				tensionFail = true;

				inGame.SetStatus (eInGameStatus.Fish_escape);

				if (BF_Singleton<BF_DataManager>.Instance.inGameType == BF_Enum.eInGameType.Tutorial) {
				} else {
					SetEscapePartnerNotice();
				}
			}
		}

		private void SetEscapePartnerNotice()
		{
			inGame.SetFishEscapePartnerNotice (true);
		}

		/// <summary>
		/// Ignored while cooling down. The tension ratio selects a table row: for example, 850 of
		/// 1000 gives 0.85, and a TensionDecRate of 0.3 then cuts tension to 595.
		/// </summary>
		public void CheckFinalPin()
		{
			if (0f < finalPinCoolTime)
			{
				return;
			}

			float length = nowTensionValue / G_MAX_TENSION;
			tbFinalPinInfo = TableData.Instance.GetTbFinalPinInfo(inGame.tbStage.FinalFinGroupMatch, length);
			if (tbFinalPinInfo.Result != (int)BF_Enum.eFinalPinResult.None) {
				nowTensionValue = nowTensionValue - (nowTensionValue * tbFinalPinInfo.TensionDecRate);
				finalPinCoolTime = tbFinalPinInfo.CoolTime;
				SetActiveFinalPinMoveEffect(true);

				SetFinalPinColor(150, 100, 100);

				// Base pin damage is the fish's normal damage times the row's multiplier, before
				// combo and ability factors.
				ObscuredFloat finalPinDamage = (ObscuredFloat)((ObscuredFloat)inGame.fish.GetNormalDamage() * tbFinalPinInfo.PinDamageMultiple);
				if (tbFinalPinInfo.Result == (int)BF_Enum.eFinalPinResult.Miss) {
					SetComboCount(0);
					BF_Singleton<BF_Sound>.Instance.PlayEffect(BF_Enum.eSound.FX_UI_Pin_Miss);
				} else if (tbFinalPinInfo.Result == (int)BF_Enum.eFinalPinResult.Awesome) {
					BF_Singleton<BF_Sound>.Instance.PlayEffect(BF_Enum.eSound.FX_UI_Pin_Perfect);

					BF_Camera.Instance.SetImpactShake(0.3f);
					// The combo is raised before the lookup, so the combo row matches the new
					// count, capped at the table maximum.
					AddComboCount();

					tb_FinalPinCombo tbFinalPin = TableData.Instance.GetTbFinalPinCombo(comboCount);
					float rateDamage = TableData.Instance.GetTbStackBoostInfoDamageIncRate(damageLineStackCount);
					// For example, 100 damage with a combo increase of 0.2 and a stack rate of 0.1
					// becomes 130.
					finalPinDamage = (ObscuredFloat)((float)finalPinDamage * (1f + tbFinalPin.FinalPinDamageInc + rateDamage));

					finalPinResetTime = tbFinalPin.FinalPinResetTime;
					maxFinalPinResetTime = finalPinResetTime;

					SetDamageLineStackCount(0);
					SetFinalPinResetTimeBar (0f, true);

					finalPinEffect.PlayTouchEffect();
				} else {
					BF_Singleton<BF_Sound>.Instance.PlayEffect(BF_Enum.eSound.FX_UI_Pin_Cool);
				}

				if (0f < finalPinDamage)
				{
					// 데미지 강화
					ObscuredFloat rateFinalPinDamageInc = (ObscuredFloat)inGame.GetTotalPlayerAbility(BF_Enum.eAbilityType.FinalPinDamageInc);
					// 물고기의 데미지 감소
					ObscuredFloat rateFinalPinDamageDec = (ObscuredFloat)BF_Singleton<BF_DataManager>.Instance.fishData.GetTotalFishAbility(BF_Enum.eFishAbilityType.FinalPinDamageDec);
					// 물고기 이벤트로 인한 데미지 감소
					ObscuredFloat rateFinalPinDamageDecEvent = (ObscuredFloat)BF_Singleton<BF_DataManager>.Instance.fishEventData.GetFishEventAbility(BF_Enum.eFishAbilityType.FinalPinDamageDec);
					// For example, 130 × (1 + 0.1) × (1 − 0.2 × (1 + 0.5)) = 100.1; the fish event
					// scales the fish's own reduction.
					finalPinDamage = (ObscuredFloat)((float)finalPinDamage * (1 + rateFinalPinDamageInc) * (1 - (rateFinalPinDamageDec * (1 + rateFinalPinDamageDecEvent))));

					inGame.fishInfo.SetDamageEffect((float)inGame.fish.maxHp, (int)(float)finalPinDamage);

					inGame.fish.addHp = (ObscuredFloat)(finalPinDamage);

					// Damage from one pin is capped at LIMIT_MAX_FISH_DAMAGE times the fish's
					// maximum HP.
					ObscuredFloat addMaxDamageRate = (ObscuredFloat)((float)inGame.fish.maxHp * BF_Singleton_MonoBehaviour<BF_App>.Instance.GetGlobal(BF_Enum.eGlobal.LIMIT_MAX_FISH_DAMAGE));
					if (addMaxDamageRate < inGame.fish.addHp)
					{
						inGame.fish.addHp = addMaxDamageRate;
					}

					// 파이널핀은 물고기 서스펜드 시간 다 건너띄고 바로 추가된다.
					// 그래서 임의로 음수 표시를해서 체력 표시할때 최대 체력 바로 더해지게 한다.
					inGame.fish.addHp = (ObscuredFloat)((float)inGame.fish.addHp * -1f * 10f);
					inGame.fish.tempAddHp = inGame.fish.addHp;

					
					inGame.fish.AddFishHpNew();
					// Because tempAddHp is negative, subtracting it increases the running damage
					// total by ten times the capped damage.
					inGame.tempTotalFishDamage -= (ObscuredFloat)inGame.fish.tempAddHp;
				}

				SetFinalPinResult((BF_Enum.eFinalPinResult)tbFinalPinInfo.Result);
			}
		}

		private void InitFinalPinResult()
		{
			for (int i = 0; i < finalPinResultObj.Length; i++)
			{
				finalPinResultObj[i].SetActive(false);
			}
			SetActiveTextStackInfoObj(true);
		}

		/// <summary>
		/// finalPinResultObj is indexed by the result's enum value, so it needs an object for each
		/// possible result. The stack text is hidden until the timed reset shows it again, and a
		/// new result restarts that timer.
		/// </summary>
		private void SetFinalPinResult(BF_Enum.eFinalPinResult _eFinalPinResult)
		{
			if (tbFinalPinInfo.Result != (int)BF_Enum.eFinalPinResult.None) 
			{
				CancelInvoke("InitFinalPinResult");
				InitFinalPinResult();
				finalPinResultObj[(int)_eFinalPinResult].SetActive(true);
				Invoke("InitFinalPinResult", BF_Define.FINAL_PIN_RESULT_VIEW_TIME);
				SetActiveTextStackInfoObj(false);
			}
		}

		/// <summary>
		/// Adds one stack and plays its effect; the stack bonus is consumed by the next Awesome
		/// pin.
		/// </summary>
		public void AddDamageLineStackCount()
		{
			damageLineStackCount++;
			SetTextDamageLineStackCount();
			stackEffect.Play ("fx_stack_on");
		}

		public void SetDamageLineStackCount(int _count)
		{
			damageLineStackCount = _count;
			SetTextDamageLineStackCount();
		}

		private void SetTextDamageLineStackCount()
		{
			textDamageLineStackCount.text = string.Format ("{0}", damageLineStackCount);
		}

		private void SetActiveTextStackInfoObj(bool _isActive)
		{
			textStackInfoObj.SetActive (_isActive);
		}

		/// <summary>
		/// The tutorial combo condition is reported 0.2 seconds later through Invoke rather than
		/// immediately.
		/// </summary>
		public void AddComboCount()
		{
			SetComboCount(comboCount + 1);

			Invoke("CheckTutorialConditionForTensionCombo", 0.2f);
		}

		private void CheckTutorialConditionForTensionCombo()
		{
			BF_Singleton_MonoBehaviour<TutorialManager>.Instance.CheckTutorialCondition(
				eTutorialNextConditionType.InGame_Tension_Combo, 1);
		}

		/// <summary>
		/// Under auto play every combo is forced to 0. For example, with a table maximum of 5, the
		/// seventh consecutive Awesome shows 7 while the logical combo stays 5.
		/// </summary>
		public void SetComboCount(int _comboCount)
		{
			if (BF_Singleton<BF_DataManager>.Instance.CheckAutoPlay() == true) {
				_comboCount = 0;
			}

			comboCount = _comboCount;
			if (0 < _comboCount) {
				displayComboCount++;
				comboCountEffect.Play ("text_combo");
			} else {
				displayComboCount = 0;
				inGame.highComboEffect.SetActive(false, true);
			}

			textComboCount.text = displayComboCount.ToString ();

			inGame.highComboEffect.SetCombo(displayComboCount);

			int maxCombo = TableData.Instance.GetFinalPinComboCount();
			if (maxCombo < comboCount)
			{
				comboCount = maxCombo;
			}

			// comboCount indexes tensionBarComboColor, so that array needs the table maximum plus
			// one entries.
			SetTensionBarColor(comboCount);
			SetDamageLinePosition(comboCount);

			inGame.SetMovingTensionDamageLine(comboCount);

			// Losing the combo also clears the reset-time bar and the damage-line stack.
			if (comboCount == 0)
			{
				// 리셋타임 없으면 초기화시키기
				SetFinalPinResetTimeBar(0f, true);
				finalPinResetTime = 0f;

				SetDamageLineStackCount(0);
			}
		}

		private void SetTensionBarColor(int _comboCount)
		{
			tensionBar.color = tensionBarComboColor[_comboCount];
		}

		/// <summary>
		/// Moves and rotates each base and moving damage line from the combo's table rows; both
		/// arrays and pinAni must be at least as long as the row count.
		/// </summary>
		private void SetDamageLinePosition(int _comboCount)
		{
			List<tb_TensionDamage> tbTensionDamage = TableData.Instance.GetTbTensionDamageList(_comboCount);
			for (int i = 0; i < tbTensionDamage.Count; i++)
			{
				tensionDamageBaseLine[i].transform.localPosition = new Vector3(tbTensionDamage[i].LinePositionX, tbTensionDamage[i].LinePositionY, 0f);
				tensionDamageBaseLine[i].transform.localEulerAngles = new Vector3(0f, 0f, tbTensionDamage[i].LineRotationZ);

				tensionDamageLine[i].transform.localPosition = new Vector3(tbTensionDamage[i].LinePositionX, tbTensionDamage[i].LinePositionY, 0f);
				tensionDamageLine[i].transform.localEulerAngles = new Vector3(0f, 0f, tbTensionDamage[i].LineRotationZ);

				if (gameObject.activeSelf == true) {
					if (_comboCount == 0) {
						pinAni [i].Play ("pin_move_off");
					} else {
						pinAni [i].Play ("pin_move_on");
					}
				}
			}
		}

		private void SetFinalPinColor(float _r, float _g, float _b)
		{
		}

		/// <summary>
		/// Full mode fills the bar for a ready pin. Otherwise it shows cooldown progress: a
		/// cooldown of 2 with 0.5 left gives 0.75, and the move effect sits 0.75 × 140 local units
		/// along the bar.
		/// </summary>
		private void SetFinalPinBar(bool _isFull = false)
		{
			if (_isFull == true)
			{
				SetFinalPinColor(255, 0, 0);
				finalPinBar.fillAmount = 1f;
			}
			else
			{
				finalPinBar.fillAmount = (tbFinalPinInfo.CoolTime - finalPinCoolTime) / tbFinalPinInfo.CoolTime;
				finalPinBarMoveEffect.transform.localPosition = new Vector3(finalPinBar.fillAmount * 140f, finalPinBarMoveEffect.transform.localPosition.y);

			}
		}

		private void SetActiveFinalPinMoveEffect(bool _isActive)
		{
			finalPinBarMoveEffect.SetActive(_isActive);
		}

		/// <summary>
		/// The fill is the given time divided by maxFinalPinResetTime, or 0 when no reset time has
		/// been set yet.
		/// </summary>
		private void SetFinalPinResetTimeBar(float _time, bool _isFull = false)
		{
			float rateResetTimeValue = 0f;
			if (0f < maxFinalPinResetTime) {
				rateResetTimeValue = (float)_time / (float)maxFinalPinResetTime;
			}

			finalPinResetTimeBar.fillAmount = rateResetTimeValue;
		}
	}
}
