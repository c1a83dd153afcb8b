// Stand-in for the game server: the fish tanks and the fish kept in them (their price grows from the
// catch price to the full-growth price by the full-growth date).
using System;
using System.Collections.Generic;
using DorteTor.Service;
using DorteTor.Service.Param;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static class FishTankHandlers
	{
		public static void Register()
		{
			Program.Route<BuyAquariumService, BuyAquariumService.RequestContext>(Buy);
			Program.Route<ExtendAquariumService, ExtendAquariumService.RequestContext>(Extend);
			Program.Route<FishListService, FishListService.RequestContext>(req =>
				new FishListService.ResponseContext { fishes = PlayerState.fishes.FindAll(x => req.aquarium_idx == 0 || x.aquarium_idx == req.aquarium_idx) });
			Program.Route<LockFishTankService, LockFishTankService.RequestContext>(req =>
			{
				Fish fish = PlayerState.fishes.Find(x => x.idx == req.user_fish_idx);
				if (fish == null)
					return Program.Refuse<LockFishTankService.ResponseContext>(Codes.NotFound);
				fish.is_lock = !fish.is_lock;
				return new LockFishTankService.ResponseContext { fish = fish };
			});
			Program.Route<MoveAquariumFishService, MoveAquariumFishService.RequestContext>(Move);
			Program.Route<SellAquariumFishService, SellAquariumFishService.RequestContext>(Sell);
			Program.Route<SwitchingAquariumService, SwitchingAquariumService.RequestContext>(req =>
			{
				if (!PlayerState.aquariums.Exists(x => x.aquarium_idx == req.aquarium_idx))
					return Program.Refuse<SwitchingAquariumService.ResponseContext>(Codes.NotFound);
				foreach (Aquarium tank in PlayerState.aquariums)
					tank.is_represent = tank.aquarium_idx == req.aquarium_idx;
				return new SwitchingAquariumService.ResponseContext();
			});
		}

		public static int FishCount(int _aquariumIdx)
		{
			return PlayerState.fishes.FindAll(x => x.aquarium_idx == _aquariumIdx).Count;
		}

		/// <summary>
		/// The tank a kept fish goes into: the represented one while it has room, else the first with room (null when all are full).
		/// </summary>
		public static Aquarium TankWithRoom()
		{
			return PlayerState.aquariums.Find(x => x.is_represent && FishCount(x.aquarium_idx) < x.slot_count)
				?? PlayerState.aquariums.Find(x => FishCount(x.aquarium_idx) < x.slot_count);
		}

		private static ResponseContextBase Buy(BuyAquariumService.RequestContext req)
		{
			JObject row = GameData.Row("tb_FishTank", req.aquarium_idx);
			if (row == null)
				return Program.Refuse<BuyAquariumService.ResponseContext>(Codes.NotFound);
			if (PlayerState.aquariums.Exists(x => x.aquarium_idx == req.aquarium_idx))
				return Program.Refuse<BuyAquariumService.ResponseContext>(Codes.AlreadyReceived);
			if (!PlayerState.Pay((int)row["BuyItemIndex"], (int)row["BuyCost"]))
				return Program.Refuse<BuyAquariumService.ResponseContext>(Codes.NotEnough);
			Aquarium tank = new Aquarium { aquarium_idx = req.aquarium_idx, is_represent = PlayerState.aquariums.Count == 0, slot_count = (int)row["DefaultSlotCount"] };
			PlayerState.aquariums.Add(tank);
			return new BuyAquariumService.ResponseContext { player = PlayerState.player, aquarium = tank };
		}

		/// <summary>
		/// One more slot at the price of the next extension in tb_FishTank.
		/// </summary>
		private static ResponseContextBase Extend(ExtendAquariumService.RequestContext req)
		{
			Aquarium tank = PlayerState.aquariums.Find(x => x.aquarium_idx == req.aquarium_idx);
			JObject row = GameData.Row("tb_FishTank", req.aquarium_idx);
			if (tank == null || row == null)
				return Program.Refuse<ExtendAquariumService.ResponseContext>(Codes.NotFound);
			int[] indexes = GameData.Ints(row, "BuySlotItemIndex");
			int[] costs = GameData.Ints(row, "BuySlotCost");
			int next = tank.slot_extend_count + 1;
			if (next >= costs.Length)
				return Program.Refuse<ExtendAquariumService.ResponseContext>(Codes.NotAllowed);
			if (!PlayerState.Pay(indexes[next], costs[next]))
				return Program.Refuse<ExtendAquariumService.ResponseContext>(Codes.NotEnough);
			tank.slot_extend_count = next;
			tank.slot_count++;
			return new ExtendAquariumService.ResponseContext { player = PlayerState.player, aquarium = tank };
		}

		private static ResponseContextBase Move(MoveAquariumFishService.RequestContext req)
		{
			Fish fish = PlayerState.fishes.Find(x => x.idx == req.user_fish_idx && x.aquarium_idx == req.from_aquarium_idx);
			Aquarium to = PlayerState.aquariums.Find(x => x.aquarium_idx == req.to_aquarium_idx);
			if (fish == null || to == null)
				return Program.Refuse<MoveAquariumFishService.ResponseContext>(Codes.NotFound);
			if (FishCount(to.aquarium_idx) >= to.slot_count)
				return Program.Refuse<MoveAquariumFishService.ResponseContext>(Codes.TankFull);
			fish.aquarium_idx = to.aquarium_idx;
			return new MoveAquariumFishService.ResponseContext { fish = fish };
		}

		public static int Price(Fish _fish)
		{
			DateTime got = DateTime.Parse(_fish.get_date);
			DateTime grown = DateTime.Parse(_fish.max_growth_date);
			double total = (grown - got).TotalSeconds;
			double rate = total <= 0 ? 1 : Math.Max(0, Math.Min(1, (DateTime.Now - got).TotalSeconds / total));
			return _fish.coin + (int)((_fish.max_growth_coin - _fish.coin) * rate);
		}

		/// <summary>
		/// Sells the fish at their grown price; a locked fish is refused.
		/// </summary>
		private static ResponseContextBase Sell(SellAquariumFishService.RequestContext req)
		{
			List<Fish> sold = PlayerState.fishes.FindAll(x => req.user_fish_idxs != null && req.user_fish_idxs.Contains(x.idx));
			if (sold.Count == 0 || sold.Count != req.user_fish_idxs.Count)
				return Program.Refuse<SellAquariumFishService.ResponseContext>(Codes.NotFound);
			if (sold.Exists(x => x.is_lock))
				return Program.Refuse<SellAquariumFishService.ResponseContext>(Codes.NotAllowed);
			int coin = 0;
			foreach (Fish fish in sold)
			{
				coin += Price(fish);
				PlayerState.fishes.Remove(fish);
			}
			PlayerState.Give(PlayerState.COIN, coin, new Reward());
			return new SellAquariumFishService.ResponseContext { player = PlayerState.player };
		}
	}
}
