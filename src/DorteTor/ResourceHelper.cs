/*
 * Turns item types and item indexes into sprite names, display names, atlases, Resources textures
 * and shop types. The item-type methods share one set of ranges: types up to 11 and type 21
 * resolve to the general item table, the Item atlas and "Item_" names; types 31 to 41 resolve to
 * the partner item table, the PartnerItem atlas and "Partner_Item_" names; other types give an
 * empty string or null. GetRewardItemTuple works from an index alone, trying mission items, then
 * four special reward indexes, then the partner index threshold, and otherwise the item table. The
 * strings built here must match sprite names in the atlases and asset paths under Resources.
 */
using System;
using UnityEngine;
using UnityEngine.U2D;
using UniRx;
using static BaseFrame.BF_Enum;
using System.Linq;
using DorteTor.Data;
using BaseFrame;

namespace DorteTor
{
    public static class ResourceHelper
    {
        /// <summary>
        /// index로 이미지명 가져오기
        /// </summary>
		public static string ItemSpriteName(int itemIndex)
        {
			// For example, itemIndex 1001 gives "Item_1001"; the index is used as is, with no
			// padding.
			return string.Format("Item_{0}", itemIndex);
		}
		public static string PartnerItemSpriteName(int itemIndex)
		{
			return string.Format("Partner_Item_{0}", itemIndex);
		}
        //현재 inspector에 묶어둔 구분
		public static string CoinShopSpriteName(int itemIndex)
        {
			return string.Format("CoinShop_{0}", itemIndex);
		}
		public static string ShopSpriteName(int itemIndex)
		{
			return string.Format("Shop_{0}", itemIndex);
		}
        public static string TeckSpriteName(int teckIndex)
        {
            return string.Format("tag_{0}", teckIndex);
        }

        /// <summary>
        /// itemType, itemIndex로 이미지명 가져오기
        /// 등비수열 아이템은 아이템Type을 모두 별도로 만든다
        /// </summary>
        public static string ItemSpriteName(int itemType, int itemIndex)
        {
            // The checks run in order, so the "<= 11" test takes every type below 12, negatives
            // included. Types 0 to 11 and 21 all give the same "Item_" name.
            if (itemType == 0) //!< 기본통화
            {
                return ItemSpriteName(itemIndex);
            }
            else if (itemType <= 11) //!< 미끼1 ~ 승급티켓
            {
                return ItemSpriteName(itemIndex);
            }
            else if (itemType == 21) //!< 포인트
            {
                return ItemSpriteName(itemIndex);
            }
            else if (31 <= itemType && itemType <= 41) //!< 파트너 성장재료 ~ 파트너 진화재료
            {
                return PartnerItemSpriteName(itemIndex);
            }

            // Types 12 to 20, 22 to 30 and anything above 41 reach this point and get an empty
            // name.
            return string.Empty;
        }


        /// <summary>
        /// itemType, itemIndex로 아이템이름 가져오기
        /// 등비수열 아이템은 아이템Type을 모두 별도로 만든다
        /// </summary>
        public static string ItemName(int itemType, int itemIndex)
        {
            if (itemType == 0) //!< 기본통화
            {
                // Currency names come from a localization key built from the index; for example,
                // index 3 looks up "Common_ConsumeItemName_3". The other branches read the name
                // from a table row instead.
                return BF_Localization.Instance.GetText("Common_ConsumeItemName_" + itemIndex, eTextCategory.Common);
            }
            else if (itemType <= 11) //!< 미끼1 ~ 승급티켓
            {
                return tb_Item.Manager.GetItemByIndex(itemIndex).GetName();
            }
            else if (itemType == 21) //!< 포인트
            {
                return tb_Item.Manager.GetItemByIndex(itemIndex).GetName();
            }
            else if (31 <= itemType && itemType <= 41) //!< 파트너 성장재료 ~ 파트너 진화재료
            {
                return tb_PartnerItem.Manager.GetItemByIndex(itemIndex).GetName();
            }

            return string.Empty;
        }

