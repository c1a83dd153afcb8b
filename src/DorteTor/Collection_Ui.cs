/*
 * The fish book page. It goes through the stages of tb_Stage (the tutorial stage at position 0
 * left out, as in the fish information) and lists the fish living in the chosen stage, with the
 * player's best length for those caught (CollectionViewModel) and how many of the stage's fish
 * are caught. A fish opens its information popup, which can jump to its stage.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using BaseFrame;
using DorteTor.Data;
using DorteTor.Service.Param;

namespace DorteTor
{
    public class Collection_Ui : ViewController
    {
        [SerializeField] private Text _textStageName;
        [SerializeField] private Text _textFishList;
        [SerializeField] private Text _textCollectCount;
        [SerializeField] private Button _prevButton;
        [SerializeField] private Button _nextButton;
        [SerializeField] private Button _closeButton;

        private CollectionViewModel _collectionViewModel;
        private List<tb_Stage> _stageList;
        /// <summary>
        /// Starts at 1 to skip the tutorial stage at position 0; Show does not reset it, so
        /// reopening the page returns to the stage last viewed.
        /// </summary>
        private int _stageListIndex = 1;

        private void Awake()
        {
            _prevButton.onClick.AddListener(OnBtnPrevStage);
            _nextButton.onClick.AddListener(OnBtnNextStage);
            _closeButton.onClick.AddListener(OnBtnClose);
        }

        public override void Show(Parameters parameters)
        {
            base.Show(parameters);

            _collectionViewModel = GameIoc.ViewModel.GetInstance<CollectionViewModel>();
            // The stage list is fetched again on every Show, and SetStage then clamps the kept
            // index into it.
            _stageList = TableData.Instance.GetStageToList();
            SetStage(_stageListIndex);
        }

        public void OnBtnPrevStage()
        {
            BF_Sound.Instance.PlayUiButtonSound();
            SetStage(_stageListIndex - 1);
        }

        public void OnBtnNextStage()
        {
            BF_Sound.Instance.PlayUiButtonSound();
            SetStage(_stageListIndex + 1);
        }

        /// <summary>
        /// _fishSlot is the fish's position in the chosen stage's fish list.
        /// </summary>
        public void OnBtnFishInfo(int _fishSlot)
        {
            // Reads the stage SetStage last chose, so Show must have run first.
            int[] fishIndexes = _stageList[_stageListIndex].FishIndex;
            // A slot outside the stage's FishIndex array opens nothing and plays no sound.
            if (_fishSlot < 0 || fishIndexes.Length <= _fishSlot)
                return;

            tb_Fish fish = TableData.Instance.GetFish(fishIndexes[_fishSlot]);
            if (fish == null)
                return;

            BF_Sound.Instance.PlayUiButtonSound();
            Parameters param = FlowNavigationHelper.SpawnParam();
            param["fish"] = fish;
            FlowNavigation.Instance.Push<FishInfomationViewController>(FlowNavigation.UiLayer.Popup, "FishInfomationViewController", param);
        }

        public void OnBtnClose()
        {
            BF_Sound.Instance.PlayUiButtonSound();
            FlowNavigationHelper.Pop(this);
        }

        private void SetStage(int _listIndex)
        {
            int lastIndex = _stageList.Count - 1;
            // The floor is 1 unless there is a single stage: with five stages lastIndex is 4 and
            // the range is 1 to 4, so SetStage(0) lands on 1; with one stage both bounds are 0.
            _stageListIndex = Mathf.Clamp(_listIndex, Mathf.Min(1, lastIndex), lastIndex);
            tb_Stage stage = _stageList[_stageListIndex];

            var builder = new StringBuilder();
            int fishCount = 0;
            int caughtCount = 0;
            // Indexes that tb_Fish does not know are skipped, so they are left out of both the
            // list and fishCount.
            foreach (int fishIndex in stage.FishIndex)
            {
                tb_Fish fish = TableData.Instance.GetFish(fishIndex);
                if (fish == null)
                    continue;

                fishCount++;
                FishWRPInfo record = _collectionViewModel.GetFishInfoWR(fishIndex);
                // A newline goes between entries, never before the first one.
                if (builder.Length > 0)
                    builder.Append('\n');

                // A best length above 0 counts as caught; any other fish shows as ??? and adds to
                // fishCount only.
                if (0 < record.player_max_length)
                {
                    caughtCount++;
                    // Shows the name, the converted best length to two decimals, and the player's
                    // distance unit.
                    builder.AppendFormat("{0} {1:F2} {2}", fish.GetName(), BF_Util.ConvertUnitFishSize(record.player_max_length), BF_Singleton<BF_DataManager>.Instance.distanceUnitType);
                }
                else
                {
                    builder.Append("???");
                }
            }

            _textStageName.text = stage.GetName();
            _textFishList.text = builder.ToString();
            // Shows caught over total, e.g. 3/5 when three of five known fish have a length.
            _textCollectCount.text = string.Format("{0}/{1}", caughtCount, fishCount);

            // Prev turns off at position 1, the clamp's floor, and next at lastIndex; with a
            // single stage both are off.
            _prevButton.interactable = 1 < _stageListIndex;
            _nextButton.interactable = _stageListIndex < lastIndex;
        }
    }
}
