/*
 * Keeps the client's copy of the partner room: partners, bag slots, fishbowls, raw statuses and
 * cheers. RequestPartnerRoom fills all of these, and the other request callbacks patch them once
 * the server answers. Skill and cheer descriptions are not stored from the server; they are
 * rebuilt on request from the saved PartnerStatus and the skill, buff and cheer tables. Most
 * skill, cheer, gift and upgrade calls work on the partner found by GetSelectedPartner. Material
 * counts come from the bag for partner items and from the player or inventory view models for
 * everything else.
 */
using System.Collections.Generic;
using System.Linq;
using BaseFrame;
using DorteTor.Data;
using DorteTor.Service;
using DorteTor.Service.Param;
using UniRx;
using UnityEngine.U2D;

namespace DorteTor
{
    /// <summary>
    /// The partners, their bag, fishbowls, skills and cheers, as the partner room reply sends them.
    /// Skill and cheer descriptions are built from the partner's state and the partner tables. One
    /// partner is selected; SelectedPartnerLevel follows its level.
    /// </summary>
    public class PartnerViewModel
    {
        /// <summary>
        /// Starts at 1 and is written whenever the selected partner's level is set, in
        /// UpdatePartnerInfo or SelectPartner; IsUpgradeable checks skill level needs against it.
        /// </summary>
        public readonly IntReactiveProperty SelectedPartnerLevel = new IntReactiveProperty(1);

        private readonly List<PartnerDesc> _partners = new List<PartnerDesc>();
        private readonly List<PartnerItemSlotDesc> _items = new List<PartnerItemSlotDesc>();
        private readonly List<PartnerFishBowlDesc> _fishBowls = new List<PartnerFishBowlDesc>();
        /// <summary>
        /// The last PartnerStatus received for each partner index; skill descriptions are built
        /// from it.
        /// </summary>
        private readonly Dictionary<int, PartnerStatus> _statuses = new Dictionary<int, PartnerStatus>();
        /// <summary>
        /// Cheer levels and selected flags as the server sent them; UpdateCheer keeps one entry per
        /// partner and cheer id.
        /// </summary>
        private readonly List<PartnerCheer> _cheers = new List<PartnerCheer>();
        /// <summary>
        /// Skill descriptions handed out so far, by partner index. Entries are refreshed in place
        /// and never replaced, so views keep a live reference.
        /// </summary>
        private readonly Dictionary<int, PartnerSkillDesc> _skills = new Dictionary<int, PartnerSkillDesc>();

        #region 파트너
        public PartnerDesc[] GetPartners()
        {
            // Returns a new array, so callers can't change the list itself; the PartnerDesc
            // objects inside are shared.
            return _partners.ToArray();
        }

        public PartnerDesc GetSelectedPartner()
        {
            // Returns null when no partner is marked selected.
            return _partners.Find(x => x.Selected);
        }

        public bool IshavePartnerCheck(int _partnerIndex)
        {
            return _partners.Exists(x => x.PartnerIndex == _partnerIndex);
        }

        public int GetPartnerLevel()
        {
            return SelectedPartnerLevel.Value;
        }

        public int GetPartnerLevel(int _partnerIndex)
        {
            PartnerDesc partner = _partners.Find(x => x.PartnerIndex == _partnerIndex);
            // Gives 0 for a partner that is not held.
            return partner == null ? 0 : partner.Level;
        }

        /// <summary>
        /// The name the player gave, or the table name before one is given.
        /// </summary>
        public string GetPartnerName(int _partnerIndex)
        {
            PartnerDesc partner = _partners.Find(x => x.PartnerIndex == _partnerIndex);
            if (partner != null && string.IsNullOrEmpty(partner.NickName) == false)
                return partner.NickName;

            // Also falls back to the table name for a partner that is not held.
            return TableData.Instance.GetPartner(_partnerIndex).GetName();
        }

        public void UpdatePartnerInfo(PartnerStatus _status)
        {
            if (_status == null)
                return;

            // A status for an unknown partner adds that partner and marks it new; a known partner
            // is updated in place.
            PartnerDesc partner = _partners.Find(x => x.PartnerIndex == _status.partner_idx);
            if (partner == null)
            {
                partner = new PartnerDesc { PartnerIndex = _status.partner_idx, Item = tb_Partner.Manager.GetItemByIndex(_status.partner_idx), IsNew = true };
                _partners.Add(partner);
            }

            // The raw status is kept so skill descriptions can be rebuilt from it later.
            _statuses[_status.partner_idx] = _status;
            partner.Level = _status.level;
            partner.Exp = _status.exp;
            partner.NickName = _status.nickname;
            partner.NameCheck = _status.name_check;
            partner.Selected = _status.selected;
            // Only the selected partner drives SelectedPartnerLevel; a status for another partner
            // leaves it as it is.
            if (partner.Selected)
                SelectedPartnerLevel.Value = partner.Level;
            // Skill descriptions already handed out are rebuilt at once so open views see the new
            // levels; a partner never asked for gets its description built on demand.
            if (_skills.ContainsKey(partner.PartnerIndex))
                CreateSkillDesc(partner);
        }

