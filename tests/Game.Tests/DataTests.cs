/*
 * Checks the shipped table data under src/Resources/Data, both through the game's loaders and
 * straight from the JSON files. LoadShippedData resets the engine, runs BF_App.LoadDataAsync as a
 * coroutine until the player loop is idle, and records the progress it reports. Most tests then
 * query TableData and the tables' managers to check that items, stages, fish, retries, products,
 * drops, missions and tutorials point at rows that exist. One test compares each JSON row's keys
 * with the fields of its table's class, and the last gathers the text keys that rows and source
 * code name and looks each up in Korean and English.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using BaseFrame;
using DorteTor;
using DorteTor.Data;
using UnityEngine;
using Xunit;

public class DataTests
{
    /// <summary>
    /// Records what the loader reports: every SetLoadingStep value in order, and how many times
    /// FinishLoading ran; StartLoading is ignored.
    /// </summary>
    internal class Stepper : ILoadingStepper
    {
        public readonly List<float> Steps = new List<float>();
        public int Finished;
        public void StartLoading() { }
        public void SetLoadingStep(float value) { Steps.Add(value); }
        public void FinishLoading() { Finished++; }
    }

    /// <summary>
    /// A clean state, then the shipped data loaded the way the title loads it.
    /// </summary>
    internal static Stepper LoadShippedData()
    {
        CleanEngine.Reset();
        BF_App app = BF_App.Instance;
        app.isStartUpdateData = true;
        Stepper stepper = new Stepper();
        app.StartCoroutine(app.LoadDataAsync(stepper));
        // Frames run until the coroutine goes idle, with 30 given as the limit; the next assertion
        // then requires that the load finished exactly once, not zero times or twice.
        PlayerLoop.RunUntilIdle(30f);
        Assert.Equal(1, stepper.Finished);
        return stepper;
    }

    [Fact]
    public void TitleLoadReadsEveryTableWhileTheBarRises()
    {
        Stepper stepper = LoadShippedData();

        // The test needs more than 50 values, with the last exactly 1 and each no lower than the
        // one before it: a run such as 0.2, 0.5, 0.4 fails at the third value.
        Assert.True(stepper.Steps.Count > 50);
        Assert.Equal(1f, stepper.Steps.Last());
        for (int i = 1; i < stepper.Steps.Count; i++)
            Assert.True(stepper.Steps[i - 1] <= stepper.Steps[i]);
        // Each loaded count must equal the number of entries in the table's JSON array, so every
        // row of the file reaches the table.
        Assert.Equal(CountRows("tb_Item"), TableData.Instance.Table<tb_ItemEx>().Count);
        Assert.Equal(CountRows("tb_Stage"), TableData.Instance.GetStageToList().Count);

        // Index 1101 must be a rod with durability, and TableData and tb_Item.Manager must return
        // the very same object for it; an unknown index such as -1 gives null rather than
        // throwing.
        tb_ItemEx rod = TableData.Instance.GetItem(1101);
        Assert.Equal((int)BF_Enum.eItemType.Rod, rod.ItemType);
        Assert.True(rod.Durability > 0);
        Assert.Same(rod, tb_Item.Manager.GetItemByIndex(1101));
        Assert.Null(TableData.Instance.GetItem(-1));
    }

    [Fact]
    public void EveryStageResolvesItsTierFishRetryCostAndPins()
    {
        LoadShippedData();

        List<tb_Stage> stages = TableData.Instance.GetStageToList();
        Assert.NotEmpty(stages);
        // Each stage must resolve its tier, a non-empty final pin group and at least one fish.
        // Each fish needs a retry row whose CostIndex and CostCount arrays pair up one to one and
        // name known items.
        foreach (tb_Stage stage in stages)
        {
            Assert.NotNull(TableData.Instance.GetTier(stage.TierMatch));
            Assert.NotEmpty(TableData.Instance.GetTbFinalPinInfo(stage.FinalFinGroupMatch));
            Assert.NotEmpty(stage.FishIndex);
            foreach (int fishIndex in stage.FishIndex)
            {
                tb_FishEx fish = TableData.Instance.GetFish(fishIndex);
                Assert.NotNull(fish);
                tb_Retry retry = TableData.Instance.GetRetry(fish.RetryType);
                Assert.NotNull(retry);
                Assert.Equal(retry.CostIndex.Length, retry.CostCount.Length);
                Assert.All(retry.CostIndex, x => Assert.NotNull(TableData.Instance.GetItem(x)));
            }
        }

        // For fish 1001, the first two retry costs use the same item and the second count is
        // higher, so a second retry costs more of it than the first.
        tb_Retry first = TableData.Instance.GetRetry(TableData.Instance.GetFish(1001).RetryType);
        Assert.Equal(first.CostIndex[0], first.CostIndex[1]);
        Assert.True(first.CostCount[0] < first.CostCount[1]);
        Assert.NotNull(TableData.Instance.GetPredationInfo(101, 0));
    }

    [Fact]
    public void OverLevelPenaltyCoversEveryLevelGap()
    {
        LoadShippedData();

        // Sorted by MinLevel, the rows must start at level 1, each must start one above the
        // previous MaxLevel, and the last must reach 100. Rows 1-10 and 11-20 pass; 1-10 and 12-20
        // (a gap) or 1-10 and 10-20 (an overlap) fail.
        List<tb_StagePenality> rows = TableData.Instance.GetStagePenalityRaw().Values.OrderBy(x => x.MinLevel).ToList();
        Assert.Equal(1, rows[0].MinLevel);
        for (int i = 1; i < rows.Count; i++)
            Assert.Equal(rows[i - 1].MaxLevel + 1, rows[i].MinLevel);
        Assert.True(rows.Last().MaxLevel >= 100);
    }

    [Fact]
    public void EveryProductSellsAKnownItemForAKnownCurrencyOnAKnownTab()
    {
        LoadShippedData();

        var tabs = TableData.Instance.Table<tb_ShopTap>();
        Assert.NotEmpty(tb_ProductList.Objects);
        // Each product needs a known tab and a known cost item with a positive count. Its item is
        // looked up in the partner table when its type is a partner type, and in the item table
        // otherwise.
        foreach (tb_ProductList product in tb_ProductList.Objects)
        {
            Assert.True(tabs.ContainsKey(product.TapIndex), "tab of product " + product.Index);
            Assert.NotNull(TableData.Instance.GetItem(product.CostIndex));
            Assert.True(product.CostCount > 0);
            if (ResourceHelper.IsPartnerItemType(product.ItemType))
                Assert.NotNull(TableData.Instance.GetPartnerItem(product.ItemIndex));
            else
                Assert.NotNull(TableData.Instance.GetItem(product.ItemIndex));
        }

        // Each daily supply row, and both Daily_Supplies values of ShopDailyViewController, must
        // name an existing product index.
        foreach (tb_DailySupplies daily in TableData.Instance.Table<tb_DailySupplies>().Values)
            Assert.NotNull(tb_ProductList.Manager.GetItemByIndex(daily.ProductId));
        Assert.NotNull(tb_ProductList.Manager.GetItemByIndex((int)ShopDailyViewController.Daily_Supplies.DailySupply));
        Assert.NotNull(tb_ProductList.Manager.GetItemByIndex((int)ShopDailyViewController.Daily_Supplies.SpDailySupply));
    }

    [Fact]
    public void EverySupplyBoxDropsKnownItems()
    {
        LoadShippedData();

        // A drop belongs to a box when its RewardGroupType equals the box's Index. Each box needs
        // at least one drop, and each drop must name an item or partner item, with MinCount not
        // above MaxCount.
        var boxes = TableData.Instance.Table<tb_ItemEx>().Values.Where(x => x.ItemType == (int)BF_Enum.eItemType.SupplyBox).ToList();
        Assert.NotEmpty(boxes);
        foreach (tb_ItemEx box in boxes)
        {
            var drops = tb_ItemDrop.Objects.Where(x => x.RewardGroupType == box.Index).ToList();
            Assert.NotEmpty(drops);
            foreach (tb_ItemDrop drop in drops)
            {
                Assert.True(TableData.Instance.GetItem(drop.DropItemIndex) != null || TableData.Instance.GetPartnerItem(drop.DropItemIndex) != null,
                    "drop " + drop.Index);
                Assert.True(drop.MinCount <= drop.MaxCount);
            }
        }
    }

    [Fact]
    public void EveryRewardCostAndTradeNamesAKnownItem()
    {
        LoadShippedData();
        TableData data = TableData.Instance;

        // Collects every item index named by mission and tutorial rewards, by trades (needed
        // items, result and cost), by the grade shop and by contents-connect rows; each must be an
        // item or a partner item.
        var indexes = data.Table<tb_MissionAchieve>().Values.SelectMany(x => x.RewardIndex)
            .Concat(data.Table<tb_MissionDaily>().Values.SelectMany(x => x.RewardIndex))
            .Concat(data.Table<tb_MissionStage>().Values.SelectMany(x => x.RewardIndex))
            .Concat(data.Table<tb_TutorialReward>().Values.SelectMany(x => x.RewardIndex))
            .Concat(data.Table<tb_ItemTradeEx>().Values.SelectMany(x => x.NeedItemIndex_Normalized.Append(x.ItemIndex).Append(x.CostIndex)))
            .Concat(data.Table<tb_GradeShop>().Values.SelectMany(x => new[] { x.ItemIndex, x.CostIndex }))
            .Concat(tb_ContentsConnect.Objects.Select(x => x.ItemIndex)).ToList();
        Assert.NotEmpty(indexes);
        Assert.All(indexes, x => Assert.True(data.GetItem(x) != null || data.GetPartnerItem(x) != null, "item " + x));
        Assert.All(data.Table<tb_MissionAchieve>().Values, x => Assert.True(x.TargetCount > 0));
        // Job 43: the item info's shop shortcut shows for type-23 items; a chapter reward hands this one out.
        tb_ContentsConnect shop = tb_ContentsConnect.Objects.Single(x => x.ConnectContentsType == (int)BF_Enum.eConnetContentsType.Shop);
        // The shop row comes from Single, which throws unless exactly one contents-connect row has
        // the Shop type, so both none and two fail here.
        Assert.Equal((int)BF_Enum.eItemType.Item, data.GetItem(shop.ItemIndex).ItemType);
        Assert.True(System.Enum.IsDefined(typeof(ShopType), shop.ShopConnect));
        Assert.Contains(shop.ItemIndex, data.Table<tb_TutorialReward>().Values.SelectMany(x => x.RewardIndex));

        // Tutorial rows are grouped by chapter, and in each chapter the row with the highest Index
        // must have LastStory equal to 1.
        foreach (var chapter in data.GetTutorialChapterRaw().Values.GroupBy(x => x.TutorialChapterIndex))
        {
            // The predator-radar tutorial (chapter 100) ends without a reward.
            if (chapter.Key != 100)
                Assert.NotNull(data.GetTutorialReward(chapter.Key));
            Assert.Equal(1, chapter.OrderBy(x => x.Index).Last().LastStory);
        }
    }

    [Fact]
    public void EveryTableFileFillsEveryFieldOfItsRows()
    {
        CleanEngine.Reset();
        var problems = new List<string>();
        // Each tb_*.json file is matched to DorteTor.Data.<name>Ex, or to DorteTor.Data.<name>
        // where no Ex class exists; a file with no class fails at once.
        foreach (string file in Directory.GetFiles(Path.Combine(RepoRoot(), "src/Resources/Data"), "tb_*.json"))
        {
            string name = Path.GetFileNameWithoutExtension(file);
            System.Type type = typeof(TableData).Assembly.GetType("DorteTor.Data." + name + "Ex") ?? typeof(TableData).Assembly.GetType("DorteTor.Data." + name);
            Assert.True(type != null, name);
            var rows = Newtonsoft.Json.Linq.JArray.Parse(File.ReadAllText(file));
            Assert.NotEmpty(rows);
            // Only public instance fields count, inherited public ones included; properties and
            // static fields play no part.
            var fields = type.GetFields().Where(x => x.IsStatic == false).Select(x => x.Name).ToList();
            foreach (Newtonsoft.Json.Linq.JObject row in rows)
            {
                var keys = row.Properties().Select(x => x.Name).ToList();
                // Both directions are checked: a key with no field, and a field some row lacks.
                // Problems are gathered over all files so one run lists them all. Distinct folds
                // the row-less "has no field" line to one per key: an extra key in 300 tb_Item
                // rows gives one line.
                problems.AddRange(keys.Except(fields).Select(x => name + " has no field " + x));
                problems.AddRange(fields.Except(keys).Select(x => name + " row " + row["Index"] + " lacks " + x));
            }
        }

        Assert.Empty(problems.Distinct());
    }

    [Fact]
    public void EveryRowsTextsShowInEachLanguage()
    {
        LoadShippedData();
        var keys = new List<(string, eTextCategory)>();
        // Adds one key per format per row, filled from the row's field: a tb_Item row with Index
        // 1101 gives tb_Item_name_1101 and tb_Item_explain_1101 in category tb_Item.
        void Rows(string table, eTextCategory category, string field, params string[] formats)
        {
            foreach (var row in Newtonsoft.Json.Linq.JArray.Parse(File.ReadAllText(Path.Combine(RepoRoot(), "src/Resources/Data", table + ".json"))))
                keys.AddRange(formats.Select(x => (string.Format(x, row[field]), category)));
        }
        Rows("tb_Item", eTextCategory.tb_Item, "Index", "tb_Item_name_{0}", "tb_Item_explain_{0}");
        Rows("tb_PartnerItem", eTextCategory.Partner, "Index", "tb_PartnerItem_name_{0}", "tb_PartnerItem_desc_{0}");
        Rows("tb_MissionStage", eTextCategory.Mission, "Index", "tb_MissionStage_title_{0}", "tb_MissionStage_name_{0}", "tb_MissionStage_info_{0}");
        Rows("tb_MissionSudden", eTextCategory.Mission, "Index", "tb_MissionSudden_title_{0}", "tb_MissionSudden_name_{0}", "tb_MissionSudden_info_{0}");
        foreach (string skills in new[] { "tb_PartnerSkillActive", "tb_PartnerSkillAuto", "tb_PartnerSkillPassive", "tb_PartnerSkillActiveBuff", "tb_PartnerSkillAutoBuff" })
            Rows(skills, eTextCategory.Partner, "SkillId", "PartnerSkillName_{0}", "PartnerSkilldesc_{0}");
        Rows("tb_PartnerCheer", eTextCategory.Partner, "CheerId", "PartnerCheerName_{0}", "PartnerCheerdesc_{0}");
        Rows("tb_PartnerStatus", eTextCategory.PartnerFishing, "PartnerFishingEffect1Type", "PartnerFishingEffect_{0}");
        Rows("tb_PartnerStatus", eTextCategory.PartnerFishing, "PartnerFishingEffect2Type", "PartnerFishingEffect_{0}");
        Rows("tb_Partner", eTextCategory.PartnerFishing, "Index", "PartnerFishingResult_Dialogue_{0}");
        Rows("tb_Partner", eTextCategory.InGame, "Index", "InGame_PartnerNotice_Retry_{0}", "InGame_PartnerNotice_Retry_Check_{0}");
        Rows("tb_UserGradeLevel", eTextCategory.Ranking, "GradeLevel", "tb_UserGradeLevel_name_{0}");
        Rows("tb_ProductList", eTextCategory.tb_Shop, "Index", "tb_Shop_name_{0}");
        // Adds at most one key per row, from a function that returns null to skip the row.
        void Each(string table, eTextCategory category, System.Func<Newtonsoft.Json.Linq.JToken, string> key)
        {
            foreach (var row in Newtonsoft.Json.Linq.JArray.Parse(File.ReadAllText(Path.Combine(RepoRoot(), "src/Resources/Data", table + ".json"))))
                if (key(row) is string text)
                    keys.Add((text, category));
        }
        Rows("tb_Partner", eTextCategory.InGame, "Index", "InGame_PartnerNotice_FailTension_{0}", "InGame_PartnerNotice_FailDistance_{0}", "InGame_PartnerNotice_AutoSkill_{0}", "InGame_PartnerNotice_FishDie_{0}");
        Rows("tb_TutorialChapter", eTextCategory.Tutorial, "TutorialChapterIndex", "Tutorial_Chapter_Name_{0}");
        Rows("tb_Contentsunlock", eTextCategory.ContentsUnlock, "ContentsCode", "Contents_Unlock_{0}", "Contents_Lock_MoveGuide_{0}", "Contents_Lock_LobbyGuide_{0}");
        Rows("tb_ShopCategory", eTextCategory.Shop, "Index", "Shop_Category_{0}");
        Rows("tb_ShopTap", eTextCategory.Shop, "Index", "Tab_Category_{0}");
        Rows("tb_MissionItem", eTextCategory.Mission, "Index", "tb_MissionItem_name_{0}");
        Each("tb_ProductList", eTextCategory.MissionNpc, x => (int)x["PartnerLimit"] == 0 ? null : "MissionNpc_" + x["PartnerLimit"]);
        Each("tb_Item", eTextCategory.Common, x => (int)x["ItemType"] == 0 ? "Common_ConsumeItemName_" + x["Index"] : null);
        // Every item names a dropdown key two above its Rarity, so rarity 1 gives
        // Itemtrade_DropdownBox3.
        Each("tb_Item", eTextCategory.Itemtrade, x => "Itemtrade_DropdownBox" + ((int)x["Rarity"] + 2));
        Each("tb_PartnerInfo", eTextCategory.Partner, x => (int)x["InfoType"] > 1 ? "Partner_Info_Contents_" + x["Index"] : null);
        // Tier 1 names no key; each higher tier names one key per format.
        foreach (string format in new[] { "Tier_{0}", "Tier_Unlock_Popup_Title_{0}", "Tier_Unlock_Popup_Effect_Desc_{0}" })
            Each("tb_Tier", eTextCategory.Tier, x => (int)x["Index"] > 1 ? string.Format(format, x["Index"]) : null);
        // Only buffs whose sixth Ability value is positive name a key, built from that value read
        // as a float: 3 gives StatusEffect_3.
        Each("tb_PartnerSkillActiveBuff", eTextCategory.StatusEffect, x => (float)x["Ability"][5] > 0 ? "StatusEffect_" + (float)x["Ability"][5] : null);
        keys.AddRange(System.Enum.GetNames(typeof(ListUnitTierLocked.OwnerType)).Select(x => ("Tier_Unlock_" + x, eTextCategory.Tier)));
        keys.AddRange(Enumerable.Range(1, ItemData.EQUIP_TYPE_COUNT).Select(x => ("Item_Name_" + x, eTextCategory.Item)));
        // The file is keyed by mission index, and each inner property holds a list of stories. A
        // mission found in tb_MissionSudden takes the MissionSuddenStory_ prefix; any other takes
        // MissionStageStory_.
        foreach (var mission in Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(Path.Combine(RepoRoot(), "src/Resources/Data/MissionStageStory.json"))).Properties())
        {
            bool sudden = TableData.Instance.Table<tb_MissionSudden>().ContainsKey(int.Parse(mission.Name));
            foreach (var story in mission.Value.Children<Newtonsoft.Json.Linq.JProperty>().SelectMany(x => x.Value))
                keys.Add(sudden ? ("MissionSuddenStory_" + story["StoryId"], eTextCategory.MissionSuddenStory) : ("MissionStageStory_" + story["StoryId"], eTextCategory.MissionStageStory));
        }
        // Every key that the code names by a literal.
        foreach (string file in Directory.GetFiles(Path.Combine(RepoRoot(), "src"), "*.cs", SearchOption.AllDirectories))
            foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(File.ReadAllText(file), @"GetText(?:Common)?\(\s*""([^""]+)""\s*(?:,\s*(?:BaseFrame\.)?eTextCategory\.(\w+)\s*)?\)"))
                keys.Add((m.Groups[1].Value, m.Groups[2].Success ? System.Enum.Parse<eTextCategory>(m.Groups[2].Value) : eTextCategory.Common));
        // Besides the keys the pattern above finds (GetText or GetTextCommon with a string literal
        // first and an optional eTextCategory second, Common when it is absent), these keys are
        // listed by hand; a call that passes a variable is not matched.
        keys.AddRange(new[] { ("Common_EmptyItem", eTextCategory.Common), ("Common_ShortCut", eTextCategory.Common), ("InGame_Warning_FullFishTank", eTextCategory.InGame),
            ("Popup_CommonItemInfo_Number", eTextCategory.Popup), ("Partner_Skill_Lv_Locked", eTextCategory.Partner), ("PartnerSkill_Unlock", eTextCategory.Partner), ("PartnerCheer_Reinforce", eTextCategory.Partner) });
        foreach (SystemLanguage language in new[] { SystemLanguage.Korean, SystemLanguage.English })
        {
            // A key that GetText hands back unchanged counts as missing, and the failure lists the
            // language and key of each one.
            BF_Localization.Instance.SetCurrentLanguage(language);
            Assert.Empty(keys.Where(x => BF_Localization.Instance.GetText(x.Item1, x.Item2) == x.Item1).Select(x => language + " " + x.Item1));
        }
        // The language is still English after the loop; effect names 1 and 2, formatted with 1 and
        // 0.5, must give exactly these two lines, each ending in a line break.
        Assert.Equal("Fishing time -1%\nCoins +0.5%\n", string.Format(BF_Localization.Instance.GetPartnerFishingEffectName(1), 1f) + string.Format(BF_Localization.Instance.GetPartnerFishingEffectName(2), 0.5f));
    }

    static int CountRows(string table)
    {
        return Newtonsoft.Json.Linq.JArray.Parse(File.ReadAllText(Path.Combine(RepoRoot(), "src/Resources/Data", table + ".json"))).Count;
    }

    /// <summary>
    /// Two folders above this file's compile-time directory, which is the repository root while
    /// this file sits in tests/Game.Tests.
    /// </summary>
    internal static string RepoRoot([CallerFilePath] string thisFile = "")
    {
        return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(thisFile), "../.."));
    }
}
