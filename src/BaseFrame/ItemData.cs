/*
 * Static checks sort an item type number into fishing gear, capsules or stackable items. For gear,
 * the item table row decides whether it can be reinforced, repaired or counts as default gear.
 * Instance methods pick the main and sub ability of a gear type from a four-row table, read table
 * abilities raised by reinforcement, and compare an item with the equipped one of its type through
 * InventoryViewModel. They also format percent abilities. SetItemSetAbility stores the set bonus
 * sums that GetItemSetAbility then reads, so it must run first.
 */
using System;
using System.Collections.Generic;
using DorteTor;
using DorteTor.Data;

namespace BaseFrame
{
    /// <summary>
    /// Item rules read from the item table: which types stack, equip, wear out or take reinforcement,
    /// the main and sub ability of each fishing gear type, and the item set bonus of the equipped gear.
    /// Abilities are indexed by BF_Enum.eAbilityType; percent abilities are stored as fractions.
    /// </summary>
    public class ItemData
    {
        /// <summary>
        /// tb_Item.ItemType values as the item views name them.
        /// </summary>
        public enum ItemType
        {
            /// <summary>
            /// IsStackItem(ItemType) passes these numbers unchanged to the int checks; Currency is
            /// the only value excluded by name there.
            /// </summary>
            Currency = 0,
            Rod = 1,
            Line = 2,
            Reel = 3,
            Lure = 4,
            CoinCapsule = 5,
            ExpCapsule = 6,
            BigFishCapsule = 7,
            DamageCapsule = 8,
            Bait = 9,
            Material = 10,
            Ticket = 11,
        }

        /// <summary>
        /// Length of _itemSetAbility: set option types are stored only from 1 to 32.
        /// </summary>
        public const int ABILITY_TYPE_COUNT = 33;
        /// <summary>
        /// CheckItemSet and CheckEquipItemForFishing walk gear types as the numbers 1 to this
        /// count.
        /// </summary>
        public const int EQUIP_TYPE_COUNT = 4;

        // [fishing gear type - 1] = { main, sub }
        private static readonly BF_Enum.eAbilityType[,] _mainSubAbility = new BF_Enum.eAbilityType[,]
        {
            { BF_Enum.eAbilityType.Atk, BF_Enum.eAbilityType.CriDamage },
            { BF_Enum.eAbilityType.Elasticity, BF_Enum.eAbilityType.Str },
            { BF_Enum.eAbilityType.LineLength, BF_Enum.eAbilityType.DragLength },
            { BF_Enum.eAbilityType.CriRate, BF_Enum.eAbilityType.AccuracyRate },
        };

        /// <summary>
        /// These abilities are held as fractions and shown as percents by GetDisplayAbility.
        /// </summary>
        private static readonly BF_Enum.eAbilityType[] _percentAbility = new BF_Enum.eAbilityType[]
        {
            BF_Enum.eAbilityType.DamageInc,
            BF_Enum.eAbilityType.AccuracyRate,
            BF_Enum.eAbilityType.CriRate,
            BF_Enum.eAbilityType.CriDamage,
            BF_Enum.eAbilityType.FinalPinDamageInc,
            BF_Enum.eAbilityType.NormalFeverInc,
            BF_Enum.eAbilityType.HighFeverInc,
            BF_Enum.eAbilityType.HpRecoveryDec,
            BF_Enum.eAbilityType.ResurrectionRateDec,
            BF_Enum.eAbilityType.Elasticity,
        };

        /// <summary>
        /// Stays all zero until SetItemSetAbility first runs.
        /// </summary>
        private readonly float[] _itemSetAbility = new float[ABILITY_TYPE_COUNT];

        #region 타입 판정
        public static bool IsEquipableItemType(int _itemType)
        {
            // This inclusive range is what the reinforce, repair, default and main/sub checks
            // treat as fishing gear.
            return (int)BF_Enum.eItemType.Fishing1_Rod <= _itemType && _itemType <= (int)BF_Enum.eItemType.Fishing4_Lure;
        }

        public static bool IsCapsuleItem(int _itemType)
        {
            return (int)BF_Enum.eItemType.CoinCapsule <= _itemType && _itemType <= (int)BF_Enum.eItemType.DamageCapsule;
        }

        /// <summary>
        /// Capsules are worn gear that can only be sold: their durability counts the uses left.
        /// </summary>
        public static bool IsJustSellEquipItem(int _itemType)
        {
            return IsCapsuleItem(_itemType);
        }

        public static bool IsPlayerConsumeItem(int _itemIndex)
        {
            // The item index, not its type, is tested against the defined eConsumeItem values.
            return Enum.IsDefined(typeof(BF_Enum.eConsumeItem), _itemIndex);
        }

        public static bool IsReinforceableItemType(int _itemType)
        {
            // Every gear type qualifies here; IsReinforceableItem then checks the table row.
            return IsEquipableItemType(_itemType);
        }