        /// <summary>
        /// Marks the given partner as selected and clears the flag on all others, then flags that
        /// partner's fishbowl through its reactive property so bound views update. It runs only
        /// from the change request's success callback.
        /// </summary>
        private void SelectPartner(int _partnerIndex)
        {
            foreach (PartnerDesc partner in _partners)
            {
                partner.Selected = partner.PartnerIndex == _partnerIndex;
                if (partner.Selected)
                    SelectedPartnerLevel.Value = partner.Level;
            }

            foreach (PartnerFishBowlDesc fishBowl in _fishBowls)
                fishBowl.Selected.Value = fishBowl.PartnerIndex == _partnerIndex;
        }

        public bool CheckNextNewPartner(int _partnerIndex)
        {
            PartnerDesc partner = _partners.Find(x => x.PartnerIndex == _partnerIndex);
            // False for a partner that is not held.
            return partner != null && partner.IsNew;
        }

        public void SetPartnerDisableNewIcon(int _partnerIndex)
        {
            PartnerDesc partner = _partners.Find(x => x.PartnerIndex == _partnerIndex);
            if (partner != null)
                partner.IsNew = false;
        }

        public bool CheckPartnerAllNewMark()
        {
            // True while any partner or any bag item still carries the new mark.
            return _partners.Exists(x => x.IsNew) || _items.Exists(x => x.IsNew);
        }
        #endregion

        #region 가방
        /// <summary>
        /// Wearable partner item types go to the Clothes tab, gifts to the Gift tab, and anything
        /// else to Etc.
        /// </summary>
        private static PartnerInventoryCategory GetCategory(int _itemType)
        {
            switch ((BF_Enum.eItemType)_itemType)
            {
                case BF_Enum.eItemType.Partner_Body:
                case BF_Enum.eItemType.Partner_Head:
                case BF_Enum.eItemType.Partner_Face:
                case BF_Enum.eItemType.Partner_Top:
                case BF_Enum.eItemType.Partner_Arm:
                case BF_Enum.eItemType.Partner_Hair:
                    return PartnerInventoryCategory.Clothes;
                case BF_Enum.eItemType.Partner_Gift:
                    return PartnerInventoryCategory.Gift;
                default:
                    return PartnerInventoryCategory.Etc;
            }
        }

        /// <summary>
        /// A stackable item (ItemStack above 1) grows its one slot; others take a slot each.
        /// </summary>
        public void AddItem(PartnerInven _item, bool _isNew = true)
        {
            if (_item == null)
                return;

            tb_PartnerItemEx record = TableData.Instance.GetPartnerItem(_item.item_idx);
            PartnerItemSlotDesc slot = null;
            // A record missing from the table counts as not stackable, so the item gets its own
            // slot with Exp 0.
            if (record != null && 1 < record.ItemStack)
                slot = _items.Find(x => x.Item.item_idx == _item.item_idx);

            if (slot != null)
            {
                slot.Item.count += _item.count;
                // A merged stack stays new if it was already new or the added items are; adding
                // with _isNew false never clears the mark.
                slot.IsNew |= _isNew;
                return;
            }

            _items.Add(new PartnerItemSlotDesc
            {
                Item = _item,
                Record = record,
                Exp = record == null ? 0 : record.GetExp,
                IsNew = _isNew
            });
        }

        public void RemoveItem(int _idx)
        {
            // Matches on the held entry's own idx, not the table index item_idx, and removes every
            // slot that has it.
            _items.RemoveAll(x => x.Item.idx == _idx);
        }

        public void RemoveStackItem(int _itemIndex, int _count)
        {
            // Takes from the first slot with this table index and drops the slot at 0 or below;
            // for example, removing 3 of 5 leaves 2, and removing all 5 removes the slot.
            PartnerItemSlotDesc slot = _items.Find(x => x.Item.item_idx == _itemIndex);
            if (slot == null)
                return;

            slot.Item.count -= _count;
            if (slot.Item.count <= 0)
                _items.Remove(slot);
        }

        public PartnerItemSlotDesc[] GetPartnerItems(PartnerInventoryCategory _category)
        {
            // The tab comes from the held entry's item_type, not from the table record.
            return _items.Where(x => GetCategory(x.Item.item_type) == _category).ToArray();
        }

        public PartnerItemPair[] GetPartnerItems(int _itemIndex)
        {
            // Returns every slot of one table index as the base pair type; items that are not
            // stackable can fill several slots.
            return _items.Where(x => x.Item.item_idx == _itemIndex).ToArray<PartnerItemPair>();
        }

        public bool IsNewItemInBag(PartnerInventoryCategory _category)
        {
            return _items.Exists(x => x.IsNew && GetCategory(x.Item.item_type) == _category);
        }

        public void SetPartenrInvenDisableNewIcon(PartnerInventoryCategory _category)
        {
            foreach (PartnerItemSlotDesc slot in _items)
            {
                // Clears the new mark only on slots in the given tab.
                if (GetCategory(slot.Item.item_type) == _category)
                    slot.IsNew = false;
            }
        }

        /// <summary>
        /// How many of a material the player holds: partner items from the bag, currencies from the
        /// player, other items from the inventory.
        /// </summary>
        public int GetCurrentNumnberOfMaterials(int _itemIndex, int _itemType)
        {
            // Partner items are summed over every bag slot of the index; for example, three single
            // slots of one item give 3.
            if (ResourceHelper.IsPartnerItemType(_itemType))
                return _items.Where(x => x.Item.item_idx == _itemIndex).Sum(x => x.Item.count);

            // Checked before the inventory, so consume item indexes read the player's amounts.
            if (ItemData.IsPlayerConsumeItem(_itemIndex))
                return GameIoc.PlayerViewModel.GetConsumeItemCount(_itemIndex);

            return GameIoc.InventoryViewModel.GetItemCount(_itemIndex, _itemType);
        }
        #endregion

