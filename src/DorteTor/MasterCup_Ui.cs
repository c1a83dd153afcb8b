/*
 * The master cup page. Show asks the server for the cup schedule (MasterCupViewModel) and lists
 * the cups, one line each, with the chosen cup's details below. The running cup is chosen first.
 * Join asks the server to enter the running cup and then starts it in the in-game scene on the
 * cup's stage. The ranking and reward chart of the chosen cup open in their popups, and a cup
 * that has ended gives its rank reward once.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using BaseFrame;
using DorteTor.Data;

namespace DorteTor
{
    public class MasterCup_Ui : ViewController
    {
        [SerializeField] private Text _textCupList;
        [SerializeField] private Text _textCupName;
        [SerializeField] private Text _textStatus;
        [SerializeField] private Text _textPeriod;
        [SerializeField] private Text _textMyRank;
        [SerializeField] private Button _joinButton;
        [SerializeField] private Button _rankingButton;
        [SerializeField] private Button _rewardInfoButton;
        [SerializeField] private Button _receiveRewardButton;
        [SerializeField] private Button _closeButton;

        private MasterCupViewModel _masterCupVm;
        /// <summary>
        /// This is a position in the view model's schedule list. SetData clamps it, and
        /// GetSelectedCup checks it again because the list is re-read on each call.
        /// </summary>
        private int _selectIndex;

        private void Awake()
        {
            // Listeners are added once per component, so each click runs its handler once.
            _joinButton.onClick.AddListener(OnBtnJoin);
            _rankingButton.onClick.AddListener(OnBtnRanking);
            _rewardInfoButton.onClick.AddListener(OnBtnRewardInfo);
            _receiveRewardButton.onClick.AddListener(OnBtnReceiveReward);
            _closeButton.onClick.AddListener(OnBtnClose);
        }

        public override void Show(Parameters parameters)
        {
            base.Show(parameters);

            _masterCupVm = GameIoc.MasterCupViewModel;
            // The schedule is drawn only after the server answers. The running cup is selected, or
            // the first cup if none runs: statuses END, IN_PROGRESS, READY select position 1.
            _masterCupVm.RequestMasterCupInfo().OnSuccessContinueWith(() =>
            {
                List<MasterCupScheduleDesc> cups = _masterCupVm.GetMasterCupListDesc();
                int running = cups.FindIndex(x => x.Status == MasterCupStatus.IN_PROGRESS);
                SetData(running < 0 ? 0 : running);
            });
        }

        /// <summary>
        /// _index is the cup's position in the schedule list.
        /// </summary>
        public void OnBtnSelectCup(int _index)
        {
            BF_Sound.Instance.PlayUiButtonSound();
            SetData(_index);
        }

        public void OnBtnJoin()
        {
            MasterCupScheduleDesc cup = GetSelectedCup();
            // The check comes before the button sound, so a press that cannot join stays silent.
            if (!CanJoin(cup))
                return;

            BF_Sound.Instance.PlayUiButtonSound();

            // A cup already joined starts without a second join request.
            if (cup.MasterCups.IsPlayerJoined)
            {
                StartMasterCup(cup);
                return;
            }

            _masterCupVm.RequestMasterCupJoin(cup.Idx).OnSuccessContinueWith(() =>
            {
                // The local flag is set after the server accepts, so a later press starts the cup
                // directly.
                cup.MasterCups.IsPlayerJoined = true;
                StartMasterCup(cup);
            });
        }

        public void OnBtnRanking()
        {
            MasterCupScheduleDesc cup = GetSelectedCup();
            if (cup == null)
                return;

            BF_Sound.Instance.PlayUiButtonSound();
            // The view model's selected cup type is set to this cup's before the chart request and
            // the popup push.
            _masterCupVm.SelectMstCupType = cup.MasterCupType;
            _masterCupVm.RequestMasterCupRankingChart(cup.Idx).OnSuccessContinueWith(() =>
            {
                FlowNavigation.Instance.Push<MasterCup_PopupRankingInfo>(FlowNavigation.UiLayer.Popup, "MasterCup_PopupRankingInfo", null);
            });
        }

        public void OnBtnRewardInfo()
        {
            MasterCupScheduleDesc cup = GetSelectedCup();
            if (cup == null)
                return;

            BF_Sound.Instance.PlayUiButtonSound();
            _masterCupVm.SelectMstCupType = cup.MasterCupType;
            _masterCupVm.RequestMasterCupRankingRewardInfo(cup.Idx).OnSuccessContinueWith(() =>
            {
                FlowNavigation.Instance.Push<MasterCup_PopupRankRewardInfo>(FlowNavigation.UiLayer.Popup, "MasterCup_PopupRankRewardInfo", null);
            });
        }

        /// <summary>
        /// The ranking is asked for first: it tells whether the reward is still to be had.
        /// </summary>
        public void OnBtnReceiveReward()
        {
            MasterCupScheduleDesc cup = GetSelectedCup();
            // Only a cup that has ended can give its reward.
            if (cup == null || cup.Status != MasterCupStatus.END)
                return;

            BF_Sound.Instance.PlayUiButtonSound();
            _masterCupVm.SelectMstCupType = cup.MasterCupType;
            _masterCupVm.RequestMasterCupRankingChart(cup.Idx).OnSuccessContinueWith(() =>
            {
                // No request is sent when the check says no reward is due. The button is still
                // disabled so that it is not pressed again.
                if (_masterCupVm.IsWhetherRankingReward() || _masterCupVm.GetWiilRecieveMasterCupRankRewardIndex() <= 0)
                {
                    _receiveRewardButton.interactable = false;
                    return;
                }

                _masterCupVm.RequestMasterCupRecieveReward(cup.Idx).OnSuccessContinueWith(() =>
                {
                    // After a successful claim the button stays disabled until SetData runs again.
                    _receiveRewardButton.interactable = false;
                });
            });
        }

        public void OnBtnClose()
        {
            BF_Sound.Instance.PlayUiButtonSound();
            FlowNavigationHelper.Pop(this);
        }

        /// <summary>A running cup is joined from its level on; the join button shows the same.</summary>
        private static bool CanJoin(MasterCupScheduleDesc cup)
        {
            // MasterCups is dereferenced here, so a running cup must carry it.
            return cup != null && cup.Status == MasterCupStatus.IN_PROGRESS && cup.MasterCups.MinLevel <= BF_DataManager.Instance.playerData.PlayerLevel.Value;
        }

        private MasterCupScheduleDesc GetSelectedCup()
        {
            List<MasterCupScheduleDesc> cups = _masterCupVm.GetMasterCupListDesc();
            // An out-of-range position gives null, and the buttons and texts then treat it as no
            // cup.
            return 0 <= _selectIndex && _selectIndex < cups.Count ? cups[_selectIndex] : null;
        }

        private void SetData(int _index)
        {
            List<MasterCupScheduleDesc> cups = _masterCupVm.GetMasterCupListDesc();
            // The index is kept within the list: with 3 cups, 5 becomes 2. An empty list gives 0,
            // which GetSelectedCup turns into null.
            _selectIndex = Mathf.Clamp(_index, 0, Mathf.Max(0, cups.Count - 1));

            var builder = new StringBuilder();
            for (int i = 0; i < cups.Count; i++)
            {
                if (builder.Length > 0)
                    builder.Append('\n');
                // Each line is an optional "> " marker for the selected cup, then the name and the
                // status enum's name.
                builder.AppendFormat("{0}{1} {2}", i == _selectIndex ? "> " : string.Empty, CupName(cups[i]), cups[i].Status);
            }
            _textCupList.text = builder.ToString();

            MasterCupScheduleDesc cup = GetSelectedCup();
            _joinButton.interactable = CanJoin(cup);
            _rankingButton.interactable = cup != null;
            _rewardInfoButton.interactable = cup != null;
            _receiveRewardButton.interactable = cup != null && cup.Status == MasterCupStatus.END;
            if (cup == null)
            {
                _textCupName.text = string.Empty;
                _textStatus.text = string.Empty;
                _textPeriod.text = string.Empty;
                _textMyRank.text = string.Empty;
                return;
            }

            _textCupName.text = CupName(cup);
            _textStatus.text = cup.Status.ToString();
            _textPeriod.text = string.Format("{0} ~ {1}", cup.BeginDate, cup.EndDate);
            RankingInfoDesc myRank = cup.MasterCups != null ? cup.MasterCups.MyRankingInfo : null;
            // A missing entry or a rank of 0 or below shows the dash placeholder.
            _textMyRank.text = myRank != null && 0 < myRank.Rank ? myRank.Rank.ToString() : "- - - -";
        }

        private static string CupName(MasterCupScheduleDesc _cup)
        {
            // An empty or missing cup name falls back to the cup type's enum name.
            return _cup.MasterCups != null && string.IsNullOrEmpty(_cup.MasterCups.MasterCupName) == false
                ? _cup.MasterCups.MasterCupName
                : _cup.MasterCupType.ToString();
        }

        /// <summary>
        /// The in-game scene reads the running cup from the view model and loads the map of the
        /// stage saved here (by its position in the stage list).
        /// </summary>
        private void StartMasterCup(MasterCupScheduleDesc _cup)
        {
            List<tb_Stage> stageList = TableData.Instance.GetStageToList();
            // The saved value is the stage's position in the table list, found by its Index, not
            // the Index itself.
            int listIndex = stageList.FindIndex(x => x.Index == _cup.MasterCups.StageIndex);
            // If the stage is not in the table, nothing is changed and the scene stays.
            if (listIndex < 0)
                return;

            BF_DataManager dataManager = BF_Singleton<BF_DataManager>.Instance;
            dataManager.inGameType = BF_Enum.eInGameType.MasterCup;
            dataManager.masterCupType = _cup.MasterCupType;
            dataManager.playerData.SetStageData(stageList[listIndex]);
            dataManager.playerData.SaveLastPlayStageListIndex(listIndex);

            // The background music is stopped before the scene change.
            BF_Sound.Instance.StopNowBgm();
            FlowNavigationHelper.ChangeScene(eScene.InGame);
        }
    }
}
