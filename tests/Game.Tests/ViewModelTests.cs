/*
 * Tests the game's view models against replies they get from a local HTTP listener or from JSON
 * parsed in place. Loopback reads the game server address from the shipped ServerSetting resource.
 * It binds that address, logs each request's path and body, and answers with the JSON registered
 * for the path. xUnit builds a new ViewModelTests for each test, so the constructor reloads data
 * and view models first. Dispose then releases any listener the test opened. Most tests register
 * replies, call a view model's Request method, run the loop with Run, and then check both the view
 * model's state and the logged request bodies.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BaseFrame;
using DorteTor;
using DorteTor.Data;
using DorteTor.ga.pattern;
using DorteTor.Model;
using DorteTor.Service;
using DorteTor.Service.Param;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

public class ViewModelTests : IDisposable
{
    /// <summary>
    /// Answers each service Url with its reply, as JSON, on the server port of the setting the game reads.
    /// </summary>
    sealed class Loopback : IDisposable
    {
        /// <summary>
        /// Replaced on each bind attempt in the constructor. Closing it in Dispose also ends the
        /// Serve loop.
        /// </summary>
        HttpListener _listener;
        /// <summary>
        /// Keyed by URL path with its leading slash, such as "/partnerroom". A later Reply for the
        /// same path overwrites the earlier body, which some tests use to change the answer
        /// mid-test.
        /// </summary>
        readonly Dictionary<string, string> _replies = new Dictionary<string, string>();
        /// <summary>
        /// Each entry is the path, a space and the raw request body. Tests search it with
        /// StartsWith on the path and Contains on a value from the body.
        /// </summary>
        public readonly List<string> Requests = new List<string>();

        public Loopback()
        {
            string setting = Resources.Load<TextAsset>("ServerSetting").text;
            // Only gameServerUrl is read from the setting, so the listener binds the same address
            // the game's services send to.
            string url = JsonConvert.DeserializeAnonymousType(setting, new { gameServerUrl = "" }).gameServerUrl;
            // Start throws HttpListenerException while the prefix cannot be bound, for example
            // while another listener still holds it. The loop builds a fresh listener, waits 500
            // ms and tries again. Once 240 retries have failed (about two minutes) the filter no
            // longer matches and the exception leaves the constructor.
            for (int tries = 0; ; tries++)
            {
                _listener = new HttpListener();
                // HttpListener prefixes must end in '/'. Trimming first keeps a setting that
                // already ends in one from producing "//".
                _listener.Prefixes.Add(url.TrimEnd('/') + "/");
                try { _listener.Start(); break; }
                catch (HttpListenerException) when (tries < 240) { Thread.Sleep(500); }
            }
            // Serving runs on the thread pool, so requests are answered while the test thread runs
            // the game loop.
            Task.Run(Serve);
        }

        public Loopback Reply(string path, ResponseContextBase reply)
        {
            // A reply built in code leaves code at 0, so it is sent as 1000, the code the tests
            // expect from a completed request. Replies given another code, such as 1001 in the
            // attendance test, are sent as they are.
            reply.code = reply.code == 0 ? 1000 : reply.code;
            _replies[path] = JsonConvert.SerializeObject(reply);
            // Returns the same Loopback so registrations can be chained.
            return this;
        }

        async Task Serve()
        {
            // GetContextAsync throws once Dispose has closed the listener. The catch turns that
            // into a normal end of the loop.
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await _listener.GetContextAsync(); }
                catch (Exception) { return; }
                // Only the path is used as the key, so a query string does not change which reply
                // is chosen.
                string path = context.Request.Url.AbsolutePath;
                using (var reader = new StreamReader(context.Request.InputStream))
                    lock (Requests) Requests.Add(path + " " + reader.ReadToEnd());
                string body;
                if (_replies.TryGetValue(path, out body) == false)
                    body = "{\"code\":9999}";
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public void Dispose() { _listener.Close(); }
    }

    /// <summary>
    /// Created on first use through Server, so tests that only parse JSON in place never bind the
    /// port.
    /// </summary>
    Loopback _loopback;
    Loopback Server { get { return _loopback ?? (_loopback = new Loopback()); } }

    /// <summary>
    /// Runs before every test. It loads the shipped table data and reinstalls the view models. It
    /// also empties mission data, so the Single lookups in the achievement test see only that
    /// test's missions.
    /// </summary>
    public ViewModelTests()
    {
        DataTests.LoadShippedData();
        GameIoc.InstallViewModel();
        BF_DataManager.Instance.missionData.ClearAllMissionDataInfo();
    }

    /// <summary>
    /// The null check covers tests that never touched Server.
    /// </summary>
    public void Dispose() { _loopback?.Dispose(); }

    /// <summary>
    /// Parses a reply the way the game would receive it. Some tests feed the result straight to a
    /// view model, others register it with the loopback.
    /// </summary>
    static T Reply<T>(string json) where T : ResponseContextBase
    {
        return JsonConvert.DeserializeObject<T>(json);
    }

    /// <summary>
    /// Drives PlayerLoop until it is idle, with 10f as the argument. By the time the caller reads
    /// code, the request has gone through the loopback and its reply has been applied. The same
    /// WaitForResponse is returned so the call can be wrapped around a Request method.
    /// </summary>
    static WaitForResponse Run(WaitForResponse wait)
    {
        PlayerLoop.RunUntilIdle(10f);
        return wait;
    }

    /// <summary>
    /// Uses the "yyyy-MM-dd HH:mm:ss" layout that the JSON replies use for dates such as end_time.
    /// </summary>
    static string Date(DateTime time) { return time.ToString("yyyy-MM-dd HH:mm:ss"); }

    [Fact]
    public void LobbyTanksFillUpAndASaleFreesASlot()
    {
        // Tank 1 is the represent tank with 2 slots and 3 extensions, and it holds both fish 11
        // and 12.
        var lobby = Reply<LobbyService.ResponseContext>(@"{""code"":1000,
            ""aquariums"":[{""aquarium_idx"":1,""is_represent"":true,""slot_count"":2,""slot_extend_count"":3}],
            ""fishes"":[{""idx"":11,""fish_idx"":1001,""fish_length"":30.5,""aquarium_idx"":1,""coin"":10,""max_growth_coin"":50},
                        {""idx"":12,""fish_idx"":1002,""fish_length"":41,""aquarium_idx"":1,""coin"":20,""max_growth_coin"":80}]}");
        var fishTank = GameIoc.ViewModel.GetInstance<FishTankViewModel>();

        fishTank.ClearHaveFishList();
        fishTank.UpdateHaveFishes(lobby.fishes);
        fishTank.UpdateFishTanks(lobby.aquariums);

        List<FishTankInfo> tanks = fishTank.GetFishTankInfoList();
        // Every row of tb_FishTank yields a tank, whether it is open or not. Only tank 1 came in
        // the reply.
        Assert.Equal(TableData.Instance.Table<tb_FishTank>().Count, tanks.Count);
        FishTankInfo first = tanks.Single(x => x.index == 1);
        Assert.True(first.isOpen && first.isRepresent);
        Assert.False(tanks.Single(x => x.index == 2).isOpen);
        // The test expects 3 extensions to count as the maximum and 2 not to.
        Assert.True(fishTank.IsMaxFishTankSlotCount(first));
        first.slotExtendCount = 2;
        Assert.False(fishTank.IsMaxFishTankSlotCount(first));
        Assert.Equal(2, fishTank.GetFishCountForFishTank(1));
        // Two fish fill tank 1's 2 slots, so no tank has room before the sale.
        Assert.False(fishTank.CheckExistEmptyFishTank());

        Server.Reply("/aquariumfishsell", new SellAquariumFishService.ResponseContext { player = new DorteTor.Service.Param.Player { coin = 777, level = 3, tier = 1 } });
        // The sell reply carries only a player, with coin 777. The checks below show the view
        // model taking the coin from the reply and dropping fish 12 itself.
        Assert.Equal(1000, Run(fishTank.RequestSellAquariumFish(12)).code);

        Assert.Equal(777, GameIoc.PlayerViewModel.GetCoin());
        Assert.Equal(new[] { 11 }, fishTank.GetFishListForFishTank(1).Select(x => x.id));
        Assert.True(fishTank.CheckExistEmptyFishTank());
        // The logged body must list the sold fish idx as a JSON array, "[12]".
        Assert.Contains(Server.Requests, x => x.StartsWith("/aquariumfishsell") && x.Contains("[12]"));
    }

    [Fact]
    public void AFishSellsForTheGrownShareOfItsPrice()
    {
        var fishTank = GameIoc.ViewModel.GetInstance<FishTankViewModel>();
        DateTime now = DateTime.Now;
        fishTank.ClearHaveFishList();
        // Fish 1 was caught an hour ago and reaches full growth in an hour, so it is halfway. Fish
        // 2 passed its max growth date a minute ago.
        fishTank.AddHaveFish(new Fish { idx = 1, fish_idx = 1001, aquarium_idx = 1, coin = 100, max_growth_coin = 300,
            get_date = Date(now.AddHours(-1)), max_growth_date = Date(now.AddHours(1)) });
        fishTank.AddHaveFish(new Fish { idx = 2, fish_idx = 1002, aquarium_idx = 1, coin = 100, max_growth_coin = 300,
            get_date = Date(now.AddHours(-2)), max_growth_date = Date(now.AddMinutes(-1)) });

        HaveFishInfo growing = fishTank.GetFishListForFishTank(1).Single(x => x.id == 1);
        HaveFishInfo grown = fishTank.GetFishListForFishTank(1).Single(x => x.id == 2);

        // Halfway growth gives a rate near 0.5. The sale price is then about 100 + 0.5 × (300 −
        // 100) = 200. The ranges allow for the seconds between now above and the clock the view
        // model reads.
        Assert.InRange(fishTank.GetFishGrowthRate(growing), 0.49f, 0.51f);
        Assert.InRange(fishTank.GetFishSaleProceeds(growing).CurrencyAmount, 198, 202);
        Assert.False(fishTank.IsMaxGrowthFish(growing));
        Assert.True(fishTank.IsMaxGrowthFish(grown));
        // A fully grown fish sells for its whole max_growth_coin, 300, paid in coin.
        Assert.Equal(300, fishTank.GetFishSaleProceeds(grown).CurrencyAmount);
        Assert.Equal((int)BF_Enum.eConsumeItem.Coin, fishTank.GetFishSaleProceeds(grown).CurrencyIndex);
        Assert.True(fishTank.IsExistMaxGrowthFishForFishTank(1));
        // Tank 2 has no fish, so it has no fully grown fish either.
        Assert.False(fishTank.IsExistMaxGrowthFishForFishTank(2));
    }

    [Fact]
    public void LobbyItemsKeepOneWornGearOfATypeAndStacksGrow()
    {
        // Items 1 and 3 are equipped and of different types. Item 2 is an unequipped spare of item
        // 1's type. Item 4 is a stack of 3 with no durability.
        var lobby = Reply<LobbyService.ResponseContext>(@"{""code"":1000,""items"":[
            {""idx"":1,""item_idx"":1101,""item_type"":1,""count"":1,""durability"":100,""is_equip"":true},
            {""idx"":2,""item_idx"":1102,""item_type"":1,""count"":1,""durability"":50,""is_equip"":false},
            {""idx"":3,""item_idx"":2101,""item_type"":2,""count"":1,""durability"":80,""is_equip"":true},
            {""idx"":4,""item_idx"":5701,""item_type"":11,""count"":3}]}");
        InventoryViewModel inventory = GameIoc.InventoryViewModel;

        inventory.ClearItem();
        inventory.UpdateItems(lobby.items);

        Assert.Equal(1101, inventory.GetEquipItemByType((int)BF_Enum.eItemType.Rod).itemIndex);
        ItemInfo spare = inventory.GetHaveItemList(1102).Single();
        // maxDurability is 200 even though the reply sent 50, so it comes from item data and not
        // from the reply.
        Assert.Equal(200, spare.maxDurability);
        Assert.Same(spare, inventory.GetItemInfoForQuickEquipment((int)BF_Enum.eItemType.Rod));
        int main = BF_DataManager.Instance.itemData.GetItemAbilityType(BF_Enum.eItemAbilityMainSubType.Main, spare.itemType);
        float ability = inventory.GetHaveItemAbility(spare, main, 0);
        Assert.True(ability > 0f);
        // The test expects reinforce level 1 to give 1.05 times the level 0 main ability, to three
        // decimal places.
        Assert.Equal(ability * 1.05f, inventory.GetHaveItemAbility(spare, main, 1), 3);
        Assert.False(inventory.IsMaxReinforce(spare));

        // 2 is the inventory idx of the spare 1102. Equipping it replaces 1101 in the Rod slot and
        // leaves item 3's slot alone.
        inventory.SetEquipItem((int)BF_Enum.eItemType.Rod, 2);
        Assert.Equal(new[] { 1102, 2101 }, inventory.GetEquipItemList().Select(x => x.itemIndex).OrderBy(x => x));
        Assert.False(inventory.GetHaveItemList(1101).Single().isEquipment);

        inventory.UseEquipedItem();
        // Using equipped items takes one durability from the newly equipped 1102, 50 to 49. The
        // unequipped 1101 keeps 100.
        Assert.Equal(49, inventory.GetHaveItemList(1102).Single().durability);
        Assert.Equal(100, inventory.GetHaveItemList(1101).Single().durability);

        // A new entry with the same item_idx joins the existing stack: 3 + 2 = 5. It is marked new
        // because the event is Get.
        inventory.UpdateItems(new List<Item> { new Item { idx = 5, item_idx = 5701, item_type = 11, count = 2 } }, (int)InventoryEvent.Get);
        Assert.Equal(5, inventory.GetItemCount(5701, 11));
        // Four entries remain after the merge, so this total counts entries and not stack sizes.
        Assert.Equal(4, inventory.GetTotalItemCount());
        Assert.True(inventory.IsExistNewHaveItem(11));
    }

    [Fact]
    public void PlayerReplySetsPurseAndBagWhichGrowsStepByStepToItsMax()
    {
        // bag_count 3 is how many times the bag has grown so far, and bag_size 80 its current slot
        // count.
        var lobby = Reply<LobbyService.ResponseContext>(@"{""code"":1000,""player"":{""nickname"":""Angler"",""level"":7,""tier"":2,
            ""grade"":4,""coin"":1500,""coral"":30,""pearl"":2,""hook"":5,""hook_charge_remain"":60,""bag_count"":3,""bag_size"":80}}");

        GameIoc.PlayerViewModel.UpdatePlayer(lobby.player);

        Assert.Equal(1500, GameIoc.PlayerViewModel.GetCoin());
        Assert.Equal(30, GameIoc.PlayerViewModel.GetConsumeItemCount(BF_Enum.eConsumeItem.Coral));
        Assert.Equal(5, GameIoc.PlayerViewModel.GetHook());
        Assert.Equal(2, BF_DataManager.Instance.playerData.GetPlayerTier());
        Assert.Equal(4, GameIoc.ViewModel.GetInstance<MyProfileViewModel>().GetGradeLevel());

        PlayerData player = BF_DataManager.Instance.playerData;
        Assert.Equal(80, player.GetInventorySlotCount());
        Assert.False(player.IsMaxInventorySlot());
        player.AddInventorySlotCount();
        player.AddInventorySlotCount();
        // Each growth adds ADD_INVENTORY_SLOT_COUNT at the number of growths done so far, first
        // [3] and then [4]. After two steps the bag is at its maximum.
        Assert.Equal(80 + BF_Define.ADD_INVENTORY_SLOT_COUNT[3] + BF_Define.ADD_INVENTORY_SLOT_COUNT[4], player.GetInventorySlotCount());
        Assert.True(player.IsMaxInventorySlot());
        player.AddInventorySlotCount();
        // At the maximum a further add is ignored, so the count stays at 3 + 2 = 5.
        Assert.Equal(5, player.GetInventorySlotAddTimes());
    }

    [Fact]
    public void PartnerRoomThenAGiftRaisesTheSelectedPartnerAndSpendsTheBag()
    {
        // Partner 70001 is at level 2. Item 10101 (type 38) is a gift material with 5 held. Item
        // 10301 (type 35) is clothing. The fishbowl holds 30 of 120 points.
        Server.Reply("/partnerroom", Reply<PartnerRoomService.ResponseContext>(@"{
            ""partners"":[{""partner_idx"":70001,""level"":2,""exp"":40,""selected"":true,""active_buffs"":[],""auto_buffs"":[]}],
            ""partner_invens"":[{""idx"":1,""item_idx"":10101,""item_type"":38,""count"":5},{""idx"":2,""item_idx"":10301,""item_type"":35,""count"":1}],
            ""user_fishbowls"":[{""fishbowl_id"":1,""partner_idx"":70001,""point"":30,""max_point"":120}],
            ""partner_cheers"":[{""partner_idx"":70001,""cheer_id"":1,""cheer_lv"":1,""selected"":true}]}"));
        Server.Reply("/partnergift", new PartnerGiftService.ResponseContext
        {
            partner_status = new PartnerStatus { partner_idx = 70001, level = 3, exp = 10, selected = true, active_buffs = new List<int>(), auto_buffs = new List<int>() }
        });
        PartnerViewModel partner = GameIoc.PartnerViewModel;

        Assert.Equal(1000, Run(partner.RequestPartnerRoom()).code);
        Assert.Equal(70001, partner.GetSelectedPartner().PartnerIndex);
        Assert.Equal(2, partner.GetPartnerLevel());
        Assert.Equal(5, partner.GetCurrentNumnberOfMaterials(10101, 38));
        PartnerItemSlotDesc[] gifts = partner.GetPartnerItems(PartnerInventoryCategory.Gift);
        Assert.Equal(new[] { 10101 }, gifts.Select(x => x.Item.item_idx));
        Assert.Single(partner.GetPartnerItems(PartnerInventoryCategory.Clothes));
        // 30 / 120 = 0.25.
        Assert.Equal(0.25f, partner.GetFishBowlByPartnerIndex().PointNormalize.Value);
        // The test reads ability type 2 for the selected partner. It expects 10 at level 2 with an
        // extra of 5, and 15 at level 3 after the gift.
        PartnerStatusInfo power = partner.GetStatus(PartnerStatusFilter.SelectedPartner, false).Single(x => x.Type == (BF_Enum.eAbilityType)2);
        Assert.Equal(10f, power.Value);
        Assert.Equal(5f, power.ExtraValue);

        // Gives 2 of the 5 gift items, so 3 should remain afterwards.
        gifts[0].GiftAmount.Value = 2;
        Assert.Equal(1000, Run(partner.RequestGiveToGift(gifts)).code);

        // Level 3 comes from partner_status in the gift reply, and the SelectedPartnerLevel
        // property follows it.
        Assert.Equal(3, partner.GetPartnerLevel());
        Assert.Equal(3, partner.SelectedPartnerLevel.Value);
        Assert.Equal(3, partner.GetCurrentNumnberOfMaterials(10101, 38));
        Assert.Equal(15f, partner.GetStatus(PartnerStatusFilter.SelectedPartner, false).Single(x => x.Type == (BF_Enum.eAbilityType)2).Value);
        Assert.Contains(Server.Requests, x => x.StartsWith("/partnergift") && x.Contains("70001"));
    }

    [Fact]
    public void SupplyBoxesOpenIntoTheirRewardsOneAtATime()
    {
        // One supply box, idx 31, made from shop item 5801, with 2 held.
        Server.Reply("/supplyboxlist", Reply<SupplyBoxListService.ResponseContext>(@"{""supply_boxes"":[{""idx"":31,""item_idx"":5801,""count"":2}]}"));
        Server.Reply("/supplyboxopen", Reply<SupplyBoxOpenService.ResponseContext>(@"{""player"":{""coin"":600,""tier"":1},
            ""drop_items"":[{""idx"":41,""item_idx"":1102,""item_type"":1,""count"":1,""durability"":200}],
            ""drop_partner_invens"":[{""idx"":42,""item_idx"":10101,""item_type"":38,""count"":2}]}"));
        SupplyBoxViewModel boxes = GameIoc.SupplyBoxViewModel;
        GameIoc.InventoryViewModel.ClearItem();

        Assert.Equal(1000, Run(boxes.RequestSupplyBoxInfo()).code);
        SupplyBoxDesc box = boxes.GetSupplyBoxInfo(0);
        Assert.Equal(2, box.Count);
        var preview = boxes.CreateSupplyPreviewItems(5801);
        // The confirmed entries of 5801's preview come from table data, not from the reply.
        Assert.Equal(new[] { 6101 }, preview.Where(x => x.RateType == eSupplyBoxRateType.Confirmation).Select(x => x.ItemIndex));
        Assert.Equal(Tuple.Create(1, 3), boxes.GetCountByGroup(5801));

        // Set before opening, as the game flow does, so the open is tied to box 31.
        boxes.CurrentSupplyBoxIdx = 31;
        Assert.Equal(1000, Run(boxes.RequestSupplyBoxOpen(31)).code);
        // box is the same object GetSupplyBoxInfo returned, so one open shows up as its count
        // falling from 2 to 1.
        Assert.Equal(1, box.Count);
        Assert.True(boxes.IshaveNextSupplyItem());
        // Rewards are queued in order: the item drop 1102 first, then the partner material 10101.
        // Item drops go to the inventory, material drops to the partner inventory, and the coin
        // comes from the reply's player.
        Assert.Equal(new[] { 1102, 10101 }, boxes.GetRewardedSupplyBoxItemList().Select(x => x.ItemIndex));
        Assert.False(boxes.IsAllSupplyBoxItemConfirmation());
        Assert.Single(GameIoc.InventoryViewModel.GetHaveItemList(1102));
        Assert.Equal(2, GameIoc.PartnerViewModel.GetCurrentNumnberOfMaterials(10101, 38));
        Assert.Equal(600, GameIoc.PlayerViewModel.GetCoin());

        Assert.Equal(1000, Run(boxes.RequestSupplyBoxOpen(31)).code);
        // The second open empties box 31, so no next reward is offered.
        Assert.False(boxes.IshaveNextSupplyItem());
        // An empty list reply clears the boxes, and with them the chance of any next reward.
        Server.Reply("/supplyboxlist", new SupplyBoxListService.ResponseContext { supply_boxes = new List<SupplyBox>() });
        Assert.Equal(1000, Run(boxes.RequestSupplyBoxInfo()).code);
        Assert.Equal(0, boxes.GetSupplyBoxCount());
        Assert.False(boxes.IshaveNextSupplyItem());
    }

    [Fact]
    public void ShopInfoGivesBuyCountsAndABuyCountsUp()
    {
        // Product 3001 has been bought 0 times. Products 1001 and 1002 carry negative buy counts,
        // -1 and -2.
        Server.Reply("/shopinfo", Reply<ShopInfoService.ResponseContext>(@"{""shop_category_idx"":[5,6],""tap_category_idx"":[1,6],
            ""products"":[{""product_idx"":3001,""buy_cnt"":0},{""product_idx"":1001,""buy_cnt"":-1},{""product_idx"":1002,""buy_cnt"":-2}],""events"":[]}"));
        Server.Reply("/buyproduct", Reply<BuyProductService.ResponseContext>(@"{""player"":{""coin"":100,""coral"":30,""tier"":1},
            ""items"":[],""partner_invens"":[],""supply_boxes"":[{""idx"":51,""item_idx"":5802,""count"":1}]}"));
        ShopViewModel shop = GameIoc.ViewModel.GetInstance<ShopViewModel>();

        Assert.Equal(1000, Run(shop.RequestShopInfo()).code);
        // A negative count is returned as it is, -1.
        Assert.Equal(-1, shop.GetBuyValidCount(1001));
        Assert.Equal(0, shop.GetBuyValidCount(3001));
        Assert.Equal(new[] { 5, 6 }, shop.GetShopCategoryList().Select(x => x.Index));
        Assert.Equal(new[] { 6 }, shop.GetTabCategoryList(1).Select(x => x.Index));
        // Category 0, tab 0 lists 1001, 1003, 1004 and 1005. Product 1002, sent with buy_cnt -2,
        // is not among them.
        Assert.Equal(new[] { 1001, 1003, 1004, 1005 }, Enumerable.Range(0, shop.GetShopProductCnt(0, 0)).Select(i => shop.GetItemProductByIndex(i).ProductList.Index));
        Assert.True(shop.ListUp(ShopType.Package, 0) > 0);
        Assert.True(shop.IsHavePackage());

        // Buying 3001 raises its count from 0 to 1. The supply box from the reply goes to the
        // supply box view model and sets its new flag.
        Assert.Equal(1000, Run(shop.PurchaseSupplyBox(tb_ProductList.Manager.GetItemByIndex(3001))).code);
        Assert.Equal(1, shop.GetBuyValidCount(3001));
        Assert.Equal(1, GameIoc.SupplyBoxViewModel.GetHaveSupplyBoxAll().Single(x => x.ShopItemIndex == 5802).Count);
        Assert.True(GameIoc.SupplyBoxViewModel.IsNewSupplyBox.Value);
        Assert.Contains(Server.Requests, x => x.StartsWith("/buyproduct") && x.Contains("3001"));
    }

    [Fact]
    public void PartnerFishingOffersTheStagesOfTheTierAndCountsBusyRods()
    {
        // The offered stages depend on the player's tier, so the tier is set before the request.
        BF_DataManager.Instance.playerData.SetPlayerTier(1);
        // Two rods of partner 70001 are biting on stage 101 until a date far in the future, so
        // both are still busy.
        Server.Reply("/partnerfishinginfo", Reply<PartnerFishingInfoService.ResponseContext>(@"{""hook_max_multiple"":3,""biting_infos"":[
            {""idx"":1,""partner_idx"":70001,""stage_idx"":101,""fish_index"":1001,""end_time"":""2099-01-01 00:00:00""},
            {""idx"":2,""partner_idx"":70001,""stage_idx"":101,""fish_index"":1002,""end_time"":""2099-01-01 00:00:00""}]}"));
        var fishing = GameIoc.ViewModel.GetInstance<PartnerFishingViewModel>();

        Assert.Equal(1000, Run(fishing.RequestFishing()).code);

        var stages = fishing.GetFishingStages().Select(x => x.Stage.Index).ToList();
        Assert.Contains(101, stages);
        // With tier 1, stage 101 is offered and stages 100 and 103 are not.
        Assert.DoesNotContain(100, stages);
        Assert.DoesNotContain(103, stages);
        Assert.Equal(3, fishing.GetFishingStage(101).HookMaxMultiple);
        Assert.Equal(2, fishing.GetFightingCount(101));
        // Both biting infos are on stage 101, so that stage shows 2 fights and 2 rods in use.
        Assert.Equal(2, fishing.GetUsedRodAmount());
    }

    [Fact]
    public void AttendanceFollowsTheReplyAndAFailedReplyChangesNothing()
    {
        AttendanceViewModel attendance = GameIoc.AttendanceViewModel;
        Server.Reply("/attendanceinfo", new AttendanceInfoService.ResponseContext { is_attended = true });
        Assert.Equal(1000, Run(attendance.RequestAttendanceInfo()).code);
        Assert.True(attendance.IsFirstAttendance);

        // The second reply fails with code 1001 and a different is_attended value.
        Server.Reply("/attendanceinfo", new AttendanceInfoService.ResponseContext { code = 1001, is_attended = false });
        WaitForResponse failed = attendance.RequestAttendanceInfo();
        // The failed request gets an empty error continuation before it runs.
        failed.OnErrorContinueWith(() => { });
        Assert.True(Run(failed).IsError());
        // The flag still holds true from the first reply, so the failed reply did not overwrite
        // it.
        Assert.True(attendance.IsFirstAttendance);
    }

    [Fact]
    public void AnAchievementRewardBringsTheNextOfItsChain()
    {
        MissionData missions = BF_DataManager.Instance.missionData;
        // Mission 3002 is in progress at count 9.
        var lobby = Reply<LobbyService.ResponseContext>(@"{""code"":1000,""missions"":[{""mission_idx"":3002,""type"":2,""state"":1,""count"":9}]}");
        missions.UpdateMissions(lobby.missions);
        MissionDataInfo first = missions.GetMissionDataInfolistForAchieve(1).Single();
        // target_count 10 comes from mission table data and not from the reply.
        Assert.Equal(10, first.target_count);
        Assert.Equal(eMissionStatus.Progress, first.missionStatus);

        var fishing = Reply<FishingSuccService.ResponseContext>(@"{""code"":1000,""perform_missions"":[{""mission_idx"":3002,""type"":2,""state"":2,""count"":10}]}");
        // A completion notice for 3002 turns the same MissionDataInfo object into Reward and
        // raises the player's count of rewards waiting to 1.
        missions.SetNotifyCompleteMissionList(fishing.perform_missions);
        Assert.Equal(eMissionStatus.Reward, first.missionStatus);
        Assert.Equal(10, first.nowCount);
        Assert.Equal(1, GameIoc.PlayerViewModel.MissionRewardCount.Value);

        var reward = Reply<MissionRewardService.ResponseContext>(@"{""code"":1000,
            ""mission"":{""mission_idx"":3002,""type"":2,""state"":3,""count"":10},""next_mission"":{""mission_idx"":3003,""type"":2,""state"":1,""count"":10}}");
        // Mirrors the reward flow: remove the rewarded mission, add its successor, then check it.
        missions.RemoveMissionDataInfo(reward.mission.mission_idx);
        missions.SetMissionDataInfo(reward.next_mission);
        missions.CheckPlatformAchievement(reward.next_mission);

        MissionDataInfo next = missions.GetMissionDataInfolistForAchieve(1).Single();
        Assert.Equal(3003, next.missionIndex);
        // The successor's target is 50 from table data, even though its reply count is 10. It
        // starts in Progress with the reward count from its table row.
        Assert.Equal(50, next.target_count);
        Assert.Equal(eMissionStatus.Progress, next.missionStatus);
        Assert.Equal(TableData.Instance.GetMissionAchieve(3003).RewardCount, next.rewardCount);
        // Removing the rewarded mission drops the waiting count back to 0.
        Assert.Equal(0, GameIoc.PlayerViewModel.MissionRewardCount.Value);
    }

    [Fact]
    public void MasterCupScheduleNamesTheCupUnderWayAndItsRanking()
    {
        // Schedule 7 has status 4 and the player joined it. Schedule 8 has status 1 and a player
        // rank of -1.
        Server.Reply("/mastercupinfo", Reply<MastercupInfoService.ResponseContext>(@"{""mastercup_schedules"":[
            {""mts_idx"":7,""mts_seq"":1,""mastercup_id"":1,""status"":4,""master_cup"":{""index"":1,""mastercup_id"":1,""mastercup_type"":1,""fish_index"":1004,""stage"":901,""player_joined"":true,""player_rank"":{""rank"":2,""score"":90}}},
            {""mts_idx"":8,""mts_seq"":2,""mastercup_id"":1,""status"":1,""master_cup"":{""index"":1,""mastercup_id"":1,""mastercup_type"":1,""fish_index"":1006,""stage"":901,""min_level"":1,""max_level"":99,""player_rank"":{""rank"":-1}}}]}"));
        Server.Reply("/mastercupranking", Reply<MastercupRankingInfoService.ResponseContext>(@"{""mts_idx"":8,""mts_status"":1,
            ""rankings"":[{""rank"":1,""score"":120,""nickname"":""A""},{""rank"":2,""score"":80,""nickname"":""B""}],
            ""player_rank"":{""rank"":2,""score"":80,""nickname"":""B""},""next_rank"":1,""player_reward_index"":0,""player_reward_received"":false}"));
        MasterCupViewModel masterCup = GameIoc.MasterCupViewModel;

        Assert.Equal(1000, Run(masterCup.RequestMasterCupInfo()).code);
        MasterCupScheduleDesc now = masterCup.GetNowMasterCupDesc();
        // The cup under way is schedule 8, the status 1 entry.
        Assert.Equal(8, now.Idx);
        // A rank of -1 from the reply reads back as 0.
        Assert.Equal(0, now.MasterCups.MyRankingInfo.Rank);
        Assert.False(now.MasterCups.IsPlayerJoined);
        Assert.NotNull(TableData.Instance.Find<tb_Stage>(now.MasterCups.StageIndex));
        // The cup's fish 1006 must be one of the fish of stage 901 in table data.
        Assert.Contains(now.MasterCups.FishIndex, TableData.Instance.Find<tb_Stage>(now.MasterCups.StageIndex).FishIndex);

        Assert.Equal(1000, Run(masterCup.RequestMasterCupRankingChart(now.Idx)).code);
        Assert.Equal(2, masterCup.GetMasterCupRankingChartCount());
        Assert.Equal(2, masterCup.GetMyRankingData().Rank);
        Assert.Equal(MasterCupStatus.IN_PROGRESS, masterCup.GetSelectedMasterCupStatus());
        // The ranking request body carries the schedule idx as "mts_idx":8.
        Assert.Contains(Server.Requests, x => x.StartsWith("/mastercupranking") && x.Contains("\"mts_idx\":8"));
    }

    [Fact]
    public void AnEndedSeasonOffersItsRewardOnce()
    {
        // Season 1 has status 3, season 2 status 1. The reply is for season 1, with the player
        // ranked and no reward yet received.
        string season = @"{""seasons"":[{""idx"":1,""status"":3,""title"":""S1""},{""idx"":2,""status"":1,""title"":""S2""}],""season_idx"":1,
            ""rankings"":[{""rank"":1,""score"":500}],""player_rank"":{""rank"":1,""score"":500},""player_rank_index"":3,""player_reward_received"":false}";
        Server.Reply("/rankingseason", Reply<RankingSeasonInfoService.ResponseContext>(season));
        RankingViewModel ranking = GameIoc.RankingViewModel;

        Assert.Equal(1000, Run(ranking.RequestSeasonRankingChart(1)).code);
        Assert.True(ranking.IsPreviousSeason());
        Assert.Equal(RankSeasonState.End, ranking.GetSelectRankingSeasonState());
        // The reward is offered because the season has ended and the reward was not received.
        Assert.True(ranking.IsWhetherRankingReward());
        Assert.Equal(1, ranking.GetRankingObjectCount());

        // Only player_reward_received changes, so once it is true the reward is no longer offered.
        Server.Reply("/rankingseason", Reply<RankingSeasonInfoService.ResponseContext>(season.Replace(@"""player_reward_received"":false", @"""player_reward_received"":true")));
        Assert.Equal(1000, Run(ranking.RequestSeasonRankingChart(1)).code);
        Assert.False(ranking.IsWhetherRankingReward());

        // With season 2, the status 1 season, selected, no reward is offered.
        Server.Reply("/rankingseason", Reply<RankingSeasonInfoService.ResponseContext>(season.Replace(@"""season_idx"":1", @"""season_idx"":2")));
        Assert.Equal(1000, Run(ranking.RequestSeasonRankingChart(2)).code);
        Assert.False(ranking.IsWhetherRankingReward());
    }

    [Fact]
    public void GradeShopRefreshCountsDownAndABuySellsOut()
    {
        // Two grade items with purchase keys 11 and 12, both still on sale, and 2 refreshes
        // already used.
        Server.Reply("/gradeshoprefresh", Reply<GradeShopRefreshService.ResponseContext>(@"{""player"":{""coin"":10,""tier"":1},""reset_count"":2,""time"":""2099-01-01 00:00:00"",
            ""user_grade_item_list"":[{""grade_shop_idx"":1,""gs_purchase_key"":11,""is_soldout"":false},{""grade_shop_idx"":2,""gs_purchase_key"":12,""is_soldout"":false}]}"));
        Server.Reply("/gradeshopbuyitem", Reply<BuyGradeItemService.ResponseContext>(@"{""player"":{""coin"":10,""tier"":1}}"));
        GradeShopViewModel gradeShop = GameIoc.ViewModel.GetInstance<GradeShopViewModel>();
        Assert.NotNull(TableData.Instance.GetItem(gradeShop.CurrencyIndex));

        Assert.Equal(1000, Run(gradeShop.RequestRefresh()).code);
        // The remaining refresh count is GRADE_SHOP_REFRESH_MAX minus the used count, 2.
        Assert.Equal(BF_Define.GRADE_SHOP_REFRESH_MAX - 2, gradeShop.RefreshRemainingCount.Value);
        Assert.Equal(2, gradeShop.GradeItems.Count);
        Assert.All(gradeShop.GradeItems, x => Assert.NotNull(tb_GradeShop.Manager.GetItemByIndex(x.grade_shop_idx)));

        // Buying by purchase key 11 marks grade shop item 1 sold out and leaves item 2 on sale.
        Assert.Equal(1000, Run(gradeShop.RequestBuyItem(11, 1)).code);
        Assert.Equal(new[] { true, false }, gradeShop.GradeItems.Select(x => x.is_soldout));
        // Group ids from table data: grade 1 maps to 1, grade 4 to 2 and grade 20 to 4.
        Assert.Equal(1, gradeShop.GetGradeGroupId(1));
        Assert.Equal(2, gradeShop.GetGradeGroupId(4));
        Assert.Equal(4, gradeShop.GetGradeGroupId(20));
    }

    [Fact]
    public void ASkillLevelsUpWithLevelCoinAndMaterialsAndThenOffersItsBuff()
    {
        // The partner is at level 1 with active skill 1 and 5 of material 10101.
        string room = @"{""partners"":[{""partner_idx"":70001,""level"":1,""selected"":true,""active_skill_idx"":1,""active_buffs"":[],""auto_buffs"":[]}],
            ""partner_invens"":[{""idx"":1,""item_idx"":10101,""item_type"":38,""count"":5}],""user_fishbowls"":[],""partner_cheers"":[]}";
        Server.Reply("/partnerroom", Reply<PartnerRoomService.ResponseContext>(room));
        Server.Reply("/partnerskillenhance", Reply<PartnerSkillEnhanceService.ResponseContext>(@"{""player"":{""coin"":400,""tier"":1},
            ""partner_status"":{""partner_idx"":70001,""level"":2,""selected"":true,""active_skill_idx"":2,""active_buffs"":[],""auto_buffs"":[]}}"));
        // Starts with 1000 coin, enough for the 600 cost.
        GameIoc.PlayerViewModel.UpdatePlayer(new DorteTor.Service.Param.Player { coin = 1000, tier = 1 });
        PartnerViewModel partner = GameIoc.PartnerViewModel;

        Assert.Equal(1000, Run(partner.RequestPartnerRoom()).code);
        PartnerCommonSkillDesc active = partner.GetPartnerSkill().Active;
        Assert.Equal(1, active.Level);
        Assert.Equal(600, active.NextItem.CostAmount);
        Assert.Equal(2, active.Materials.Single(x => x.ItemIndex == 10101).NeedAmount);
        // At partner level 1 no notification is shown, though coin and materials suffice.
        Assert.False(partner.IsActiveSkillNotifications());

        // Only the partner's "level":1 matches the replacement, so the partner moves to level 2
        // and nothing else changes. The notification then turns on.
        Server.Reply("/partnerroom", Reply<PartnerRoomService.ResponseContext>(room.Replace(@"""level"":1", @"""level"":2")));
        Assert.Equal(1000, Run(partner.RequestPartnerRoom()).code);
        Assert.True(partner.IsActiveSkillNotifications());

        // Enhancing sets skill 2 from the reply, spends 2 of the 5 materials (3 remain), and takes
        // coin from the reply: 1000 − 600 = 400.
        Assert.Equal(1000, Run(partner.RequestActiveSkillEnhance(active.NextItem.SkillIndex)).code);
        active = partner.GetPartnerSkill().Active;
        Assert.Equal(2, active.Level);
        Assert.Equal(3, partner.GetCurrentNumnberOfMaterials(10101, 38));
        Assert.Equal(400, GameIoc.PlayerViewModel.GetCoin());
        // The level 2 skill's buff stays locked, and the notification stays on afterwards.
        Assert.False(active.Buffs.Single().Unlocked);
        Assert.True(partner.IsActiveSkillNotifications());
    }
}
