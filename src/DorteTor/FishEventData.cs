/*
 * Runs timed fish events during a fight. At a fixed check interval it rolls table conditions
 * against the fish's HP percentage, distance or line tension, and while no event is active it also
 * makes a weighted group draw. SetFishEvent loads the chosen event's ability values, applies its
 * one-off effect, and switches the fish UI to the event icon and timer. UpdateFishEvent advances
 * timers, periodic HP recovery or runaway damage, and the time bar. FishData.GetTotalFishAbility
 * reads the stored abilities and is itself called here, so both share state through
 * BF_DataManager; Init must run before any InitFishEvent.
 */
using System.Collections.Generic;
using BaseFrame;
using DorteTor.Data;
using UnityEngine;
using ObscuredTypes = CodeStage.AntiCheat.ObscuredTypes;

namespace DorteTor
{
    public class FishEventData
    {
        private FF_InGame_Ui inGame;
        private eFishEventType fishEventType;
        private eFishStatusType fishStatusType;
        private Dictionary<int, tb_FishEventCondition> dicTbFishEventCondition;
        /// <summary>
        /// Per condition id, whether that condition already fired while its value stayed in range;
        /// it goes back to false when the value leaves the range, so each entry into the range gets
        /// one roll.
        /// </summary>
        private Dictionary<int, bool> normalEventConditionActiveHistory;
        /// <summary>
        /// All group condition rows from the table; only the first row's AddRate length is read, to
        /// size fishEventGroupRate.
        /// </summary>
        private List<tb_FishEventGroupCondition> tbFishEventGroupConditionList;
        private List<tb_FishEventGroupCondition> fishEventGroupConditionList;
        /// <summary>
        /// Working weights for the group draw, one per slot of the fish's event group row.
        /// </summary>
        private int[] fishEventGroupRate;
        private tb_FishEventListEx tbFishEvent;
        private Dictionary<BF_Enum.eFishAbilityType, float> dicFishEventAbility;
        /// <summary>
        /// Seconds since the last condition check, compared against FISH_EVENT_CHECK_TIME.
        /// </summary>
        private float checkEventTime;
        /// <summary>
        /// Seconds the current event has run; maxEventTime holds its randomly drawn length.
        /// </summary>
        private float flowEventTime;
        private float maxEventTime;
        private int eventIndex;
        /// <summary>
        /// HP restored on each recovery tick while a HpRecovery event runs.
        /// </summary>
        private ObscuredTypes.ObscuredFloat fishHpRecoveryValue;
        private float flowEventHpRecoveryTime;
        /// <summary>
        /// Damage for each runaway tick, recomputed from the current HP after every tick.
        /// </summary>
        private ObscuredTypes.ObscuredFloat runawayDamageValue;
        private float flowEventRunawayTime;
        /// <summary>
        /// Resurrections granted for the current fish, capped by its row's ResurrectionCount.
        /// </summary>
        private int resurrectionCount;
        public bool isEnableJumpMotionForFishEventJumping;
        public bool isEnableJumpMotionForFishEventResetCombo;
        public int angryStackCount;
        /// <summary>
        /// Bonuses of the first Angry event, kept across events until the next fish starts;
        /// FishData applies them once per angryStackCount.
        /// </summary>
        public Dictionary<BF_Enum.eFishAbilityType, float> dicFishEventAngryAbility;
        /// <summary>
        /// True when the active event came from a normal condition; such events stop further
        /// checks, while group events keep being checked.
        /// </summary>
        private bool isNormalConditionEvent;

