/*
 * Popup that lists the rank rewards of the selected Master Cup. Show runs Init, which takes the
 * shared view model, picks the localized title for UFF, BIG_FISH or TIME_ATTACK, and sizes the
 * scroll list to the reward chart count. The close button, the backdrop and the back key all play
 * the button sound and pop the popup.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using BaseFrame;
using CommonParams;
using DorteTor.Data;

namespace DorteTor
{
    public class MasterCup_PopupRankRewardInfo : ViewController
    {
        [SerializeField]
        private LoopVerticalScrollRect _scrollRect;

        [SerializeField]
        private Button _closeBtn;

        [SerializeField]
        private Text _title;

        [SerializeField]
        private Button _blindBtn;

        private MasterCupViewModel _masterCupVm;

        private void Awake()
        {
            _closeBtn.onClick.AddListener(ButtonClose);
            _blindBtn.onClick.AddListener(ButtonBlind);
        }

        public override void Show(Parameters parameters)
        {
            base.Show(parameters);
            Init();
        }

        private void Init()
        {
            _masterCupVm = GameIoc.MasterCupViewModel;
            // A cup type outside these three leaves the title as it was.
            switch(_masterCupVm.SelectMstCupType)
            {
                case BF_Enum.eMasterCupType.UFF:
                    _title.text = BF_Localization.Instance.GetText("MasterCup_Uff_reward", eTextCategory.MasterCup);
                    break;
                case BF_Enum.eMasterCupType.BIG_FISH:
                    _title.text = BF_Localization.Instance.GetText("MasterCup_Big_reward", eTextCategory.MasterCup);
                    break;
                case BF_Enum.eMasterCupType.TIME_ATTACK:
                    _title.text = BF_Localization.Instance.GetText("MasterCup_TimeAttack_reward", eTextCategory.MasterCup);
                    break;
            }
            SetRankingRewardChartCreateObjects();
        }

        private void SetRankingRewardChartCreateObjects()
        {
            // Clearing before setting totalCount drops the rows from the previous opening before
            // the count for the current cup is applied.
            _scrollRect.ClearCells();
            _scrollRect.totalCount = _masterCupVm.GetMasterCupRankRewardChartCount();
        }

        public void ButtonClose()
        {
            BF_Sound.Instance.PlayUiButtonSound();
            FlowNavigationHelper.Pop(this);
        }

        public void ButtonBlind()
        {
            BF_Sound.Instance.PlayUiButtonSound();
            FlowNavigationHelper.Pop(this);
        }

        /// <summary>
        /// The back key runs the base handling and then the same close path as the button.
        /// </summary>
        public override void OnBackKey()
        {
            base.OnBackKey();
            ButtonClose();
        }
    }
}
