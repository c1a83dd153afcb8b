/*
 * Shows one button per tutorial chapter for the chosen stage. When a button is pressed, it either
 * moves a running tutorial forward or starts the chapter, then records the stage and switches to
 * the in-game scene. SetActive(true) must run before any button is pressed, because it stores the
 * stage record that the start path saves. The starting tutorial step is taken from the last table
 * row that matches the chapter and its starting step group.
 */
using System.Collections.Generic;
using System.Linq;
using BaseFrame;
using DG.Tweening;
using DorteTor.Data;
using UnityEngine;
using UnityEngine.UI;

namespace DorteTor
{
    public class SelectMapTutorialInfo : IBaseUi
    {
        [SerializeField]
        private SelectMap_Ui ui;
        [SerializeField]
        private SelectMapTutorilInfo_ButtonListUnit[] btnListUnit;

        /// <summary>
        /// Holds whatever stage SetActive(true) last received; OnBtnStartTutorial passes it to
        /// SetStageData without checking it.
        /// </summary>
        private tb_Stage tbStage;

        private void Awake()
        {
            InitInternalButton();
            InitInternalLabel();
            InitInternalSprite();
            InitInternalTexture();
        }

        public void SetActive(bool _isActive, tb_Stage _tbStage)
        {
            gameObject.SetActive(_isActive);

            if (_isActive)
            {
                tbStage = _tbStage;
                // Chapter numbers are one-based. The first unit in the array becomes chapter 1,
                // the third becomes chapter 3.
                for (int i = 0; i < btnListUnit.Length; i++)
                {
                    btnListUnit[i].SetData(i + 1);
                }
            }
        }

        public void OnBtnStartTutorial(int _chapterIndex)
        {
            // If a tutorial is already running, the press counts as a tutorial click and no
            // chapter state is reset. The sound, stage saving and scene change below still run in
            // both branches.
            if (TutorialManager.Instance.isTutorial)
            {
                TutorialManager.Instance.OnClickTutorialObject();
            }
            else
            {
                TutorialManager.Instance.isTutorial = true;

                TutorialManager.Instance.nowChapterIndex = _chapterIndex;

                // Chapter 1 begins at step group 2, and every other chapter begins at step group
                // 1. For example, chapter 3 keeps only the rows with TutorialChapterIndex 3 and
                // StepGroupIndex 1.
                if (_chapterIndex == 1)
                {
                    TutorialManager.Instance.nowStepGroupIndex = 2;

                    List<tb_TutorialChapter> _list = TableData.Instance.GetTutorialChapterRaw().Values.ToList().FindAll(x => x.TutorialChapterIndex == TutorialManager.Instance.nowChapterIndex && x.StepGroupIndex == TutorialManager.Instance.nowStepGroupIndex);
                    // Takes the last matching row. If no rows match, the index is -1 and the list
                    // indexer throws.
                    var _record = _list[_list.Count - 1];

                    // The row becomes the pending next step only when NextStepConditionType is
                    // nonzero. Otherwise nextTbTutorialChapter keeps its earlier value.
                    if (_record.NextStepConditionType != 0)
                    {
                        TutorialManager.Instance.nextTbTutorialChapter = _record;
                    }
                }
                else
                {
                    TutorialManager.Instance.nowStepGroupIndex = 1;

                    List<tb_TutorialChapter> _list = TableData.Instance.GetTutorialChapterRaw().Values.ToList().FindAll(x => x.TutorialChapterIndex == TutorialManager.Instance.nowChapterIndex && x.StepGroupIndex == TutorialManager.Instance.nowStepGroupIndex);
                    var _record = _list[_list.Count - 1];

                    if (_record.NextStepConditionType != 0)
                    {
                        TutorialManager.Instance.nextTbTutorialChapter = _record;
                    }
                }
            }

            // NOTE: 튜토리얼 채널. 로비사운드 중지
            BF_Sound.Instance.StopNowBgm();
            BF_Sound.Instance.PlayUiButtonSound();

            // The in-game type, the stage record and the selected list index from ui are all
            // written before ChangeScene is called.
            BF_DataManager.Instance.inGameType = BF_Enum.eInGameType.Tutorial;
            BF_DataManager.Instance.playerData.SetStageData(tbStage);
            BF_DataManager.Instance.playerData.SaveLastPlayStageListIndex(ui.nowSelectStageListIndex);

            BF_DataManager.Instance.isInGameStartSunglasses = true;
            FlowNavigationHelper.ChangeScene(eScene.InGame);
        }
    }
}