        public FishEventData()
        {
            dicTbFishEventCondition = new Dictionary<int, tb_FishEventCondition>();
            normalEventConditionActiveHistory = new Dictionary<int, bool>();
            Dictionary<int, tb_FishEventGroupCondition> originGroupCondition =
                TableData.Instance.GetFishEventGroupConditionRaw();
            tbFishEventGroupConditionList = new List<tb_FishEventGroupCondition>();
            foreach (KeyValuePair<int, tb_FishEventGroupCondition> originCondition in originGroupCondition)
            {
                tbFishEventGroupConditionList.Add(originCondition.Value);
            }
            // The group condition table must hold at least one row, since the rate array takes the
            // length of the first row's AddRate.
            fishEventGroupRate = new int[tbFishEventGroupConditionList[0].AddRate.Length];

            fishEventGroupConditionList = new List<tb_FishEventGroupCondition>();
            dicFishEventAbility = new Dictionary<BF_Enum.eFishAbilityType, float>();
            dicFishEventAngryAbility = new Dictionary<BF_Enum.eFishAbilityType, float>();
        }

        /// <summary>
        /// Only the first view passed in is kept; later calls are ignored.
        /// </summary>
        public void Init(FF_InGame_Ui _inGame)
        {
            if (inGame == null)
            {
                inGame = _inGame;
            }
        }

        /// <summary>
        /// Clears the active event, its abilities, weights and timers, but keeps the current fish's
        /// condition rows, angry bonuses and resurrection count, then shows the fish icon in place
        /// of the event UI.
        /// </summary>
        public void InitFishEvent()
        {
            fishEventType = eFishEventType.None;
            dicFishEventAbility.Clear();
            for (int i = 0; i < fishEventGroupRate.Length; i++)
                fishEventGroupRate[i] = 0;
            checkEventTime = 0;
            flowEventTime = 0;
            maxEventTime = 0;
            isNormalConditionEvent = false;
            inGame.fishInfo.fishIconObj.SetActive(true);
            inGame.fishInfo.fishEventParent.SetActive(false);
        }

        // 인게임 시작/ 낚시 시작 할 떄 
        public void InitFishEvent(tb_Fish _tbFish)
        {
            // Full reset for a new fish: after the event reset it reloads the condition rows named
            // by the fish row and clears the angry and resurrection state.
            InitFishEvent();
            dicTbFishEventCondition.Clear();
            normalEventConditionActiveHistory.Clear();
            for (int i = 0; i < _tbFish.ConditionEventGroup.Length; i++)
            {
                // Zero or negative ids are empty slots; a repeated id would make Dictionary.Add
                // throw, so ids in ConditionEventGroup must be unique.
                if (0 < _tbFish.ConditionEventGroup[i])
                {
                    normalEventConditionActiveHistory.Add(_tbFish.ConditionEventGroup[i], false);
                    tb_FishEventConditionEx tbFishEventCondition =
                        TableData.Instance.GetFishEventCondition(_tbFish.ConditionEventGroup[i]);
                    dicTbFishEventCondition.Add(_tbFish.ConditionEventGroup[i], tbFishEventCondition);
                }
            }

            fishEventGroupConditionList.Clear();
            for (int i = 0; i < _tbFish.EventRateChange.Length; i++)
            {
                if (0 < _tbFish.EventRateChange[i])
                {
                    tb_FishEventGroupCondition tbFishEventGroupCondition =
                        TableData.Instance.GetFishEventGroupCondition(_tbFish.EventRateChange[i]);
                    fishEventGroupConditionList.Add(tbFishEventGroupCondition);
                }
            }

            // 스테이지 시작전, 스테이지 끝 물고기 난동효과 초기화
            angryStackCount = 0;
            dicFishEventAngryAbility.Clear();
            resurrectionCount = 0;
        }

        public eFishEventType GetFishEventType()
        {
            return fishEventType;
        }

        public bool IsFishEventType(eFishEventType _eFishEventType)
        {
            return fishEventType == _eFishEventType ? true : false;
        }