        #region 어항
        public PartnerFishBowlDesc[] GetFishBowls()
        {
            return _fishBowls.ToArray();
        }

        public PartnerFishBowlDesc GetFishBowlById(int _fishBowlId)
        {
            return _fishBowls.Find(x => x.FishBowlId == _fishBowlId);
        }

        public PartnerFishBowlDesc GetFishBowlByPartnerIndex()
        {
            // Looks up the bowl of whichever partner is selected now.
            return GetFishBowlByPartnerIndex(GetSelectedPartner().PartnerIndex);
        }

        public PartnerFishBowlDesc GetFishBowlByPartnerIndex(int _partnerIndex)
        {
            return _fishBowls.Find(x => x.PartnerIndex == _partnerIndex);
        }

        /// <summary>
        /// Adds a bowl the first time its id is seen, then copies the partner, points and maximum
        /// from the server. Selected is worked out again from the current selected partner, so in
        /// RequestPartnerRoom the partners must be loaded before the bowls.
        /// </summary>
        public void ReplaceFishbowl(UserFishbowl _fishbowl)
        {
            if (_fishbowl == null)
                return;

            PartnerFishBowlDesc desc = GetFishBowlById(_fishbowl.fishbowl_id);
            if (desc == null)
            {
                desc = new PartnerFishBowlDesc { FishBowlId = _fishbowl.fishbowl_id, Item = TableData.Instance.Find<tb_PartnerFishBowl>(_fishbowl.fishbowl_id) };
                _fishBowls.Add(desc);
            }

            desc.PartnerIndex = _fishbowl.partner_idx;
            desc.Point = _fishbowl.point;
            desc.MaxPoint = _fishbowl.max_point;
            PartnerDesc selected = GetSelectedPartner();
            desc.Selected.Value = selected != null && selected.PartnerIndex == desc.PartnerIndex;
            UpdatePointNormalize(desc);
        }

        private static void UpdatePointNormalize(PartnerFishBowlDesc _desc)
        {
            // Point over MaxPoint; for example, 270 of 100 gives 2.7. A MaxPoint of 0 gives 0
            // instead of dividing by zero.
            _desc.PointNormalize.Value = 0 < _desc.MaxPoint ? _desc.Point / (float)_desc.MaxPoint : 0f;
        }

        /// <summary>
        /// Re-reads every bowl's fill after a level change.
        /// </summary>
        public void CheckLevelUpFishbowles()
        {
            // Recomputes only from the stored Point and MaxPoint; new values arrive through
            // ReplaceFishbowl.
            foreach (PartnerFishBowlDesc desc in _fishBowls)
                UpdatePointNormalize(desc);
        }
        #endregion

        #region 스킬
        private PartnerStatus GetStatusData(int _partnerIndex)
        {
            PartnerStatus status;
            // Null when no status has been received for the partner.
            return _statuses.TryGetValue(_partnerIndex, out status) ? status : null;
        }

        /// <summary>
        /// Builds upgrade materials from the table's parallel arrays, where index i of each array
        /// describes one material. A null index array gives none. Partner items also get their
        /// record, which UseMaterials uses to take them from the bag.
        /// </summary>
        private static PartnerMaterialDesc[] CreateMaterials(int[] _itemIndexes, int[] _itemTypes, int[] _counts)
        {
            if (_itemIndexes == null)
                return new PartnerMaterialDesc[0];

            List<PartnerMaterialDesc> materials = new List<PartnerMaterialDesc>();
            for (int i = 0; i < _itemIndexes.Length; i++)
            {
                // Entries with a non-positive index or count are skipped; for example, indexes
                // {501, 0} with counts {2, 0} give one material that needs 2.
                if (_itemIndexes[i] <= 0 || _counts[i] <= 0)
                    continue;

                materials.Add(new PartnerMaterialDesc
                {
                    ItemIndex = _itemIndexes[i],
                    ItemType = _itemTypes[i],
                    NeedAmount = _counts[i],
                    PartnerItem = ResourceHelper.IsPartnerItemType(_itemTypes[i]) ? TableData.Instance.GetPartnerItem(_itemIndexes[i]) : null
                });
            }

            return materials.ToArray();
        }

        /// <summary>
        /// Copies a table row into the shared detail type; a null record, such as a missing next
        /// level, gives null.
        /// </summary>
        private static PartnerSkillDetailDesc CreateDetail(tb_PartnerSkillActiveEx _record)
        {
            if (_record == null)
                return null;

            return new PartnerSkillDetailDesc
            {
                SkillIndex = _record.Index, SkillId = _record.SkillId, SkillLevel = _record.SkillLevel, PartnerLevel = _record.PartnerLevel,
                CostType = _record.CostType, CostAmount = _record.CostAmount, Abilities = _record.Ability, damage = _record.Damage,
                Statuseffect1 = _record.SkillStatuseffect, Statuseffect2 = _record.SkillStatuseffect2
            };
        }

