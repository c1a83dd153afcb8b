using System.Collections.Generic;
using DorteTor;
using DorteTor.Data;

namespace BaseFrame
{
    /// <summary>
    /// Runs the tutorials. A chapter plays in step groups (tb_TutorialChapter rows of one chapter
    /// and step group) in the tutorial chapter popup; a step that ends with a condition waits in
    /// nextTbTutorialChapter until the game reports that condition, then the next step group plays.
    /// Contents tutorials play once per contents, by the server's contents tutorial states.
    /// lastChapterIndex is the player's tutorial step on the server. The prologue is step group 1
    /// of chapter 1, played in the lobby; the chapter goes on in game from step group 2.
    /// </summary>
    public class TutorialManager : BF_Singleton_MonoBehaviour<TutorialManager>
    {
        public readonly int TUTORIAL_CHAPTER1_PROLOGUE_INDEX = 1;
        public readonly int PREDATOR_RADAR_MISSION_INDEX = 1021;

        private const int PREDATOR_RADAR_CHAPTER_INDEX = 100;

        public bool isTutorial;
        public bool isTutorialChapter;
        public bool isTutorialPrologue;
        public bool isTutorialPredatorRadar;

        public int lastChapterIndex;
        public int nowChapterIndex;
        public int nowStepGroupIndex;
        public int tutorialConditionCount;
        public tb_TutorialChapter nextTbTutorialChapter;

        public FF_InGame_Ui inGameUi;
        public List<DorteTor.Service.Param.ContentsTutorialType> contentsTutorialList = new List<DorteTor.Service.Param.ContentsTutorialType>();

        public void SetInGame(FF_InGame_Ui ui)
        {
            inGameUi = ui;
        }

        /// <summary>
        /// Plays the player's next tutorial: step 0 is the story intro (tb_TutorialIntro), the
        /// first chapter starts with its prologue in the lobby, any other chapter from its first
        /// step group.
        /// </summary>
        public void CheckTutorialChapter(int chapterIndex)
        {
            if (chapterIndex == 0)
            {
                FlowNavigationHelper.PushSystem<Popup_TutorialIntro>("Popup_TutorialIntro");
                return;
            }
            if (chapterIndex == TUTORIAL_CHAPTER1_PROLOGUE_INDEX)
            {
                SetTutorialPrologue(FindObjectOfType<LobbyViewController>(), chapterIndex);
                return;
            }
            nowChapterIndex = chapterIndex;
            nowStepGroupIndex = 1;
            PushTutorialChapter(nowChapterIndex, nowStepGroupIndex);
        }

        /// <summary>
        /// The game reports a condition; when it is the one the waiting step asks for, the next
        /// step group plays.
        /// </summary>
        public void CheckTutorialCondition(eTutorialNextConditionType condition, int count = 1)
        {
            if ((isTutorial == false && isTutorialPredatorRadar == false) || nextTbTutorialChapter == null)
                return;
            if (nextTbTutorialChapter.NextStepConditionType != (int)condition)
                return;

            tutorialConditionCount += count;
            if (inGameUi != null && inGameUi.tutorialInfo != null && inGameUi.tutorialInfo.gameObject.activeSelf)
                inGameUi.tutorialInfo.SetTutorialConditionCount(tutorialConditionCount);

            nextTbTutorialChapter = null;
            nowStepGroupIndex++;
            PushTutorialChapter(nowChapterIndex, nowStepGroupIndex);
        }

        /// <summary>
        /// The highlighted object of the step was pressed: the chapter popup goes on.
        /// </summary>
        public void OnClickTutorialObject()
        {
            Popup_TutorialChapter popup = FlowNavigationHelper.GetPopupViewController<Popup_TutorialChapter>(ePopupUi.Popup_TutorialChapter);
            if (popup == null)
                return;

            popup.SetAtiveTutorialObject(false);
            popup.OnBtnNext();
        }

        /// <summary>
        /// The chapter is over; the first chapter's end goes back to the lobby.
        /// </summary>
        public void SetCompleteTutorialChapter(bool isGoToLobby)
        {
            isTutorial = false;
            nextTbTutorialChapter = null;
            tutorialConditionCount = 0;

            if (isGoToLobby)
                FlowNavigationHelper.ChangeScene(eScene.Lobby);
        }

        public void SetTutorialPrologue(LobbyViewController lobby, int chapterIndex)
        {
            isTutorialPrologue = true;
            nowChapterIndex = chapterIndex;
            nowStepGroupIndex = 1;
            PushTutorialChapter(chapterIndex, nowStepGroupIndex);
        }

        public void SetEndTutorialPrologue()
        {
            isTutorialPrologue = false;
        }

        public void SetTutorialPredatorRadar(int step)
        {
            isTutorialPredatorRadar = true;
            nowChapterIndex = PREDATOR_RADAR_CHAPTER_INDEX;
            nowStepGroupIndex = step;
            PushTutorialChapter(nowChapterIndex, nowStepGroupIndex);
        }

        public void SetEndTutorialPredatorRadar()
        {
            isTutorialPredatorRadar = false;
        }

        /// <summary>
        /// Plays the contents' tutorial when the server has it as not yet seen (state 0).
        /// </summary>
        public void CheckContentsTutorial(int contentsType)
        {
            if (contentsTutorialList == null)
                return;

            DorteTor.Service.Param.ContentsTutorialType state = contentsTutorialList.Find(x => x.contents_type == contentsType);
            if (state == null || state.contents_state != 0)
                return;

            Parameters param = FlowNavigationHelper.SpawnParam();
            param["ContentsTutorialType"] = (eContentsTutorialType)contentsType;
            FlowNavigationHelper.PushSystem<Popup_ContentsTutorial>("Popup_ContentsTutorial", param);
        }

        private void PushTutorialChapter(int chapterIndex, int stepGroupIndex)
        {
            bool hasRows = false;
            foreach (tb_TutorialChapter row in TableData.Instance.GetTutorialChapterRaw().Values)
            {
                if (row.TutorialChapterIndex == chapterIndex && row.StepGroupIndex == stepGroupIndex)
                {
                    hasRows = true;
                    break;
                }
            }
            if (hasRows == false)
                return;

            Parameters param = FlowNavigationHelper.SpawnParam();
            param["index"] = chapterIndex;
            param["step"] = stepGroupIndex;
            FlowNavigationHelper.PushPopup(ePopupUi.Popup_TutorialChapter, param);
        }
    }
}
