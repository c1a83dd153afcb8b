// The nested enums are reached unqualified, also from files that import no BF_Enum
// (QuickEquipmentItemListUnit, Shop_Ui, HaveItemSelectListUnit, ...).
global using static BaseFrame.BF_Enum;

namespace BaseFrame
{
	/// <summary>
	/// The global using static makes every nested enum reachable without the BF_Enum prefix.
	/// Several members double as lookup keys through their names, so renaming a member changes the
	/// key it builds.
	/// </summary>
	public static class BF_Enum
	{
		// Index 0 is unused: ability arrays of the tables start at 1.
		public enum eAbilityType
		{
			None,
			Str,
			Atk,
			DamageInc,
			AccuracyRate,
			CriRate,
			CriDamage,
			AddDamage,
			FeverDamage,
			FinalPinDamageInc,
			NormalFeverInc,
			HighFeverInc,
			Elasticity,
			DragLength,
			LineLength,
			HpRecoveryDec,
			ResurrectionRateDec,
			/// <summary>
			/// End is 17, one past ResurrectionRateDec (16), so an array sized by it covers ability
			/// indexes 0 to 16.
			/// </summary>
			End
		}

		// Index of tb_Fish.Ability; 2 (defence rate) and 5 (hp) are read by number.
		public enum eFishAbilityType
		{
			None,
			Str,
			/// <summary>
			/// Setting Dp to 3 leaves 2 without a name; Dex continues as 4.
			/// </summary>
			Dp = 3,
			Dex,
			/// <summary>
			/// Setting MoveSpeed to 6 leaves 5 free; the members after it count on, ending with
			/// ResurrectionRate at 17.
			/// </summary>
			MoveSpeed = 6,
			EvasionRate,
			CriRateDec,
			CriDamageDec,
			DamageDec,
			FeverDamageDec,
			FinalPinDamageDec,
			NormalFeverDec,
			HighFeverDec,
			ElasticityDec,
			HpRecovery,
			ResurrectionRate
		}

		public enum ePlayerAbility
		{
			/// <summary>
			/// MAX copies End (17), so it grows along with eAbilityType when abilities are added
			/// before End.
			/// </summary>
			MAX = (int)eAbilityType.End
		}

		public enum eActiveBuffAbilityType
		{
		}

		public enum eAutoBuffAbilityType
		{
		}

		public enum eAutoPlayTensionCheck
		{
			None,
			Low,
			High
		}

		public enum eConnetContentsType
		{
			None,
			Stage,
			Shop
		}

		// Item indexes of the currencies (item sprite and tb_Item index alike).
		public enum eConsumeItem
		{
			Hook = 6001,
			Coin = 6101,
			Coral = 6201,
			Pearl = 6301,
			Cash = 6501,
			Exp = 6601,
			FriendShip = 6701
		}

		// Contents ids handed to TutorialManager.CheckContentsTutorial.
		public enum eContentOpen
		{
			SUPPLY_OPEN = 5
		}

		public enum eContentsIndex
		{
			Shop = 2
		}

		public enum eContentsUnlockCode
		{
			PartnerFishing = 1,
			ItemTrade,
			GradeShop,
			MasterCup
		}

		public enum eFinalPinResult
		{
			None,
			Miss,
			Awesome
		}

		public enum eFuncParamKey
		{
			did_ok
		}

		public enum eGameBaseUi
		{
			Null
		}

		public enum eGameScene
		{
			Title
		}

		public enum eGameUi
		{
			Null
		}

