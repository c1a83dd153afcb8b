/*
 * Draws the item header on the reinforcement screen: rarity background, frame and grade textures,
 * icon, tier, name, set mark and reinforce level. Open stores the table row, an optional owned
 * item and a close callback, then RefreshData draws everything from them.
 */
using System;
using BaseFrame;
using UnityEngine;
using UnityEngine.UI;
using DorteTor.Data;
using DorteTor;

namespace DorteTor
{
    public class ItemReinforce_ItemInfo : IBaseUi
    {
        #region Public Inspector
        [SerializeField]
        private AtlasImage iconItem;
        #endregion

        #region Private Variable
        private Action m_didOk;
        private tb_Item tbItem;
        private ItemInfo itemInfo;
        private int reinforce;
        #endregion

        #region Hierarchy
        private void Awake()
        {
            InitInternalLabel();
            InitInternalSprite();
            InitInternalTexture();
        }
        #endregion

        #region SET
        public void SetActive(bool _isActive)
        {
            gameObject.SetActive(_isActive);
        }
        #endregion

        #region GET
        #endregion

        /// <summary>
        /// _tbItem must be non-null because every texture and label reads it; _itemInfo may be
        /// null, which gives reinforce 0 and a hidden set mark.
        /// </summary>
        public void Open(tb_Item _tbItem, ItemInfo _itemInfo, Action _didOk = null)
        {
            SetActive(true);
            tbItem = _tbItem;
            itemInfo = _itemInfo;
            m_didOk = _didOk;

            RefreshData();
        }

        public void RefreshData()
        {
            if (itemInfo == null)
            {
                reinforce = 0;
            }
            else
            {
                reinforce = itemInfo.reinforceCount;
            }


            Textures["IconBg"].texture = BF_App.Instance.GetTextureIcon(BF_Enum.eIconType.ItemRarity_Bg, tbItem.Rarity);
            Textures["IconFrame"].texture = BF_App.Instance.GetTextureIcon(BF_Enum.eIconType.ItemRarity_Frame, tbItem.Rarity);
            Textures["Item_Grade"].texture = BF_App.Instance.GetTextureIcon(BF_Enum.eIconType.ItemRarity_Grade, tbItem.Rarity);
            iconItem.spriteName = ResourceHelper.ItemSpriteName(tbItem.Index);
            // The tier label is hidden when TierMatch is 0 or less, though its text is still
            // written, for example "T3".
            Labels["Text_Tier"].gameObject.SetActive(0 < tbItem.TierMatch);
            Labels["Text_Tier"].text = string.Format("T{0}", tbItem.TierMatch);
            Labels["Text_ItemName"].text = tbItem.GetName();

            Sprites["Image_Set"].gameObject.SetActive(false);
            // The set mark is shown only for an equipped item whose set type item data reports as
            // complete.
            if (itemInfo != null && itemInfo.isEquipment == true)
            {
                var isSet = BF_Singleton<BF_DataManager>.Instance.itemData.CheckItemSet(tbItem.ItemSetType);
                Sprites["Image_Set"].gameObject.SetActive(isSet);
            }

            // "+N" and its background appear only when reinforce is above 0, for example "+4".
            Sprites["Reinforce_bg"].gameObject.SetActive((0 < reinforce) ? true : false);
            Labels["Text_ItemReinforce"].gameObject.SetActive((0 < reinforce) ? true : false);
            Labels["Text_ItemReinforce"].text = string.Format("+{0}", reinforce);
        }

        /// <summary>
        /// Does not deactivate this object itself; it only invokes the stored callback, if there is
        /// one.
        /// </summary>
        public void OnBtnClose()
        {
            m_didOk.CallSafe();
        }
    }
}
