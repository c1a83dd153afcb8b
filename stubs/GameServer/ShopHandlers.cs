// Stand-in for the game server: the shop, the grade shop and the supply boxes. Store billing answers
// unpaid: a product paid with real money is never given.
using System;
using System.Collections.Generic;
using DorteTor.Service;
using DorteTor.Service.Param;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	/// <summary>
	/// Serves the shop requests from the table rows of GameData and the shared PlayerState. A
	/// purchase is checked against its buy limit, bag room and price before PlayerState.Pay spends
	/// and Give hands the items over, and each purchase is counted in boughtProducts. The grade
	/// shop's stock is filled on its first read or buy, each offer under a fresh purchase key; a
	/// refresh clears it and fills it again, and a bought offer stays sold out until then. Opening
	/// a supply box takes one from its count and gives what Drop rolls for its reward group.
	/// </summary>
	public static class ShopHandlers
	{
		private static readonly Random _random = Program.NewRandom();

		public static void Register()
		{
			Program.Route<ShopInfoService, ShopInfoService.RequestContext>(ShopInfo);
			Program.Route<BuyProductService, BuyProductService.RequestContext>(BuyProduct);
			Program.Route<DailyPackageInfoService, DailyPackageInfoService.RequestContext>(req => new DailyPackageInfoService.ResponseContext { active_ds_prdcts = DailySupplies() });
			Program.Route<ReadGradeItemService, ReadGradeItemService.RequestContext>(req =>
			{
				FillGradeShop();
				return new ReadGradeItemService.ResponseContext { user_grade_item_list = PlayerState.gradeItems, reset_count = PlayerState.gradeResetCount, time = GradeShopResetTime() };
			});
			Program.Route<GradeShopRefreshService, GradeShopRefreshService.RequestContext>(RefreshGradeShop);
			Program.Route<BuyGradeCurrencyItemService, BuyGradeCurrencyItemService.RequestContext>(req =>
				BuyGradeItem<BuyGradeCurrencyItemService.ResponseContext>(req.grade_shop_idx, req.gs_purchase_key));
			Program.Route<BuyGradeItemService, BuyGradeItemService.RequestContext>(req =>
				BuyGradeItem<BuyGradeItemService.ResponseContext>(req.grade_shop_idx, req.gs_purchase_key));
			Program.Route<BuyGradePartnerItemService, BuyGradePartnerItemService.RequestContext>(req =>
				BuyGradeItem<BuyGradePartnerItemService.ResponseContext>(req.grade_shop_idx, req.gs_purchase_key));
			Program.Route<SupplyBoxListService, SupplyBoxListService.RequestContext>(req => new SupplyBoxListService.ResponseContext { supply_boxes = PlayerState.supplyBoxes });
			Program.Route<SupplyBoxOpenService, SupplyBoxOpenService.RequestContext>(OpenSupplyBox);
		}

		public static int Bought(int _productIdx)
		{
			int count;
			return PlayerState.boughtProducts.TryGetValue(_productIdx, out count) ? count : 0;
		}

		/// <summary>
		/// The daily supply products bought (none while billing answers unpaid).
		/// </summary>
		public static List<DSProductInfo> DailySupplies()
		{
			List<DSProductInfo> list = new List<DSProductInfo>();
			foreach (JObject row in GameData.Table("tb_DailySupplies"))
				if (Bought((int)row["ProductId"]) > 0)
					list.Add(new DSProductInfo { daily_supply_idx = (int)row["Index"], remain_day = 30 });
			return list;
		}

		private static ResponseContextBase ShopInfo(ShopInfoService.RequestContext req)
		{
			List<ShopProduct> products = new List<ShopProduct>();
			foreach (JObject row in GameData.Table("tb_ProductList"))
			{
				int index = (int)row["Index"];
				products.Add(new ShopProduct { product_idx = index, buy_cnt = (int)row["BuyLimitCount"] > 0 ? Bought(index) : -1 });
			}
			return new ShopInfoService.ResponseContext
			{
				shop_category_idx = GameData.Table("tb_ShopCategory").ConvertAll(x => (int)x["Index"]).ToArray(),
				tap_category_idx = GameData.Table("tb_ShopTap").ConvertAll(x => (int)x["Index"]).ToArray(),
				products = products,
				events = new List<Event>(),
			};
		}

		/// <summary>
		/// Spends the product's price (its sale price when on sale) and gives its items and bonus; a
		/// product bought with real money is refused as unpaid.
		/// </summary>
		private static ResponseContextBase BuyProduct(BuyProductService.RequestContext req)
		{
			JObject product = GameData.Row("tb_ProductList", req.product_idx);
			if (product == null)
				return Program.Refuse<BuyProductService.ResponseContext>(Codes.NotFound);
			int costIndex = (int)product["CostIndex"];
			int cost = (int)product["SaleType"] != 0 ? (int)product["SaleCostCount"] : (int)product["CostCount"];
			if (costIndex == PlayerState.CASH)
				return Program.Refuse<BuyProductService.ResponseContext>(Codes.NotPaid);
			if ((int)product["BuyLimitCount"] > 0 && Bought(req.product_idx) >= (int)product["BuyLimitCount"])
				return Program.Refuse<BuyProductService.ResponseContext>(Codes.NotAllowed);
			int itemIndex = (int)product["ItemIndex"];
			int count = (int)product["ItemCount"] + (int)product["ItemBonus"];
			if (PlayerState.IsUidItem(GameData.ItemType(itemIndex)) && PlayerState.items.Count + count > PlayerState.player.bag_size)
				return Program.Refuse<BuyProductService.ResponseContext>(Codes.BagFull);
			if (!PlayerState.Pay(costIndex, cost))
				return Program.Refuse<BuyProductService.ResponseContext>(Codes.NotEnough);

			Reward reward = new Reward();
			PlayerState.Give(itemIndex, count, reward);
			PlayerState.boughtProducts[req.product_idx] = Bought(req.product_idx) + 1;
			return new BuyProductService.ResponseContext { player = PlayerState.player, items = reward.items, partner_invens = reward.partnerInvens, supply_boxes = reward.supplyBoxes };
		}

		/// <summary>
		/// The grade shop's stock: every offer of tb_GradeShop under a purchase key; the client locks
		/// those of a grade group above the player's grade.
		/// </summary>
		private static void FillGradeShop()
		{
			if (PlayerState.gradeItems.Count > 0)
				return;
			foreach (JObject row in GameData.Table("tb_GradeShop"))
				PlayerState.gradeItems.Add(new UserGradeItem { grade_shop_idx = (int)row["Index"], gs_purchase_key = PlayerState.NextIdx() });
		}

		/// <summary>
		/// The grade a grade group's offers need: the group's row of tb_Definedvalue's rows 4 to 7
		/// (Field2), in order, as the client counts them.
		/// </summary>
		private static int GradeLimit(int _gradeGroup)
		{
			List<JObject> limits = GameData.Table("tb_Definedvalue").FindAll(x => 4 <= (int)x["Index"] && (int)x["Index"] <= 7);
			return 0 < _gradeGroup && _gradeGroup <= limits.Count ? (int)limits[_gradeGroup - 1]["Field2"] : 0;
		}

		/// <summary>
		/// When the stock is renewed by itself: the next midnight.
		/// </summary>
		private static string GradeShopResetTime()
		{
			return DateTime.Today.AddDays(1).ToString("yyyy-MM-dd HH:mm:ss");
		}

		/// <summary>
		/// New stock with new purchase keys for the refresh price of tb_Definedvalue, at most
		/// GRADE_SHOP_REFRESH_MAX times.
		/// </summary>
		private static ResponseContextBase RefreshGradeShop(GradeShopRefreshService.RequestContext req)
		{
			if (PlayerState.gradeResetCount >= BaseFrame.BF_Define.GRADE_SHOP_REFRESH_MAX)
				return Program.Refuse<GradeShopRefreshService.ResponseContext>(Codes.NotAllowed);
			JObject price = GameData.Row("tb_Definedvalue", (int)DorteTor.Data.eDefinedvalue.GradeShopCoin_Type);
			if (price != null && !PlayerState.Pay((int)price["Field1"], (int)price["Field2"]))
				return Program.Refuse<GradeShopRefreshService.ResponseContext>(Codes.NotEnough);
			PlayerState.gradeResetCount++;
			PlayerState.gradeItems.Clear();
			FillGradeShop();
			return new GradeShopRefreshService.ResponseContext { player = PlayerState.player, user_grade_item_list = PlayerState.gradeItems, reset_count = PlayerState.gradeResetCount, time = GradeShopResetTime() };
		}

		private static T BuyGradeItem<T>(int _gradeShopIdx, int _purchaseKey) where T : ResponseContextBase, new()
		{
			FillGradeShop();
			UserGradeItem stock = PlayerState.gradeItems.Find(x => x.gs_purchase_key == _purchaseKey && x.grade_shop_idx == _gradeShopIdx);
			JObject row = GameData.Row("tb_GradeShop", _gradeShopIdx);
			if (stock == null || row == null)
				return Program.Refuse<T>(Codes.NotFound);
			if (stock.is_soldout)
				return Program.Refuse<T>(Codes.AlreadyReceived);
			if (PlayerState.player.grade < GradeLimit((int)row["GradeGroup"]))
				return Program.Refuse<T>(Codes.NotAllowed);
			int itemIndex = (int)row["ItemIndex"];
			if (PlayerState.IsUidItem(GameData.ItemType(itemIndex)) && PlayerState.BagFull())
				return Program.Refuse<T>(Codes.BagFull);
			if (!PlayerState.Pay((int)row["CostIndex"], (int)row["CostCount"]))
				return Program.Refuse<T>(Codes.NotEnough);
			PlayerState.GiveOrMail(itemIndex, (int)row["ItemCount"], new Reward());
			stock.is_soldout = true;
			T response = new T();
			typeof(T).GetField("player").SetValue(response, PlayerState.player);
			return response;
		}

		/// <summary>
		/// tb_ItemDrop's rows of a reward group: those of rate group 0 always, and one of the others
		/// by its rate (out of DEFALUT_CALCULRATE_RATE).
		/// </summary>
		public static void Drop(int _rewardGroup, Reward _reward)
		{
			List<JObject> rows = GameData.Table("tb_ItemDrop").FindAll(x => (int)x["RewardGroupType"] == _rewardGroup);
			int roll = _random.Next(BaseFrame.BF_Define.DEFALUT_CALCULRATE_RATE);
			foreach (JObject row in rows)
			{
				bool always = (int)row["RateGroupType"] == 0;
				if (!always)
				{
					roll -= (int)row["DropRateAdd"];
					if (roll >= 0)
						continue;
					roll = int.MaxValue;
				}
				PlayerState.Give((int)row["DropItemIndex"], _random.Next((int)row["MinCount"], (int)row["MaxCount"] + 1), _reward);
			}
		}

		private static ResponseContextBase OpenSupplyBox(SupplyBoxOpenService.RequestContext req)
		{
			SupplyBox box = PlayerState.supplyBoxes.Find(x => x.idx == req.supply_box_idx);
			if (box == null)
				return Program.Refuse<SupplyBoxOpenService.ResponseContext>(Codes.NotFound);
			if (PlayerState.BagFull())
				return Program.Refuse<SupplyBoxOpenService.ResponseContext>(Codes.BagFull);
			box.count--;
			if (box.count <= 0)
				PlayerState.supplyBoxes.Remove(box);
			Reward reward = new Reward();
			Drop(box.item_idx, reward);
			return new SupplyBoxOpenService.ResponseContext { player = PlayerState.player, drop_items = reward.items, drop_partner_invens = reward.partnerInvens };
		}
	}
}