		// Index of the global value table read by BF_App.GetGlobal.
		public enum eGlobal
		{
			/// <summary>
			/// BF_App.GetGlobal looks values up by member name (key.ToString()), not by these
			/// numbers. The keys of Data/Global must match these names; a name with no entry reads
			/// as 0 and logs a warning.
			/// </summary>
			APP_RESTART_TIME_FOR_BACKGROUND = 1,
			AUTO_CASTING_TIME,
			AUTO_HIGH_TENSION_MAX_VALUE,
			AUTO_HIGH_TENSION_MIN_VALUE,
			AUTO_LANDING_CLOSE_TIME,
			AUTO_LEVEL_UP_CLOSE_TIME,
			AUTO_LOW_TENSION_MAX_VALUE,
			AUTO_LOW_TENSION_MIN_VALUE,
			AUTO_RETRY_CLOSE_TIME,
			CRI_MULTIPLE,
			DEFAULT_TENSION_DOWN_SPEED,
			DEFAULT_TENSION_UP_SPEED,
			DRAG_LENGTH,
			FAIL_MAX_TENSION_DELAY_TIME,
			FAIL_MAX_TENSION_RATE,
			FAIL_MIN_TENSION_DELAY_TIME,
			FEVER_NORMAL_DAMAGE_MULTIPLE,
			FISH_EVENT_CHECK_TIME,
			FISH_HAVE_HP_DEC_RATE_FOR_FISH_EVENT_RUN_AWAY,
			FISH_STATUS_BLEEDING_OR_HPRECOVERY_CHECK_DURING_TIME,
			HIGH_FEVER_DEFAULT_INC,
			HIGH_TENSION_AMOUNT_FOR_FEVER,
			HOLD_EVENT_TENSION_DOWN_SPEED,
			HOLD_EVENT_TENSION_UP_SPEED,
			LIMIT_MAX_FISH_DAMAGE,
			MAX_NORMAL_TENSION,
			MAX_TENSION,
			MAX_TENSION_UP_SPEED,
			MIN_TENSION_UP_SPEED,
			NORMAL_FEVER_DEFAULT_INC,
			NORMAL_TENSION_AMOUNT_FOR_FEVER,
			PARTNER_ACTIVE_SKILL_GOOD_VALUE,
			PARTNER_ACTIVE_SKILL_MISS_VALUE,
			PARTNER_ACTIVE_SKILL_PERFECT_VALUE,
			PARTNER_ACTIVE_SKILL_WAIT_TIME,
			RETRY_FISH_HP_VALUE,
			TENSION_RATE_FOR_FISH_EVENT_RUNAWAY,
			TENSION_UP_FOR_FISH_EVENT_JUMPING,
			TENSION_VALUE_FOR_FISH_DRAG,
			UFF_1,
			UFF_2,
			UFF_3,
			UFF_4,
			UFF_5,
			UFF_6,
			UFF_MIN_DISTANCE
		}

		public enum eIconArrow
		{
			Up,
			Down
		}

		public enum eIconType
		{
			/// <summary>
			/// BF_App builds Resources paths from these names: ItemRarity_Frame with index 3 loads
			/// "Texture/Icon/ItemRarity_Frame/ItemRarity_Frame_3", and GetAtlasSpriteName returns
			/// "ItemRarity_Frame_3".
			/// </summary>
			ItemRarity_Bg,
			ItemRarity_Frame,
			ItemRarity_Grade,
			FishTankList,
			Lobby_Btn_Partner,
			MailSender,
			MissionStageInfo
		}

		public enum eInGameType
		{
			Stage,
			MasterCup,
			Tutorial
		}

		public enum eItemAbilityMainSubType
		{
			Main,
			Sub
		}

		// Same numbers as tb_Item.ItemType (see eItemType).
		public enum eItemSortType
		{
			/// <summary>
			/// These resolve to 2, 25 and 26, the values of Line, SupplyBox and Partner_Rod in
			/// eItemType.
			/// </summary>
			Line = (int)eItemType.Line,
			SupplyBox = (int)eItemType.SupplyBox,
			Partner = (int)eItemType.Partner_Rod
		}

		// tb_Item.ItemType. 0 is the currency, 1..4 the fishing gear (equip slot = type),
		// 5..8 the capsules, 1..11 the shop's items, 31..41 the partner items.
		public enum eItemType
		{
			None = -1,
			CurrencyItem = 0,
			/// <summary>
			/// Equip shares 0 with CurrencyItem, Rod to Lure share 1 to 4, and Fishing8_Box shares
			/// 8 with DamageCapsule. For a shared value, ToString may return either name, so
			/// compare values, not names.
			/// </summary>
			Equip = 0,
			Fishing1_Rod = 1,
			Fishing2_Line = 2,
			Fishing3_Reel = 3,
			Fishing4_Lure = 4,
			Rod = Fishing1_Rod,
			Line = Fishing2_Line,
			Reel = Fishing3_Reel,
			Lure = Fishing4_Lure,
			CoinCapsule = 5,
			ExpCapsule = 6,
			BigFishCapsule = 7,
			DamageCapsule = 8,
			Fishing8_Box = 8,
			Bait = 9,
			Material = 10,
			Ticket = 11,
			Weapon = 12,
			/// <summary>
			/// Earring counts on from Weapon (12), up to Rare at 20.
			/// </summary>
			Earring,
			Gloves,
			Mask,
			Cloth,
			Boot,
			Necklace,
			Special,
			Rare,
			PlayerConsume = 21,
			/// <summary>
			/// Special2 is 22 and the count runs to PartyMember at 27; 28 to 30 have no name.
			/// </summary>
			Special2,
			Item,
			ConsumeItem,
			SupplyBox,
			Partner_Rod,
			PartyMember,
			Partner_Body = 31,
			/// <summary>
			/// Partner_Head is 32 and the count runs to Partner_Hair at 41.
			/// </summary>
			Partner_Head,
			Partner_Face,
			Partner_Top,
			Partner_Arm,
			Partner_Unlock,
			Partner_DateItem,
			Partner_Gift,
			Partner_BuffUnlock,
			Partner_SkillUnlock,
			Partner_Hair
		}

