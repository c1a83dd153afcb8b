using System;
using System.Diagnostics;
using System.Linq;
using BaseFrame;
using DorteTor;
using DorteTor.Service;
using UnityEngine;
using Xunit;

// The partner jobs (56-64): the Player's commands (Jobs/partner-*.txt) on a new account
// against the server's stand-in; then the rules they rest on, in-process.
public class PartnerJobTests
{
    static string Run(string name, string from) => StartTests.Play(name + ".txt", from);

    static string Between(string output, string from, string to)
    {
        int start = output.IndexOf("> " + from);
        return output.Substring(start, output.IndexOf("> " + to, start) - start);
    }

    [Fact]
    public void Jobs56To63_TheRoomGiftsLevelUpProfileSkillAndCheersOfThePartner()
    {
        string output = Run("partner-room", "# 56");

        // 56: the partner (turned 8.7 degrees by the drag), the stats of this one and of all, the three packs of treats in the bag,
        // listed again by the gift tab's first press on the bag's second opening.
        Assert.Contains("_textPartnerName: \"미오\"\n  _textPartnerLevel: \"Lv 1\"", output);
        Assert.Contains("get_localEulerAngles\n= (0.0, 8.7, 0.0)", output);
        Assert.Contains("_titleStatusText: \"보너스 능력치\"", output);
        Assert.Contains("_titleStatusText: \"모든 파트너 능력치\"", output);
        Assert.Contains("_nameText: \"작은 간식\"\n    _countText: \"x15\"", output);
        Assert.Contains("_nameText: \"작은 간식\"", StartTests.After(output, "show FlowNavigation/Popup/Partner_PopupInventory/_scrollContent", 1));

        // 57: nothing chosen gives nothing; 2 treats are 20 affection; 8 more reach level 2.
        Assert.Contains("> click FlowNavigation/Popup/Partner_PopupGift/_giveGiftBtn\nnot interactable", output);
        Assert.Contains("_totalExp: \"+ 20\"", output);
        Assert.Contains("textNowLevel: \"2\"", output);
        Assert.Contains("_textPartnerName: \"미오\"\n  _textPartnerLevel: \"Lv 2\"", output);

        // 63: the notice types the partner's line.
        Assert.Contains("textNpcName: \"미오\"\n  textStory: \"고마워요! 더 열심히 할게요.\"", output);

        // 58: the active partner's profile at level 2 (its age shown), then the second partner made active.
        Assert.Contains("_infoLevelText: \"Lv 2\"", output);
        Assert.Contains("_infoAgeText: \"스물두 살\"", output);
        Assert.Contains("_selectBtn: [button, not interactable]", output);
        Assert.Contains("_infoNameText: \"하나\"\n  _infoLevelText: \"Lv 1\"", output);
        Assert.Contains("Partner_Ui\n  _textPartnerName: \"하나\"\n  _textPartnerLevel: \"Lv 1\"\n  _partnerTouchButton: [button]\n  _fishBowlButton: [button]\n  _closeButton: [button]\n", output);

        // 59: a name too short refused, the first name free, the next for 100 coral; the profile shows each, the room's header the new one at once.
        Assert.Contains("textInfo: \"2자 이상 입력해 주세요.\"", output);
        Assert.Contains("_infoNickNameText: \"미미\"\n> click FlowNavigation/Popup/Partner_PopupChange/_nickNameBtn\n> show FlowNavigation/Popup/Popup_InputPartnerName/textCost\ntextCost: \"100\"", output);
        string renamed = Between(output, "type FlowNavigation/Popup/Popup_InputPartnerName/input 미오짱", "click FlowNavigation/Popup/Partner_PopupChange/_closeBtn");
        Assert.Contains("_infoNickNameText: \"미오짱\"", renamed);
        Assert.Contains("_textPartnerName: \"미오짱\"", renamed);
        Assert.Contains("textCoral: \"0\"", renamed);

        // 60: the active skill at level 2, paid with two treats; its buff waits for level 2 of the skill.
        string skill = Between(output, "click FlowNavigation/Popup/Popup_PartnerSkillDetail/ExplainPanel/SkillGroup/SkillUpkBtbObj/SkillEnhance", "click FlowNavigation/Popup/Popup_PartnerSkillDetail/BuffScrollContent");
        Assert.Contains("CurrentLevel: \"Lv 2\"", skill);
        Assert.Contains("NextLevel: \"Lv 3\"", skill);
        Assert.Contains("_materialText: \"3/3\"", skill);
        Assert.Contains("Name: \"물보라 일격\"", skill);
        Assert.Contains("_activeNameText: \"물보라 일격\"", output);
        Assert.Contains("_autoNameText: \"응원의 노래\"", output);
        Assert.Contains("textOk: \"확인\"", output);
        // The buff's explanation names its status effect, no key.
        string buff = Between(output, "click FlowNavigation/Popup/Popup_PartnerSkillDetail/BuffScrollContent/BuffPrefeb001/buttonSkillInfo", "click FlowNavigation/Popup/Popup_PartnerSkillDetail/ExplainPanel/BuffGroup/BuffUnlock");
        Assert.Contains("기절", buff);
        Assert.DoesNotContain("StatusEffect", buff);
        Assert.DoesNotContain("ConsumeAmount", buff);
        // 60: the buff unlocked (its condition gone), then the auto skill unlocked at level 1: three buttons apart.
        Assert.Contains("BuffUnlock\n> show FlowNavigation/Popup/Popup_PartnerSkillDetail/BuffScrollContent\nBuffScrollContent\n  BuffPrefeb001\n    textSkillLevel: \"\"", output);
        Assert.Contains("Skill: [button]\n  LevelObj: \"Lv 1\"", output);
        // A locked skill's detail shows its condition and no cost.
        string locked = Between(output, "call FlowNavigation/Popup/PartnerSkillViewController ButtonAuto", "click FlowNavigation/Popup/Popup_PartnerSkillDetail/ExplainPanel/SkillGroup/SkillUnlock");
        Assert.Contains("LockExplain: \"열리는 조건: 미오 Lv 2\"", locked);
        Assert.DoesNotContain("ConsumeAmount", locked);
        // 60: the auto skill's buff shows no skill button; the active skill's detail after it, no buff button or condition.
        string view = "show FlowNavigation/Popup/Popup_PartnerSkillDetail/ExplainPanel";
        Assert.Contains("응원의 노래 Lv 2", StartTests.After(output, view));
        Assert.DoesNotContain("SkillUnlock", StartTests.After(output, view));
        Assert.DoesNotContain("Buff", StartTests.After(output, view, 1));

        // 61: both cheers at level 1, the next level refused two treats short, the second cheer chosen.
        Assert.Contains("_cheerItem001\n      _levelText: \"Lv 1\"\n      _button: [button]\n    _cheerItem002\n      _levelText: \"Lv 1\"", output);
        Assert.Contains("_levelpUpBtn\nnot interactable", output);
        Assert.Contains("textCoin: \"1,200\"", output);
        // The second cheer at its last level: no price.
        string max = Between(output, "click FlowNavigation/Popup/Popup_PartnerCheerInfo/_cheerContent/_cheerItem002/_button", "click FlowNavigation/Popup/Popup_PartnerCheerInfo/_cheerContent/_cheerItem001/_button");
        Assert.Contains("_cheerNameText: \"할 수 있어요!\"\n  _cheerLevelText: \"Lv 1\"", max);
        Assert.DoesNotContain("_priceText", max);

        // 61: the second partner has its cheers too, the first to unlock at level 1.
        Assert.Contains("_nextLevelText: \"Lv 1\"", output.Substring(output.IndexOf("> # 61: the second")));
    }

