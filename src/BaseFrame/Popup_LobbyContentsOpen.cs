/*
 * Runs a click-driven walkthrough that points the player at newly unlocked lobby content and then
 * opens it. Show reads the unlock code stored on BF_DataManager and Init resets the views, after
 * which every tutorial button routes to OnBtnNext, where the step counter decides what each click
 * does. Most content types open their screen on the second click. ItemTrade takes a third click,
 * passing through its sub-menu first. Closing clears the stored unlock code and pops this popup.
 */
using UnityEngine;
using UnityEngine.UI;
using DorteTor;

namespace BaseFrame
{
    public class Popup_LobbyContentsOpen : PopupViewController
    {
        [SerializeField]
        GameObject buttonObj;
        [SerializeField]
        GameObject subMenuObj;
        [SerializeField]
        GameObject googleButton;
        [SerializeField]
        GameObject appleButton;
        [SerializeField]
        GameObject storyObj;
        [SerializeField]
        GameObject buttonBlind;

        [SerializeField]
        Button btnMenu;
        [SerializeField]
        Button btnPartnerFishing;
        [SerializeField]
        Button btnItemTrade;
        [SerializeField]
        Button btnGradeShop;
        [SerializeField]
        Button btnMasterCup;

        [SerializeField]
        Text txtGuide;


        /// <summary>
        /// Unlock code copied from BF_DataManager in Show; it decides which button appears and what
        /// each step opens.
        /// </summary>
        BF_Enum.eContentsUnlockCode contentsType;
        /// <summary>
        /// Number of OnBtnNext calls handled since Init. Step 0 reveals a button, step 1 acts on
        /// it, and step 2 is used only by ItemTrade.
        /// </summary>
        int step;
        int maxStep;

        /// <summary>
        /// Returning false means the back key cannot dismiss the popup, so the player has to click
        /// through the steps.
        /// </summary>
        public override bool IsCloseableAsBackKey()
        {
            return false;
        }


        /// <summary>
        /// All five buttons share one handler; the current step, not which button was pressed,
        /// decides the outcome.
        /// </summary>
        void Start ()
        {
            btnMenu.onClick.AddListener(OnBtnNext);
            btnPartnerFishing.onClick.AddListener(OnBtnNext);
            btnItemTrade.onClick.AddListener(OnBtnNext);
            btnGradeShop.onClick.AddListener(OnBtnNext);
            btnMasterCup.onClick.AddListener(OnBtnNext);
        }

        public override void Show(Parameters parameters)
        {
            base.Show(parameters);
            // Read again on every Show, so reopening the popup follows the latest unlock.
            contentsType = (BF_Enum.eContentsUnlockCode)BF_DataManager.Instance.unlockContentsType;
            Init();            
        }

        //초기화
        void Init()
        {
            // Every content button starts hidden and the story view starts visible; step 0 later
            // swaps the story for the one button that matches contentsType.
            buttonObj.SetActive(false);
            subMenuObj.SetActive(false);

            googleButton.SetActive(false);
            appleButton.SetActive(false);
            googleButton.SetActive(true);
            storyObj.SetActive(true);
            buttonBlind.gameObject.SetActive(true);

            btnMenu.gameObject.SetActive(false);
            btnPartnerFishing.gameObject.SetActive(false);
            btnItemTrade.gameObject.SetActive(false);
            btnGradeShop.gameObject.SetActive(false);
            btnMasterCup.gameObject.SetActive(false);

            // The localization key ends with the raw unlockContentsType value, so each unlock code
            // needs its own guide text entry.
            txtGuide.text = BF_Localization.Instance.GetText("Contents_Lock_LobbyGuide_" + BF_DataManager.Instance.unlockContentsType, eTextCategory.ContentsUnlock);

            // Resetting here lets a reused popup instance start the walkthrough from the first
            // step.
            step = 0;
        }

        //다음으로 이동
        public void OnBtnNext()
        {
            // Set when a step has opened the target content; the popup is then closed after the
            // switch.
            bool isClose = false;
            switch (step)
            {
                case 0:
                        buttonObj.SetActive(true);
                        storyObj.SetActive(false);
                        // ItemTrade reveals the general menu button rather than btnItemTrade,
                        // because that content is reached through the sub-menu on step 1.
                        switch (contentsType)
                        {
                            case BF_Enum.eContentsUnlockCode.PartnerFishing:
                                btnPartnerFishing.gameObject.SetActive(true);
                                break;
                            case BF_Enum.eContentsUnlockCode.ItemTrade:
                                btnMenu.gameObject.SetActive(true);
                                break;
                            case BF_Enum.eContentsUnlockCode.GradeShop:
                                btnGradeShop.gameObject.SetActive(true);
                                break;
                            case BF_Enum.eContentsUnlockCode.MasterCup:
                                btnMasterCup.gameObject.SetActive(true);
                                break;
                        }
                    break;
                case 1:
                    // For every type except ItemTrade this is the final step. ItemTrade only lifts
                    // the blind and shows its sub-menu entry here.
                    switch(contentsType)
                    {
                        case BF_Enum.eContentsUnlockCode.PartnerFishing:
                            Parameters param = FlowNavigationHelper.SpawnParam();
                            // The next popup receives a null did_ok, so no callback runs when it
                            // closes.
                            param["did_ok"] = null;
                            FlowNavigationHelper.PushPopup(ePopupUi.Popup_PartnerFishing, param);
                            isClose = true;
                            break;
                        case BF_Enum.eContentsUnlockCode.ItemTrade:
                            buttonBlind.gameObject.SetActive(false);
                            subMenuObj.SetActive(true);
                            btnItemTrade.gameObject.SetActive(true);
                            break;
                        case BF_Enum.eContentsUnlockCode.GradeShop:
                            // The grade shop list is requested first, and the popup is pushed only
                            // if that request succeeds. This popup closes right away either way.
                            GameIoc.ViewModel.GetInstance<GradeShopViewModel>().RequestList()
                                .OnSuccessContinueWith(() => FlowNavigationHelper.PushPopup(ePopupUi.Popup_GradeShop, null));
                            isClose = true;
                            break;
                        case BF_Enum.eContentsUnlockCode.MasterCup:
                            FlowNavigationHelper.PushPage(ePageUi.MasterCup_Ui);
                            isClose = true;
                            break;
                    }
                    break;

                case 2:
                    // Only ItemTrade has a third step; it opens the trade popup from the sub-menu
                    // button shown on step 1.
                    switch (contentsType)
                    {
                        case BF_Enum.eContentsUnlockCode.ItemTrade:                            
                            Parameters param = FlowNavigationHelper.SpawnParam();
                            param["did_ok"] = null;
                            FlowNavigationHelper.PushPopup(ePopupUi.Popup_ItemTrade, param);
                            isClose = true;

                            break;
                    }
                    break;

            }


            // The step advances even on a closing click, so step is not reset until Init runs
            // again.
            step++;
            if (isClose == true)
            {
                // Clearing the stored code to 0 before popping keeps the same unlock from being
                // walked through again.
                BF_DataManager.Instance.unlockContentsType = 0;
                FlowNavigationHelper.Pop(this);
            }
        }

    }
}