        /// <summary>
        /// Works like the active version but also copies the skill time range.
        /// </summary>
        private static PartnerSkillDetailDesc CreateDetail(tb_PartnerSkillAutoEx _record)
        {
            if (_record == null)
                return null;

            return new PartnerSkillDetailDesc
            {
                SkillIndex = _record.Index, SkillId = _record.SkillId, SkillLevel = _record.SkillLevel, PartnerLevel = _record.PartnerLevel,
                CostType = _record.CostType, CostAmount = _record.CostAmount, Abilities = _record.Ability, damage = _record.Damage,
                Statuseffect1 = _record.SkillStatusEffect, Statuseffect2 = _record.SkillStatusEffect2,
                skillTimeMin = _record.SkillTimeMin, skillTimeMax = _record.SkillTimeMax
            };
        }

        /// <summary>
        /// The active skill always has a level; the held record is the level now.
        /// </summary>
        private PartnerCommonSkillDesc CreateActiveSkill(PartnerStatus _status)
        {
            // This partner's active skill levels in ascending SkillLevel order, so FirstOrDefault
            // is the lowest level.
            var records = TableData.Instance.Table<tb_PartnerSkillActiveEx>().Values
                .Where(x => x.PartnerIndex == _status.partner_idx).OrderBy(x => x.SkillLevel).ToList();
            // Uses the record whose Index the status holds; if none matches, the lowest level is
            // shown.
            tb_PartnerSkillActiveEx now = records.Find(x => x.Index == _status.active_skill_idx) ?? records.FirstOrDefault();
            // The record one SkillLevel higher; at the top level it is null, which leaves NextItem
            // null and Materials empty.
            tb_PartnerSkillActiveEx next = now == null ? null : records.Find(x => x.SkillLevel == now.SkillLevel + 1);
            int skillId = now == null ? 0 : now.SkillId;
            // Buff ids the server lists as unlocked; a missing list means none are.
            List<int> unlocked = _status.active_buffs ?? new List<int>();

            // Buffs are the buff records whose parent is this skill id, in ConditionLevel order;
            // each is unlocked when its id is in the status list.
            return new PartnerCommonSkillDesc
            {
                SkillId = skillId,
                SkillIndex = now == null ? 0 : now.Index,
                Level = now == null ? 0 : now.SkillLevel,
                Unlocked = true,
                Item = CreateDetail(now),
                NextItem = CreateDetail(next),
                Materials = next == null ? new PartnerMaterialDesc[0] : CreateMaterials(next.NeedItemIndex, next.NeedItemType, next.NeedItemCount),
                Buffs = TableData.Instance.Table<tb_PartnerSkillActiveBuffEx>().Values
                    .Where(x => x.ParentSkillId == skillId).OrderBy(x => x.ConditionLevel)
                    .Select(x => new PartnerSkillBuffDesc { SkillId = x.SkillId, ConditionLevel = x.ConditionLevel, Abilities = x.Ability, Unlocked = unlocked.Contains(x.SkillId) })
                    .ToArray()
            };
        }

        /// <summary>
        /// The auto skill is learnt once the partner reaches its first level's PartnerLevel; until
        /// then it is locked, Item is that first level and Level is 0.
        /// </summary>
        private PartnerCommonSkillDesc CreateAutoSkill(PartnerStatus _status)
        {
            var records = TableData.Instance.Table<tb_PartnerSkillAutoEx>().Values
                .Where(x => x.PartnerIndex == _status.partner_idx).OrderBy(x => x.SkillLevel).ToList();
            // Unlike the active skill, no match here means the skill is not learnt: now stays null
            // and next becomes the lowest level.
            tb_PartnerSkillAutoEx now = records.Find(x => x.Index == _status.auto_skill_idx);
            tb_PartnerSkillAutoEx next = now == null ? records.FirstOrDefault() : records.Find(x => x.SkillLevel == now.SkillLevel + 1);
            // Shows the level learnt, or else the first level to learn. For example, with levels 1
            // to 3 and none learnt, Item and NextItem are both level 1 and Level is 0.
            tb_PartnerSkillAutoEx shown = now ?? next;
            int skillId = shown == null ? 0 : shown.SkillId;
            List<int> unlocked = _status.auto_buffs ?? new List<int>();

            return new PartnerCommonSkillDesc
            {
                SkillId = skillId,
                SkillIndex = now == null ? 0 : now.Index,
                Level = now == null ? 0 : now.SkillLevel,
                Unlocked = now != null,
                Item = CreateDetail(shown),
                NextItem = CreateDetail(next),
                Materials = next == null ? new PartnerMaterialDesc[0] : CreateMaterials(next.NeedItemIndex, next.NeedItemType, next.NeedItemCount),
                Buffs = TableData.Instance.Table<tb_PartnerSkillAutoBuffEx>().Values
                    .Where(x => x.ParentSkillId == skillId).OrderBy(x => x.ConditionLevel)
                    .Select(x => new PartnerSkillBuffDesc { SkillId = x.SkillId, ConditionLevel = x.ConditionLevel, Abilities = x.Ability, Unlocked = unlocked.Contains(x.SkillId) })
                    .ToArray()
            };
        }

