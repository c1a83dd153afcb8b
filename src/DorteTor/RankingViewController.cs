/*
 * Drives the ranking screen from the shared RankingViewModel. Show sets the title, runs the
 * tutorial check and calls Init, which takes the view model and builds the season header, the
 * ranking list, the player's own row and the button states. Prev and Next find the selected season
 * in the view model's season list, step one place and request that season's chart. A successful
 * response rebuilds the view through SetupView, so the view model is the only store of the
 * selected season and its data. The reward buttons send requests and open a notice or popup on
 * success, and Hide clears the shared top-menu title.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BaseFrame;
using DorteTor.Data;
using DorteTor.Service;
using System;

namespace DorteTor
{
    public class RankingViewController : ViewController
    {
        /// <summary>
        /// The nested groups are serializable so the inspector can wire their Text and Button
        /// references; the controller only reads and writes them.
        /// </summary>
        [Serializable]
        private class RankingSeasonGroup
        {
            public Text TitleText;
            public Text SeasonText;
            public Button PrevBtn;
            public Button NextBtn;
        }

        [Serializable]
        private class RewardGroup
        {
            public Button RewardInfoBtn;
            public Button RewardedBtn;
        }

        [Serializable]
        private class RankingBaseGroup
        {
            public Text InfoText;
            public Text EndDateText;
            public Text NoRankText;
            public RankingSeasonGroup SeasonInfo;
        }


        /// <summary>
        /// A parent object plus one object per top-three rank; at most one child is turned on,
        /// after InitTopRankObjsOfMyRank has hidden them all.
        /// </summary>
        [Serializable]
        private class TopRankGroup {
            public GameObject ParentObj;
            public GameObject Rank_1_Obj;
            public GameObject Rank_2_Obj;
            public GameObject Rank_3_Obj;
        }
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

            public TopRankGroup TopRankingGroup;
        }


        /// <summary>
        /// This scroll rect builds its own cells; the controller sets only its totalCount and
        /// clears it.
        /// </summary>
        [SerializeField] LoopVerticalScrollRect _scrollRect;

        [SerializeField] RankingBaseGroup _baseGroup;
        [SerializeField] RewardGroup _rewardGroup;
        [SerializeField] MyRankingGroup _myRankingGroup;

        /// <summary>
        /// ViewModel
        /// </summary>
        private RankingViewModel _rankingVm;

        /// <summary>
        /// Listeners are added once here rather than in Show, so showing the view again does not
        /// stack duplicate handlers. The handlers use _rankingVm, which is only assigned in Init
        /// during Show.
        /// </summary>
        private void Awake()
        {
            _baseGroup.SeasonInfo.PrevBtn.onClick.AddListener(ButtonPrevSeasonPage);
            _baseGroup.SeasonInfo.NextBtn.onClick.AddListener(ButtonNextSeasonPage);
            _rewardGroup.RewardedBtn.onClick.AddListener(ButtonGetRewarded);
            _rewardGroup.RewardInfoBtn.onClick.AddListener(ButtonRewardInfo);
        }

        /// <summary>
        /// Runs when the view comes back to the front; the shared top bar may hold another screen's
        /// title, so it is set again here.
        /// </summary>
        public override void OnForeground(string closedName)
        {
            base.OnForeground(closedName);

            SetUiTitle();
        }

        public override void Show(Parameters parameters)
        {
            base.Show(parameters);
            SetUiTitle();

            // 튜토리얼 확인
            BF_Singleton_MonoBehaviour<TutorialManager>.Instance.CheckContentsTutorial((int)ePlayerGuideContents.Ranking);

            // Init comes last, after base.Show and the title, and rebuilds everything from the
            // view model each time the view is shown.
            Init();
        }

        private void Init()
        {
            _rankingVm = GameIoc.RankingViewModel;
            // SetupView runs before InitSeasonPageButtons; both read the season that the view
            // model has selected.
            SetupView();
            InitSeasonPageButtons();
        }

        #region ui update
        private void SetUiTitle()
        {
            BF_UiManager.Instance.topInfo.SetTopMenuTitle(BF_Localization.Instance.GetText("Common_Ranking", eTextCategory.Common));
        }

        /// <summary>
        /// Also the refresh path after a season change or chart request, so every step here must
        /// overwrite its widgets fully.
        /// </summary>
        private void SetupView()
        {
            SetBaseSeasonInfo();

            SetRankingCreateObjects();
            SetMyRankingObject();
            
            SetSeasonRankingRewardBtnActivation();
        }

        private void SetBaseSeasonInfo()
        {
            RankingSeasonDesc seasonInfo = _rankingVm.GetRankingSeasonInfo();

            _baseGroup.InfoText.text = BF_Localization.Instance.GetText("Ranking_Description", eTextCategory.Ranking);

            RankSeasonState seasonState = _rankingVm.GetSelectRankingSeasonState();
            var endDate = BF_Util.GetDateTimeCheck(seasonInfo.SeasonEndDate);

            // Not-started and running seasons show a countdown built from the parts of the
            // TimeSpan, not its totals. For example, 2 days 5 hours left gives day=2, hour=5 and
            // the day-time text; 3 hours 20 minutes left gives day=0 and the hour-minute text with
            // 3 and 20. Settling and ended seasons show the fixed end text.
            switch (seasonState)
            {
                case RankSeasonState.NotStated:
                case RankSeasonState.Ing:
                    var nowDate = BF_Time.GetNowDateTime();
                    var span = endDate - nowDate;
                    int day = span.Days;
                    int hour = span.Hours;
                    if (day == 0)
                    {
                        int minute = span.Minutes;
                        _baseGroup.EndDateText.text = string.Format(BF_Localization.Instance.GetText("Ranking_End_Time", eTextCategory.Ranking), hour, minute);
                    }
                    else
                    {
                        _baseGroup.EndDateText.text = string.Format(BF_Localization.Instance.GetText("Ranking_End_DayTime", eTextCategory.Ranking), day, hour);
                    }
                    break;
                case RankSeasonState.BeingSettled:
                case RankSeasonState.End:
                    _baseGroup.EndDateText.text = BF_Localization.Instance.GetText("Ranking_End", eTextCategory.Ranking);
                    break;
            }

            // The title is formatted with the season year and the season line shows its order
            // number.
            _baseGroup.SeasonInfo.TitleText.text = string.Format(BF_Localization.Instance.GetText("Ranking_Season", eTextCategory.Ranking), seasonInfo.SeasonYear);
            _baseGroup.SeasonInfo.SeasonText.text = seasonInfo.SeasonOrder.ToString();
        }

        private void SetRankingCreateObjects()
        {
            // Old cells are cleared first, so a season with no rankings shows no rows left from
            // the previous season.
            _scrollRect.ClearCells();

            var listCount = _rankingVm.GetRankingObjectCount();

            // listCount only chooses between the empty message and the list; when there are
            // entries, the number of cells is the fixed BF_Define constant and not listCount.
            if (listCount == 0)
            {
                _baseGroup.NoRankText.text = BF_Localization.Instance.GetText("Ranking_List_None", eTextCategory.Ranking);
            }
            else
            {
                _baseGroup.NoRankText.text = string.Empty;
                _scrollRect.totalCount = BF_Define.SHOW_RANKING_LIST_COUNT;
            }
        }

        private void SetMyRankingObject()
        {
            // The medal objects are reset on every rebuild so a medal from a previously viewed
            // season does not remain for a lower rank.
            InitTopRankObjsOfMyRank();

            RankingInfoDesc myRankingInfo = _rankingVm.GetMyRankingData();

            // Ranks 1 to 3 clear the rank text and show the matching medal object under the active
            // parent instead.
            if (myRankingInfo.Rank == 1 || myRankingInfo.Rank == 2 || myRankingInfo.Rank == 3)
            {
                // 탑3인경우
                _myRankingGroup.RankingText.text = string.Empty;
                _myRankingGroup.TopRankingGroup.ParentObj.SetActive(true);
                switch (myRankingInfo.Rank)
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
                        _myRankingGroup.TopRankingGroup.Rank_1_Obj.SetActive(false);
                        _myRankingGroup.TopRankingGroup.Rank_2_Obj.SetActive(false);
                        _myRankingGroup.TopRankingGroup.Rank_3_Obj.SetActive(false);
                        break;
                }
            }
            else
            {
                // A rank of -1 is shown as "-"; any other rank outside the top three is shown as
                // its number.
                if (myRankingInfo.Rank == -1)
                {
                    _myRankingGroup.RankingText.text = "-";
                }
                else
                {
                    _myRankingGroup.RankingText.text = myRankingInfo.Rank.ToString();
                }
            }

            // The profile picture is the local player's thumbnail from MyProfileViewModel, not a
            // field of myRankingInfo.
            SetPlayerImage();

            _myRankingGroup.ConturyImg.texture = BF_App.Instance.GetTextureIconFlag(myRankingInfo.coutryMark);
            _myRankingGroup.LevelText.text = $"Lv {myRankingInfo.UserLevel.ToString()}";
            _myRankingGroup.NickNameText.text = myRankingInfo.UserNickname;

            // The loop keeps the Index of the last table entry, in dictionary enumeration order,
            // whose UsergradeLv is at most the player's grade. With entries enumerated at levels
            // 1, 10 and 20 and a grade of 15, it ends on the level-10 entry. If no entry
            // qualifies, gradeModel stays 0.
            var gradeModel = 0;
            var gradeModelDic = TableData.Instance.GetUserGradeModelMatchRaw();
            foreach (var gradeModelMatchTable in gradeModelDic)
            {
                if (gradeModelMatchTable.Value.UsergradeLv <= myRankingInfo.UserGrade)
                    gradeModel = gradeModelMatchTable.Value.Index;
            }
            var myProfileViewModel = GameIoc.ViewModel.GetInstance<MyProfileViewModel>();
            _myRankingGroup.GradeImg.texture = MyProfileViewModel.GetGradeTextThumbnail(gradeModel);

            // 도감 등급 & 별 갯수 표기
            var gradeInfo = tb_UserGradeLevel.Manager.GetItemByGradeLevel(myRankingInfo.UserGrade);
            // The grade text comes from the grade-level table row for the player's grade, not from
            // the gradeModel found above.
            _myRankingGroup.GradeText.text = gradeInfo.GetUserGradeNumber();
            // The score is shown as comma-grouped text.
            _myRankingGroup.RankSroreText.text = BF_Util.GetThousandCommaText(myRankingInfo.UserScore);
        }

        private void InitTopRankObjsOfMyRank() {
            _myRankingGroup.TopRankingGroup.ParentObj.SetActive(false);
            _myRankingGroup.TopRankingGroup.Rank_1_Obj.SetActive(false);
            _myRankingGroup.TopRankingGroup.Rank_2_Obj.SetActive(false);
            _myRankingGroup.TopRankingGroup.Rank_3_Obj.SetActive(false);

        }
        #endregion ui update

        #region Logic method
        /// <summary>
        /// Init Seaon Page Move Buttons 
        /// </summary>
        private void InitSeasonPageButtons()
        {
            // Prev depends on whether the view model reports an earlier season. Next always starts
            // disabled and is enabled only by ButtonPrevSeasonPage.
            _baseGroup.SeasonInfo.PrevBtn.interactable = _rankingVm.IsPreviousSeason();
            _baseGroup.SeasonInfo.NextBtn.interactable = false;
        }


        /// <summary>
        /// 보상받기 버튼 비활성화
        /// </summary>
        private void SetSeasonRankingRewardBtnActivation()
        {
            // Whether the reward button is interactable comes from the view model's reward
            // check; a successful reward request also turns it off.
            _rewardGroup.RewardedBtn.interactable = _rankingVm.IsWhetherRankingReward();
        }
        #endregion Logic method

        #region Button Event method
        /// <summary>
        /// Finds where the selected season sits in the season list and moves one place toward index
        /// 0. With three seasons and index 2 selected, nowPage becomes 1, Next is enabled, Prev
        /// stays on, and the season at [1] is requested. If the selected season is not in the list,
        /// FindIndex gives -1 and nothing happens.
        /// </summary>
        public void ButtonPrevSeasonPage()
        {
            var allRankerInfos = _rankingVm.GetRankingSeasonInfoList();
            var currSeasonIndex = _rankingVm.GetSelectRankingSeasonIndex();
            var nowPage = allRankerInfos.FindIndex(x => x.SeasonIndex == currSeasonIndex);
            if (nowPage > 0)
            {
                nowPage--;
                if (nowPage == 0)
                    _baseGroup.SeasonInfo.PrevBtn.interactable = false;
                // The button states change at once, before the chart response arrives; the rest of
                // the view changes only when the request succeeds.
                _baseGroup.SeasonInfo.NextBtn.interactable = true;

                var seasonIndex = allRankerInfos[nowPage].SeasonIndex;
                StartCoroutine(RequestSeasonRankingChart(seasonIndex));
            }
        }

        /// <summary>
        /// Mirrors ButtonPrevSeasonPage toward the end of the list; reaching Count - 1 disables
        /// Next. For example, with three seasons and index 1 selected, the season at [2] is
        /// requested and Next turns off.
        /// </summary>
        public void ButtonNextSeasonPage()
        {
            var allRankerInfos = _rankingVm.GetRankingSeasonInfoList();
            var currSeasonIndex = _rankingVm.GetSelectRankingSeasonIndex();
            var nowPage = allRankerInfos.FindIndex(x => x.SeasonIndex == currSeasonIndex);
            if (nowPage < allRankerInfos.Count - 1)
            {
                nowPage++;
                if (nowPage == allRankerInfos.Count - 1)
                    _baseGroup.SeasonInfo.NextBtn.interactable = false;
                _baseGroup.SeasonInfo.PrevBtn.interactable = true;

                var seasonIndex = allRankerInfos[nowPage].SeasonIndex;
                StartCoroutine(RequestSeasonRankingChart(seasonIndex));
            }
        }

        public void ButtonGetRewarded()
        {
            StartCoroutine(RequestRankingReward());
        }

        public void ButtonRewardInfo()
        {
            StartCoroutine(RequestRankingRewardChart());
        }
        #endregion Button Event method

        #region Web request
        /// <summary>
        /// The view is rebuilt only on success; on failure the screen keeps showing the previous
        /// season's data.
        /// </summary>
        private IEnumerator RequestSeasonRankingChart(int index = 0)
        {
            WaitForResponse waitTask = _rankingVm.RequestSeasonRankingChart(index);
            yield return waitTask;
            if (waitTask.IsSuccess())
                SetupView();
        }

        private IEnumerator RequestRankingReward()
        {
            // The popup and the reward button depend on success; the view is not rebuilt after claiming.
            WaitForResponse waitTask = _rankingVm.RequestRankingReward();
            yield return waitTask;
            if (waitTask.IsSuccess())
            {
                var title = BF_Localization.Instance.GetText("Common_Notify", eTextCategory.Common);
                _rewardGroup.RewardedBtn.interactable = false;
                var message = BF_Localization.Instance.GetText("Ranking_PopupMsg_Reward", eTextCategory.Ranking);
                BF_PopupManager.Open(ePopupType.ButtonType0, message, title);
            }
        }

        private IEnumerator RequestRankingRewardChart()
        {
            WaitForResponse waitTask = _rankingVm.RequestRankingRewardChart();
            yield return waitTask;
            // The HasPopup check keeps a second tap from pushing a second copy of the reward info
            // popup while one is open.
            if (waitTask.IsSuccess() == true && FlowNavigationHelper.HasPopup(ePopupUi.Popup_RankingRewardInfo) == false)
                FlowNavigationHelper.PushPopup<Ranking_PopupRewardInfo>(ePopupUi.Popup_RankingRewardInfo);
        }
        #endregion Web request

        #region backkey/home key
        public override void OnBackKey()
        {
            base.OnBackKey();
            // Back removes this view from the navigation stack after the base handling.
            FlowNavigationHelper.Pop(this);
        }
        #endregion backkey/home key

        /// <summary>
        /// A missing thumbnail makes the image fully transparent rather than showing a stale
        /// texture; a found one sets the colour back to white, which undoes an earlier clear.
        /// </summary>
        private void SetPlayerImage()
        {
            Texture2D thumbnail = GameIoc.ViewModel.GetInstance<MyProfileViewModel>().GetPlayerThumbnail();
            if (thumbnail == null)
            {
                //유저의 Thumbnail을 못불러왔을 경우 비어둠
                _myRankingGroup.ProfileImg.color = Color.clear;
                return;
            }

            _myRankingGroup.ProfileImg.texture = thumbnail;

            _myRankingGroup.ProfileImg.color = Color.white;
        }

        public override void Hide()
        {
            // The title is cleared before base.Hide, so the shared top bar does not keep the
            // ranking title after the view closes.
            BF_UiManager.Instance.topInfo.SetTopMenuTitle(string.Empty);

            base.Hide();
        }
    }
}
