/*
 * Shows the pearl, coin and optional item costs of a reinforcement row and decides whether the
 * parent popup's reinforce button is usable. SetData marks each currency red or white, works out
 * whether the cost item stacks, and activates only the matching ItemReinforceNeedItem slot. That
 * slot calls SetBtnReinforceStatus back whenever its readiness changes. eNeedItemType is public
 * because the parent popup reads it to choose the slot whose selected item goes into the request.
 */
using UnityEngine;
using UnityEngine.UI;
using DorteTor;
using DorteTor.Data;

namespace BaseFrame
{
    public class ItemReinforceCostType_Item : PopupViewController
    {
        public Popup_ItemReinforce itemReinforceUi;
        [SerializeField]
        private Text textPricePearl;
        [SerializeField]
        private Text textPriceCoin;

        [SerializeField]
        private GameObject consumeObj;
        [SerializeField]
        private GameObject itemObj;

        /// <summary>
        /// Indexed by the eItemReinforceNeedItemType value, so the array needs an element for each
        /// value below Max.
        /// </summary>
        public ItemReinforceNeedItem[] ItemReinforceNeedItem;

        private tb_ItemReinforceEx tbItemReinforce;
        [HideInInspector]
        public eItemReinforceNeedItemType eNeedItemType;
        private bool isEnoughPearl;
        private bool isEnoughCoin;

        public void SetActive(bool _isActive)
        {
            gameObject.SetActive(_isActive);
        }

        public void SetData(tb_ItemReinforceEx _tbItemReinforce)
        {
            SetActive(true);

            tbItemReinforce = _tbItemReinforce;
            eNeedItemType = eItemReinforceNeedItemType.None;
            
            isEnoughPearl = tbItemReinforce.CostPearl <= GameIoc.PlayerViewModel.GetPearl();
            textPricePearl.color = isEnoughPearl ? Color.white : Color.red;
            textPricePearl.text = tbItemReinforce.CostPearl.ToString();

            isEnoughCoin = tbItemReinforce.CostCoin <= GameIoc.PlayerViewModel.GetCoin();
            textPriceCoin.color = isEnoughCoin ? Color.white : Color.red;
            textPriceCoin.text = tbItemReinforce.CostCoin.ToString();

            // A cost item index of zero or less means the row has no item cost. In that case
            // eNeedItemType stays None and the need-item slots are left as they were.
            itemObj.SetActive(0 < tbItemReinforce.CostItemIndex);
            if (0 < tbItemReinforce.CostItemIndex)
            {
                if (BF_DataManager.Instance.itemData.IsStackItem(tbItemReinforce.CostItemType))
                {
                    eNeedItemType = eItemReinforceNeedItemType.StackItem;
                }
                else
                {
                    eNeedItemType = eItemReinforceNeedItemType.Item;
                }

                for (int i = 0; i < (int)eItemReinforceNeedItemType.Max; i++)
                {
                    if (i == (int)eNeedItemType)
                    {
                        ItemReinforceNeedItem[i].SetData(tbItemReinforce, eNeedItemType);
                    }
                    else
                    {
                        ItemReinforceNeedItem[i].SetActive(false);
                    }
                }
            }

            SetBtnReinforceStatus();
        }

        public void SetBtnReinforceStatus()
        {
            bool isReadyNeedItem = true;
            // With no item cost the item check passes, so only pearls and coins matter. Enough
            // pearls but too few coins still keeps the button disabled.
            if (eNeedItemType != eItemReinforceNeedItemType.None)
            {
                isReadyNeedItem = ItemReinforceNeedItem[(int)eNeedItemType].isReadyItem;
            }

            itemReinforceUi.SetBtnReinforceInteractable(isEnoughCoin && isEnoughPearl && isReadyNeedItem);
        }

        public void OnBtnSelectNeedItem()
        {

        }

    }
}