        /// <summary>
        /// itemType에 따라 Atlas불러오기
        /// </summary>
		public static SpriteAtlas ItemSpriteAtlas(int itemType) {

            // Uses the same ranges as ItemSpriteName, so the atlas chosen here matches the sprite
            // name built there for the same type.
            if (itemType == 0) //!< 기본통화
            {
				return SingletonMonoBehaviour<AtlasManager>.Instance.GetAtlas(AtlasManager.AtlasType.Item);
            }
            else if (itemType <= 11) //!< 미끼1 ~ 승급티켓
            {
				return SingletonMonoBehaviour<AtlasManager>.Instance.GetAtlas(AtlasManager.AtlasType.Item);
            }
            else if (itemType == 21) //!< 포인트
            {
				return SingletonMonoBehaviour<AtlasManager>.Instance.GetAtlas(AtlasManager.AtlasType.Item);
            }
            else if (31 <= itemType && itemType <= 41) //!< 파트너 성장재료 ~ 파트너 진화재료
            {
				return SingletonMonoBehaviour<AtlasManager>.Instance.GetAtlas(AtlasManager.AtlasType.PartnerItem);
            }

            // Types outside the handled ranges give null, so a caller must check before reading a
            // sprite from the atlas.
            return null;
		}

        /// <summary>
        /// The sprite name uses the enum member's name, not its number. Types whose values are 5 to
        /// 8 all share "Item_Capsule"; any other type gives "Item_" plus its enum name.
        /// </summary>
        public static string DefaultEquipIconSpriteName(eItemType itemType) {
            var itemIndex = itemType.ToString();
            if (5 <= (int)itemType && (int)itemType <= 8)
                itemIndex = "Capsule";

            return string.Format("Item_{0}", itemIndex);
        }

        #region PartnerTexture
        /// <summary>
        /// 파트너 패시브 스킬 이름 가져오기
        /// </summary>
        public static string GetPartnerPassiveSkillName(int itemIndex) {
            return string.Format("Partner_Passive_{0}", itemIndex);
        }

        /// <summary>
        /// 파트너 액티브 스킬 이름 가져오기
        /// </summary>
        public static string GetPartnerActiveSkillName(int itemIndex) {
            return string.Format("Partner_Active_{0}", itemIndex);
        }

        /// <summary>
        /// 파트너 액티브 스킬 버프 이름 가져오기
        /// </summary>
        public static string GetPartnerActiveSkillBuffName(int itemIndex) {
            return string.Format("Partner_ActiveBuff_{0}", itemIndex);
        }

        /// <summary>
        /// 파트너 오토 스킬 이름 가져오기
        /// </summary>
        public static string GetPartnerAutoSkillName(int itemIndex) {
            return string.Format("Partner_Auto_{0}", itemIndex);
        }

        /// <summary>
        /// 파트너 오토 스킬 버프 이름 가져오기
        /// </summary>
        public static string GetPartnerAutoSkillBuffName(int itemIndex) {
            return string.Format("Partner_AutoBuff_{0}", itemIndex);
        }


        /// <summary>
        /// 파트너 버프 이름 가져오기
        /// </summary>
        public static string GetPartnerBuffName(int itemIndex) {
            return string.Format("Partner_Buff_{0}", itemIndex);
        }

        /// <summary>
        /// 파트너 어항 이름 가져오기
        /// </summary>
        public static string GetPartnerFishBowlName(int itemIndex) {
            return string.Format("Partner_FishBowl_{0}", itemIndex);
        }

        /// <summary>
        /// 파트너 아이템인지 ItemType으로 찾는 방법
        /// </summary>
        public static bool IsPartnerItemFromType(int itemType) {
            // Same 31 to 41 range as IsPartnerItemType and the partner branches above.
            return 31 <= itemType && itemType <= 41;
        }