        /// <summary>
        /// Copies every field of a freshly built description into a kept one, so objects held by
        /// views change in place.
        /// </summary>
        private static void CopySkill(PartnerCommonSkillDesc _from, PartnerCommonSkillDesc _to)
        {
            _to.SkillId = _from.SkillId;
            _to.SkillIndex = _from.SkillIndex;
            _to.Level = _from.Level;
            _to.Unlocked = _from.Unlocked;
            _to.Item = _from.Item;
            _to.NextItem = _from.NextItem;
            _to.Buffs = _from.Buffs;
            _to.Materials = _from.Materials;
        }

        /// <summary>
        /// One skill description a partner, kept and refreshed in place when the partner's status
        /// changes, so that open views holding it show the new levels and buffs.
        /// </summary>
        private PartnerSkillDesc CreateSkillDesc(PartnerDesc _partner)
        {
            // A partner with no stored status gets an empty one whose skill indexes hold their
            // defaults and whose buff lists are null, so no buff shows as unlocked.
            PartnerStatus status = GetStatusData(_partner.PartnerIndex) ?? new PartnerStatus { partner_idx = _partner.PartnerIndex };
            PartnerSkillDesc desc = CreateSkillDesc(_partner, status);
            PartnerSkillDesc kept;
            // The first description built for a partner is cached and returned as it is.
            if (_skills.TryGetValue(_partner.PartnerIndex, out kept) == false)
            {
                _skills[_partner.PartnerIndex] = desc;
                return desc;
            }

            // Later builds write into the cached Active and Auto objects, but Passive becomes a
            // new array, so views must read it again through the description.
            CopySkill(desc.Active, kept.Active);
            CopySkill(desc.Auto, kept.Auto);
            kept.Passive = desc.Passive;
            return kept;
        }

        private PartnerSkillDesc CreateSkillDesc(PartnerDesc _partner, PartnerStatus _status)
        {
            // Passives are unlocked by the partner's level, not by the status, and are listed in
            // PartnerLevel order.
            return new PartnerSkillDesc
            {
                PartnerIndex = _partner.PartnerIndex,
                Active = CreateActiveSkill(_status),
                Auto = CreateAutoSkill(_status),
                Passive = TableData.Instance.Table<tb_PartnerSkillPassiveEx>().Values
                    .Where(x => x.PartnerIndex == _partner.PartnerIndex).OrderBy(x => x.PartnerLevel)
                    .Select(x => new PartnerPassiveSkillDesc { Item = x, Unlocked = x.PartnerLevel <= _partner.Level })
                    .ToArray()
            };
        }

        public PartnerSkillDesc GetPartnerSkill()
        {
            // Rebuilds the selected partner's skills on each call and returns the cached
            // description.
            return CreateSkillDesc(GetSelectedPartner());
        }

        public PartnerProfileDesc[] GetPartnerProfile()
        {
            // Building a profile for every partner also caches each one's skill description, which
            // UpdatePartnerInfo then keeps fresh.
            return _partners.Select(x => new PartnerProfileDesc
            {
                PartnerIndex = x.PartnerIndex,
                PartnerLevel = x.Level,
                PartnerNickName = x.NickName,
                Selected = x.Selected,
                Skill = CreateSkillDesc(x)
            }).ToArray();
        }

        private bool HasMaterials(PartnerMaterialDesc[] _materials)
        {
            // Each material compares its need with the held count; an empty list counts as held.
            return _materials.All(x => x.NeedAmount <= GetCurrentNumnberOfMaterials(x.ItemIndex, x.ItemType));
        }

        private bool IsUpgradeable(PartnerCommonSkillDesc _skill)
        {
            // The next level counts only when the selected partner's level reaches its
            // PartnerLevel, its cost is affordable and every material is held.
            if (_skill.NextItem != null && _skill.NextItem.PartnerLevel <= SelectedPartnerLevel.Value
                && GameIoc.PlayerViewModel.CompareConsumeItemCount(_skill.NextItem.CostType, _skill.NextItem.CostAmount)
                && HasMaterials(_skill.Materials))
                return true;

            // Otherwise a locked buff whose ConditionLevel is at or below the skill level is
            // enough; for example, a level 3 skill with a locked buff at condition 2 counts
            // without any materials.
            return _skill.Buffs.Any(x => x.Unlocked == false && x.ConditionLevel <= _skill.Level);
        }

        public bool IsActiveSkillNotifications()
        {
            return IsUpgradeable(GetPartnerSkill().Active);
        }

        public bool IsAutoSkillNotifications()
        {
            return IsUpgradeable(GetPartnerSkill().Auto);
        }

