/*
 * Shows the coral price for the next reinforcement and enables the parent popup's reinforce button
 * only when the player holds enough coral.
 */
using UnityEngine;
using UnityEngine.UI;
using DorteTor;
using DorteTor.Data;

namespace BaseFrame
{
    public class ItemReinforceCostType_Coral : PopupViewController
    {
        [SerializeField]
        private Popup_ItemReinforce itemReinforceUi;
        [SerializeField]
        private Text textPriceCoral;

        private tb_ItemReinforceEx tbItemReinforce;
        private int needCoral;
        public void SetActive(bool _isActive)
        {
            gameObject.SetActive(_isActive);
        }

        public void SetData(tb_ItemReinforceEx _tbItemReinforce)
        {
            SetActive(true);

            tbItemReinforce = _tbItemReinforce;

            bool isNeedCoral = false;
            needCoral = tbItemReinforce.CostCoral;

            // Red text marks a shortfall. Holding exactly the cost counts as enough, so 50 held
            // against a cost of 50 stays white and leaves the button enabled.
            if (GameIoc.PlayerViewModel.GetCoral() < needCoral)
            {
                isNeedCoral = true;
                textPriceCoral.color = Color.red;
            }
            else
            {
                textPriceCoral.color = Color.white;
            }

            textPriceCoral.text = needCoral.ToString();

            itemReinforceUi.SetBtnReinforceInteractable(!isNeedCoral);
        }
    }
}