        /// <summary>
        /// Tests the item index against a threshold, not the item type, so it works when only an
        /// index is known, as in GetRewardItemTuple.
        /// </summary>
        public static bool IsPartnerItemFromIndex(int itemIndex)
        {
            return BF_Define.FIRST_PARTNER_ITEM_INDEX <= itemIndex;
        }

        /// <summary>
        /// 파트너 Texture 가져오기
        /// </summary>
        public static Texture2D GetPartnerTexture(ePartnerTexture type, int index, int _emotion = 0) {
			// Builds a path relative to a Resources folder for the given texture kind. For
			// PartnerSmall, an _emotion of 0 gives the plain thumbnail; otherwise the emotion is
			// appended, so index 12 with emotion 2 gives "PartnerThumbnail_Small_12_2". Buff and
			// Cheer load the same path.
			string path = string.Empty;
			switch (type) {
				case ePartnerTexture.PartnerBig:
					path = string.Format("Icon/storyMission/storyCharacter_{0}", index);
					break;
				case ePartnerTexture.PartnerSmall:
                    if (_emotion == 0)
					    path = string.Format("Icon/partner/ThumbnailSmall/PartnerThumbnail_Small_{0}", index);
                    else
                        path = string.Format("Icon/partner/ThumbnailSmall/PartnerThumbnail_Small_{0}_{1}", index, _emotion);

					break;
				case ePartnerTexture.Buff:
					path = string.Format("Icon/partner/buff/Partner_Buff_{0}", index);
					break;
				case ePartnerTexture.Cheer:
					path = string.Format("Icon/partner/buff/Partner_Buff_{0}", index);
					break;
				case ePartnerTexture.FishBowl:
					path = string.Format("Icon/partner/fishBowl/Partner_FishBowl_{0}", index);
					break;
				case ePartnerTexture.Item:
					path = string.Format("Icon/partner/item/item/Partner_Item_{0}", index);
					break;
				case ePartnerTexture.SkillPassive:
					path = string.Format("Icon/partner/skill/passive/Partner_Passive_{0}", index);
					break;
				case ePartnerTexture.SkillActive:
					path = string.Format("Icon/partner/skill/active/Partner_Active_{0}", index);
					break;
				case ePartnerTexture.SkillAuto:
					path = string.Format("Icon/partner/skill/auto/Partner_Auto_{0}", index);
					break;
				case ePartnerTexture.SkillActiveBuff:
					path = string.Format("Icon/partner/skill/activeBuff/Partner_ActiveBuff_{0}", index);
					break;
				case ePartnerTexture.SkillAutoBuff:
					path = string.Format("Icon/partner/skill/autoBuff/Partner_AutoBuff_{0}", index);
					break;
			}

			// Resources.Load returns null when no Texture2D exists at the path, so callers get
			// null for unknown indexes.
			Texture2D tex = Resources.Load<Texture2D>(path);
			return tex;
		}
        #endregion

        #region MapTexture
        /// <summary>
        /// Map Small 이름, 검정 UI용
        /// </summary>
        public static string GetMapSmallName(int index) {
            // For example, index 4 gives "MapSmall_4".
            return "MapSmall_" + index;
        }
        #endregion