        // 물고기의 HP, 튕긴 횟수 등 일정 수치를 만족했을 때 이벤트 발생
        private void CheckFishEventCondition()
        {
            // Normal conditions are rolled first and may start an event. Then a dead fish outside
            // a Resurrection event clears the event, and if none is active a group event is drawn.
            eFishEventConditionType condType = eFishEventConditionType.None;
            float checkTarget = 0;
            float checkRandom = 0;
            #region Normal Fish Event Rate 확인
            foreach (KeyValuePair<int, tb_FishEventCondition> condition in dicTbFishEventCondition)
            {
                condType = (eFishEventConditionType) condition.Value.CondType;
                if (condType == eFishEventConditionType.FishHp)
                {
                    // HP is compared as a percentage here: 300 of 1200 HP gives 25, which falls in
                    // a row with MinValue 20 and MaxValue 30.
                    checkTarget = (float) inGame.fish.nowHp / (float) inGame.fish.maxHp * 100;
                }
                else if (condType == eFishEventConditionType.Distance)
                {
                    checkTarget = inGame.fish.nowDistance;
                }

                if (condType == eFishEventConditionType.TensionValue)
                    checkTarget = inGame.tensionBar.nowTensionValue;

                if (condition.Value.MinValue <= checkTarget && checkTarget <= condition.Value.MaxValue)
                {
                    // This returns from the whole check, not only this condition, so the remaining
                    // conditions and the group draw are skipped for this interval.
                    if (normalEventConditionActiveHistory[condition.Key])
                    {
                        // History에 저장되어 있으면 해당 이벤트 체크 진행하지 않음
                        return;
                    }

                    bool isCheckResurrection = false;
                    // 조급물의 부활 횟수 체크
                    tb_FishEventListEx tbFishEvent = TableData.Instance.GetFishEventList(condition.Value.FishEventIndex);
                    // Resurrection rows skip the early history mark below, so their mark can
                    // depend on the roll and on the resurrection cap.
                    if (tbFishEvent.EventType == (int) eFishEventType.Resurrection)
                    {
                        isCheckResurrection = true;
                    }

                    // 진행한 이벤트 History 저장
                    if (!isCheckResurrection)
                    {
                        normalEventConditionActiveHistory[condition.Key] = true;
                    }

                    // The rate is a fraction compared with a random value from 0 to 1: a rate of
                    // 0.25 fires on about a quarter of rolls.
                    float eventRate = condition.Value.FishEventRate;

                    // 조급물의 부활 횟수 체크
                    if (isCheckResurrection)
                    {
                        // Example: base rate 0.3, fish ResurrectionRate 0.1 and player
                        // ResurrectionRateDec 0.15 give 0.25.
                        eventRate = condition.Value.FishEventRate +
                                    BF_DataManager.Instance.fishData.GetTotalFishAbility(
                                        BF_Enum.eFishAbilityType.ResurrectionRate) -
                                    inGame.GetTotalPlayerAbility(BF_Enum.eAbilityType.ResurrectionRateDec);
                    }

                    checkRandom = BF_Util.RandomRange(0f, 1f);
                    if (checkRandom < eventRate)
                    {
                        // A row without a positive MaxTime never starts an event, even when its
                        // roll succeeds.
                        if (0 < condition.Value.MaxTime)
                        {
                            if (isCheckResurrection)
                            {
                                normalEventConditionActiveHistory[condition.Key] = true;
                                // Once the fish row's ResurrectionCount is used up, the check ends
                                // with no event; with a count of 2, the third successful roll is
                                // refused.
                                if (resurrectionCount < inGame.fish.tbFish.ResurrectionCount)
                                {
                                    resurrectionCount++;
                                }
                                else
                                {
                                    return;
                                }
                            }

                            // A normal event replaces any running group event, so the icon timer
                            // is cancelled and the event state reset before the new event is set.
                            inGame.fishInfo.CancelInvokeFishEventIconDeduction();
                            InitFishEvent();
                            maxEventTime = BF_Util.RandomRange(condition.Value.MinTime, condition.Value.MaxTime);
                            SetFishEvent(condition.Value.FishEventIndex, true);
                            break;
                        }
                    }
                    else
                    {
                        if (isCheckResurrection)
                        {
                            normalEventConditionActiveHistory[condition.Key] = true;
                        }
                    }
                }
                else
                {
                    // Leaving the range re-arms the condition for its next entry.
                    normalEventConditionActiveHistory[condition.Key] = false;
                }
            }
            #endregion
            
            // Resurrection is exempt because starting it calls SetFishResurrection on the fish.
            if (inGame.fish.IsDie() && fishEventType != eFishEventType.Resurrection)
            {
                InitFishEvent();
                return;
            }
            
            if (fishEventType == eFishEventType.None)
            {
                #region Group Conditional Fish Event Rate
                foreach (tb_FishEventGroupCondition groupCondition in fishEventGroupConditionList)
                {
                    condType = (eFishEventConditionType) groupCondition.CondType;
                    if (condType == eFishEventConditionType.FishHp)
                    {
                        // Group conditions compare raw nowHp, not the percentage that normal
                        // conditions use.
                        checkTarget = inGame.fish.nowHp;
                    }
                    else if (condType == eFishEventConditionType.Distance)
                    {
                        checkTarget = inGame.fish.nowDistance;
                    }

                    if (condType == eFishEventConditionType.TensionValue)
                        checkTarget = inGame.tensionBar.nowTensionValue;

                    // Only the first matching group condition is applied, copying its AddRate
                    // values over the working weights.
                    if (groupCondition.MinValue <= checkTarget && checkTarget <= groupCondition.MaxValue)
                    {
                        for (int i = 0; i < fishEventGroupRate.Length; i++)
                            fishEventGroupRate[i] = groupCondition.AddRate[i];
                        break;
                    }
                }
                #endregion
                
                // The fish's group event row supplies base weights per slot; they are added on top
                // of AddRate, and any negative total is floored at 0.
                int fishEventGroupIndex = BF_DataManager.Instance.fishData.GetFishGroupEventIndex();
                tb_FishEventGroup tbFishEventGroup = TableData.Instance.GetFishEventGroup(fishEventGroupIndex);
                int sumValue = 0;
                int randomValue = 0;
                int length = fishEventGroupRate.Length;
                for (int i = 0; i < length; i++)
                {
                    fishEventGroupRate[i] += tbFishEventGroup.FishEventRate[i];
                    if (fishEventGroupRate[i] < 0)
                    {
                        fishEventGroupRate[i] = 0;
                    }
                    sumValue += fishEventGroupRate[i];
                }

                // Weighted draw: with weights 30, 50 and 20 the sum is 100, and a random value of
                // 45 passes the first slot (45 >= 30) and lands in the second (45 < 80).
                randomValue = BF_Util.RandomRange(0, sumValue);

                int calcValue = 0;
                for (int i = 0; i < length; i++)
                {
                    calcValue += fishEventGroupRate[i];
                    // A chosen slot with no event index or no positive MaxTime hands the draw to
                    // the next usable slot, since the running total only grows; if no later slot
                    // is usable, no event starts.
                    if (randomValue >= calcValue || tbFishEventGroup.FishEventIndex[i] <= 0 || tbFishEventGroup.MaxTime[i] <= 0)
                        continue;
                    
                    maxEventTime = BF_Util.RandomRange(tbFishEventGroup.MinTime[i], tbFishEventGroup.MaxTime[i]);
                    SetFishEvent(tbFishEventGroup.FishEventIndex[i], false);
                    break;
                }

            }
        }

