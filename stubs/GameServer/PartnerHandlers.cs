// Stand-in for the game server: the partners (room, gifts, skills, cheers, fishbowls) and their fishing.
using System;
using System.Collections.Generic;
using DorteTor.Service;
using DorteTor.Service.Param;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static class PartnerHandlers
	{
		private const int HOOK_MAX_MULTIPLE = 5;
		private const int FISHING_MINUTES = 5;
		private const int COMPLETE_CORAL_PER_MULTIPLE = 10;
		private const int COST_CORAL = 0, COST_TICKET = 1;
		private const int EFFECT_TIME = 1, EFFECT_COIN = 2;
		private static readonly Random _random = Program.NewRandom();

		public static void Register()
		{
			Program.Route<PartnerRoomService, PartnerRoomService.RequestContext>(req => new PartnerRoomService.ResponseContext
			{
				partners = PlayerState.partners,
				partner_invens = PlayerState.partnerInvens,
				user_fishbowls = PlayerState.fishbowls,
				partner_cheers = PlayerState.cheers,
			});
			Program.Route<PartnerChangeService, PartnerChangeService.RequestContext>(req =>
			{
				if (Partner(req.partner_idx) == null)
					return Program.Refuse<PartnerChangeService.ResponseContext>(Codes.NotFound);
				foreach (PartnerStatus partner in PlayerState.partners)
					partner.selected = partner.partner_idx == req.partner_idx;
				return new PartnerChangeService.ResponseContext();
			});
			Program.Route<PartnerGiftService, PartnerGiftService.RequestContext>(Gift);
			Program.Route<PartnerNicknameService, PartnerNicknameService.RequestContext>(Nickname);
			Program.Route<PartnerSkillEnhanceService, PartnerSkillEnhanceService.RequestContext>(SkillEnhance);
			Program.Route<PartnerSkillBuffUnlockService, PartnerSkillBuffUnlockService.RequestContext>(BuffUnlock);
			Program.Route<PartnerCheerChangeService, PartnerCheerChangeService.RequestContext>(req =>
			{
				if (!PlayerState.cheers.Exists(x => x.partner_idx == req.partner_idx && x.cheer_id == req.cheer_id))
					return Program.Refuse<PartnerCheerChangeService.ResponseContext>(Codes.NotFound);
				foreach (PartnerCheer cheer in PlayerState.cheers)
					if (cheer.partner_idx == req.partner_idx)
						cheer.selected = cheer.cheer_id == req.cheer_id;
				return new PartnerCheerChangeService.ResponseContext();
			});
			Program.Route<PartnerCheerEnhanceService, PartnerCheerEnhanceService.RequestContext>(CheerEnhance);
			Program.Route<PartnerFishBowlRewardService, PartnerFishBowlRewardService.RequestContext>(FishBowlReward);
			Program.Route<PresentPartnerFishService, PresentPartnerFishService.RequestContext>(PresentFish);
			Program.Route<PartnerFishingInfoService, PartnerFishingInfoService.RequestContext>(req =>
			{
				foreach (PartnerBitingInfo biting in PlayerState.partnerBitings)
					biting.timepassing = biting.timepassing || DateTime.Parse(biting.end_time) <= DateTime.Now;
				return new PartnerFishingInfoService.ResponseContext { hook_max_multiple = HOOK_MAX_MULTIPLE, biting_infos = Fishing() };
			});
			Program.Route<PartnerFishingCastingService, PartnerFishingCastingService.RequestContext>(Casting);
			Program.Route<PartnerFishingCompleteService, PartnerFishingCompleteService.RequestContext>(Complete);
			Program.Route<PartnerFishingResultService, PartnerFishingResultService.RequestContext>(Result);
			Program.Route<PartnerFishingPutService, PartnerFishingPutService.RequestContext>(Put);
			Program.Route<PartnerFishingSellService, PartnerFishingSellService.RequestContext>(req =>
			{
				PartnerBitingInfo biting = Resulted(req.biting_idx);
				if (biting == null)
					return Program.Refuse<PartnerFishingSellService.ResponseContext>(Codes.NotAllowed);
				Take(biting);
				PlayerState.Give(PlayerState.COIN, biting.coin + biting.plus_coin, new Reward());
				return new PartnerFishingSellService.ResponseContext { player = PlayerState.player };
			});
			Program.Route<PartnerFishingAddBowlService, PartnerFishingAddBowlService.RequestContext>(AddBowl);
		}

		private static PartnerStatus Partner(int _partnerIdx)
		{
			return PlayerState.partners.Find(x => x.partner_idx == _partnerIdx);
		}

		/// <summary>
		/// Names a partner: the first name is free (name_check false), a new one costs tb_Definedvalue row 1.
		/// </summary>
		private static ResponseContextBase Nickname(PartnerNicknameService.RequestContext req)
		{
			PartnerStatus partner = Partner(req.partner_idx);
			if (partner == null)
				return Program.Refuse<PartnerNicknameService.ResponseContext>(Codes.NotFound);
			JObject cost = GameData.Row("tb_Definedvalue", 1);
			if (partner.name_check && !PlayerState.Pay((int)cost["Field1"], (int)cost["Field2"]))
				return Program.Refuse<PartnerNicknameService.ResponseContext>(Codes.NotEnough);
			partner.nickname = req.nickname;
			partner.name_check = true;
			return new PartnerNicknameService.ResponseContext { player = PlayerState.player, partner_status = partner };
		}

		/// <summary>The casts whose result hasn't been taken: each partner fishing, each holding a partner rod.</summary>
		private static List<PartnerBitingInfo> Fishing()
		{
			return PlayerState.partnerBitings.FindAll(x => !PlayerState.partnerResulted.Contains(x.idx));
		}

		/// <summary>The percent of a fishing effect type that the partner's level gives (tb_PartnerStatus).</summary>
		private static float Effect(PartnerStatus _partner, int _type)
		{
			JObject row = GameData.Table("tb_PartnerStatus").Find(x => (int)x["PartnerIndex"] == _partner.partner_idx && (int)x["Level"] == _partner.level);
			float per = 0f;
			for (int i = 1; row != null && i <= 2; ++i)
				if ((int)row["PartnerFishingEffect" + i + "Type"] == _type)
					per += (float)row["PartnerFishingEffect" + i + "Per"];
			return per;
		}

		private static int RankPoint(int _fishIdx)
		{
			JObject fish = GameData.Row("tb_Fish", _fishIdx);
			return fish == null ? 0 : (int)fish["RankPoint"];
		}

		// Checks and spends a cost and the needed items of a table row.
		private static bool PayRow(int _costIndex, int _cost, int[] _needIndexes, int[] _needCounts)
		{
			if (PlayerState.Count(_costIndex) < _cost)
				return false;
			for (int i = 0; i < _needIndexes.Length && i < _needCounts.Length; ++i)
				if (PlayerState.Count(_needIndexes[i]) < _needCounts[i])
					return false;
			PlayerState.Pay(_costIndex, _cost);
			for (int i = 0; i < _needIndexes.Length && i < _needCounts.Length; ++i)
				PlayerState.Pay(_needIndexes[i], _needCounts[i]);
			return true;
		}

		/// <summary>
		/// The partner gains the affection (GetExp) of each gift item given.
		/// </summary>
		private static ResponseContextBase Gift(PartnerGiftService.RequestContext req)
		{
			PartnerStatus partner = Partner(req.partner_idx);
			if (partner == null || req.user_partner_item_idxs == null || req.counts == null)
				return Program.Refuse<PartnerGiftService.ResponseContext>(Codes.NotFound);
			for (int i = 0; i < req.user_partner_item_idxs.Count; ++i)
			{
				PartnerInven inven = PlayerState.partnerInvens.Find(x => x.idx == req.user_partner_item_idxs[i]);
				if (inven == null || i >= req.counts.Count || req.counts[i] <= 0 || inven.count < req.counts[i])
					return Program.Refuse<PartnerGiftService.ResponseContext>(Codes.NotEnough);
			}
			int exp = 0;
			for (int i = 0; i < req.user_partner_item_idxs.Count; ++i)
			{
				PartnerInven inven = PlayerState.partnerInvens.Find(x => x.idx == req.user_partner_item_idxs[i]);
				JObject row = GameData.Row("tb_PartnerItem", inven.item_idx);
				exp += (row == null ? 0 : (int)row["GetExp"]) * req.counts[i];
				inven.count -= req.counts[i];
				if (inven.count <= 0)
					PlayerState.partnerInvens.Remove(inven);
			}
			PlayerState.AddPartnerExp(partner, exp);
			return new PartnerGiftService.ResponseContext { partner_status = partner };
		}

		/// <summary>
		/// The active or auto skill row skill_idx of the partner, when its level allows it, for its
		/// cost and materials.
		/// </summary>
		private static ResponseContextBase SkillEnhance(PartnerSkillEnhanceService.RequestContext req)
		{
			PartnerStatus partner = Partner(req.partner_idx);
			bool active = req.skill_type == (int)BaseFrame.BF_Enum.ePartnerSkillType.ActiveSkill;
			JObject row = GameData.Row(active ? "tb_PartnerSkillActive" : "tb_PartnerSkillAuto", req.skill_idx);
			if (partner == null || row == null || (int)row["PartnerIndex"] != partner.partner_idx)
				return Program.Refuse<PartnerSkillEnhanceService.ResponseContext>(Codes.NotFound);
			if ((int)row["PartnerLevel"] > partner.level)
				return Program.Refuse<PartnerSkillEnhanceService.ResponseContext>(Codes.NotAllowed);
			if (!PayRow((int)row["CostType"], (int)row["CostAmount"], GameData.Ints(row, "NeedItemIndex"), GameData.Ints(row, "NeedItemCount")))
				return Program.Refuse<PartnerSkillEnhanceService.ResponseContext>(Codes.NotEnough);
			if (active)
				partner.active_skill_idx = req.skill_idx;
			else
				partner.auto_skill_idx = req.skill_idx;
			return new PartnerSkillEnhanceService.ResponseContext { player = PlayerState.player, partner_status = partner };
		}

		/// <summary>
		/// A buff of the skill, once the skill's level reaches the buff's condition.
		/// </summary>
		private static ResponseContextBase BuffUnlock(PartnerSkillBuffUnlockService.RequestContext req)
		{
			PartnerStatus partner = Partner(req.partner_idx);
			bool active = req.skill_type == (int)BaseFrame.BF_Enum.ePartnerSkillType.ActiveSkill;
			JObject buff = GameData.Table(active ? "tb_PartnerSkillActiveBuff" : "tb_PartnerSkillAutoBuff").Find(x => (int)x["SkillId"] == req.buff_skill_id && (int)x["ParentSkillId"] == req.skill_id);
			if (partner == null || buff == null)
				return Program.Refuse<PartnerSkillBuffUnlockService.ResponseContext>(Codes.NotFound);
			JObject skill = GameData.Row(active ? "tb_PartnerSkillActive" : "tb_PartnerSkillAuto", active ? partner.active_skill_idx : partner.auto_skill_idx);
			if (skill == null || (int)skill["SkillId"] != req.skill_id || (int)skill["SkillLevel"] < (int)buff["ConditionLevel"])
				return Program.Refuse<PartnerSkillBuffUnlockService.ResponseContext>(Codes.NotAllowed);
			List<int> buffs = active ? partner.active_buffs : partner.auto_buffs;
			if (buffs.Contains(req.buff_skill_id))
				return Program.Refuse<PartnerSkillBuffUnlockService.ResponseContext>(Codes.AlreadyReceived);
			buffs.Add(req.buff_skill_id);
			return new PartnerSkillBuffUnlockService.ResponseContext { player = PlayerState.player, partner_status = partner };
		}

		/// <summary>
		/// Unlocks a cheer (level 1; level 0 is the locked cheer) or raises it a level, for that
		/// level's cost and materials.
		/// </summary>
		private static ResponseContextBase CheerEnhance(PartnerCheerEnhanceService.RequestContext req)
		{
			PartnerCheer cheer = PlayerState.cheers.Find(x => x.partner_idx == req.partner_idx && x.cheer_id == req.cheer_id);
			int level = (cheer == null ? 0 : cheer.cheer_lv) + 1;
			JObject row = GameData.Table("tb_PartnerCheer").Find(x => (int)x["PartnerIndex"] == req.partner_idx && (int)x["CheerId"] == req.cheer_id && (int)x["CheerLv"] == level);
			if (Partner(req.partner_idx) == null || row == null)
				return Program.Refuse<PartnerCheerEnhanceService.ResponseContext>(Codes.NotAllowed);
			if (!PayRow((int)row["CheerCostType"], (int)row["CheerCostCount"], GameData.Ints(row, "NeedItemIndex"), GameData.Ints(row, "NeedItemCount")))
				return Program.Refuse<PartnerCheerEnhanceService.ResponseContext>(Codes.NotEnough);
			if (cheer == null)
			{
				cheer = new PartnerCheer { partner_idx = req.partner_idx, cheer_id = req.cheer_id, selected = !PlayerState.cheers.Exists(x => x.partner_idx == req.partner_idx) };
				PlayerState.cheers.Add(cheer);
			}
			cheer.cheer_lv = level;
			return new PartnerCheerEnhanceService.ResponseContext { player = PlayerState.player, partner_cheer = cheer };
		}

		private static UserFishbowl Fishbowl(int _fishbowlId)
		{
			return PlayerState.fishbowls.Find(x => x.fishbowl_id == _fishbowlId);
		}

		/// <summary>
		/// A full fishbowl gives its drop group (tb_PartnerFishBowl) and keeps the points over.
		/// </summary>
		private static ResponseContextBase FishBowlReward(PartnerFishBowlRewardService.RequestContext req)
		{
			UserFishbowl bowl = Fishbowl(req.fishbowl_id);
			JObject row = GameData.Row("tb_PartnerFishBowl", req.fishbowl_id);
			if (bowl == null || row == null)
				return Program.Refuse<PartnerFishBowlRewardService.ResponseContext>(Codes.NotFound);
			if (bowl.point < bowl.max_point)
				return Program.Refuse<PartnerFishBowlRewardService.ResponseContext>(Codes.NotAllowed);
			bowl.point -= bowl.max_point;
			Reward reward = new Reward();
			ShopHandlers.Drop((int)row["DropTypeMatch"], reward);
			return new PartnerFishBowlRewardService.ResponseContext
			{
				player = PlayerState.player,
				user_fishbowl = bowl,
				drop_currencies = reward.currencies,
				drop_gifts = new List<Gift>(),
				drop_items = reward.items,
				drop_partner_invens = reward.partnerInvens,
			};
		}

		// A fish given to a partner: its experience as affection, its rank points to the fishbowl.
		private static void Present(PartnerStatus _partner, UserFishbowl _bowl, int _exp, int _fishIdx)
		{
			PlayerState.AddPartnerExp(_partner, _exp);
			if (_bowl != null)
			{
				_bowl.partner_idx = _partner.partner_idx;
				_bowl.point += RankPoint(_fishIdx);
			}
		}

		private static ResponseContextBase PresentFish(PresentPartnerFishService.RequestContext req)
		{
			Fish fish = PlayerState.landed;
			PartnerStatus partner = Partner(req.partner_idx);
			if (fish == null || partner == null)
				return Program.Refuse<PresentPartnerFishService.ResponseContext>(Codes.NotFound);
			PlayerState.landed = null;
			UserFishbowl bowl = Fishbowl(req.fishbowl_id);
			Present(partner, bowl, RankPoint(fish.fish_idx), fish.fish_idx);
			return new PresentPartnerFishService.ResponseContext { partner_status = partner, user_fishbowl = bowl };
		}

		/// <summary>
		/// The partner fishes the stage for hook_multiple times its hooks, for a while; the catch is
		/// picked now and worth as many times more. The partner's effects cut the while and add coins.
		/// </summary>
		private static ResponseContextBase Casting(PartnerFishingCastingService.RequestContext req)
		{
			JObject stage = GameData.Row("tb_Stage", req.stage_idx);
			int multiple = Math.Max(1, req.hook_multiple);
			PartnerStatus partner = Partner(req.partner_idx);
			if (stage == null || partner == null)
				return Program.Refuse<PartnerFishingCastingService.ResponseContext>(Codes.NotFound);
			if (multiple > HOOK_MAX_MULTIPLE || (int)stage["TierMatch"] > PlayerState.player.tier || Fishing().Exists(x => x.partner_idx == req.partner_idx))
				return Program.Refuse<PartnerFishingCastingService.ResponseContext>(Codes.NotAllowed);
			// Each fishing partner holds one partner rod until its result: no rod left, no cast.
			if (Fishing().Count >= PlayerState.Count(BaseFrame.BF_Define.PARTNER_ROD_ITEM_INDEX)
				|| !PlayerState.Pay(PlayerState.HOOK, (int)stage["CostHook"] * multiple))
				return Program.Refuse<PartnerFishingCastingService.ResponseContext>(Codes.NotEnough);
			int[] fishes = GameData.Ints(stage, "FishIndex");
			int fishIdx = fishes[_random.Next(fishes.Length)];
			JObject fish = GameData.Row("tb_Fish", fishIdx);
			float minLength = fish == null ? 10f : (float)fish["MinLength"];
			int coin = RankPoint(fishIdx) * 5 * multiple;
			PartnerBitingInfo biting = new PartnerBitingInfo
			{
				idx = PlayerState.NextIdx(),
				partner_idx = req.partner_idx,
				stage_idx = req.stage_idx,
				fish_index = fishIdx,
				fish_length = (float)Math.Round(minLength * (1f + (float)_random.NextDouble()), 1),
				fish_rarity = fish == null ? 1 : (int)fish["Rarity"],
				exp = RankPoint(fishIdx) * multiple,
				coin = coin,
				plus_coin = (int)(coin * Effect(partner, EFFECT_COIN) / 100f),
				cost_data = COMPLETE_CORAL_PER_MULTIPLE * multiple,
				end_time = DateTime.Now.AddMinutes(FISHING_MINUTES * multiple * (1f - Effect(partner, EFFECT_TIME) / 100f)).ToString("yyyy-MM-dd HH:mm:ss"),
			};
			PlayerState.partnerBitings.Add(biting);
			return new PartnerFishingCastingService.ResponseContext { player = PlayerState.player, biting_info = biting };
		}

		/// <summary>
		/// Ends a catch at once for a ticket or its coral price.
		/// </summary>
		private static ResponseContextBase Complete(PartnerFishingCompleteService.RequestContext req)
		{
			PartnerBitingInfo biting = Fishing().Find(x => x.idx == req.biting_idx);
			if (biting == null)
				return Program.Refuse<PartnerFishingCompleteService.ResponseContext>(Codes.NotFound);
			bool paid = req.cost_type == COST_TICKET
				? PlayerState.Pay(BaseFrame.BF_Define.PARTNER_FISHING_INSTANT_COMPLETION_ITEM_INDEX, 1)
				: req.cost_type == COST_CORAL && PlayerState.Pay(PlayerState.CORAL, biting.cost_data);
			if (!paid)
				return Program.Refuse<PartnerFishingCompleteService.ResponseContext>(Codes.NotEnough);
			biting.timepassing = true;
			biting.end_time = PlayerState.Now();
			return new PartnerFishingCompleteService.ResponseContext { player = PlayerState.player, biting_info = biting };
		}

		/// <summary>
		/// Opens a finished catch: the fish then waits to be put, sold or given, which gives its experience.
		/// </summary>
		private static ResponseContextBase Result(PartnerFishingResultService.RequestContext req)
		{
			PartnerBitingInfo biting = Fishing().Find(x => x.idx == req.biting_idx);
			if (biting == null)
				return Program.Refuse<PartnerFishingResultService.ResponseContext>(Codes.NotFound);
			if (!biting.timepassing && DateTime.Parse(biting.end_time) > DateTime.Now)
				return Program.Refuse<PartnerFishingResultService.ResponseContext>(Codes.NotAllowed);
			PlayerState.partnerResulted.Add(biting.idx);
			return new PartnerFishingResultService.ResponseContext { player = PlayerState.player, reward_info = new List<RewardItem> { new RewardItem { index = PlayerState.EXP, count = biting.exp + biting.plus_exp } } };
		}

		private static PartnerBitingInfo Resulted(int _bitingIdx)
		{
			return PlayerState.partnerResulted.Contains(_bitingIdx) ? PlayerState.partnerBitings.Find(x => x.idx == _bitingIdx) : null;
		}

		private static void Take(PartnerBitingInfo _biting)
		{
			PlayerState.partnerBitings.Remove(_biting);
			PlayerState.partnerResulted.Remove(_biting.idx);
			PlayerState.Give(PlayerState.EXP, _biting.exp + _biting.plus_exp, new Reward());
		}

		private static ResponseContextBase Put(PartnerFishingPutService.RequestContext req)
		{
			PartnerBitingInfo biting = Resulted(req.biting_idx);
			if (biting == null)
				return Program.Refuse<PartnerFishingPutService.ResponseContext>(Codes.NotAllowed);
			Aquarium tank = FishTankHandlers.TankWithRoom();
			if (tank == null)
				return Program.Refuse<PartnerFishingPutService.ResponseContext>(Codes.TankFull);
			Take(biting);
			Fish fish = new Fish
			{
				idx = PlayerState.NextIdx(),
				fish_idx = biting.fish_index,
				fish_length = biting.fish_length,
				aquarium_idx = tank.aquarium_idx,
				coin = biting.coin + biting.plus_coin,
				max_growth_coin = (biting.coin + biting.plus_coin) * 2,
				get_date = PlayerState.Now(),
				max_growth_date = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd HH:mm:ss"),
			};
			PlayerState.fishes.Add(fish);
			return new PartnerFishingPutService.ResponseContext { player = PlayerState.player, fish = fish };
		}

		private static ResponseContextBase AddBowl(PartnerFishingAddBowlService.RequestContext req)
		{
			PartnerBitingInfo biting = Resulted(req.biting_idx);
			PartnerStatus partner = Partner(req.partner_idx);
			if (biting == null || partner == null)
				return Program.Refuse<PartnerFishingAddBowlService.ResponseContext>(Codes.NotAllowed);
			Take(biting);
			UserFishbowl bowl = Fishbowl(req.fishbowl_id);
			Present(partner, bowl, RankPoint(biting.fish_index), biting.fish_index);
			return new PartnerFishingAddBowlService.ResponseContext { player = PlayerState.player, partner_status = partner, user_fishbowl = bowl };
		}
	}
}
