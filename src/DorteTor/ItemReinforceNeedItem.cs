/*
 * One slot showing the item a reinforcement row consumes: either a stack counted from the
 * inventory, or a single item the player must pick. It sets isReadyItem and calls its cost panel's
 * SetBtnReinforceStatus whenever readiness becomes known, so the panel can combine it with the
 * currency checks. For single items, OnBtnSelectItem opens a selection list. The callback stores
 * the picked ItemInfo, whose uid GetSelectItemUid later hands to the request.
 */
using UnityEngine;
using UnityEngine.UI;
using BaseFrame;
using DorteTor;
using DorteTor.Data;

namespace DorteTor
{
    public class ItemReinforceNeedItem : MonoBehaviour
    {
        [SerializeField]
        private ItemReinforceCostType_Item itemReinforceCostType_Item;
        [SerializeField]
        private RawImage iconBg;
        [SerializeField]
        private AtlasImage icon;
        [SerializeField]
        private RawImage iconFrame;
        [SerializeField]
        private Text textItemCount;
        [SerializeField]
        private Image reinforceBg;
        [SerializeField]
        private Text textReinforceCount;

        [SerializeField]
        private GameObject blindObj;

        [SerializeField]
        private Button btnSelectItem;

        private tb_ItemReinforceEx tbItemReinforce;
        private eItemReinforceNeedItemType eNeedItemType;
        [HideInInspector]
        public bool isReadyItem;
        private tb_Item tbItem;
        private ItemInfo selectItemInfo;
        public void SetActive(bool _isActive)
        {
            gameObject.SetActive(_isActive);
        }

        public void SetData(tb_ItemReinforceEx _tbItemReinforce, eItemReinforceNeedItemType _eNeedItemType)
        {
            SetActive(true);

            tbItemReinforce = _tbItemReinforce;
            eNeedItemType = _eNeedItemType;
            // Readiness and any previous pick are reset on every SetData, so a single-item slot
            // always starts unready.
            isReadyItem = false;

            tbItem = TableData.Instance.GetItem(tbItemReinforce.CostItemIndex);
            int itemRarity = tbItem.Rarity;
            selectItemInfo = null;

            iconBg.texture = BF_App.Instance.GetTextureIcon(BF_Enum.eIconType.ItemRarity_Bg, itemRarity);
            iconFrame.texture = BF_App.Instance.GetTextureIcon(BF_Enum.eIconType.ItemRarity_Frame, itemRarity);
            icon.spriteName = ResourceHelper.ItemSpriteName(tbItem.Index);
            
            int haveCount = 0;
            // Only stacks have a count. A single item shows the blind until the player picks one,
            // and haveCount stays 0 because the count label is hidden for it.
            if(eNeedItemType == eItemReinforceNeedItemType.StackItem)
            {
                haveCount = GameIoc.InventoryViewModel.GetStackItemCount(tbItem.Index);
            }
            else
            {
                SetNeedItemInfo();
            }

            SetItemCountInfo(haveCount, tbItemReinforce.CostItemCount);
        }

        public void SetItemCountInfo(int _haveCount, int _needCount)
        {
            if(eNeedItemType == eItemReinforceNeedItemType.StackItem)
            {
                // Owning exactly the needed count is enough. With 3 owned and 5 needed, the rich
                // text shows a red 3 followed by /5, and isReadyItem is false.
                isReadyItem = _needCount <= _haveCount;
                string colorCode = isReadyItem ? "#F0C129" : "#FF0000";
                string startTag = string.Format("<color={0}>", colorCode);
                textItemCount.text = string.Format("{0}{1}</color>/{2}" ,startTag, _haveCount, _needCount);

                SetBtnReinforceStatus();
            }
            else
            {
                textItemCount.gameObject.SetActive(false);
            }
        }

        private void SetBtnReinforceStatus()
        {
            itemReinforceCostType_Item.SetBtnReinforceStatus();
        }

        private void SetNeedItemInfo()
        {
            reinforceBg.gameObject.SetActive(false);
            textReinforceCount.text = string.Empty;

            // After a pick the blind is removed and the slot shows the chosen item's level, as +N
            // only above 0. The item then counts as ready and the cost panel rechecks the button.
            if (selectItemInfo != null)
            {
                blindObj.SetActive(false);
                reinforceBg.gameObject.SetActive(0 < selectItemInfo.reinforceCount);
                textReinforceCount.text = string.Empty;

                if (0 < selectItemInfo.reinforceCount)
                {
                    textReinforceCount.text = string.Format("+{0}", selectItemInfo.reinforceCount);
                }

                isReadyItem = true;
                SetBtnReinforceStatus();
            }
            else
            {
                blindObj.SetActive(true);
            }
        }

        public int GetSelectItemUid()
        {
            // Returns 0 when nothing is picked, which is also the value the request uses for no
            // cost item.
            int selectItemUid = 0;
            if(selectItemInfo != null)
            {
                selectItemUid = selectItemInfo.itemUId;
            }

            return selectItemUid;
        }

        public void OnBtnSelectItem()
        {
            BF_Singleton<BF_Sound>.Instance.PlayUiButtonSound();
            Popup_HaveItemSelectList selectList = FlowNavigationHelper.PushPopup<Popup_HaveItemSelectList>(ePopupUi.Popup_HaveItemSelectList);
            // The list receives the cost item's type and index and the item being reinforced, and
            // returns the pick through CallBackSelectItem.
            selectList.Open(PopupHaveItemSelectListUiType.itemReinforce, tbItem.ItemType, tbItem.Index, itemReinforceCostType_Item.itemReinforceUi.itemInfo, CallBackSelectItem);
        }

        private void CallBackSelectItem(ItemInfo _itemInfo, PartnerItemPair _partnerItemInfo)
        {
            selectItemInfo = _itemInfo;
            SetNeedItemInfo();
        }
    }
}