        // 이벤트 발생. 지속시간만큼 이벤트 효과를 주게 된다.
        public float GetFishEventAbility(BF_Enum.eFishAbilityType _eFishEventAbilityType)
        {
            // Table values are percentages returned as fractions: a stored 20 gives 0.2. With no
            // active event, or no value for the type, the result is 0.
            float eventAbilityValue = 0;

            if (fishEventType != eFishEventType.None && dicFishEventAbility.ContainsKey((_eFishEventAbilityType)))
            {
                eventAbilityValue = dicFishEventAbility[_eFishEventAbilityType];
            }


            return eventAbilityValue / 100;
        }

        public float GetFishEventAngryAbility(BF_Enum.eFishAbilityType _eFishEventAbilityType)
        {
            float angryAbilityValue = 0;
            // Angry bonuses count only while some event is active, although they persist between
            // events.
            if (fishEventType != eFishEventType.None && dicFishEventAngryAbility.ContainsKey(_eFishEventAbilityType))
                angryAbilityValue = dicFishEventAngryAbility[_eFishEventAbilityType];

            return angryAbilityValue / 100;
        }

        private void SetFishEvent(int _fishEventIndex, bool _isNormalConditionEvent)
        {
            // Abilities are stored before the switch because the HpRecovery and Resurrection cases
            // read them back, and fishEventType must be set first for those reads to return
            // anything but 0.
            isNormalConditionEvent = _isNormalConditionEvent;
            eventIndex = _fishEventIndex;
            flowEventTime = 0;
            tbFishEvent = TableData.Instance.GetFishEventList(eventIndex);
            fishEventType = (eFishEventType) tbFishEvent.EventType;
            for (int i = 0; i < tbFishEvent.AbilityType_Normalized.Length; i++)
            {
                if (tbFishEvent.AbilityType_Normalized[i] != BF_Enum.eFishAbilityType.None)
                {
                    // Only the first value for each ability type is kept; later entries of the
                    // same type are ignored.
                    if (!dicFishEventAbility.ContainsKey(tbFishEvent.AbilityType_Normalized[i]))
                        dicFishEventAbility.Add(tbFishEvent.AbilityType_Normalized[i],
                            tbFishEvent.AbilityValue_Normalized[i]);
                }
            }

            switch (fishEventType)
            {
                case eFishEventType.Angry:
                    // This map is cleared only by InitFishEvent(tb_Fish), so the first Angry
                    // event's values serve for the whole fish.
                    if (dicFishEventAngryAbility.Count == 0) // 분노는 한번만 적용됨
                    {
                        for (int i = 0; i < tbFishEvent.AbilityType_Normalized.Length; i++)
                        {
                            if (tbFishEvent.AbilityType_Normalized[i] != BF_Enum.eFishAbilityType.None)
                                dicFishEventAngryAbility.Add(tbFishEvent.AbilityType_Normalized[i],
                                    tbFishEvent.AbilityValue_Normalized[i]);
                        }
                    }

                    break;
                case eFishEventType.HpRecovery:
                    // Example: total HpRecovery 600 and player HpRecoveryDec 0.5 give 300; a 10
                    // second event with a 2 second tick has 5 ticks, so each tick restores 60.
                    float tempFishHpRecoveryValue = BF_DataManager.Instance.fishData.GetTotalFishAbility(BF_Enum.eFishAbilityType.HpRecovery) * (1-inGame.GetTotalPlayerAbility(BF_Enum.eAbilityType.HpRecoveryDec));
                    float calcValue = tempFishHpRecoveryValue;
                    float preCheckTime = BF_App.Instance.GetGlobal(BF_Enum.eGlobal.FISH_STATUS_BLEEDING_OR_HPRECOVERY_CHECK_DURING_TIME);
                    fishHpRecoveryValue = calcValue /
                                          (maxEventTime / preCheckTime);
                    flowEventHpRecoveryTime = 0;
                    break;
                case eFishEventType.Jumping:
                    isEnableJumpMotionForFishEventJumping = true;
                    break;
                case eFishEventType.ResetCombo:
                    isEnableJumpMotionForFishEventResetCombo = true;
                    inGame.tensionBar.SetComboCount(0);
                    break;
                case eFishEventType.Runaway:
                    float preCheckHpDamage = BF_App.Instance.GetGlobal(BF_Enum.eGlobal.FISH_HAVE_HP_DEC_RATE_FOR_FISH_EVENT_RUN_AWAY);
                    // Each tick takes this fraction of the HP left at that moment, so the amount
                    // shrinks as the fish weakens; with a rate of 0.1, 1000 HP gives a first tick
                    // of 100.
                    runawayDamageValue = (float)inGame.fish.nowHp * preCheckHpDamage;
                    flowEventRunawayTime = 0;
                    break;
                case eFishEventType.Resurrection:
                    // The restored HP is maxHp times this event's HpRecovery fraction: a stored 20
                    // on a 1000 HP fish gives 200.
                    float maxFishHp = inGame.fish.maxHp * GetFishEventAbility(BF_Enum.eFishAbilityType.HpRecovery);
                    inGame.SetFishResurrection(maxFishHp);
                    break;
            }

            inGame.fishInfo.fishIconObj.SetActive(false);
            inGame.fishInfo.fishEventParent.SetActive(true);
            SetFishEventIcon();
            inGame.fishInfo.fishEventParent.transform.localScale = Vector3.one;
            inGame.fishInfo.SetFishEventIconExpand();
        }