        public static bool IsReinforceableItem(int _itemType, int _itemIndex)
        {
            if (IsReinforceableItemType(_itemType) == false)
                return false;

            tb_ItemEx tbItem = tb_Item.Manager.GetItemByIndex(_itemIndex);
            // A missing row gives false; the row needs a ReinforceType above 0.
            return tbItem != null && 0 < tbItem.ReinforceType;
        }

        public static bool IsRepairableItemType(int _itemType)
        {
            return IsEquipableItemType(_itemType);
        }

        public static bool IsRepairableItem(int _itemType, int _itemIndex)
        {
            if (IsRepairableItemType(_itemType) == false)
                return false;

            tb_ItemEx tbItem = tb_Item.Manager.GetItemByIndex(_itemIndex);
            // Only gear with positive Durability can be repaired, so default gear (0 or less)
            // cannot.
            return tbItem != null && 0 < tbItem.Durability;
        }

        /// <summary>
        /// The starting gear: fishing gear that never wears out.
        /// </summary>
        public static bool IsDefaultItem(int _itemType, int _itemIndex)
        {
            if (IsEquipableItemType(_itemType) == false)
                return false;

            tb_ItemEx tbItem = tb_Item.Manager.GetItemByIndex(_itemIndex);
            // A missing row gives false, so an unknown index is never taken for default gear.
            return tbItem != null && tbItem.Durability <= 0;
        }

        public bool IsStackItem(int _itemType)
        {
            // Stackable means anything that is not currency, gear or a capsule, including any
            // unlisted type number.
            return _itemType != (int)ItemType.Currency && IsEquipableItemType(_itemType) == false && IsCapsuleItem(_itemType) == false;
        }

        public bool IsStackItem(ItemType _itemType)
        {
            return IsStackItem((int)_itemType);
        }
        #endregion

        #region 능력치
        public bool CheckPercentAbilityType(int _abilityType)
        {
            return Array.IndexOf(_percentAbility, (BF_Enum.eAbilityType)_abilityType) >= 0;
        }

        public bool CheckPercentMainSubAbility(BF_Enum.eItemAbilityMainSubType _mainSub, int _itemType)
        {
            int abilityType = GetItemAbilityType(_mainSub, _itemType);
            // 0 means the type has no main or sub ability, so non-gear types never count as
            // percent.
            return 0 < abilityType && CheckPercentAbilityType(abilityType);
        }

        /// <summary>
        /// The ability a gear type shows first (main) or second (sub); 0 for other types.
        /// </summary>
        public int GetItemAbilityType(BF_Enum.eItemAbilityMainSubType _mainSub, int _itemType)
        {
            if (IsEquipableItemType(_itemType) == false)
                return 0;

            // Any value other than Main picks the sub column.
            int column = _mainSub == BF_Enum.eItemAbilityMainSubType.Main ? 0 : 1;
            // For an equipable _itemType of 3, row 2 gives LineLength as main and DragLength as
            // sub.
            return (int)_mainSubAbility[_itemType - 1, column];
        }

        public string GetAbilityTypeName(int _abilityType)
        {
            // Ability type 5, for example, is looked up as AbilityName_5 in the AbilityName
            // category.
            return BF_Localization.Instance.GetText(string.Format("AbilityName_{0}", _abilityType), eTextCategory.AbilityName);
        }

        public string GetItemMainSubAbilityName(BF_Enum.eItemAbilityMainSubType _mainSub, int _itemType)
        {
            int abilityType = GetItemAbilityType(_mainSub, _itemType);
            return 0 < abilityType ? GetAbilityTypeName(abilityType) : string.Empty;
        }

        /// <summary>
        /// Percent abilities show as "12.5%", the rest as "12.5".
        /// </summary>
        public string GetDisplayAbility(BF_Enum.eAbilityType _abilityType, float _value)
        {
            if (CheckPercentAbilityType((int)_abilityType))
                return string.Format("{0:0.#}%", _value * 100f);

            return string.Format("{0:0.#}", _value);
        }

        /// <summary>
        /// The table ability of the item raised by its reinforce steps.
        /// </summary>
        public float GetItemAbility(int _itemIndex, int _abilityType, int _reinforceCount)
        {
            tb_ItemEx tbItem = tb_Item.Manager.GetItemByIndex(_itemIndex);
            // An unknown item, type 0, or a type past the row's Ability array all give 0.
            if (tbItem == null || _abilityType <= 0 || tbItem.Ability.Length <= _abilityType)
                return 0f;

            float ability = tbItem.Ability[_abilityType];
            if (0 < _reinforceCount && 0 < tbItem.ReinforceType)
            {
                tb_ItemReinforceEx[] reinforceList = tb_ItemReinforce.Manager.GetItemReinforceList(tbItem.ReinforceType);
                // Steps past the end of the reinforce list use its last entry. The rate is applied
                // once, not compounded: ability 100 at step 2 with that entry's rate 0.2 gives
                // 120.
                int step = Math.Min(_reinforceCount, reinforceList.Length);
                // An empty reinforce list leaves step at 0 and the ability unchanged.
                if (0 < step)
                    ability *= 1f + reinforceList[step - 1].AbilityIncRate;
            }

            return ability;
        }