        /// <summary>
        /// The selected partner's abilities at its level (or all partners' summed), each with the
        /// selected cheer's bonus; types with nothing are left out unless _isAllStatus.
        /// </summary>
        public PartnerStatusInfo[] GetStatus(PartnerStatusFilter _filter, bool _isAllStatus)
        {
            // Indexed by ability type; slot 0 is never filled or listed, because both loops start
            // at 1.
            float[] values = new float[(int)BF_Enum.eAbilityType.End];
            // The selected filter sums only partners marked selected.
            IEnumerable<PartnerDesc> partners = _filter == PartnerStatusFilter.AllPartner ? _partners : _partners.Where(x => x.Selected);
            foreach (PartnerDesc partner in partners)
            {
                // Status rows are keyed by partner index and level; a partner with no row for its
                // level adds nothing.
                tb_PartnerStatusEx record = tb_PartnerStatus.Manager.GetItem(partner.PartnerIndex, partner.Level);
                if (record == null || record.Ability == null)
                    continue;

                // Stops at the shorter of the two arrays, so a short table row leaves the higher
                // types at 0.
                for (int i = 1; i < values.Length && i < record.Ability.Length; i++)
                    values[i] += record.Ability[i];
            }

            // The bonus comes from the selected partner's selected cheer, even when all partners
            // are summed.
            PartnerCheerDesc cheer = GetPartnerCheerData().FirstOrDefault(x => x.Selected);
            List<PartnerStatusInfo> infos = new List<PartnerStatusInfo>();
            for (int i = 1; i < values.Length; i++)
            {
                // Types past the end of the cheer record's ability array get no bonus.
                float extra = cheer != null && cheer.Item != null && i < cheer.Item.Ability.Length ? cheer.Item.Ability[i] : 0f;
                // A type with a value of 0 but a bonus of 0.1 is kept; only types where both are 0
                // are dropped.
                if (_isAllStatus == false && values[i] == 0f && extra == 0f)
                    continue;

                infos.Add(new PartnerStatusInfo
                {
                    Name = BF_DataManager.Instance.itemData.GetAbilityTypeName(i),
                    Type = (BF_Enum.eAbilityType)i,
                    Value = values[i],
                    ExtraValue = extra
                });
            }

            return infos.ToArray();
        }

        /// <summary>
        /// The icons of the buffs working now: the unlocked skill buffs and the selected cheer.
        /// </summary>
        public List<UniRx.Tuple<SpriteAtlas, string>> GetBuffSpriteIdList()
        {
            // Active skill buffs come first, then auto skill buffs, then the cheer, each as an
            // atlas and sprite name pair.
            List<UniRx.Tuple<SpriteAtlas, string>> list = new List<UniRx.Tuple<SpriteAtlas, string>>();
            PartnerSkillDesc skill = GetPartnerSkill();
            SpriteAtlas activeAtlas = AtlasManager.Instance.GetPartnerSkillBuffAtlas(BF_Enum.ePartnerSkillType.ActiveSkill);
            SpriteAtlas autoAtlas = AtlasManager.Instance.GetPartnerSkillBuffAtlas(BF_Enum.ePartnerSkillType.AutoSkill);
            foreach (PartnerSkillBuffDesc buff in skill.Active.Buffs.Where(x => x.Unlocked))
                list.Add(new UniRx.Tuple<SpriteAtlas, string>(activeAtlas, ResourceHelper.GetPartnerActiveSkillBuffName(buff.SkillId)));
            foreach (PartnerSkillBuffDesc buff in skill.Auto.Buffs.Where(x => x.Unlocked))
                list.Add(new UniRx.Tuple<SpriteAtlas, string>(autoAtlas, ResourceHelper.GetPartnerAutoSkillBuffName(buff.SkillId)));

            PartnerCheerDesc cheer = GetPartnerCheerData().FirstOrDefault(x => x.Selected);
            // Only a cheer the server marked selected adds an icon.
            if (cheer != null)
                list.Add(new UniRx.Tuple<SpriteAtlas, string>(AtlasManager.Instance.GetAtlas(AtlasManager.AtlasType.PartnerBuff), ResourceHelper.GetPartnerBuffName(cheer.CheerId)));

            return list;
        }
        #endregion

        #region 응원
        /// <summary>
        /// The selected partner's cheers, in id order.
        /// </summary>
        public PartnerCheerDesc[] GetPartnerCheerData()
        {
            PartnerDesc partner = GetSelectedPartner();
            // With no selected partner the result is empty and no table is read.
            if (partner == null)
                return new PartnerCheerDesc[0];

            var records = TableData.Instance.Table<tb_PartnerCheerEx>().Values.Where(x => x.PartnerIndex == partner.PartnerIndex).ToList();
            // One description for each distinct CheerId among this partner's records, in ascending
            // id order.
            return records.Select(x => x.CheerId).Distinct().OrderBy(x => x).Select(cheerId =>
            {
                PartnerCheer held = _cheers.Find(x => x.partner_idx == partner.PartnerIndex && x.cheer_id == cheerId);
                // A cheer with no server entry is level 0 and locked; its Item falls back to the
                // next level's record when no record exists for its current level.
                int level = held == null ? 0 : held.cheer_lv;
                tb_PartnerCheerEx now = records.Find(x => x.CheerId == cheerId && x.CheerLv == level);
                // The record one level higher; at the top level it is null and Materials is empty.
                tb_PartnerCheerEx next = records.Find(x => x.CheerId == cheerId && x.CheerLv == level + 1);
                return new PartnerCheerDesc
                {
                    CheerId = cheerId,
                    CheerLv = level,
                    PartnerIndex = partner.PartnerIndex,
                    Selected = held != null && held.selected,
                    Unlocked = 0 < level,
                    Item = now ?? next,
                    NextItem = next,
                    Materials = next == null ? new PartnerMaterialDesc[0] : CreateMaterials(next.NeedItemIndex, next.NeedItemType, next.NeedItemCount)
                };
            }).ToArray();
        }

        public bool IsItCheerUpgradeable()
        {
            // True when any cheer has a next level with an affordable cost and all materials held.
            return GetPartnerCheerData().Any(x => x.NextItem != null
                && GameIoc.PlayerViewModel.CompareConsumeItemCount(x.NextItem.CheerCostType, x.NextItem.CheerCostCount)
                && HasMaterials(x.Materials));
        }