        public void CancelFishEvent(eFishEventType _fishEventType)
        {
            if (IsFishEventType(_fishEventType))
            {
                InitFishEvent();
            }
        }

        /// <summary>
        /// Accumulates Time.deltaTime, so it expects one call per frame. With no event it keeps
        /// checking; during a group event it still checks, so a normal condition can replace it,
        /// while a normal event runs without checks.
        /// </summary>
        public void UpdateFishEvent()
        {
            if (fishEventType == eFishEventType.None)
            {
                CheckUpdateFishEventCondition();
            }
            else
            {
                if (!isNormalConditionEvent)
                {
                    CheckUpdateFishEventCondition();
                }

                flowEventTime += Time.deltaTime;
                if (IsFishEventType(eFishEventType.HpRecovery) && 0 < fishHpRecoveryValue)
                {
                    flowEventHpRecoveryTime += Time.deltaTime;
                    // A tick fires each time the elapsed time passes the global interval, which
                    // runaway ticks share; the timer then restarts from zero, dropping any
                    // remainder.
                    if (BF_App.Instance.GetGlobal(BF_Enum.eGlobal.FISH_STATUS_BLEEDING_OR_HPRECOVERY_CHECK_DURING_TIME) <
                        flowEventHpRecoveryTime)
                    {
                        flowEventHpRecoveryTime = 0;
                        SetHpRecoveryEffect();
                    }
                }
                else if (IsFishEventType(eFishEventType.Runaway) && 0 < runawayDamageValue)
                {
                    // 도망 
                    flowEventRunawayTime += Time.deltaTime;
                    if (BF_App.Instance.GetGlobal(BF_Enum.eGlobal.FISH_STATUS_BLEEDING_OR_HPRECOVERY_CHECK_DURING_TIME) <
                        flowEventRunawayTime)
                    {
                        flowEventRunawayTime = 0;
                        SetHpDamageEffect();
                        
                        // 체력의 운영툴 값 퍼센트만큼 계속 감소. 물고기의 체력이 0이 되었을 때 물고기 도망
                        float preCheckHpDamage = BF_App.Instance.GetGlobal(BF_Enum.eGlobal.FISH_HAVE_HP_DEC_RATE_FOR_FISH_EVENT_RUN_AWAY);
                        runawayDamageValue = (float)inGame.fish.nowHp * preCheckHpDamage;
                    }
                }

                SetFishEventTimeBar(flowEventTime);
                // Past the drawn length only the icon shrink is requested; the event itself is not
                // cleared here.
                if (maxEventTime < flowEventTime)
                {
                    inGame.fishInfo.SetFishEventIconReduction();
                }
            }
        }

