/*
 * Popup that shows the player's own Master Cup ranking row, a fixed-length scrolling ranking list
 * and, while a cup is running, a countdown to the next ranking refresh. Show runs Init, which
 * takes the shared MasterCupViewModel from GameIoc, fills the player row and rebuilds the list.
 * The countdown is a single coroutine held in _coRenewTime, so any later rebuild can stop it
 * before starting another. The close button, the backdrop button and the back key all pop the
 * popup through FlowNavigationHelper.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using BaseFrame;
using CommonParams;
using DorteTor.Data;

namespace DorteTor
{
    public class MasterCup_PopupRankingInfo : ViewController
    {
        [SerializeField]
        private LoopVerticalScrollRect _scrollRect;

        [SerializeField]
        private Button _closeBtn;

        [SerializeField]
        private MyRankingGroup _myRankingGroup;

        [SerializeField]
        private Text _noRanktext;

        [SerializeField]
        private Text _nextRenewTimeText;

        [SerializeField]
        private Button _blindBtn;

        [Serializable]
        private class MyRankingGroup
        {
            public Text RankingText;
            public RawImage ProfileImg;
            public RawImage ConturyImg;
            public Text LevelText;
            public Text NickNameText;
            public RawImage GradeImg;
            public Text GradeText;
            public Text RankSroreText;
            public Text ScoreUnitText;
            public TopRankGroup TopRankingGroup;
        }

        [Serializable]
        private class TopRankGroup
        {
            public GameObject ParentObj;
            public GameObject Rank_1_Obj;
            public GameObject Rank_2_Obj;
            public GameObject Rank_3_Obj;
        }

        private MasterCupViewModel _masterCupVm;

        /// <summary>
        /// Handle of the running countdown, or null. It is kept so the coroutine can be stopped
        /// when the list is rebuilt or the cup has ended.
        /// </summary>
        private IEnumerator _coRenewTime;

        /// <summary>
        /// Listeners are added once here rather than in Show, so reopening the popup does not stack
        /// duplicate handlers.
        /// </summary>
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
            SetMyRankingObject();
            SetRankingChartCreateObjects();
        }

        private void SetRankingChartCreateObjects()
        {
            _scrollRect.ClearCells();
            // With no entries only the none text is set. With any entries the list length is
            // always SHOW_RANKING_LIST_COUNT, not the entry count, and MasterCupListUnit pads the
            // rows past the real entries with placeholders.
            if(_masterCupVm.GetMasterCupRankingChartCount() == 0)
            {
                _noRanktext.text = BF_Localization.Instance.GetText("Ranking_List_None", eTextCategory.Ranking);
            }
            else
            {
                _noRanktext.text = string.Empty;
                _scrollRect.totalCount = BF_Define.SHOW_RANKING_LIST_COUNT;
            }

            // Preparing and running cups get a live countdown, and the three finished states stop
            // any countdown and show the end text. Any other status leaves the previous text and
            // coroutine as they were.
            switch(_masterCupVm.GetSelectedMasterCupStatus())
            {
                case MasterCupStatus.PREPARING:
                case MasterCupStatus.IN_PROGRESS:
                    NextRenewTimeCheck();
                    break;
                case MasterCupStatus.WAITING_RESULT:
                case MasterCupStatus.IN_SETTLEMENT:
                case MasterCupStatus.END:
                    if(_coRenewTime != null)
                    {
                        StopCoroutine(_coRenewTime);
                    }
                    _coRenewTime = null;
                    _nextRenewTimeText.text = BF_Localization.Instance.GetText("MasterCup_Renewal_Time_End", eTextCategory.MasterCup);
                    break;
            }
        }

        private void NextRenewTimeCheck()
        {
            // Stopping the old coroutine first keeps two countdowns from writing to the same text
            // when the popup is shown again.
            if(_coRenewTime != null)
            {
                StopCoroutine(_coRenewTime);
            }
            _coRenewTime = null;

            var _endTime = BF_Util.GetDateTimeCheck(_masterCupVm.GetNextRenewTime());

            _coRenewTime = RenewTime(_endTime);
            StartCoroutine(_coRenewTime);
        }

        /// <summary>
        /// Recomputes the remaining time from the clock on each tick, so delays between ticks do
        /// not make the display drift. Only the Minutes and Seconds parts are printed: with 3 min
        /// 7.4 s left it shows 03:07. Ticks follow scaled time through WaitForSeconds, and once the
        /// end time passes the text is pinned to 00:00.
        /// </summary>
        private IEnumerator RenewTime(DateTime endTime)
        {
            var currentTime = BF_Util.GetNowDateTime(true);
            var Timedifference = endTime - currentTime;

            while(Timedifference.TotalSeconds > 0)
            {
                currentTime = BF_Util.GetNowDateTime(true);
                Timedifference = endTime - currentTime;

                this._nextRenewTimeText.text = string.Format("{0:00}:{1:00}", Timedifference.Minutes, Timedifference.Seconds);

                yield return new WaitForSeconds(1.0f);
            }
            this._nextRenewTimeText.text = "00:00";
        }

        private void SetMyRankingObject()
        {
            // Medals are switched off first because the popup is reused, and an earlier rank may
            // have turned one on.
            InitTopRankObjsOfMyRank();

            var myRankData = GameIoc.MasterCupViewModel.GetMyRankingData();

            // Ranks 1 to 3 show a medal with an empty number text. Rank 0 or below shows the
            // localized prediction text, and larger ranks show the number.
            if(1 <= myRankData.Rank && myRankData.Rank <= 3)
            {
                _myRankingGroup.RankingText.text = string.Empty;

                _myRankingGroup.TopRankingGroup.ParentObj.SetActive(true);
                
                switch(myRankData.Rank)
                {
                    case 1:
                        _myRankingGroup.TopRankingGroup.Rank_1_Obj.SetActive(true);
                        break;
                    case 2:
                        _myRankingGroup.TopRankingGroup.Rank_2_Obj.SetActive(true);
                        break;
                    case 3:
                        _myRankingGroup.TopRankingGroup.Rank_3_Obj.SetActive(true);
                        break;
                    default:
                        _myRankingGroup.TopRankingGroup.Rank_3_Obj.SetActive(false);
                        _myRankingGroup.TopRankingGroup.Rank_3_Obj.SetActive(false);
                        _myRankingGroup.TopRankingGroup.Rank_3_Obj.SetActive(false);
                        break;
                }
            }
            else if(myRankData.Rank <= 0)
            {
                _myRankingGroup.RankingText.text = BF_Localization.Instance.GetText("MasterCup_PredictionRanking", eTextCategory.MasterCup);
            }
            else
            {
                _myRankingGroup.RankingText.text = myRankData.Rank.ToString();
            }

            SetPlayerImage();
            _myRankingGroup.ConturyImg.texture = BF_App.Instance.GetTextureIconFlag(myRankData.coutryMark);

            _myRankingGroup.LevelText.text = "Lv " + myRankData.UserLevel;
            _myRankingGroup.NickNameText.text = myRankData.UserNickname;

            // Each table entry whose UsergradeLv is at or below the user's grade overwrites
            // gradeIndex, so the last match in enumeration order wins, and 0 stays if none match.
            // With entries at levels 1, 10 and 20 in that order, grade 15 gives the index of the
            // level-10 entry.
            var gradeIndex = 0;
            var userGradeMatches = TableData.Instance.GetUserGradeModelMatchRaw();
            foreach(var userGradeMatch in userGradeMatches)
            {
                if(userGradeMatch.Value.UsergradeLv <= myRankData.UserGrade)
                    gradeIndex = userGradeMatch.Value.Index;
            }

            var viewModel = GameIoc.ViewModel.GetInstance<MyProfileViewModel>();
            _myRankingGroup.GradeImg.texture = MyProfileViewModel.GetGradeTextThumbnail(gradeIndex);

            var userGradeLevelData = tb_UserGradeLevel.Manager.GetItemByGradeLevel(myRankData.UserGrade);
            _myRankingGroup.GradeText.text = userGradeLevelData.GetUserGradeNumber();

            // Score formatting depends on the selected cup type, and ScoreUnitText holds text only
            // for BIG_FISH.
            var masterCupType = _masterCupVm.SelectMstCupType;
            var score = myRankData.UserScore;
            switch(masterCupType)
            {
                case BF_Enum.eMasterCupType.UFF:
                    _myRankingGroup.RankSroreText.text = BF_Util.GetThousandCommaText(score);
                    _myRankingGroup.ScoreUnitText.text = string.Empty;
                    break;
                case BF_Enum.eMasterCupType.BIG_FISH:
                    // The score is stored in hundredths, so 12345 shows as 123.45. It is labelled
                    // CM under the meter setting or YD under the ft setting, and for any other
                    // unit setting the unit text is left as it is.
                    _myRankingGroup.RankSroreText.text = (score * 0.01f).ToString();
                    if(BF_DataManager.Instance.distanceUnitType == BF_Enum.eUnitType.meter)
                    {
                        _myRankingGroup.ScoreUnitText.text = BF_Enum.eUnitType.cm.ToString().ToUpper();
                    }
                    else if(BF_DataManager.Instance.distanceUnitType == BF_Enum.eUnitType.ft)
                    {
                        _myRankingGroup.ScoreUnitText.text = BF_Enum.eUnitType.yd.ToString().ToUpper();
                    }
                    break;
                case BF_Enum.eMasterCupType.TIME_ATTACK:
                    // The score is in milliseconds. For example, 83456 gives Minutes 1 and 23 +
                    // 0.456 seconds, formatted as 23.46, and both go into the localized
                    // MasterCup_ResultTime pattern.
                    var ts = TimeSpan.FromMilliseconds(score);
                    var mileSec = ts.Milliseconds * 0.001f;
                    var secText = string.Format("{0:F2}", ts.Seconds + mileSec);
                    _myRankingGroup.RankSroreText.text = string.Format(BF_Localization.Instance.GetText("MasterCup_ResultTime", eTextCategory.MasterCup), ts.Minutes, secText);
                    _myRankingGroup.ScoreUnitText.text = string.Empty;
                    break;
            }
        }

        private void InitTopRankObjsOfMyRank()
        {
            _myRankingGroup.TopRankingGroup.ParentObj.SetActive(false);
            _myRankingGroup.TopRankingGroup.Rank_1_Obj.SetActive(false);
            _myRankingGroup.TopRankingGroup.Rank_2_Obj.SetActive(false);
            _myRankingGroup.TopRankingGroup.Rank_3_Obj.SetActive(false);
        }

        public void ButtonClose()
        {
            BF_Sound.Instance.PlayUiButtonSound();
            FlowNavigationHelper.Pop(this);
        }

        public override void OnBackKey()
        {
            base.OnBackKey();
            ButtonClose();
        }

        /// <summary>
        /// Tapping the backdrop closes the popup exactly as the close button does.
        /// </summary>
        public void ButtonBlind()
        {
            BF_Sound.Instance.PlayUiButtonSound();
            FlowNavigationHelper.Pop(this);
        }

        /// <summary>
        /// Uses the local player's own thumbnail. When there is none, the image is made transparent
        /// instead of having its texture cleared.
        /// </summary>
        private void SetPlayerImage()
        {
            var viewModel = GameIoc.ViewModel.GetInstance<MyProfileViewModel>();
            var texture = viewModel.GetPlayerThumbnail();
            if(texture == null)
            {
                _myRankingGroup.ProfileImg.color = Color.clear;
            }
            else
            {
                _myRankingGroup.ProfileImg.texture = texture;
                _myRankingGroup.ProfileImg.color = Color.white;
            }
        }


    }
}
