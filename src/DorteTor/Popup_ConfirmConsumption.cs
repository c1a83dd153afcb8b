/*
 * Asks the player to confirm spending a currency, showing the cost with its icon and disabling OK
 * when the player owns too little. Show reads every text, the currency index and amount, and the
 * did_ok callback from its Parameters. OK pops the popup and then runs the callback; both cancel
 * buttons only pop.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using BaseFrame;

namespace DorteTor
{
    public class Popup_ConfirmConsumption : PopupViewController
    {
        [SerializeField] private Text _titleLabel;
        [SerializeField] private AtlasImage _currencyIcon;
        [SerializeField] private Text _currencyAmount;
        [SerializeField] private Text _explain;
        [SerializeField] private Button _okButton;
        [SerializeField] private Button _blindCancelButton;
        [SerializeField] private Button _cancelButton;

        private Action _didOk;

        private void Start()
        {
            //---------------------------------------------------------
            // Links with UnityEngine.UI Button events
            //---------------------------------------------------------
            _okButton.onClick.AddListener(OnClickOk);
            _blindCancelButton.onClick.AddListener(OnClickCancel);
            _cancelButton.onClick.AddListener(OnClickCancel);
        }

        public override void Show(Parameters parameters)
        {
            base.Show(parameters);

            // Only the title has a default, the localized common notify text; the other keys are
            // read with GetValue.
            _titleLabel.text = parameters.GetValueOrDefault("title", BF_Localization.Instance.GetText("Common_Notify", eTextCategory.Common), false);
            _explain.text = parameters.GetValue<string>("desc");
            _okButton.GetComponentInChildren<Text>().text = parameters.GetValue<string>("ok");
            _cancelButton.GetComponentInChildren<Text>().text = parameters.GetValue<string>("cancel");

            int consumeItemIndex = parameters.GetValue<int>("currency_index");
            int consumeItemCount = parameters.GetValue<int>("currency_amount");
            _currencyIcon.spriteName = ResourceHelper.ItemSpriteName(consumeItemIndex);
            _currencyAmount.text = consumeItemCount.ToString();

            int ownedItemCount = GameIoc.PlayerViewModel.GetConsumeItemCount((BaseFrame.BF_Enum.eConsumeItem) consumeItemIndex);
            // Example: owning 50 against a cost of 100 sets needMore, so OK is disabled and the
            // amount turns red; owning exactly 100 keeps OK enabled.
            bool needMore = ownedItemCount < consumeItemCount;
            _okButton.interactable = !needMore;
            _currencyAmount.color = needMore ? Color.red : Color.white;

            _didOk = parameters.GetValue<Action>("did_ok");
        }
        
        private void OnClickOk()
        {
            // Popped before the callback runs, so the callback executes after this popup has been
            // removed.
            FlowNavigationHelper.Pop(this);
            _didOk.CallSafe();
        }
        
        private void OnClickCancel()
        {
            FlowNavigationHelper.Pop(this);
        }
    }
}
