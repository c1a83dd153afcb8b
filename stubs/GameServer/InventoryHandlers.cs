// Stand-in for the game server: the bag (equip, unequip, sell, repair, reinforce, trade, more slots) and
// the tier.
using System;
using System.Collections.Generic;
using BaseFrame;
using DorteTor.Service;
using DorteTor.Service.Param;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static class InventoryHandlers
	{
		private const int COST_ITEM = 0, COST_CORAL = 1, COST_COUPON = 2;
		private const int COUPON_SUCCESS = 1;
		private static readonly Random _random = Program.NewRandom();

		public static void Register()
		{
			Program.Route<ChangeItemService, ChangeItemService.RequestContext>(Change);
			Program.Route<ClearItemService, ClearItemService.RequestContext>(req =>
			{
				foreach (Item item in PlayerState.items)
					if (item.item_type == req.item_type)
						item.is_equip = false;
				return new ClearItemService.ResponseContext();
			});
			Program.Route<SellItemService, SellItemService.RequestContext>(Sell);
			Program.Route<RepairService, RepairService.RequestContext>(req => Repair<RepairService.ResponseContext>(new[] { req.user_item_idx }));
			Program.Route<RepairEquipAllService, RepairEquipAllService.RequestContext>(req =>
				Repair<RepairEquipAllService.ResponseContext>(new[] { req.user_item_idx_1, req.user_item_idx_2, req.user_item_idx_3, req.user_item_idx_4 }));
			Program.Route<ReinforceService, ReinforceService.RequestContext>(Reinforce);
			Program.Route<ExchangeItemService, ExchangeItemService.RequestContext>(Exchange);
			Program.Route<ExtendBagService, ExtendBagService.RequestContext>(ExtendBag);
			Program.Route<TierUpService, TierUpService.RequestContext>(TierUp);
		}

		private static Item Find(int _idx)
		{
			return _idx == 0 ? null : PlayerState.items.Find(x => x.idx == _idx);
		}

		private static ResponseContextBase Change(ChangeItemService.RequestContext req)
		{
			foreach (int idx in new[] { req.user_item_idx_1, req.user_item_idx_2, req.user_item_idx_3, req.user_item_idx_4 })
			{
				if (idx == 0)
					continue;
				Item item = Find(idx);
				if (item == null)
					return Program.Refuse<ChangeItemService.ResponseContext>(Codes.NotFound);
				foreach (Item other in PlayerState.items)
					if (other.item_type == item.item_type)
						other.is_equip = false;
				item.is_equip = true;
			}
			return new ChangeItemService.ResponseContext();
		}

		/// <summary>
		/// The client's price: capsules by the uses left, stacks by count, gear less the repair of
		/// its wear. Equipped items are not sold.
		/// </summary>
		private static ResponseContextBase Sell(SellItemService.RequestContext req)
		{
			Item item = Find(req.user_item_idx);
			JObject row = item == null ? null : GameData.Item(item.item_idx);
			if (row == null)
				return Program.Refuse<SellItemService.ResponseContext>(Codes.NotFound);
			if (item.is_equip)
				return Program.Refuse<SellItemService.ResponseContext>(Codes.NotAllowed);
			int salesCost = (int)row["SalesCost"];
			int durability = (int)row["Durability"];
			int price;
			int count = 1;
			if (item.item_type >= (int)BF_Enum.eItemType.CoinCapsule && item.item_type <= (int)BF_Enum.eItemType.DamageCapsule)
			{
				price = durability > 0 ? (int)((float)item.durability / durability * salesCost) : salesCost;
			}
			else if (!PlayerState.IsUidItem(item.item_type))
			{
				count = req.item_count;
				if (count <= 0 || count > item.count)
					return Program.Refuse<SellItemService.ResponseContext>(Codes.NotEnough);
				price = count * salesCost;
			}
			else
			{
				price = Math.Max(0, salesCost - (durability - item.durability) * (int)row["DurabilityRepair"]);
			}
			item.count -= count;
			if (item.count <= 0)
				PlayerState.items.Remove(item);
			PlayerState.Give(PlayerState.COIN, price, new Reward());
			return new SellItemService.ResponseContext { player = PlayerState.player };
		}

		/// <summary>
		/// Restores the items' durability for DurabilityRepair coins a missing point; a slot sent as
		/// 0 or -1 (nothing worn, or already whole) is left out.
		/// </summary>
		private static T Repair<T>(int[] _idxs) where T : ResponseContextBase, new()
		{
			List<Item> worn = new List<Item>();
			int cost = 0;
			foreach (int idx in _idxs)
			{
				if (idx <= 0)
					continue;
				Item item = Find(idx);
				JObject row = item == null ? null : GameData.Item(item.item_idx);
				if (row == null || !PlayerState.IsGear(item.item_type))
					return Program.Refuse<T>(Codes.NotFound);
				cost += ((int)row["Durability"] - item.durability) * (int)row["DurabilityRepair"];
				worn.Add(item);
			}
			if (!PlayerState.Pay(PlayerState.COIN, cost))
				return Program.Refuse<T>(Codes.NotEnough);
			foreach (Item item in worn)
				item.durability = (int)GameData.Item(item.item_idx)["Durability"];
			T response = new T();
			typeof(T).GetField("player").SetValue(response, PlayerState.player);
			return response;
		}

		/// <summary>
		/// Spends the next level's cost of tb_ItemReinforce (coins, pearls and material; or coral;
		/// or a coupon) and raises the level at the table's rate (thousandths of a percent), or
		/// surely with a success coupon.
		/// </summary>
		private static ResponseContextBase Reinforce(ReinforceService.RequestContext req)
		{
			Item item = Find(req.user_item_idx);
			JObject tbItem = item == null ? null : GameData.Item(item.item_idx);
			if (tbItem == null || (int)tbItem["ReinforceType"] == 0)
				return Program.Refuse<ReinforceService.ResponseContext>(Codes.NotFound);
			JObject row = GameData.Table("tb_ItemReinforce").Find(x => (int)x["ReinforceType"] == (int)tbItem["ReinforceType"] && (int)x["ReinforceLv"] == item.reinforce + 1);
			if (row == null)
				return Program.Refuse<ReinforceService.ResponseContext>(Codes.NotAllowed);

			bool sure = false;
			if (req.cost_Type == COST_ITEM)
			{
				Item material = Find(req.cost_Item_Idx);
				int materialIndex = (int)row["CostItemIndex"];
				int materialCount = (int)row["CostItemCount"];
				bool enough = PlayerState.Count(PlayerState.COIN) >= (int)row["CostCoin"] && PlayerState.Count(PlayerState.PEARL) >= (int)row["CostPearl"]
					&& (material != null ? material.item_idx == materialIndex && material != item : PlayerState.Count(materialIndex) >= materialCount);
				if (!enough)
					return Program.Refuse<ReinforceService.ResponseContext>(Codes.NotEnough);
				PlayerState.Pay(PlayerState.COIN, (int)row["CostCoin"]);
				PlayerState.Pay(PlayerState.PEARL, (int)row["CostPearl"]);
				if (material != null)
					PlayerState.items.Remove(material);
				else
					PlayerState.Pay(materialIndex, materialCount);
			}
			else if (req.cost_Type == COST_CORAL)
			{
				if (!PlayerState.Pay(PlayerState.CORAL, (int)row["CostCoral"]))
					return Program.Refuse<ReinforceService.ResponseContext>(Codes.NotEnough);
			}
			else if (req.cost_Type == COST_COUPON)
			{
				int slot = Array.IndexOf(GameData.Ints(row, "CouponIndex"), req.coupon_Index);
				if (slot < 0)
					return Program.Refuse<ReinforceService.ResponseContext>(Codes.NotAllowed);
				if (!PlayerState.Pay(req.coupon_Index, 1))
					return Program.Refuse<ReinforceService.ResponseContext>(Codes.NotEnough);
				sure = GameData.Ints(row, "CouponEffect")[slot] == COUPON_SUCCESS;
			}

			bool success = sure || _random.Next(BF_Define.DEFALUT_CALCULRATE_RATE) < (int)row["ReinforceRateTextkey"];
			if (success)
				item.reinforce++;
			return new ReinforceService.ResponseContext { player = PlayerState.player, success = success };
		}

		/// <summary>
		/// tb_ItemTrade: spends the cost and the needed stacks for each of the count and the one
		/// picked gear item, and gives the row's item as many times.
		/// </summary>
		private static ResponseContextBase Exchange(ExchangeItemService.RequestContext req)
		{
			JObject row = GameData.Row("tb_ItemTrade", req.item_trade_idx);
			if (row == null)
				return Program.Refuse<ExchangeItemService.ResponseContext>(Codes.NotFound);
			int count = Math.Max(1, req.item_trade_count);
			int[] needIndexes = GameData.Ints(row, "NeedItemIndex_Normalized");
			int[] needCounts = GameData.Ints(row, "NeedItemCount_Normalized");
			Item picked = null;
			if (PlayerState.Count((int)row["CostIndex"]) < (int)row["Cost"] * count)
				return Program.Refuse<ExchangeItemService.ResponseContext>(Codes.NotEnough);
			for (int i = 0; i < needIndexes.Length && i < needCounts.Length; ++i)
			{
				if (PlayerState.IsUidItem(GameData.ItemType(needIndexes[i])))
				{
					picked = Find(req.user_item_idx);
					if (picked == null || picked.item_idx != needIndexes[i] || picked.is_equip)
						return Program.Refuse<ExchangeItemService.ResponseContext>(Codes.NotEnough);
				}
				else if (PlayerState.Count(needIndexes[i]) < needCounts[i] * count)
				{
					return Program.Refuse<ExchangeItemService.ResponseContext>(Codes.NotEnough);
				}
			}
			PlayerState.Pay((int)row["CostIndex"], (int)row["Cost"] * count);
			for (int i = 0; i < needIndexes.Length && i < needCounts.Length; ++i)
				if (!PlayerState.IsUidItem(GameData.ItemType(needIndexes[i])))
					PlayerState.Pay(needIndexes[i], needCounts[i] * count);
			if (picked != null)
				PlayerState.items.Remove(picked);

			Reward reward = new Reward();
			PlayerState.Give((int)row["ItemIndex"], count, reward);
			return new ExchangeItemService.ResponseContext
			{
				player = PlayerState.player,
				exchange_item = reward.items.Count > 0 ? reward.items[0] : null,
				exchange_partner_item = reward.partnerInvens.Count > 0 ? reward.partnerInvens[0] : null,
			};
		}

		/// <summary>
		/// More bag slots at the client's price list (the last price once it runs out).
		/// </summary>
		private static ResponseContextBase ExtendBag(ExtendBagService.RequestContext req)
		{
			int times = PlayerState.player.bag_count;
			if (times >= BF_Define.ADD_INVENTORY_SLOT_COUNT.Length)
				return Program.Refuse<ExtendBagService.ResponseContext>(Codes.NotAllowed);
			int slot = Math.Min(times, BF_Define.ADD_INVENTORY_SLOT_COST_INDEX.Length - 1);
			if (!PlayerState.Pay(BF_Define.ADD_INVENTORY_SLOT_COST_INDEX[slot], BF_Define.ADD_INVENTORY_SLOT_COST[slot]))
				return Program.Refuse<ExtendBagService.ResponseContext>(Codes.NotEnough);
			PlayerState.player.bag_size += BF_Define.ADD_INVENTORY_SLOT_COUNT[times];
			PlayerState.player.bag_count++;
			return new ExtendBagService.ResponseContext { player = PlayerState.player };
		}

		/// <summary>
		/// The next tier of tb_Tier, when it is not barred, paid before its level: the cost falls linearly
		/// from the current tier's level to zero at the next one's (as the client's lock overlay shows it).
		/// </summary>
		private static ResponseContextBase TierUp(TierUpService.RequestContext req)
		{
			JObject row = GameData.Row("tb_Tier", PlayerState.player.tier + 1);
			if (row == null || (int)row["UnlockBan"] != 0)
				return Program.Refuse<TierUpService.ResponseContext>(Codes.NotAllowed);
			int level = PlayerState.player.level, nextLv = (int)row["UnlockLv"], curLv = (int)GameData.Row("tb_Tier", PlayerState.player.tier)["UnlockLv"];
			int cost = (int)row["UnlockCostCount"];
			if (curLv <= level)
				cost = (int)Math.Floor((nextLv - level) / (float)(nextLv - curLv) * cost);
			if (!PlayerState.Pay((int)row["UnlockCostIndex"], cost))
				return Program.Refuse<TierUpService.ResponseContext>(Codes.NotEnough);
			PlayerState.player.tier++;
			return new TierUpService.ResponseContext { player = PlayerState.player };
		}
	}
}