        public float GetItemMainSubAbility(BF_Enum.eItemAbilityMainSubType _mainSub, int _itemType, int _itemIndex, int _reinforceCount)
        {
            int abilityType = GetItemAbilityType(_mainSub, _itemType);
            return 0 < abilityType ? GetItemAbility(_itemIndex, abilityType, _reinforceCount) : 0f;
        }

        /// <summary>
        /// The item's ability minus that of the equipped gear of the same type; positive is better.
        /// </summary>
        public float GetCompareEquipItemMainSubAbility(BF_Enum.eItemAbilityMainSubType _mainSub, ItemInfo _itemInfo)
        {
            float ability = GetItemMainSubAbility(_mainSub, _itemInfo.itemType, _itemInfo.itemIndex, _itemInfo.reinforceCount);
            // With nothing of that type equipped, the item's whole ability is returned.
            return ability - GetEquipMainSubAbility(_mainSub, _itemInfo.itemType);
        }

        public float GetCompareEquipItemMainSubAbility(BF_Enum.eItemAbilityMainSubType _mainSub, tb_Item _tbItem)
        {
            // A bare table row is compared as unreinforced (count 0).
            float ability = GetItemMainSubAbility(_mainSub, _tbItem.ItemType, _tbItem.Index, 0);
            return ability - GetEquipMainSubAbility(_mainSub, _tbItem.ItemType);
        }

        private float GetEquipMainSubAbility(BF_Enum.eItemAbilityMainSubType _mainSub, int _itemType)
        {
            ItemInfo equip = GameIoc.InventoryViewModel.GetEquipItemByType(_itemType);
            if (equip == null)
                return 0f;

            // The equipped item's own reinforce count is included, so the difference reflects its
            // reinforced value.
            return GetItemMainSubAbility(_mainSub, equip.itemType, equip.itemIndex, equip.reinforceCount);
        }
        #endregion

        #region 세트
        /// <summary>
        /// A set is complete when every equipped fishing gear belongs to it.
        /// </summary>
        public bool CheckItemSet(int _itemSetType)
        {
            // A set type of 0 or below means the item belongs to no set.
            if (_itemSetType <= 0)
                return false;

            for (int type = 1; type <= EQUIP_TYPE_COUNT; type++)
            {
                ItemInfo equip = GameIoc.InventoryViewModel.GetEquipItemByType(type);
                // One missing or different piece fails the whole set.
                if (equip == null || equip.itemSetType != _itemSetType)
                    return false;
            }

            return true;
        }

        public bool CheckEquipItemSet(BF_Enum.eItemType _itemType)
        {
            ItemInfo equip = GameIoc.InventoryViewModel.GetEquipItemByType((int)_itemType);
            // No gear of this type means no set.
            return equip != null && CheckItemSet(equip.itemSetType);
        }

        /// <summary>
        /// Gathers the options of the complete set of the equipped gear; all zero without one.
        /// </summary>
        public void SetItemSetAbility()
        {
            // Cleared first so that a broken set leaves all zeros rather than the previous sums.
            Array.Clear(_itemSetAbility, 0, _itemSetAbility.Length);

            // Checking the rod's set is enough, since CheckItemSet requires all four gear pieces
            // to share it.
            ItemInfo rod = GameIoc.InventoryViewModel.GetEquipItemByType((int)BF_Enum.eItemType.Fishing1_Rod);
            if (rod == null || CheckItemSet(rod.itemSetType) == false)
                return;

            tb_ItemSetOptionEx option = TableData.Instance.GetItemSetOption(rod.itemSetType);
            if (option == null)
                return;

            for (int i = 0; i < option.OptionAbilityType_Normalized.Length; i++)
            {
                int type = option.OptionAbilityType_Normalized[i];
                // Type 0 and types of 33 or above are skipped; a repeated type adds up, so two
                // entries of 0.05 give 0.1.
                if (0 < type && type < _itemSetAbility.Length)
                    _itemSetAbility[type] += option.OptionAbilityValue_Normalized[i];
            }
        }

        public float GetItemSetAbility(BF_Enum.eAbilityType _abilityType)
        {
            int type = (int)_abilityType;
            // An out-of-range type gives 0 instead of throwing.
            return 0 <= type && type < _itemSetAbility.Length ? _itemSetAbility[type] : 0f;
        }

        /// <summary>
        /// The first fishing gear type that is missing or worn out, or None when all can fish.
        /// </summary>
        public BF_Enum.eItemType CheckEquipItemForFishing()
        {
            for (int type = 1; type <= EQUIP_TYPE_COUNT; type++)
            {
                ItemInfo equip = GameIoc.InventoryViewModel.GetEquipItemByType(type);
                // A gear slot with nothing equipped is reported first for its type.
                if (equip == null)
                    return (BF_Enum.eItemType)type;

                // Default gear is not repairable, so its durability is ignored; repairable gear at
                // 0 or below blocks fishing.
                if (IsRepairableItem(equip.itemType, equip.itemIndex) && equip.durability <= 0)
                    return (BF_Enum.eItemType)type;
            }

            return BF_Enum.eItemType.None;
        }
        #endregion
    }
}
