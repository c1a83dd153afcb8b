/*
 * Previews repairing one item: current durability against its maximum, and the cost. Show reads
 * item_info, from_ingame and a did_ok callback, draws the icon, rarity and tier widgets, and
 * computes price. Cancel sends a select message to the in-game UI or to the inventory, chosen by
 * from_ingame; OK deducts the price locally only when offline, then invokes did_ok and closes.
 */
using UnityEngine;
using DorteTor.Data;
using DG.Tweening;
using BaseFrame;

namespace DorteTor
{
    public class Popup_ItemRepair : PopupViewController
    {
        [SerializeField]
        private AtlasImage _iconItem;

        ItemInfo itemInfo;
        /// <summary>
        /// Taken from the "did_ok" parameter and invoked through CallSafe when OK is pressed.
        /// </summary>
        System.Action m_didOk;

        int price;
        /// <summary>
        /// Chooses which screen gets the select message on cancel.
        /// </summary>
        bool isFromInGame;

        private void Awake()
        {
            InitInternalLabel();
            InitInternalSprite();
            InitInternalTexture();
        }

        public override void Show(BaseFrame.Parameters parameters)
        {
            base.Show(parameters);

            itemInfo = parameters.GetValue<ItemInfo>("item_info");
            isFromInGame = parameters.GetValue<bool>("from_ingame");
            m_didOk = parameters.GetValue<System.Action>("did_ok");

            var itemData = TableData.Instance.GetItem(itemInfo.itemIndex);
            
            Sprites["Image_SetBg"].gameObject.SetActive(false);
            Labels["Text_Set"].gameObject.SetActive(false);

            if (itemInfo.isEquipment)
            {
                var checkItemSet = BF_DataManager.Instance.itemData.CheckItemSet(itemData.ItemSetType);
                Sprites["Image_SetBg"].gameObject.SetActive(checkItemSet);
            }

            Sprites["Reinforce_bg"].gameObject.SetActive(0 < itemInfo.reinforceCount ? true : false);
            Labels["Text_ItemReinforce"].gameObject.SetActive(0 < itemInfo.reinforceCount ? true : false);
            Labels["Text_ItemReinforce"].text = string.Format("+{0}", itemInfo.reinforceCount);

            _iconItem.spriteName = ResourceHelper.ItemSpriteName(itemInfo.itemType, itemInfo.itemIndex);

            Labels["Text_Tier"].gameObject.SetActive(0 < itemData.TierMatch);
            Labels["Text_Tier"].text = string.Format("T{0}", itemData.TierMatch);
            Labels["Text_ItemName"].text = TableExtension.GetName(itemData);

            Textures["ItemBg_bg"].texture = BF_Singleton_MonoBehaviour<BF_App>.Instance.GetTextureIcon(BF_Enum.eIconType.ItemRarity_Bg, itemInfo.itemRarity);
            Textures["IconFrame"].texture = BF_Singleton_MonoBehaviour<BF_App>.Instance.GetTextureIcon(BF_Enum.eIconType.ItemRarity_Frame, itemInfo.itemRarity);
            Textures["Item_Grade"].texture = BF_Singleton_MonoBehaviour<BF_App>.Instance.GetTextureIcon(BF_Enum.eIconType.ItemRarity_Grade, itemInfo.itemRarity);

            Labels["Text_ItemDurability0"].text = string.Format("{0}/{1}", itemInfo.durability, itemInfo.maxDurability);
            // Shows the maximum on both sides, e.g. max 50 reads "50/50".
            Labels["Text_ItemDurability1"].text = string.Format("{0}/{0}", itemInfo.maxDurability);
            
            // Uses the table's Durability as the full value: Durability 50, current 35 and
            // DurabilityRepair 4 give 15 * 4 = 60.
            price = (itemData.Durability - itemInfo.durability) * itemData.DurabilityRepair;
            Labels["Text_Price"].text = price.ToString();
        }

        public override void OnBackKey()
        {
            OnBtnCancel();
        }

        public void OnBtnCancel()
        {
            if (isFromInGame == true)
            {
                GameMessenger.Instance.Send(new FF_InGame_Ui.SelectItemMessage());
            }
            else
            {
                GameMessenger.Instance.Send(new Inventory_Ui.SelectItemMessage());
            }
            FlowNavigationHelper.Pop(this);
        }

        /// <summary>
        /// When connected, this method sends no request and changes no coins; only did_ok runs
        /// before the popup closes.
        /// </summary>
        public void OnBtnOk()
        {
            if (false == BF_App.Instance.IsConnectServer())
            {
                GameIoc.PlayerViewModel.AddCoin(-price);
            }

            m_didOk.CallSafe();

            FlowNavigationHelper.Pop(this);
        }
    }
}
