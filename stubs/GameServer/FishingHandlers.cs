// Stand-in for the game server: the fishing services (bite, landing, failure, retry, the landed fish).
using System;
using System.Collections.Generic;
using DorteTor.Service;
using DorteTor.Service.Param;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static class FishingHandlers
	{
		private const int COIN_PER_RANK_POINT = 5;
		private const int FISH_GRADE_PREDATOR = 2;
		private const int MAX_BAIT_RARITY = 2;
		private static readonly Random _random = Program.NewRandom();

		public static void Register()
		{
			Program.Route<BitingFishService, BitingFishService.RequestContext>(BitingFish);
			Program.Route<FishingSuccService, FishingSuccService.RequestContext>(FishingSucc);
			Program.Route<FishingFailService, FishingFailService.RequestContext>(FishingFail);
			Program.Route<RetryFishingService, RetryFishingService.RequestContext>(RetryFishing);
			Program.Route<RetryFishingEndService, RetryFishingEndService.RequestContext>(RetryFishingEnd);
			Program.Route<CaughtFishPutService, CaughtFishPutService.RequestContext>(CaughtFishPut);
			Program.Route<CaughtFishSellService, CaughtFishSellService.RequestContext>(CaughtFishSell);
		}

		public static PredatorRateInfo PredatorRates(int _stageIdx)
		{
			PredatorRateInfo info = new PredatorRateInfo { rates = new List<int>() };
			foreach (JObject row in GameData.Table("tb_PredationInfo"))
				if ((int)row["StageIndex"] == _stageIdx)
					info.rates.Add((int)row["MaxRate"]);
			return info;
		}

		/// <summary>
		/// The player's best length of the fish, which the stand-in also answers as the world's and the friends' record.
		/// </summary>
		public static FishRecord Record(int _fishIdx)
		{
			return new FishRecord { nickname = PlayerState.player.nickname, lang = "en", pf_img = string.Empty, fish_length = PlayerState.maxLengths[_fishIdx] };
		}

		public static int RetryCount(int _stageIdx)
		{
			int count;
			return PlayerState.stageRetries.TryGetValue(_stageIdx, out count) ? count : 0;
		}

		/// <summary>
		/// Spends the stage's hooks (or the master cup's entry cost) and the radar's cost (coins, or its
		/// ticket), and picks a fish of the stage (of the player's tier); a used radar brings, at its rate,
		/// a predator of the stage that swallows a small fish (the bait) on the hook; a spent ticket comes back
		/// with its new count. A paid retry bites the same fish again with the hp it got away with.
		/// </summary>
		private static ResponseContextBase BitingFish(BitingFishService.RequestContext req)
		{
			JObject stage = GameData.Row("tb_Stage", req.stage_idx);
			if (stage == null)
				return Program.Refuse<BitingFishService.ResponseContext>(Codes.NotFound);
			if ((int)stage["TierMatch"] > PlayerState.player.tier)
				return Program.Refuse<BitingFishService.ResponseContext>(Codes.NotAllowed);

			bool retrying = PlayerState.bite != null && PlayerState.biteStage == req.stage_idx && RetryCount(req.stage_idx) > 0;
			JObject radar = null;
			Item ticket = null;
			if (!retrying)
			{
				int costIndex = PlayerState.HOOK;
				int costCount = (int)stage["CostHook"];
				if (req.ig_type == (int)BaseFrame.BF_Enum.eInGameType.MasterCup)
				{
					MasterCupSchedule schedule = MasterCupHandlers.Schedule(req.mts_idx);
					if (schedule == null || schedule.status != MasterCupHandlers.STATUS_OPEN || !PlayerState.joinedCups.Contains(req.mts_idx))
						return Program.Refuse<BitingFishService.ResponseContext>(Codes.MasterCupClosed);
					JObject cup = GameData.Row("tb_Mastercup", schedule.mastercup_id);
					if (cup != null)
					{
						costIndex = (int)cup["CostIndex"];
						costCount = (int)cup["CostCount"];
					}
				}

				int radarCostIndex = 0, radarCostCount = 0;
				if (req.radar_use == 1)
				{
					radar = GameData.Table("tb_PredationInfo").Find(x => (int)x["StageIndex"] == req.stage_idx && (int)x["RadarType"] == req.radar_type);
					if (radar != null && req.cost_type == (int)BaseFrame.BF_Enum.eRadarCostType.Ticket)
					{
						radarCostIndex = (int)radar["TicketIndex"];
						radarCostCount = (int)radar["TicketCount"];
					}
					else if (radar != null)
					{
						radarCostIndex = (int)radar["CostIndex"];
						radarCostCount = (int)radar["CostCount"];
					}
				}
				if (PlayerState.Count(costIndex) < costCount || (radarCostCount > 0 && PlayerState.Count(radarCostIndex) < radarCostCount))
					return Program.Refuse<BitingFishService.ResponseContext>(Codes.NotEnough);
				PlayerState.Pay(costIndex, costCount);
				if (radar != null && req.cost_type == (int)BaseFrame.BF_Enum.eRadarCostType.Ticket)
					ticket = PlayerState.items.Find(x => x.item_idx == radarCostIndex);
				PlayerState.Pay(radarCostIndex, radarCostCount);

				int[] fishIndexes = GameData.Ints(stage, "FishIndex");
				int fishIdx = fishIndexes[_random.Next(fishIndexes.Length)];
				PlayerState.biteBait = fishIdx;
				int[] predators = Array.FindAll(fishIndexes, x => FishValue(x, "FishGrade") == FISH_GRADE_PREDATOR);
				int[] baits = Array.FindAll(fishIndexes, x => FishValue(x, "Rarity") <= MAX_BAIT_RARITY);
				PlayerState.biteIsPredator = radar != null && predators.Length > 0 && baits.Length > 0 && _random.Next(100) < (int)radar["MaxRate"];
				if (PlayerState.biteIsPredator)
				{
					fishIdx = predators[_random.Next(predators.Length)];
					PlayerState.biteBait = baits[_random.Next(baits.Length)];
				}
				JObject fish = GameData.Row("tb_Fish", fishIdx);
				float minLength = fish == null ? 10f : (float)fish["MinLength"];
				int rankPoint = fish == null ? 1 : (int)fish["RankPoint"];
				PlayerState.bite = new BiteFishInfo
				{
					fish_idx = fishIdx,
					fish_length = (float)Math.Round(minLength * (1f + (float)_random.NextDouble()), 1),
					exp = rankPoint,
					coin = rankPoint * COIN_PER_RANK_POINT,
				};
				PlayerState.biteStage = req.stage_idx;
				PlayerState.biteCup = req.ig_type == (int)BaseFrame.BF_Enum.eInGameType.MasterCup ? req.mts_idx : 0;
				PlayerState.biteRemainHp = 0;
			}

			foreach (Item item in PlayerState.items)
				if (item.is_equip && PlayerState.IsGear(item.item_type) && item.durability > 0)
					item.durability--;

			return new BitingFishService.ResponseContext
			{
				player = PlayerState.player,
				biteFish = new BiteFish { bait_fish_idx = PlayerState.biteBait, bite_fish = PlayerState.bite, is_predator = PlayerState.biteIsPredator ? 1 : 0 },
				coupon_item = ticket == null ? null : new Item { idx = ticket.idx, item_idx = ticket.item_idx, item_type = ticket.item_type, count = PlayerState.Count(ticket.item_idx) },
				retry_info = new RetryInfo { count = RetryCount(req.stage_idx), remain_hp = PlayerState.biteRemainHp },
				predator_rate = PredatorRates(req.stage_idx),
				server_time = PlayerState.Now(),
			};
		}

		private static int FishValue(int _fishIdx, string _field)
		{
			JObject fish = GameData.Row("tb_Fish", _fishIdx);
			return fish == null ? 0 : (int)fish[_field];
		}

		/// <summary>
		/// Lands the bitten fish: its experience goes to the player, the partner gains experience, the
		/// stage's missions advance, and the fish waits to be put in the tank, sold for its coins or
		/// given to a partner.
		/// </summary>
		private static ResponseContextBase FishingSucc(FishingSuccService.RequestContext req)
		{
			BiteFishInfo bite = PlayerState.bite;
			if (bite == null)
				return Program.Refuse<FishingSuccService.ResponseContext>(Codes.NoFishing);
			PlayerState.bite = null;
			PlayerState.stageRetries.Remove(PlayerState.biteStage);

			Reward reward = new Reward();
			PlayerState.Give(PlayerState.EXP, bite.exp, reward);

			float best;
			bool isNew = !PlayerState.maxLengths.TryGetValue(bite.fish_idx, out best);
			bool isBest = isNew || bite.fish_length > best;
			if (isBest)
				PlayerState.maxLengths[bite.fish_idx] = bite.fish_length;

			JObject tbFish = GameData.Row("tb_Fish", bite.fish_idx);
			PlayerState.rankScore += tbFish == null ? 0 : (int)tbFish["RankPoint"];
			List<Ranking> cupRankings = MasterCupHandlers.Score(PlayerState.biteCup, bite.fish_length, req);

			PartnerStatus partner = PlayerState.SelectedPartner();
			if (partner != null)
				PlayerState.AddPartnerExp(partner, bite.exp);

			PlayerState.landed = new Fish
			{
				idx = PlayerState.NextIdx(),
				fish_idx = bite.fish_idx,
				fish_length = bite.fish_length,
				coin = bite.coin,
				max_growth_coin = bite.coin * 2,
				get_date = PlayerState.Now(),
				max_growth_date = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd HH:mm:ss"),
			};

			FishRecord record = Record(bite.fish_idx);
			List<Mission> performed = MissionHandlers.Advance(PlayerState.biteStage);
			Mission sudden = MissionHandlers.OfferSudden(PlayerState.biteStage);
			return new FishingSuccService.ResponseContext
			{
				player = PlayerState.player,
				after_landing = new AfterLandingInfo { coin = bite.coin, max_growth_coin = bite.coin * 2, present_partner_exp = bite.exp },
				drop_currencies = new Currency(),
				drop_gifts = new List<Gift>(),
				drop_items = new List<Item>(),
				drop_partner_invens = new List<PartnerInven>(),
				drop_supply_boxes = new List<SupplyBox>(),
				world_record = record,
				friend_record = record,
				mc_rankings = cupRankings,
				mc_ranking_wr = cupRankings.Count > 0 ? cupRankings[0] : null,
				partner_exp = partner == null ? 0 : bite.exp,
				partner_status = partner,
				player_biting_is_best = isBest,
				player_biting_is_new = isNew,
				player_max_length = PlayerState.maxLengths[bite.fish_idx],
				predator_rate = PredatorRates(PlayerState.biteStage),
				perform_missions = performed,
				sudden_mission = sudden,
				sudden_mission_active = sudden != null,
			};
		}

		/// <summary>
		/// The fish got away: the bite stays for a retry with the fish's remaining hp; a predator that got
		/// away (predator_seen) is hooked itself on the retry, with no new predation.
		/// </summary>
		private static ResponseContextBase FishingFail(FishingFailService.RequestContext req)
		{
			int stage = PlayerState.biteStage;
			PlayerState.biteRemainHp = req.remain_hp;
			if (req.predator_seen == 1 && PlayerState.bite != null)
			{
				PlayerState.biteBait = PlayerState.bite.fish_idx;
				PlayerState.biteIsPredator = false;
			}
			return new FishingFailService.ResponseContext
			{
				retry_info = new RetryInfo { count = RetryCount(stage), remain_hp = req.remain_hp },
				predator_rate = PredatorRates(stage),
			};
		}

		/// <summary>
		/// Spends tb_Retry's cost for the retry count of the stage (the last slot once the table runs
		/// out) and counts the retry.
		/// </summary>
		private static ResponseContextBase RetryFishing(RetryFishingService.RequestContext req)
		{
			if (PlayerState.bite == null)
				return Program.Refuse<RetryFishingService.ResponseContext>(Codes.NoFishing);
			JObject fish = GameData.Row("tb_Fish", PlayerState.bite.fish_idx);
			JObject retry = fish == null ? null : GameData.Row("tb_Retry", (int)fish["RetryType"]);
			int count = RetryCount(req.stage_idx);
			if (retry != null)
			{
				int[] indexes = GameData.Ints(retry, "CostIndex");
				int[] counts = GameData.Ints(retry, "CostCount");
				int slot = Math.Min(count, indexes.Length - 1);
				if (slot >= 0 && !PlayerState.Pay(indexes[slot], counts[slot]))
					return Program.Refuse<RetryFishingService.ResponseContext>(Codes.NotEnough);
			}
			PlayerState.stageRetries[req.stage_idx] = count + 1;
			return new RetryFishingService.ResponseContext { player = PlayerState.player, retry_info = new RetryInfo { count = count + 1 } };
		}

		private static ResponseContextBase RetryFishingEnd(RetryFishingEndService.RequestContext req)
		{
			PlayerState.stageRetries.Remove(req.stage_idx);
			PlayerState.bite = null;
			return new RetryFishingEndService.ResponseContext();
		}

		/// <summary>
		/// Puts the landed fish in the represented tank, or another with room; when all are full it answers 1601.
		/// </summary>
		private static ResponseContextBase CaughtFishPut(CaughtFishPutService.RequestContext req)
		{
			Fish fish = PlayerState.landed;
			if (fish == null)
				return Program.Refuse<CaughtFishPutService.ResponseContext>(Codes.NotFound);
			Aquarium tank = FishTankHandlers.TankWithRoom();
			if (tank == null)
				return Program.Refuse<CaughtFishPutService.ResponseContext>(Codes.TankFull);
			fish.aquarium_idx = tank.aquarium_idx;
			PlayerState.fishes.Add(fish);
			PlayerState.landed = null;
			return new CaughtFishPutService.ResponseContext { player = PlayerState.player, fish = fish };
		}

		private static ResponseContextBase CaughtFishSell(CaughtFishSellService.RequestContext req)
		{
			Fish fish = PlayerState.landed;
			if (fish == null)
				return Program.Refuse<CaughtFishSellService.ResponseContext>(Codes.NotFound);
			PlayerState.landed = null;
			PlayerState.Give(PlayerState.COIN, fish.coin, new Reward());
			return new CaughtFishSellService.ResponseContext { player = PlayerState.player };
		}
	}
}