        private void CheckUpdateFishEventCondition()
        {
            // Neither checks nor the check timer advance during a fighting event or while the fish
            // is stunned.
            if (inGame.GetFightingEvent() != eFightingEvent.Nothing)
            {
                return;
            }

            if (BF_DataManager.Instance.fishStatusData.IsPlayFishStatusType(eFishStatusType.Stun))
            {
                return;
            }

            checkEventTime += Time.deltaTime;
            // With a check time of 1 second at 60 frames per second, a check runs about every 60
            // frames.
            if (BF_App.Instance.GetGlobal(BF_Enum.eGlobal.FISH_EVENT_CHECK_TIME) < checkEventTime)
            {
                checkEventTime = 0;
                CheckFishEventCondition();
            }
        }

        // 회복
        private void SetHpRecoveryEffect()
        {
            Transform effectTrans = BF_PoolManager.Instance.SpawnEffect(BF_PoolManager.ePoolMgrCategory.Effect,
                "Effect_Recovery", true);
            effectTrans.GetComponent<FF_InGame_EffectRecovery>().Init(inGame, (int)fishHpRecoveryValue);

            inGame.fish.addHp = fishHpRecoveryValue;
            inGame.fish.tempAddHp = inGame.fish.addHp;
            inGame.fish.AddFishHpNew();
        }