    [Fact]
    public void Job64_APartnerFishesAndTheCatchGoesToTheTankTheSaleAndTheBowl()
    {
        string output, restarted;
        using (var start = new StartTests())
        {
            output = start.RunPlayer(StartTests.Job("partner-fishing-64.txt")).Replace("\r", "");
            // The next start, on the saved player (the second partner rod bought in the shop).
            start.RestartServer(state => { });
            restarted = start.RunPlayer(StartTests.Job("partner-fishing-64-restart.txt")).Replace("\r", "");
        }
        Assert.DoesNotContain("Exception", output + restarted);
        output = output.Substring(output.IndexOf("> # Job 64"));
        // Cast all with one rod: the first partner goes with one hook, the second is refused and spends none.
        Assert.Contains("textInfo: \"재화가 부족합니다.\"", StartTests.After(output, "show FlowNavigation/System/Popup"));
        string all = StartTests.After(output, "show FlowNavigation/Popup/Popup_PartnerFishing");
        Assert.Contains("PartnerRodCount: \"0/1\"", all);
        Assert.Contains("NeedleCount: \"8\"", all);
        // Each row shows its state's part alone: the casting row has no instant finish to press.
        Assert.Matches("FishingItem\\(Clone\\)\n      Fighting\n        State: \"\"\n        Time: \"00:04:5[0-9]\"\n        ImmediateComplete: \\[button\\]\n    FishingItem\\(Clone\\)\n      Casting\n        PartnerName: \"하나\"", all);
        Assert.DoesNotContain("Result", all);
        Assert.Contains("not active: FlowNavigation/Popup/Popup_PartnerFishing/FishingGrid/FishingItem(Clone)[2]/Fighting/ImmediateComplete", output);
        Assert.Contains("FishingItem(Clone)\n    Result\n      Message: \"\"\n      Result: [button]\n  FishingItem(Clone)\n    Casting\n", output);
        // The ten minutes count from the server's end time: the seconds shown depend on when the answer is read.
        Assert.Matches("Time: \"00:09:5[0-9]\"", output);
        Assert.Contains("textInfo: \"물고기를 어항에 넣었습니다.\"", output);
        Assert.Contains("textInfo: \"물고기를 판매했습니다.\"", output);
        // The 2x cast of the second partner (coins +1%): a fish of rarity 3, its bonus shown and paid by the sale.
        Assert.Contains("Gold: \"+ 303 (+3)\"\n> call FlowNavigation/Popup/Popup_PartnerFishingResult/Rating/Check3 get_enabled\n= True\n> call FlowNavigation/Popup/Popup_PartnerFishingResult/Rating/Check4 get_enabled\n= False", output);
        Assert.Contains("price: \"303\"", output);
        // Its exp, given with the sale, reaches level 3: the level-up opens; the gift's reaches 4 and its contents guide.
        Assert.Contains("textNowLevel: \"3\"", StartTests.After(output, "show FlowNavigation/Popup/Popup_LevelUp"));
        Assert.Contains("레벨 4에", StartTests.After(output, "show FlowNavigation/Popup/Popup_ContentsOpenGuide"));
        Assert.Contains("textFishbowlExp: \"", output);
        // One hook fewer than without the lake catch that reached level 2 first.
        Assert.Contains("DirectTicketCount: \"7\"\n  NeedleCount: \"4\"", output);
        // Each shortcut lands on the tab of what it is for, and buying there raises that count; the stones stay.
        Assert.Contains("Cell1\n        Price\n          Amount: \"5\"\n        textName: \"훅 5개\"", StartTests.After(output, "show FlowNavigation/Page/Shop_Ui/CurrencyGroup"));
        Assert.Contains("textName: \"즉시 완료권\"", StartTests.After(output, "show FlowNavigation/Page/Shop_Ui/ItemGroup/List/content/Cell2"));
        Assert.Contains("textName: \"파트너 낚싯대\"", StartTests.After(output, "show FlowNavigation/Page/Shop_Ui/ItemGroup/List/content/Cell3"));
        Assert.Contains("PartnerRodCount: \"2/2\"\n  DirectTicketCount: \"8\"\n  NeedleCount: \"9\"", output);
        string bag = StartTests.After(output, "show FlowNavigation/Page/Inventory_Ui/scroll");
        Assert.Contains("textStackMaterial: \"10\"\n        textNameMaterial: \"강화석\"", bag);
        Assert.Contains("textStackMaterial: \"1\"\n        textNameMaterial: \"레이더 티켓\"", bag);
        // The catch taken before the new start holds no rod; with the two rods cast all sends both partners.
        Assert.Contains("PartnerRodCount: \"2/2\"", restarted);
        string both = StartTests.After(restarted, "show FlowNavigation/Popup/Popup_PartnerFishing", 1);
        Assert.Contains("PartnerRodCount: \"0/2\"", both);
        Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(both, "      Fighting\n").Count);
    }

    [Fact]
    public void Job62_TenCatchesFillTheFishbowlWhoseListAndRewardsViewPayOut()
    {
        string output = Run("partner-fishbowl-62", "# Job 62");
        // The list: mine with its full bowls (random fish: one or more), the second partner's empty one refused.
        int full = int.Parse(System.Text.RegularExpressions.Regex.Match(output, "Cell0\n        _nameText: \"미오의 어항\"\n        _rewardCountText: \"x([1-9])\"").Groups[1].Value);
        Assert.Contains("not interactable: FlowNavigation/Popup/Partner_PopupFishBowl/List/content/Cell1/_rewardButton", output);
        Assert.Contains("Title: \"미오의 어항\"", output);
        Assert.Contains("_nameText: \"작은 간식\"\n      _countText: \"x1~3\"", output);
        // The list's button gives one; pressed again, it gives the next, if the bowl held two.
        string given = Between(output, "click FlowNavigation/Popup/Partner_PopupFishBowl/List/content/Cell0/_rewardButton", "call FlowNavigation/Popup/Popup_PartnerlReward");
        Assert.Matches("Popup_PartnerlReward\n    _content\n      _slotPrefeb\\(Clone\\)\n        textItemCount: \"[1-3]\"", given);
        string last = output.Substring(output.LastIndexOf("> click FlowNavigation/Popup/Partner_PopupFishBowl/List/content/Cell0/_rewardButton"));
        Assert.Equal(full > 1, last.Contains("Popup_PartnerlReward"));
        Assert.Contains("_rewardCountText: \"x" + Math.Max(0, full - 2) + "\"", last);
    }
}

