// Stand-in for the game server: the one player it keeps in memory, seeded from the data under src/Resources.
using System;
using System.Collections.Generic;
using System.Reflection;
using DorteTor.Service.Param;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static class PlayerState
	{
		public const int HOOK = 6001, COIN = 6101, CORAL = 6201, PEARL = 6301, CASH = 6501, EXP = 6601, FRIENDSHIP = 6701;
		private const int START_BAG_SIZE = 30;
		private const int FISHBOWL_MAX_POINT = 100;
		private const int SPARE_WEAR = 2;
		// Item index and count pairs: better gear of each kind, partner fishing's instant finish tickets, reinforce material,
		// coupons, the partner rod, a radar ticket and an item found on a stage.
		private static readonly int[] STARTING_BAG = { 1102, 2, 2102, 1, 3102, 1, 4102, 1, 5601, 10, 5603, 10, 5602, 2, 5701, 1, 5702, 1, 5901, 3 };
		// Fish index, length, catch price and hours since the catch of the fish in the free tank (a day to full growth, at twice the catch price): one grown, one half way, one new.
		private static readonly int[] STARTING_FISH = { 1001, 25, 50, 30, 1002, 45, 100, 12, 1003, 62, 150, 0 };
		// The total experience at which each level from 2 on starts: any first catch makes level 2.
		private static readonly int[] LEVEL_EXP = { 10, 60, 150, 300, 500, 750, 1050, 1400, 1800 };

		public static bool hasAccount;
		public static string platformId;
		public static DateTime withdrawnUntil = DateTime.MinValue;
		public static Player player;
		public static int friendship;
		public static int tutorialStep;
		public static List<Item> items;
		public static List<Fish> fishes;
		public static List<Aquarium> aquariums;
		public static List<Mission> missions;
		public static List<ContentsTutorialType> contentsTutorials;
		public static List<PartnerStatus> partners;
		public static List<PartnerInven> partnerInvens;
		public static List<UserFishbowl> fishbowls;
		public static List<PartnerCheer> cheers;
		public static List<Gift> gifts;
		public static List<SupplyBox> supplyBoxes;
		public static List<PartnerBitingInfo> partnerBitings;
		// The partner catches whose result is taken: their rods are free, the fish waits to be put, sold or given.
		public static HashSet<int> partnerResulted = new HashSet<int>();
		public static List<UserGradeItem> gradeItems;
		public static int gradeResetCount;
		public static Dictionary<int, int> stageRetries;
		// Each caught fish's best length: the fish book's records.
		public static Dictionary<int, float> maxLengths = new Dictionary<int, float>();
		public static HashSet<int> joinedCups;
		public static HashSet<int> cupRewards;
		public static HashSet<int> seasonRewards;
		public static int rankScore;
		public static Dictionary<int, int> cupScores;
		public static Dictionary<int, int> boughtProducts;
		public static bool attended;
		public static BiteFishInfo bite;
		public static int biteStage;
		public static int biteCup;
		public static int biteRemainHp;
		public static bool biteIsPredator;
		public static int biteBait;
		public static Fish landed;
		private static int _nextIdx;

		private static IEnumerable<FieldInfo> StateFields()
		{
			foreach (FieldInfo field in typeof(PlayerState).GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (!field.IsLiteral && !field.IsInitOnly)
					yield return field;
		}

		/// <summary>The player as JSON, so that a restarted server still knows the account.</summary>
		public static string Save()
		{
			JObject state = new JObject();
			foreach (FieldInfo field in StateFields())
				state[field.Name] = field.GetValue(null) == null ? JValue.CreateNull() : JToken.FromObject(field.GetValue(null));
			return state.ToString();
		}

		public static void Load(string _json)
		{
			JObject state = JObject.Parse(_json);
			foreach (FieldInfo field in StateFields())
				if (state[field.Name] != null)
					field.SetValue(null, state[field.Name].ToObject(field.FieldType));
		}

		public static string Now()
		{
			return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
		}

		public static int NextIdx()
		{
			return ++_nextIdx;
		}

		/// <summary>
		/// A new account: the data names no starting goods, so it gets some of each currency, the
		/// lowest rod, line, reel and lure equipped, spares in the bag (STARTING_BAG, the last rod
		/// worn by a few casts), the free tank, the partners (the first one active) with a fishbowl each, each stage's
		/// first mission offered, the daily missions and the first achievement of each chain running,
		/// the contents tutorials unseen and welcome mails (hooks, coins, material, a coin capsule, two supply boxes).
		/// </summary>
		public static void NewAccount(string _nickname, string _platformId)
		{
			hasAccount = true;
			platformId = _platformId;
			withdrawnUntil = DateTime.MinValue;
			player = new Player { nickname = _nickname, level = 1, tier = 1, grade = 1, coin = 3000, coral = 100, pearl = 500, hook = 10, hook_max = 10, bag_size = START_BAG_SIZE };
			friendship = 100;
			tutorialStep = 0;
			items = new List<Item>();
			for (int type = 1; type <= 4; ++type)
			{
				JObject lowest = GameData.Table("tb_Item").Find(x => (int)x["ItemType"] == type);
				if (lowest != null)
					items.Add(NewItem((int)lowest["Index"], type, 1, true));
			}
			Reward bag = new Reward();
			for (int i = 0; i < STARTING_BAG.Length; i += 2)
				Give(STARTING_BAG[i], STARTING_BAG[i + 1], bag);
			Item spare = items.FindLast(x => x.item_type == (int)BaseFrame.BF_Enum.eItemType.Rod);
			spare.durability -= SPARE_WEAR;
			fishes = new List<Fish>();
			aquariums = new List<Aquarium>();
			JObject freeTank = GameData.Table("tb_FishTank").Find(x => (int)x["BuyCost"] == 0);
			if (freeTank != null)
				aquariums.Add(new Aquarium { aquarium_idx = (int)freeTank["Index"], is_represent = true, slot_count = (int)freeTank["DefaultSlotCount"] });
			for (int i = 0; freeTank != null && i < STARTING_FISH.Length; i += 4)
			{
				DateTime got = DateTime.Now.AddHours(-STARTING_FISH[i + 3]);
				fishes.Add(new Fish { idx = NextIdx(), fish_idx = STARTING_FISH[i], fish_length = STARTING_FISH[i + 1], aquarium_idx = (int)freeTank["Index"], coin = STARTING_FISH[i + 2], max_growth_coin = STARTING_FISH[i + 2] * 2, get_date = got.ToString("yyyy-MM-dd HH:mm:ss"), max_growth_date = got.AddDays(1).ToString("yyyy-MM-dd HH:mm:ss") });
			}
			missions = new List<Mission>();
			foreach (JObject row in GameData.Table("tb_MissionDaily"))
				missions.Add(new Mission { mission_idx = (int)row["Index"], type = MissionHandlers.TYPE_DAILY, group_idx = (int)row["GroupId"], state = MissionHandlers.STATE_PROGRESS });
			foreach (JObject row in GameData.Table("tb_MissionStage"))
			{
				if (!missions.Exists(x => x.type == MissionHandlers.TYPE_STORY && (int)GameData.Row("tb_MissionStage", x.mission_idx)["StageIndex"] == (int)row["StageIndex"]))
					MissionHandlers.OfferNext((int)row["StageIndex"], 0);
			}
			foreach (JObject row in GameData.Table("tb_MissionAchieve"))
			{
				if (!missions.Exists(x => x.type == MissionHandlers.TYPE_NORMAL && (int)GameData.Row("tb_MissionAchieve", x.mission_idx)["RepeatInfo"] == (int)row["RepeatInfo"]))
					missions.Add(new Mission { mission_idx = (int)row["Index"], type = MissionHandlers.TYPE_NORMAL, state = MissionHandlers.STATE_PROGRESS });
			}
			contentsTutorials = new List<ContentsTutorialType>();
			foreach (JObject row in GameData.Table("tb_ContentstutorialContents"))
			{
				if (!contentsTutorials.Exists(x => x.contents_type == (int)row["ContentsType"]))
					contentsTutorials.Add(new ContentsTutorialType { contents_type = (int)row["ContentsType"] });
			}
			partners = new List<PartnerStatus>();
			foreach (JObject row in GameData.Table("tb_Partner"))
				partners.Add(NewPartner((int)row["Index"], partners.Count == 0));
			partnerInvens = new List<PartnerInven>();
			fishbowls = new List<UserFishbowl>();
			foreach (JObject row in GameData.Table("tb_PartnerFishBowl"))
				fishbowls.Add(new UserFishbowl { fishbowl_id = (int)row["Index"], partner_idx = partners.Count > fishbowls.Count ? partners[fishbowls.Count].partner_idx : 0, max_point = FISHBOWL_MAX_POINT });
			cheers = new List<PartnerCheer>();
			gifts = new List<Gift>();
			AddGift(HOOK, 5);
			AddGift(HOOK, 3);
			AddGift(COIN, 500);
			AddGift(5603, 3);
			AddGift(5101, 1);
			AddGift(5801, 2);
			supplyBoxes = new List<SupplyBox>();
			partnerBitings = new List<PartnerBitingInfo>();
			partnerResulted = new HashSet<int>();
			gradeItems = new List<UserGradeItem>();
			gradeResetCount = 0;
			stageRetries = new Dictionary<int, int>();
			maxLengths = new Dictionary<int, float>();
			joinedCups = new HashSet<int>();
			cupRewards = new HashSet<int>();
			seasonRewards = new HashSet<int>();
			rankScore = 0;
			cupScores = new Dictionary<int, int>();
			boughtProducts = new Dictionary<int, int>();
			attended = false;
			bite = null;
			landed = null;
		}

		public static Gift AddGift(int _itemIndex, int _count)
		{
			Gift gift = new Gift { idx = NextIdx(), gb_type = 0, item_idx = _itemIndex, item_type = GameData.ItemType(_itemIndex), item_count = _count, title_code = 1, send_date = Now(), expire_date = DateTime.Now.AddDays(7).ToString("yyyy-MM-dd HH:mm:ss") };
			gifts.Add(gift);
			return gift;
		}

		public static PartnerStatus NewPartner(int _partnerIdx, bool _selected)
		{
			JObject firstSkill = GameData.Table("tb_PartnerSkillActive").Find(x => (int)x["PartnerIndex"] == _partnerIdx);
			return new PartnerStatus { partner_idx = _partnerIdx, level = 1, selected = _selected, active_skill_idx = firstSkill == null ? 0 : (int)firstSkill["Index"], active_buffs = new List<int>(), auto_buffs = new List<int>() };
		}

		public static Item NewItem(int _itemIndex, int _itemType, int _count, bool _equip)
		{
			JObject row = GameData.Item(_itemIndex);
			int durability = row == null || row["Durability"] == null ? 0 : (int)row["Durability"];
			return new Item { idx = NextIdx(), item_idx = _itemIndex, item_type = _itemType, count = _count, durability = durability, is_equip = _equip };
		}

		public static bool IsGear(int _itemType)
		{
			return _itemType >= 1 && _itemType <= 4;
		}

		// Gear and capsules are kept one a slot; everything else stacks.
		public static bool IsUidItem(int _itemType)
		{
			return _itemType >= 1 && _itemType <= 8;
		}

		public static int Count(int _itemIndex)
		{
			switch (_itemIndex)
			{
				case HOOK: return player.hook;
				case COIN: return player.coin;
				case CORAL: return player.coral;
				case PEARL: return player.pearl;
				case FRIENDSHIP: return friendship;
			}
			int count = 0;
			foreach (Item item in items)
				if (item.item_idx == _itemIndex)
					count += item.count;
			foreach (PartnerInven inven in partnerInvens)
				if (inven.item_idx == _itemIndex)
					count += inven.count;
			return count;
		}

		/// <summary>
		/// Spends a currency or stacked items; false (and nothing spent) when the player has too few.
		/// </summary>
		public static bool Pay(int _itemIndex, int _count)
		{
			if (_count <= 0)
				return true;
			if (Count(_itemIndex) < _count)
				return false;
			switch (_itemIndex)
			{
				case HOOK: player.hook -= _count; return true;
				case COIN: player.coin -= _count; return true;
				case CORAL: player.coral -= _count; return true;
				case PEARL: player.pearl -= _count; return true;
				case FRIENDSHIP: friendship -= _count; return true;
			}
			int left = _count;
			foreach (Item item in items.ToArray())
			{
				if (left == 0 || item.item_idx != _itemIndex)
					continue;
				int take = Math.Min(left, item.count);
				item.count -= take;
				left -= take;
				if (item.count == 0)
					items.Remove(item);
			}
			foreach (PartnerInven inven in partnerInvens.ToArray())
			{
				if (left == 0 || inven.item_idx != _itemIndex)
					continue;
				int take = Math.Min(left, inven.count);
				inven.count -= take;
				left -= take;
				if (inven.count == 0)
					partnerInvens.Remove(inven);
			}
			return true;
		}

		public static bool BagFull()
		{
			return items.Count >= player.bag_size;
		}

		/// <summary>
		/// Gives a currency, an item, a partner item or a supply box, and notes it in the reward: stacks
		/// grow, gear, capsules and single partner items get a slot each, as the client keeps them.
		/// </summary>
		public static void Give(int _itemIndex, int _count, Reward _reward)
		{
			if (_count <= 0)
				return;
			switch (_itemIndex)
			{
				case HOOK: player.hook += _count; _reward.currencies.hook += _count; return;
				case COIN: player.coin += _count; _reward.currencies.coin += _count; return;
				case CORAL: player.coral += _count; _reward.currencies.coral += _count; return;
				case PEARL: player.pearl += _count; _reward.currencies.pearl += _count; return;
				case EXP: player.exp += _count; _reward.exp += _count; RaiseLevel(); return;
				case FRIENDSHIP: friendship += _count; return;
				case CASH: return;
			}
			int itemType = GameData.ItemType(_itemIndex);
			JObject partnerItem = GameData.Row("tb_PartnerItem", _itemIndex);
			if (partnerItem != null && (int)partnerItem["ItemStack"] <= 1)
			{
				for (int i = 0; i < _count; ++i)
				{
					PartnerInven inven = new PartnerInven { idx = NextIdx(), item_idx = _itemIndex, item_type = itemType, count = 1 };
					partnerInvens.Add(inven);
					_reward.partnerInvens.Add(inven);
				}
			}
			else if (partnerItem != null)
			{
				PartnerInven inven = partnerInvens.Find(x => x.item_idx == _itemIndex);
				if (inven == null)
				{
					inven = new PartnerInven { idx = NextIdx(), item_idx = _itemIndex, item_type = itemType };
					partnerInvens.Add(inven);
				}
				inven.count += _count;
				_reward.partnerInvens.Add(new PartnerInven { idx = inven.idx, item_idx = _itemIndex, item_type = itemType, count = _count });
			}
			else if (itemType == (int)BaseFrame.BF_Enum.eItemType.SupplyBox)
			{
				SupplyBox box = supplyBoxes.Find(x => x.item_idx == _itemIndex);
				if (box == null)
				{
					box = new SupplyBox { idx = NextIdx(), item_idx = _itemIndex };
					supplyBoxes.Add(box);
				}
				box.count += _count;
				_reward.supplyBoxes.Add(new SupplyBox { idx = box.idx, item_idx = _itemIndex, count = _count });
			}
			else if (IsUidItem(itemType))
			{
				for (int i = 0; i < _count; ++i)
				{
					Item item = NewItem(_itemIndex, itemType, 1, false);
					items.Add(item);
					_reward.items.Add(item);
				}
			}
			else
			{
				Item item = items.Find(x => x.item_idx == _itemIndex);
				if (item == null)
				{
					item = NewItem(_itemIndex, itemType, 0, false);
					items.Add(item);
				}
				item.count += _count;
				_reward.items.Add(new Item { idx = item.idx, item_idx = _itemIndex, item_type = itemType, count = _count, durability = item.durability });
			}
		}

		/// <summary>
		/// Raises the level to the highest one whose total experience the player has reached.
		/// </summary>
		private static void RaiseLevel()
		{
			while (player.level - 1 < LEVEL_EXP.Length && LEVEL_EXP[player.level - 1] <= player.exp)
				player.level++;
		}

		/// <summary>A currency given at once; an item (or partner item) sent as a gift, through which it reaches the bag.</summary>
		public static Gift GiveOrMail(int _itemIndex, int _count, Reward _reward)
		{
			if (GameData.ItemType(_itemIndex) != 0)
				return AddGift(_itemIndex, _count);
			Give(_itemIndex, _count, _reward);
			return null;
		}

		public static void GiveAll(int[] _indexes, int[] _counts, Reward _reward)
		{
			for (int i = 0; i < _indexes.Length && i < _counts.Length; ++i)
				Give(_indexes[i], _counts[i], _reward);
		}

		/// <summary>
		/// Adds partner experience and raises the level along tb_PartnerStatus's total experience.
		/// </summary>
		public static void AddPartnerExp(PartnerStatus _partner, int _exp)
		{
			_partner.exp += _exp;
			foreach (JObject row in GameData.Table("tb_PartnerStatus"))
				if ((int)row["PartnerIndex"] == _partner.partner_idx && (int)row["TotalExp"] <= _partner.exp && (int)row["Level"] > _partner.level)
					_partner.level = (int)row["Level"];
		}

		public static PartnerStatus SelectedPartner()
		{
			return partners.Find(x => x.selected) ?? (partners.Count > 0 ? partners[0] : null);
		}
	}
}
