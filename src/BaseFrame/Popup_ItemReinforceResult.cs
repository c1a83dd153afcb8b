/*
 * Shows the outcome of a reinforcement: the item icon, rarity art, tier, and the level before and
 * after, with a success or fail animation. Show rebuilds the old level from the new level and the
 * success flag. Hide picks the next screen. If the item has reached its max level, the inventory
 * is told to reselect it. Otherwise Popup_ItemReinforce is pushed again for the same item, so the
 * player returns to reinforcing.
 */
using UnityEngine;
using UnityEngine.UI;
using DorteTor;
using DorteTor.Data;

namespace BaseFrame
{
    public class Popup_ItemReinforceResult : PopupViewController
    {
        [SerializeField]
        private AtlasImage _iconItem;
        
        [SerializeField]
        private Animator ani;

        private ItemInfo itemInfo;
        private bool isSuccessReinforce;

        private void Awake()
        {
            InitInternalButton();
            InitInternalLabel();
            InitInternalSprite();
            InitInternalTexture();

        }
        public override void Show(Parameters parameters)
        {
            base.Show(parameters);

            itemInfo = parameters.GetValue<ItemInfo>("item_info");
            isSuccessReinforce = parameters.GetValue<bool>("success");

            tb_ItemEx tbItem = TableData.Instance.GetItem(itemInfo.itemIndex);
            Textures["ItemBg_bg"].texture = BF_App.Instance.GetTextureIcon(BF_Enum.eIconType.ItemRarity_Bg, itemInfo.itemRarity);
            Textures["IconFrame"].texture = BF_App.Instance.GetTextureIcon(BF_Enum.eIconType.ItemRarity_Frame, itemInfo.itemRarity);      
            Textures["Item_Grade"].texture = BF_App.Instance.GetTextureIcon(BF_Enum.eIconType.ItemRarity_Grade, itemInfo.itemRarity);
            
            // The tier label is hidden when TierMatch is zero or less.
            Labels["Text_Tier"].gameObject.SetActive(0 < tbItem.TierMatch);
            Labels["Text_Tier"].text = string.Format("T{0}", tbItem.TierMatch);
            Labels["Text_ItemName"].text = tbItem.GetName();

            _iconItem.spriteName = ResourceHelper.ItemSpriteName(itemInfo.itemType, itemInfo.itemIndex);
            
            // On success the old level is one below the current count; on failure the two are
            // equal. A success at +4 shows +3 then +4, while a failure at +4 shows +4 and +4.
            int oldReinforce = 0;
            int newReinforce = itemInfo.reinforceCount;
            if (isSuccessReinforce)
            {
                oldReinforce = newReinforce - 1;
                PlayAni("item_reinforce_success");
            }
            else
            {
                oldReinforce = newReinforce;
                PlayAni("item_reinforce_fail");
            }
            
            // The level badge appears only above +0, and an old level of 0 is shown as empty text
            // rather than +0.
            Sprites["Reinforce_bg"].gameObject.SetActive(0 < newReinforce);

            string oldReinforceText = string.Empty;
            if (0 < oldReinforce)
            {
                oldReinforceText = string.Format("+{0}", oldReinforce);
            }

            Labels["Text_ItemReinforce"].text = oldReinforceText;
            Labels["Text_NewItemReinforce"].text = string.Format("+{0}", newReinforce);

            string successInfo = BF_Localization.Instance.GetText("Reinforce_Success", eTextCategory.Reinforce);
            string failInfo = BF_Localization.Instance.GetText("Reinforce_Fail", eTextCategory.Reinforce);

            Labels["Text_ResultInfo"].text = isSuccessReinforce ? successInfo : failInfo;
            Sprites["effect_bg"].gameObject.SetActive(isSuccessReinforce);
        }

        /// <summary>
        /// Sends a refresh-all message to the inventory UI. Nothing in this class calls it.
        /// </summary>
        public void CallBackAniEvent()
        {
            GameMessenger.Instance.Send(new Inventory_Ui.RefreshAllMessage());
        }

        private void PlayAni(string _aniName)
        {
            ani.Play(_aniName);
        }

        public void OnBtnCancel()
        {
            FlowNavigationHelper.Pop(this);
        }

        public void OnBtnOk()
        {
            FlowNavigationHelper.Pop(this);
        }

        public override void Hide()
        {
            base.Hide();

            // This runs on every hide, whichever button closed the popup, so OK and cancel lead to
            // the same next screen.
            if (GameIoc.InventoryViewModel.IsMaxReinforce(itemInfo))
            {
                GameMessenger.Instance.Send(new Inventory_Ui.SelectItemMessage());
            }
            else
            {
                Parameters param = FlowNavigationHelper.SpawnParam();
                param["item_info"] = itemInfo;
                FlowNavigationHelper.PushPopup(ePopupUi.Popup_ItemReinforce, param);
            }
        }
    }
}