// The rules under the partner jobs, through the view models against the server's stand-in.
public class PartnerRuleTests : GameScene, IDisposable
{
    private readonly string _resources;
    private readonly Process _server;

    public PartnerRuleTests()
    {
        _resources = Resources.RootPath;
        _server = OptionsJobTests.StartServer();
        NewAccount();
        FillPlayer();
        LobbyService.Spawn().Request(false).OnSuccess(res => GameIoc.PlayerViewModel.UpdatePlayer(res.player));
        PlayerLoop.RunUntilIdle(5f);
        for (int i = 0; i < 3; i++)
        {
            BuyProductService buy = BuyProductService.Spawn();
            buy.Context.product_idx = 2001;
            Wait(buy.Request(false).OnSuccess(res => GameIoc.PlayerViewModel.UpdatePlayer(res.player)));
        }
        Assert.True(Wait(GameIoc.PartnerViewModel.RequestPartnerRoom()).IsSuccess());
    }

    void IDisposable.Dispose()
    {
        _server.Kill();
        _server.Dispose();
        Resources.RootPath = _resources;
        Dispose();
    }

    static T Wait<T>(T wait) where T : WaitForResponse
    {
        PlayerLoop.RunUntilIdle(5f);
        return wait;
    }

    static int Treats() => GameIoc.PartnerViewModel.GetCurrentNumnberOfMaterials(10101, 38);

