/*
 * Loads the master tables from JSON text assets and answers lookups on them. Each Load call turns
 * one asset into a list of rows and stores it as a dictionary by Index, keyed by the row's C#
 * type. Tables are therefore found by the type asked for, not by the asset name. LoadAsync or
 * LoadAll must run first: until then, and for a missing asset, every query sees an empty table and
 * Find returns null. The typed getters and range queries below all go through Table and Find.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BaseFrame;
using Newtonsoft.Json;
using UnityEngine;

namespace DorteTor.Data
{
    /// <summary>
    /// The master data tables, read from Resources/Data/&lt;table&gt; (a JSON array of rows each).
    /// </summary>
    public class TableData : BF_Singleton<TableData>
    {
        /// <summary>
        /// Resources.Load path prefix: a table named tb_Fish is read from Data/tb_Fish.
        /// </summary>
        const string DATA_PATH = "Data/";

        /// <summary>
        /// Keyed by row type; each value is a Dictionary&lt;int, T&gt; for that key's T, which
        /// Table casts back.
        /// </summary>
        private readonly Dictionary<Type, object> _tables = new Dictionary<Type, object>();

        /// <summary>
        /// A new array is built on each read, so LoadAsync takes one copy to keep the count and the
        /// calls in step. Some tables load as an Ex type, and that is the only type they are stored
        /// under: Table&lt;tb_Fish&gt; finds nothing, and only Table&lt;tb_FishEx&gt; does.
        /// </summary>
        private Action[] Loaders => new Action[]
        {
            () => Load<tb_ContentsConnect>("tb_ContentsConnect"),
            () => Load<tb_ContentstutorialContents>("tb_ContentstutorialContents"),
            () => Load<tb_Contentsunlock>("tb_Contentsunlock"),
            () => Load<tb_DailyMission_Group>("tb_DailyMission_Group"),
            () => Load<tb_DailySupplies>("tb_DailySupplies"),
            () => Load<tb_Definedvalue>("tb_Definedvalue"),
            () => Load<tb_FinalPinCombo>("tb_FinalPinCombo"),
            () => Load<tb_FinalPinInfoEx>("tb_FinalPinInfo"),
            () => Load<tb_FishEx>("tb_Fish"),
            () => Load<tb_FishEventConditionEx>("tb_FishEventCondition"),
            () => Load<tb_FishEventGroup>("tb_FishEventGroup"),
            () => Load<tb_FishEventGroupCondition>("tb_FishEventGroupCondition"),
            () => Load<tb_FishEventListEx>("tb_FishEventList"),
            () => Load<tb_FishScale>("tb_FishScale"),
            () => Load<tb_FishTank>("tb_FishTank"),
            () => Load<tb_GradeShop>("tb_GradeShop"),
            () => Load<tb_ItemEx>("tb_Item"),
            () => Load<tb_ItemDrop>("tb_ItemDrop"),
            () => Load<tb_ItemReinforceEx>("tb_ItemReinforce"),
            () => Load<tb_ItemSetOptionEx>("tb_ItemSetOption"),
            () => Load<tb_ItemTradeEx>("tb_ItemTrade"),
            () => Load<tb_Mastercup>("tb_Mastercup"),
            () => Load<tb_MissionAchieve>("tb_MissionAchieve"),
            () => Load<tb_MissionDaily>("tb_MissionDaily"),
            () => Load<tb_MissionGroup>("tb_MissionGroup"),
            () => Load<tb_MissionItem>("tb_MissionItem"),
            () => Load<tb_MissionStage>("tb_MissionStage"),
            () => Load<tb_MissionSudden>("tb_MissionSudden"),
            () => Load<tb_Partner>("tb_Partner"),
            () => Load<tb_PartnerCheerEx>("tb_PartnerCheer"),
            () => Load<tb_PartnerFishBowl>("tb_PartnerFishBowl"),
            () => Load<tb_PartnerInfo>("tb_PartnerInfo"),
            () => Load<tb_PartnerItemEx>("tb_PartnerItem"),
            () => Load<tb_Partnerlevelupnoti>("tb_Partnerlevelupnoti"),
            () => Load<tb_PartnerSkillActiveEx>("tb_PartnerSkillActive"),
            () => Load<tb_PartnerSkillActiveBuffEx>("tb_PartnerSkillActiveBuff"),
            () => Load<tb_PartnerSkillAutoEx>("tb_PartnerSkillAuto"),
            () => Load<tb_PartnerSkillAutoBuffEx>("tb_PartnerSkillAutoBuff"),
            () => Load<tb_PartnerSkillPassiveEx>("tb_PartnerSkillPassive"),
            () => Load<tb_PartnerStatusEx>("tb_PartnerStatus"),
            () => Load<tb_Pool>("tb_Pool"),
            () => Load<tb_PredationInfo>("tb_PredationInfo"),
            () => Load<tb_ProductList>("tb_ProductList"),
            () => Load<tb_ShopCategory>("tb_ShopCategory"),
            () => Load<tb_ShopTap>("tb_ShopTap"),
            () => Load<tb_Retry>("tb_Retry"),
            () => Load<tb_StackBoostInfo>("tb_StackBoostInfo"),
            () => Load<tb_Stage>("tb_Stage"),
            () => Load<tb_StagePenality>("tb_StagePenality"),
            () => Load<tb_TensionDamage>("tb_TensionDamage"),
            () => Load<tb_Tier>("tb_Tier"),
            () => Load<tb_TutorialChapter>("tb_TutorialChapter"),
            () => Load<tb_TutorialIntro>("tb_TutorialIntro"),
            () => Load<tb_TutorialReward>("tb_TutorialReward"),
            () => Load<tb_UserGradeLevel>("tb_UserGradeLevel"),
            () => Load<tb_UserGradeModelMatch>("tb_UserGradeModelMatch"),
        };

        /// <summary>
        /// Loads every table, one a frame, moving the stepper's bar from startValue to endValue.
        /// </summary>
        public IEnumerator LoadAsync(ILoadingStepper loadingStepper, float startValue = 0f, float endValue = 1f)
        {
            var loaders = Loaders;
            for (int i = 0; i < loaders.Length; i++)
            {
                loaders[i]();
                // Progress after table i is (i + 1)/count of the way from startValue to endValue;
                // with 4 tables, start 0.2 and end 0.6, the bar goes 0.3, 0.4, 0.5, 0.6.
                if (loadingStepper != null)
                    loadingStepper.SetLoadingStep((i + 1) / (float)loaders.Length * (endValue - startValue) + startValue);
                // Yields after each table, so loading spreads over one frame per table and the bar
                // can redraw between them.
                yield return null;
            }
        }

        /// <summary>
        /// The same loads as LoadAsync, all in one call and with no progress.
        /// </summary>
        public void LoadAll()
        {
            foreach (var loader in Loaders)
                loader();
        }

        /// <summary>
        /// Replaces any table already stored for T, so running a loader twice reloads the table
        /// rather than merging it.
        /// </summary>
        private void Load<T>(string tableName) where T : TableRecord
        {
            var asset = Resources.Load<TextAsset>(DATA_PATH + tableName);
            // A missing asset is logged and stored as an empty table, so later lookups return null
            // or empty results instead of failing.
            if (asset == null)
            {
                Debug.LogError("TableData: missing table " + tableName);
                _tables[typeof(T)] = new Dictionary<int, T>();
                return;
            }
            // Rows are keyed by Index; two rows sharing an Index make ToDictionary throw, and the
            // exception passes to the caller.
            _tables[typeof(T)] = JsonConvert.DeserializeObject<List<T>>(asset.text).ToDictionary(x => x.Index);
        }

        /// <summary>
        /// Returns the stored dictionary itself, so all callers share it; a table not yet loaded
        /// gives a fresh empty dictionary on each call.
        /// </summary>
        public Dictionary<int, T> Table<T>() where T : TableRecord
        {
            object table;
            return _tables.TryGetValue(typeof(T), out table) ? (Dictionary<int, T>)table : new Dictionary<int, T>();
        }

        /// <summary>
        /// Null when the table lacks the index or is not loaded.
        /// </summary>
        public T Find<T>(int index) where T : TableRecord
        {
            T record;
            return Table<T>().TryGetValue(index, out record) ? record : null;
        }

        /// <summary>
        /// Typed shortcuts over Table and Find: the Raw ones return the whole table by Index, and
        /// the others return one row or null.
        /// </summary>
        public Dictionary<int, tb_Contentsunlock> GetContentsunlockRaw() { return Table<tb_Contentsunlock>(); }
        public Dictionary<int, tb_DailyMission_Group> GetDailyMissionGroupRaw() { return Table<tb_DailyMission_Group>(); }
        public tb_Definedvalue GetDefinedvalue(int index) { return Find<tb_Definedvalue>(index); }
        public tb_FishEx GetFish(int index) { return Find<tb_FishEx>(index); }
        public tb_FishEventConditionEx GetFishEventCondition(int index) { return Find<tb_FishEventConditionEx>(index); }
        public tb_FishEventGroup GetFishEventGroup(int index) { return Find<tb_FishEventGroup>(index); }
        public tb_FishEventGroupCondition GetFishEventGroupCondition(int index) { return Find<tb_FishEventGroupCondition>(index); }
        public Dictionary<int, tb_FishEventGroupCondition> GetFishEventGroupConditionRaw() { return Table<tb_FishEventGroupCondition>(); }
        public tb_FishEventListEx GetFishEventList(int index) { return Find<tb_FishEventListEx>(index); }
        public tb_FishTank GetFishTank(int index) { return Find<tb_FishTank>(index); }
        public tb_ItemEx GetItem(int index) { return Find<tb_ItemEx>(index); }
        public Dictionary<int, tb_ItemReinforceEx> GetItemReinforceRaw() { return Table<tb_ItemReinforceEx>(); }
        /// <summary>
        /// The set option table is keyed by set type, so the set type is passed as the row index.
        /// </summary>
        public tb_ItemSetOptionEx GetItemSetOption(int itemSetType) { return Find<tb_ItemSetOptionEx>(itemSetType); }
        public tb_Mastercup GetMastercup(int index) { return Find<tb_Mastercup>(index); }
        public tb_MissionAchieve GetMissionAchieve(int index) { return Find<tb_MissionAchieve>(index); }
        public tb_MissionDaily GetMissionDaily(int index) { return Find<tb_MissionDaily>(index); }
        public tb_MissionGroup GetMissionGroup(int index) { return Find<tb_MissionGroup>(index); }
        public Dictionary<int, tb_MissionItem> GetMissionItemRaw() { return Table<tb_MissionItem>(); }
        public tb_MissionStage GetMissionStage(int index) { return Find<tb_MissionStage>(index); }
        public tb_MissionSudden GetMissionSudden(int index) { return Find<tb_MissionSudden>(index); }
        public tb_Partner GetPartner(int index) { return Find<tb_Partner>(index); }
        public tb_PartnerItemEx GetPartnerItem(int index) { return Find<tb_PartnerItemEx>(index); }
        public Dictionary<int, tb_Partnerlevelupnoti> GetPartnerlevelupnotiRaw() { return Table<tb_Partnerlevelupnoti>(); }
        public tb_PartnerSkillActiveEx GetPartnerSkillActive(int index) { return Find<tb_PartnerSkillActiveEx>(index); }
        public Dictionary<int, tb_Pool> GetPoolRaw() { return Table<tb_Pool>(); }
        /// <summary>
        /// tb_Retry and tb_TutorialReward rows are looked up with the retry type and the chapter
        /// index used as Index.
        /// </summary>
        public tb_Retry GetRetry(int retryType) { return Find<tb_Retry>(retryType); }
        public Dictionary<int, tb_StagePenality> GetStagePenalityRaw() { return Table<tb_StagePenality>(); }
        public tb_Tier GetTier(int index) { return Find<tb_Tier>(index); }
        public Dictionary<int, tb_TutorialChapter> GetTutorialChapterRaw() { return Table<tb_TutorialChapter>(); }
        public Dictionary<int, tb_TutorialIntro> GetTutorialIntroRaw() { return Table<tb_TutorialIntro>(); }
        public tb_TutorialReward GetTutorialReward(int chapterIndex) { return Find<tb_TutorialReward>(chapterIndex); }
        public Dictionary<int, tb_UserGradeModelMatch> GetUserGradeModelMatchRaw() { return Table<tb_UserGradeModelMatch>(); }

        /// <summary>
        /// No sort is applied; the list follows the dictionary's enumeration order.
        /// </summary>
        public List<tb_Stage> GetStageToList()
        {
            return Table<tb_Stage>().Values.ToList();
        }

        /// <summary>
        /// The first row matching both the stage and the radar type, or null; when several match,
        /// which one wins follows the dictionary order.
        /// </summary>
        public tb_PredationInfo GetPredationInfo(int stageIndex, int radarType)
        {
            return Table<tb_PredationInfo>().Values.FirstOrDefault(x => x.StageIndex == stageIndex && x.RadarType == radarType);
        }

        /// <summary>
        /// Rows of one trade tab; an unknown tab gives an empty list.
        /// </summary>
        public List<tb_ItemTradeEx> GetTbItemTradeList(int tabType)
        {
            return Table<tb_ItemTradeEx>().Values.Where(x => x.TabType == tabType).ToList();
        }

        /// <summary>
        /// The pin results of a stage's group, in rising MinRange.
        /// </summary>
        public List<tb_FinalPinInfoEx> GetTbFinalPinInfo(int groupIndex)
        {
            return Table<tb_FinalPinInfoEx>().Values.Where(x => x.GroupIndex == groupIndex).OrderBy(x => x.MinRange).ToList();
        }

        /// <summary>
        /// The pin result whose range holds the tension ratio: the highest MinRange not above it.
        /// </summary>
        public tb_FinalPinInfoEx GetTbFinalPinInfo(int groupIndex, float tensionRate)
        {
            var list = GetTbFinalPinInfo(groupIndex);
            // With MinRange 0, 0.5 and 0.8, a ratio of 0.6 gives the 0.5 row and 0.9 gives the 0.8
            // row. A ratio below every MinRange falls back to the lowest row, and an empty group
            // gives null.
            return list.LastOrDefault(x => x.MinRange <= tensionRate) ?? list.FirstOrDefault();
        }

        public tb_FinalPinCombo GetTbFinalPinCombo(int comboCount)
        {
            // Counts above the highest key use the highest row: with keys up to 5, a combo of 9
            // reads row 5. A count that has no row of its own, such as 0, gives null.
            return Find<tb_FinalPinCombo>(Math.Min(comboCount, GetFinalPinComboCount()));
        }

        public int GetFinalPinComboCount()
        {
            var table = Table<tb_FinalPinCombo>();
            // Gives the highest key, not the row count: keys 1, 2 and 5 give 5. An empty table
            // gives 0 and so avoids Max on an empty sequence.
            return table.Count == 0 ? 0 : table.Keys.Max();
        }

        public float GetTbStackBoostInfoDamageIncRate(int stackCount)
        {
            // Takes the row with the highest StackCount not above the count: with rows at 1, 3 and
            // 5, a count of 4 gives the 3 row. A count below every row gives 0.
            var row = Table<tb_StackBoostInfo>().Values.Where(x => x.StackCount <= stackCount).OrderBy(x => x.StackCount).LastOrDefault();
            return row == null ? 0f : row.DamageIncRate;
        }

        /// <summary>
        /// Counts the rows at combo count 0 and takes that as the number of lines.
        /// </summary>
        public int GetTbTensionDamageLineCount()
        {
            return GetTbTensionDamageList(0).Count;
        }

        /// <summary>
        /// The damage lines shown at a combo count, in line order.
        /// </summary>
        public List<tb_TensionDamage> GetTbTensionDamageList(int comboCount)
        {
            // A combo count with no rows gives an empty list.
            return Table<tb_TensionDamage>().Values.Where(x => x.ComboCount == comboCount).OrderBy(x => x.LineIndex).ToList();
        }

        public float GetFishScale(float fishLength, bool isFighting = false)
        {
            var row = GetFishScaleRow(fishLength);
            // GetFishScaleRow is null only for an empty table, and then the scale is 1.
            if (row == null)
                return 1f;
            return isFighting ? row.FightingScale : row.Scale;
        }

        public int GetFishWaterParticleIndex(float fishLength)
        {
            // An empty table gives particle index 0.
            var row = GetFishScaleRow(fishLength);
            return row == null ? 0 : row.WaterParticleIndex;
        }

        /// <summary>
        /// Sorts the whole table on every call. With MinLength 0, 30 and 80, a 45 cm fish takes the
        /// 30 row, and a length under the lowest MinLength takes the lowest row.
        /// </summary>
        private tb_FishScale GetFishScaleRow(float fishLength)
        {
            var rows = Table<tb_FishScale>().Values.OrderBy(x => x.MinLength).ToList();
            return rows.LastOrDefault(x => x.MinLength <= fishLength) ?? rows.FirstOrDefault();
        }
    }
}