        /// <summary>
        /// Subtracts spent materials locally after the server has accepted an upgrade: partner
        /// items from the bag, others through the inventory view model. Callers pass the array
        /// taken before the request, because UpdatePartnerInfo in the same callback has already
        /// swapped the description's Materials for the following level's.
        /// </summary>
        private void UseMaterials(PartnerMaterialDesc[] _materials)
        {
            foreach (PartnerMaterialDesc material in _materials)
            {
                if (material.PartnerItem != null)
                    RemoveStackItem(material.ItemIndex, material.NeedAmount);
                else
                    GameIoc.InventoryViewModel.RemoveStackItemCount(material.ItemIndex, material.NeedAmount);
            }
        }

        private void UpdateCheer(PartnerCheer _cheer)
        {
            if (_cheer == null)
                return;

            // Replaces any entry for the same partner and cheer id, so each pair appears only
            // once.
            _cheers.RemoveAll(x => x.partner_idx == _cheer.partner_idx && x.cheer_id == _cheer.cheer_id);
            _cheers.Add(_cheer);
        }
        #endregion

        #region 요청
        /// <summary>
        /// Replaces the partners, the bag and the fishbowls with the server's.
        /// </summary>
        public WaitForResponse RequestPartnerRoom()
        {
            var service = PartnerRoomService.Spawn();
            return service.Request(true).OnSuccess(res =>
            {
                // Partner indexes held before this reply, used below to keep the new mark only on
                // partners that have just appeared.
                List<int> known = _partners.Select(x => x.PartnerIndex).ToList();
                _partners.Clear();
                _items.Clear();
                _fishBowls.Clear();
                // _skills is not cleared, so cached skill descriptions are refreshed by
                // UpdatePartnerInfo instead of being replaced.
                _statuses.Clear();

                foreach (PartnerStatus status in res.partners)
                {
                    UpdatePartnerInfo(status);
                    // When no partner was held before, no partner is marked new; later, only
                    // partners absent before keep the mark that UpdatePartnerInfo set.
                    if (known.Contains(status.partner_idx) || known.Count == 0)
                        SetPartnerDisableNewIcon(status.partner_idx);
                }

                // Items from the room reply never carry the new mark.
                foreach (PartnerInven item in res.partner_invens)
                    AddItem(item, false);

                // Fishbowls come after the partners so that ReplaceFishbowl can see which partner
                // is selected.
                foreach (UserFishbowl fishbowl in res.user_fishbowls)
                    ReplaceFishbowl(fishbowl);

                // Cheers are cleared only here; each one is then added through UpdateCheer.
                _cheers.Clear();
                foreach (PartnerCheer cheer in res.partner_cheers)
                    UpdateCheer(cheer);
            });
        }

        public WaitForResponse RequestPartnerChange(int _partnerIndex)
        {
            var service = PartnerChangeService.Spawn();
            service.Context.partner_idx = _partnerIndex;
            return service.Request(true).OnSuccess(res =>
            {
                // The local selection changes only after the server has accepted it.
                SelectPartner(_partnerIndex);
            });
        }

        /// <summary>
        /// Names the selected partner; the answer holds its name and the player's coral after the cost.
        /// </summary>
        public WaitForResponse RequestPartnerNickname(string _nickname)
        {
            var service = PartnerNicknameService.Spawn();
            service.Context.partner_idx = GetSelectedPartner().PartnerIndex;
            service.Context.nickname = _nickname;
            return service.Request(true).OnSuccess(res =>
            {
                GameIoc.PlayerViewModel.UpdatePlayer(res.player);
                UpdatePartnerInfo(res.partner_status);
            });
        }

        /// <summary>
        /// Gives the selected partner every bag item with a GiftAmount; the server answers the
        /// partner's new affection and the bag after the gift.
        /// </summary>
        public WaitForResponse RequestGiveToGift(PartnerItemSlotDesc[] _slots)
        {
            var service = PartnerGiftService.Spawn();
            service.Context.partner_idx = GetSelectedPartner().PartnerIndex;
            // The two lists run in parallel, pairing the n-th held entry idx with the n-th count;
            // slots with no amount are left out.
            service.Context.user_partner_item_idxs = new List<int>();
            service.Context.counts = new List<int>();
            foreach (PartnerItemSlotDesc slot in _slots)
            {
                if (slot.GiftAmount.Value <= 0)
                    continue;

                service.Context.user_partner_item_idxs.Add(slot.Item.idx);
                service.Context.counts.Add(slot.GiftAmount.Value);
            }

            return service.Request(true).OnSuccess(res =>
            {
                UpdatePartnerInfo(res.partner_status);
                foreach (PartnerItemSlotDesc slot in _slots)
                {
                    if (slot.GiftAmount.Value <= 0)
                        continue;

                    // Local counts drop by the amounts given, and each amount goes back to 0; for
                    // example, giving 2 of 5 leaves 3, while giving all 5 removes the slot.
                    slot.Item.count -= slot.GiftAmount.Value;
                    slot.GiftAmount.Value = 0;
                    if (slot.Item.count <= 0)
                        _items.Remove(slot);
                }
            });
        }