    static WaitForResponse Give(int count)
    {
        PartnerItemSlotDesc[] slots = GameIoc.PartnerViewModel.GetPartnerItems(PartnerInventoryCategory.Gift);
        slots[0].GiftAmount.Value = count;
        return Wait(GameIoc.PartnerViewModel.RequestGiveToGift(slots));
    }

    [Fact]
    public void ASkillWaitsForThePartnerLevelAndTheDescriptionAViewHoldsFollowsEnhancesAndBuffs()
    {
        PartnerViewModel partner = GameIoc.PartnerViewModel;
        PartnerSkillDesc held = partner.GetPartnerSkill();
        Assert.Equal(1, held.Active.Level);

        Assert.True(Wait(partner.RequestActiveSkillEnhance(held.Active.NextItem.SkillIndex)).IsError());
        Assert.Equal(15, Treats());

        Assert.True(Give(10).IsSuccess());
        Assert.Equal(2, partner.GetPartnerLevel());
        Assert.True(Give(6).IsError());
        Assert.Equal(5, Treats());

        Assert.True(Wait(partner.RequestActiveSkillEnhance(held.Active.NextItem.SkillIndex)).IsSuccess());
        Assert.Equal(2, held.Active.Level);
        Assert.Equal(3, held.Active.NextItem.SkillLevel);
        Assert.Equal(3, Treats());

        Assert.False(held.Active.Buffs[0].Unlocked);
        Assert.True(Wait(partner.RequestActiveSkillBuffEnhance(held.Active.SkillId, held.Active.Buffs[0].SkillId)).IsSuccess());
        Assert.True(held.Active.Buffs[0].Unlocked);
        Assert.True(Wait(partner.RequestActiveSkillBuffEnhance(held.Active.SkillId, held.Active.Buffs[0].SkillId)).IsError());

        Assert.False(held.Auto.Unlocked);
        Assert.True(Wait(partner.RequestAutoSkillEnhance(held.Auto.NextItem.SkillIndex)).IsSuccess());
        Assert.True(held.Auto.Unlocked);
        Assert.Equal(1, held.Auto.Level);
        Assert.Equal(2, Treats());
    }

    [Fact]
    public void ACheerIsUnlockedAtLevelOneForThatLevelsCostAndTreats()
    {
        PartnerViewModel partner = GameIoc.PartnerViewModel;
        int coin = GameIoc.PlayerViewModel.GetCoin();
        PartnerCheerDesc cheer = partner.GetPartnerCheerData().First(x => x.CheerId == 1);
        Assert.False(cheer.Unlocked);
        Assert.Equal(1, cheer.NextItem.CheerLv);

        Assert.True(Wait(partner.RequestCheerEnhance(cheer)).IsSuccess());
        cheer = partner.GetPartnerCheerData().First(x => x.CheerId == 1);
        Assert.True(cheer.Unlocked);
        Assert.Equal(1, cheer.CheerLv);
        Assert.Equal(coin - 400, GameIoc.PlayerViewModel.GetCoin());
        Assert.Equal(14, Treats());
        Assert.True(Wait(partner.RequestChangeCheer(2)).IsError());
    }
}