        // 도망/출혈
        private void SetHpDamageEffect()
        {
            Transform effectTrans = BF_PoolManager.Instance.SpawnEffect(BF_PoolManager.ePoolMgrCategory.Effect,
                "Effect_EventDamage", true);
            effectTrans.GetComponent<FF_InGame_EffectEventDamage>().Init(inGame, inGame.fish.maxHp, (int)runawayDamageValue);

            // The damage is capped at maxHp times LIMIT_MAX_FISH_DAMAGE and then multiplied by -10
            // before it is passed on through addHp and tempAddHp.
            inGame.fish.addHp = runawayDamageValue;
            ObscuredTypes.ObscuredFloat limitMaxDamage = (float) inGame.fish.maxHp * BF_App.Instance.GetGlobal(BF_Enum.eGlobal.LIMIT_MAX_FISH_DAMAGE);
            if ((float) limitMaxDamage < inGame.fish.addHp)
                inGame.fish.addHp = limitMaxDamage;
            inGame.fish.addHp *= -10;
            inGame.fish.tempAddHp = inGame.fish.addHp;
            inGame.fish.AddFishHpNew();

            // Subtracting the negative tempAddHp adds the positive amount to the fight's damage
            // total.
            inGame.tempTotalFishDamage -= inGame.fish.tempAddHp;
        }

        public void SetFishEventIcon()
        {
            int iconIndex = (int)fishEventType;
            // The sprite name follows the enum's numeric value: an event whose value is 3 shows
            // fishEvent_3.
            inGame.fishInfo.iconFishEvent.spriteName = $"fishEvent_{iconIndex}";
        }

        // 물고기 난동 지속시간 표시 게이지 갱신
        private void SetFishEventTimeBar(float _flowEventTime)
        {
            // Fill runs from 0 at the start to 1 at maxEventTime; 3 of 6 seconds shows half full.
            float percentValue = _flowEventTime / maxEventTime;
            inGame.fishInfo.fishEventTimeBar.fillAmount = percentValue;
        }

        /// <summary>
        /// Returns 0 when no event is active, whatever maxEventTime last held.
        /// </summary>
        public float GetMaxEventTime()
        {
            float maxEventTime = 0;
            if (fishEventType != eFishEventType.None)
                maxEventTime = this.maxEventTime;
            return maxEventTime;
        }
        /// <summary>
        /// Starts an event only when none is active, with a fixed 2 second length and as a
        /// normal-condition event, so condition checks pause until it is cleared.
        /// </summary>
        public void Cheat_SetFishEvent(int _testEventIndex)
        {
            if (fishEventType == eFishEventType.None)
            {
                maxEventTime = 2f;
                SetFishEvent(_testEventIndex, true);
            }
        }
    }
}
