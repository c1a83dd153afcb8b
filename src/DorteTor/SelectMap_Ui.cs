/*
 * The stage map page. It shows one stage of tb_Stage at a time, by its position in the stage list
 * (nowSelectStageListIndex, the value the in-game scene loads the map from). Position 0 is the
 * tutorial stage, which shows the tutorial chapters instead of the start button. The page opens
 * at the stage a shortcut chose, else the stage chosen last on the map, else the stage played
 * last. A stage above the player's tier is locked. Starting a stage saves it, shows the story of
 * its new mission if there is one, and changes to the in-game scene.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using BaseFrame;
using DorteTor.Data;

namespace DorteTor
{
    public class SelectMap_Ui : ViewController
    {
        [SerializeField] private Text _textStageName;
        [SerializeField] private Text _textTier;
        [SerializeField] private Text _textCostHook;
        [SerializeField] private Text _textFishList;
        [SerializeField] private GameObject _lockObj;
        [SerializeField] private Button _startButton;
        [SerializeField] private Button _prevButton;
        [SerializeField] private Button _nextButton;
        [SerializeField] private Button _closeButton;
        [SerializeField] private SelectMapTutorialInfo _tutorialInfo;

        [HideInInspector] public int nowSelectStageListIndex;

        private List<tb_Stage> _stageList;

        private void Awake()
        {
            _startButton.onClick.AddListener(OnBtnStart);
            _prevButton.onClick.AddListener(OnBtnPrev);
            _nextButton.onClick.AddListener(OnBtnNext);
            _closeButton.onClick.AddListener(OnBtnClose);
        }

        public override void Show(Parameters parameters)
        {
            base.Show(parameters);

            _stageList = TableData.Instance.GetStageToList();

            BF_DataManager dataManager = BF_Singleton<BF_DataManager>.Instance;
            int listIndex;
            if (0 < dataManager.shortCutSelectMapListIndex)
            {
                listIndex = dataManager.shortCutSelectMapListIndex;
                dataManager.shortCutSelectMapListIndex = 0;
            }
            else if (0 < dataManager.beforeSelectMapListIndex)
            {
                listIndex = dataManager.beforeSelectMapListIndex;
            }
            else
            {
                listIndex = dataManager.playerData.LoadLastPlayStageListIndex();
            }

            SelectStage(listIndex);
        }

        public void OnBtnPrev()
        {
            BF_Sound.Instance.PlayUiButtonSound();
            SelectStage(nowSelectStageListIndex - 1);
        }

        public void OnBtnNext()
        {
            BF_Sound.Instance.PlayUiButtonSound();
            SelectStage(nowSelectStageListIndex + 1);
        }

        /// <summary>
        /// _listIndex is a position in the stage list, e.g. from a stage button of the map.
        /// </summary>
        public void OnBtnSelectStage(int _listIndex)
        {
            BF_Sound.Instance.PlayUiButtonSound();
            SelectStage(_listIndex);
        }

        public void OnBtnStart()
        {
            tb_Stage tbStage = _stageList[nowSelectStageListIndex];
            if (nowSelectStageListIndex == 0 || IsLocked(tbStage))
                return;

            BF_Sound.Instance.PlayUiButtonSound();

            BF_DataManager dataManager = BF_Singleton<BF_DataManager>.Instance;
            dataManager.inGameType = BF_Enum.eInGameType.Stage;
            dataManager.playerData.SetStageData(tbStage);
            dataManager.playerData.SaveLastPlayStageListIndex(nowSelectStageListIndex);

            BF_Singleton_MonoBehaviour<MissionStageStoryManager>.Instance.CheckStageMissionStory(() =>
            {
                BF_Sound.Instance.StopNowBgm();
                FlowNavigationHelper.ChangeScene(eScene.InGame);
            });
        }

        public void OnBtnClose()
        {
            BF_Sound.Instance.PlayUiButtonSound();
            FlowNavigationHelper.Pop(this);
        }

        private void SelectStage(int _listIndex)
        {
            nowSelectStageListIndex = Mathf.Clamp(_listIndex, 0, _stageList.Count - 1);
            BF_Singleton<BF_DataManager>.Instance.beforeSelectMapListIndex = nowSelectStageListIndex;

            tb_Stage tbStage = _stageList[nowSelectStageListIndex];
            bool isTutorial = nowSelectStageListIndex == 0;
            bool isLocked = IsLocked(tbStage);

            _textStageName.text = tbStage.GetName();
            _textTier.text = string.Format("T{0}", tbStage.TierMatch);
            _textCostHook.text = tbStage.CostHook.ToString();
            _textFishList.text = FishNames(tbStage);
            _lockObj.SetActive(isLocked);

            _startButton.gameObject.SetActive(!isTutorial);
            _startButton.interactable = !isLocked;
            _tutorialInfo.SetActive(isTutorial, tbStage);

            _prevButton.interactable = 0 < nowSelectStageListIndex;
            _nextButton.interactable = nowSelectStageListIndex < _stageList.Count - 1;
        }

        private static bool IsLocked(tb_Stage _tbStage)
        {
            return BF_Singleton<BF_DataManager>.Instance.playerData.GetPlayerTier() < _tbStage.TierMatch;
        }

        private static string FishNames(tb_Stage _tbStage)
        {
            var builder = new StringBuilder();
            foreach (int fishIndex in _tbStage.FishIndex)
            {
                tb_Fish fish = TableData.Instance.GetFish(fishIndex);
                if (fish == null)
                    continue;

                if (builder.Length > 0)
                    builder.Append(", ");
                builder.Append(fish.GetName());
            }
            return builder.ToString();
        }
    }
}