        /// <summary>
        /// Raises the active skill to the next level; the server answers the partner's new skills.
        /// </summary>
        public WaitForResponse RequestActiveSkillEnhance(int _nextSkillIndex)
        {
            // The materials are read from the current description before the request, since the
            // callback rebuilds that description for the next level.
            return RequestSkillEnhance(BF_Enum.ePartnerSkillType.ActiveSkill, GetPartnerSkill().Active.Materials, _nextSkillIndex);
        }

        public WaitForResponse RequestAutoSkillEnhance(int _nextSkillIndex)
        {
            return RequestSkillEnhance(BF_Enum.ePartnerSkillType.AutoSkill, GetPartnerSkill().Auto.Materials, _nextSkillIndex);
        }

        private WaitForResponse RequestSkillEnhance(BF_Enum.ePartnerSkillType _skillType, PartnerMaterialDesc[] _materials, int _nextSkillIndex)
        {
            var service = PartnerSkillEnhanceService.Spawn();
            service.Context.partner_idx = GetSelectedPartner().PartnerIndex;
            service.Context.skill_type = (int)_skillType;
            service.Context.skill_idx = _nextSkillIndex;
            return service.Request(true).OnSuccess(res =>
            {
                // The cost arrives in the server's player record, while the materials are only
                // subtracted locally.
                GameIoc.PlayerViewModel.UpdatePlayer(res.player);
                UpdatePartnerInfo(res.partner_status);
                UseMaterials(_materials);
            });
        }

        public WaitForResponse RequestActiveSkillBuffEnhance(int _skillId, int _buffSkillId)
        {
            return RequestSkillBuffEnhance(BF_Enum.ePartnerSkillType.ActiveSkill, _skillId, _buffSkillId);
        }

        public WaitForResponse RequestAutoSkillBuffEnhance(int _skillId, int _buffSkillId)
        {
            return RequestSkillBuffEnhance(BF_Enum.ePartnerSkillType.AutoSkill, _skillId, _buffSkillId);
        }

        private WaitForResponse RequestSkillBuffEnhance(BF_Enum.ePartnerSkillType _skillType, int _skillId, int _buffSkillId)
        {
            var service = PartnerSkillBuffUnlockService.Spawn();
            service.Context.partner_idx = GetSelectedPartner().PartnerIndex;
            service.Context.skill_type = (int)_skillType;
            service.Context.skill_id = _skillId;
            service.Context.buff_skill_id = _buffSkillId;
            // A buff unlock updates only the player and the status; no materials are spent here.
            return service.Request(true).OnSuccess(res =>
            {
                GameIoc.PlayerViewModel.UpdatePlayer(res.player);
                UpdatePartnerInfo(res.partner_status);
            });
        }

        /// <summary>
        /// Makes another cheer of the selected partner the one in use.
        /// </summary>
        public WaitForResponse RequestChangeCheer(int _cheerId)
        {
            int partnerIndex = GetSelectedPartner().PartnerIndex;
            var service = PartnerCheerChangeService.Spawn();
            service.Context.partner_idx = partnerIndex;
            service.Context.cheer_id = _cheerId;
            return service.Request(true).OnSuccess(res =>
            {
                // Only this partner's cheer entries change; partnerIndex was captured when the
                // request was built, so a later change of selection does not affect it.
                foreach (PartnerCheer cheer in _cheers.Where(x => x.partner_idx == partnerIndex))
                    cheer.selected = cheer.cheer_id == _cheerId;
            });
        }

        /// <summary>
        /// Unlocks or raises a cheer, spending its next level's cost and materials.
        /// </summary>
        public WaitForResponse RequestCheerEnhance(PartnerCheerDesc _cheerDesc)
        {
            var service = PartnerCheerEnhanceService.Spawn();
            // Uses the partner stored in the cheer description, not the current selection.
            service.Context.partner_idx = _cheerDesc.PartnerIndex;
            service.Context.cheer_id = _cheerDesc.CheerId;
            return service.Request(true).OnSuccess(res =>
            {
                GameIoc.PlayerViewModel.UpdatePlayer(res.player);
                UpdateCheer(res.partner_cheer);
                // Spends the materials held in the description passed in, which are those of the
                // level just bought.
                UseMaterials(_cheerDesc.Materials);
            });
        }

        /// <summary>
        /// Takes the rewards of a full fishbowl; the bowl keeps what is left over.
        /// </summary>
        public WaitForResponse<PartnerFishBowlRewardService, PartnerFishBowlRewardService.ResponseContext> RequestFishBowlGift(int _fishBowlId)
        {
            var service = PartnerFishBowlRewardService.Spawn();
            service.Context.fishbowl_id = _fishBowlId;
            return service.Request(true).OnSuccess(res =>
            {
                GameIoc.PlayerViewModel.UpdatePlayer(res.player);
                // The bowl's points after the reward replace the old ones.
                ReplaceFishbowl(res.user_fishbowl);

                if (res.drop_items != null)
                {
                    foreach (Item item in res.drop_items)
                        GameIoc.InventoryViewModel.AddItem(item, 1);
                }

                if (res.drop_partner_invens != null)
                {
                    // Dropped partner items go into the bag with the new mark.
                    foreach (PartnerInven item in res.drop_partner_invens)
                        AddItem(item);
                }
            });
        }
        #endregion
    }
}