        #region RewardItem
        /// <summary>
        /// RewardItem ( Sprite Atlas Name, Item Prefab Name, Bg Texture ) 가져오기
        /// </summary>
        public static UniRx.Tuple<SpriteAtlas, string, Texture2D> GetRewardItemTuple(int dropItemIndex)
        {
            string itemPrefabName = null;
            Texture2D bgTexture = null;
            SpriteAtlas atlas = null;

            // The mission item table is copied to a list and searched linearly on every call.
            var missionItems = TableData.Instance.GetMissionItemRaw().Values.ToList();
            var missionItem = missionItems.Find(x => x.Index == dropItemIndex);

            if (missionItem != null)
            {
                // Mission items always use the Normal-grade background, whatever their rarity.
                bgTexture = BF_App.Instance.GetTextureIcon(eIconType.ItemRarity_Bg, (int)eItemGrade.Normal );
                atlas = SingletonMonoBehaviour<AtlasManager>.Instance.GetAtlas(AtlasManager.AtlasType.Item);
                itemPrefabName = ResourceHelper.ItemSpriteName(dropItemIndex);
            }
            else
            {
                tb_Item itemInfo = null;

                // These four special reward indexes are tested before the partner-index check, so
                // they always use the general item table and the Item atlas.
                if (dropItemIndex == (int)eSpecialReward.CoinToEquipTender || dropItemIndex == (int)eSpecialReward.CoinToBuileOre ||
                    dropItemIndex == (int)eSpecialReward.CoinToGearBolt || dropItemIndex == (int)eSpecialReward.CoinToFishingPole)
                {
                    itemInfo = tb_Item.Manager.GetItemByIndex(dropItemIndex);
                    bgTexture = BF_App.Instance.GetTextureIcon(eIconType.ItemRarity_Bg, itemInfo.Rarity);
                    atlas = SingletonMonoBehaviour<AtlasManager>.Instance.GetAtlas(AtlasManager.AtlasType.Item);
                    itemPrefabName = ResourceHelper.ItemSpriteName(dropItemIndex);
                }
                else if (ResourceHelper.IsPartnerItemFromIndex(dropItemIndex))
                {
                    var partnerItemInfo = tb_PartnerItem.Manager.GetItemByIndex(dropItemIndex);
                    bgTexture = BF_App.Instance.GetTextureIcon(eIconType.ItemRarity_Bg, partnerItemInfo.Rarity);
                    atlas = SingletonMonoBehaviour<AtlasManager>.Instance.GetAtlas(AtlasManager.AtlasType.PartnerItem);
                    itemPrefabName = ResourceHelper.PartnerItemSpriteName(dropItemIndex);
                }
                else
                {
                    // Any index that is not a mission item, a special reward or above the partner
                    // threshold is looked up in the general item table.
                    itemInfo = tb_Item.Manager.GetItemByIndex(dropItemIndex);
                    bgTexture = BF_App.Instance.GetTextureIcon(eIconType.ItemRarity_Bg, itemInfo.Rarity);
                    atlas = SingletonMonoBehaviour<AtlasManager>.Instance.GetAtlas(AtlasManager.AtlasType.Item);
                    itemPrefabName = ResourceHelper.ItemSpriteName(dropItemIndex);
                }
            }

            // The tuple is ordered atlas, sprite name, background texture; callers read it by
            // position.
            var returnTuple = new UniRx.Tuple<SpriteAtlas, string, Texture2D>(atlas, itemPrefabName, bgTexture);
            return returnTuple;
            
        }
        #endregion

        #region Item Type
        /// <summary>
        /// ShopType 얻어오기
        /// </summary>
        public static ShopType ItemTypeToShopType(eItemType itemType) {
            // Stays None when the type matches none of the three checks.
            ShopType returnType = ShopType.None;

            // Only the type equal to eItemType.CurrencyItem counts as currency; type 21, which the
            // sprite methods treat as an item, matches none of these checks and gives None.
            if (IsCurrencyItemType((int)itemType)) {
                returnType = ShopType.Currency;
            }
            else if (IsItemType((int)itemType)) {
                returnType = ShopType.Item;
            }
            else if (IsPartnerItemType((int)itemType)) {
                returnType = ShopType.PartnerItem;
            }

            return returnType;
        }

        public static bool IsCurrencyItemType(int itemType) {
            return itemType == (int)eItemType.CurrencyItem;
        }

        public static bool IsItemType(int itemType) {
            // Types 1 to 11; unlike the "<= 11" branches above, 0 and negative values are
            // excluded.
            return 1 <= itemType && itemType <= 11;
        }

        public static bool IsPartnerItemType(int itemType) {
            return 31 <= itemType && itemType <= 41;
        }
        #endregion
    }
}