		// master_cup.mastercup_type of the server.
		public enum eMasterCupType
		{
			UFF = 1,
			BIG_FISH,
			TIME_ATTACK
		}

		// Animator state names; tb_PartnerCheer.CheerAnimation holds these names.
		public enum eNpcAniValue
		{
			stand_basic_loop,
			look_start,
			look_loop,
			joy01,
			cheer_fighting,
			cheer_handheart,
			cheer_heartgun,
			cheer_dance
		}

		public enum ePartnerSkillType
		{
			None,
			Passive,
			ActiveSkill,
			AutoSkill
		}

		public enum ePartnerTexture
		{
			PartnerSmall,
			PartnerBig,
			Item,
			FishBowl,
			Cheer,
			Buff,
			SkillPassive,
			SkillActive,
			SkillActiveBuff,
			SkillAuto,
			SkillAutoBuff
		}

		public enum eRadarCostType
		{
			Default,
			Gold,
			Ticket
		}

		// Radar slot index (InGame_RadarInfo takes it from the slot).
		public enum eRadarType
		{
		}

		// Clip names. The partner voices and themes are parsed from names built with the
		// partner index (70001, 70002).
		public enum eSound
		{
			BGM_Enter,
			BGM_Fighting,
			BGM_Fighting_Boss,
			BGM_Fishtank,
			BGM_Theme_70001,
			BGM_Theme_70002,
			FX_Aqua_Bubble,
			FX_BT_Main,
			FX_BT_Slide_Close,
			FX_BT_Slide_Open,
			FX_BT_Start,
			FX_BT_Sub,
			FX_BT_Tab,
			FX_BT_Tok,
			FX_Environ_Gull,
			FX_Environ_Sea,
			FX_Fish_Shark_Struggle,
			FX_Fish_Struggle,
			FX_Fish_Struggle_Big,
			FX_Fish_Whale,
			FX_Fish_Whale_Struggle,
			FX_Pop_Reward,
			FX_Rod_Cut,
			FX_Rod_Spool,
			FX_Rod_Unwind,
			FX_Skill_Auto,
			FX_Skill_Shot,
			FX_UI_Mark,
			FX_UI_Pin_Cast,
			FX_UI_Pin_Cool,
			FX_UI_Pin_Miss,
			FX_UI_Pin_On,
			FX_UI_Pin_Perfect,
			FX_UI_Pin_Stop,
			FX_UI_Pop_Close,
			FX_UI_Pop_Open,
			FX_UI_Skill_Target,
			FX_Water_Divide,
			FX_Water_Jump,
			FX_Water_Jump_Large,
			FX_Water_Splash,
			FX_Water_Splash_Large,
			Jingle_Bite,
			Jingle_Bite_Boss,
			Jingle_Bite_Predator,
			Jingle_Landing,
			Jingle_Levelup_Player,
			VC_Cool_70001,
			VC_Cool_70002,
			VC_Dance_70001,
			VC_Dance_70002,
			VC_Fighting_70001,
			VC_Fighting_70002,
			VC_Gift_1_70001,
			VC_Gift_1_70002,
			VC_Give_70001,
			VC_Give_70002,
			VC_Handheart_70001,
			VC_Handheart_70002,
			VC_Heartgun_70001,
			VC_Heartgun_70002,
			VC_Nice_70001,
			VC_Nice_70002,
			VC_Oops_70001,
			VC_Oops_70002,
			VC_Touch_70001,
			VC_Touch_70002
		}

		// The setting holds cm (metric) or ft (imperial).
		public enum eUnitType
		{
			/// <summary>
			/// The setting is saved as this number by BF_App.SaveDistanceUnitType, and cm (0) is
			/// the default when nothing is saved. Reordering the members changes what the saved
			/// numbers mean.
			/// </summary>
			cm,
			ft,
			m,
			meter,
			yd
		}
	}
}
