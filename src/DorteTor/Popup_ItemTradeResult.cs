/*
 * Shows the item a trade produced. Open fills the icon, rarity background and frame, name, and
 * enhancement badge from either the partner item table (PartnerItem tab) or the item table (other
 * tabs), then shows the popup with a freshly spawned parameter set.
 */
using BaseFrame;
using static BaseFrame.BF_Enum;
using DorteTor.Data;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

namespace DorteTor
{
    public class Popup_ItemTradeResult : PopupViewController
    {
        [SerializeField] RawImage iconBg;
        [SerializeField] AtlasImage icon;
        [SerializeField] RawImage iconFrame;
        [SerializeField] Text textItemName;
        [SerializeField] Image reinforceBg;// 레벨
        [SerializeField] Text textReinforce;// 레벨

        int itemIndex;
        int itemReinforce;
        int itemRarity;
        string itemName;


        private void Awake()
        {
            InitInternalButton();
            InitInternalLabel();
            InitInternalSprite();
        }

        /// <summary>
        /// Which result argument is read depends only on the tab. On the PartnerItem tab
        /// _resultPartnerItem must be set; on other tabs _resultItem must be set.
        /// </summary>
        public void Open(eItemTradeTabType _nowItemTradeTabType, eItemTradeSuccessType _itemTradeSuccessType, Service.Param.Item _resultItem, Service.Param.PartnerInven _resultPartnerItem)
        {
            if (_nowItemTradeTabType == eItemTradeTabType.PartnerItem)
            {
                itemIndex = _resultPartnerItem.item_idx;
                tb_PartnerItemEx tbPartnerItem = TableData.Instance.GetPartnerItem(itemIndex);
                itemRarity = tbPartnerItem.Rarity;
                // Partner items have no enhancement level, so the +N badge stays hidden for them.
                itemReinforce = 0;
                itemName = tbPartnerItem.GetName();

                icon.atlas = SingletonMonoBehaviour<AtlasManager>.Instance.GetAtlas(
                    AtlasManager.AtlasType.PartnerItem);
                icon.spriteName = ResourceHelper.PartnerItemSpriteName(itemIndex);
            }
            else
            {
                itemIndex = _resultItem.item_idx;
                tb_Item tbItem = TableData.Instance.GetItem(itemIndex);
                itemRarity = tbItem.Rarity;
                itemReinforce = _resultItem.reinforce;
                itemName = tbItem.GetName();

                icon.atlas = SingletonMonoBehaviour<AtlasManager>.Instance.GetAtlas(
                    AtlasManager.AtlasType.Item);
                icon.spriteName = ResourceHelper.ItemSpriteName(itemIndex);
            }

            iconBg.texture = BF_App.Instance.GetTextureIcon(eIconType.ItemRarity_Bg, itemRarity);
            iconFrame.texture = BF_App.Instance.GetTextureIcon(eIconType.ItemRarity_Frame, itemRarity);
            
            textItemName.text = itemName;

            // The badge and its text appear only for a level above 0. A level of 2, for example,
            // reads "+2".
            reinforceBg.gameObject.SetActive(0 < itemReinforce);
            textReinforce.gameObject.SetActive(0 < itemReinforce);
            textReinforce.text = string.Format("+{0}", itemReinforce);

            var param = FlowNavigationHelper.SpawnParam();
            // The parameter set is released straight after Show, so Show must not keep a reference
            // to it.
            Show(param);
            FlowNavigationHelper.DespawnParam(param);
        }

        public void OnBtnOk()
        {
            FlowNavigationHelper.Pop(this);
        }
    } // end ItemTradeResult
}
