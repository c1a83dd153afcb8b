/*
 * One row of the tutorial chapter list. SetData stores the chapter index and sets the row's texts
 * and button states from TutorialManager's lastChapterIndex. The two button handlers later pass
 * that stored index to the reward popup or to the owning SelectMapTutorialInfo.
 */
using UnityEngine;
using UnityEngine.UI;
using BaseFrame;

namespace DorteTor
{
    public class SelectMapTutorilInfo_ButtonListUnit : MonoBehaviour
    {
        [SerializeField] SelectMapTutorialInfo selectMapTutorialInfo;
        [SerializeField] Text textChapter;
        [SerializeField] Text textTitle;
        [SerializeField] Text textClear;
        [SerializeField] Button btnSelect;
        [SerializeField] Button btnReward;

        int chapterIndex;


        public void SetData(int _chapterIndex)
        {
            chapterIndex = _chapterIndex;

            string chapterStr = BF_Localization.Instance.GetText("Tutorial_Chapter", eTextCategory.Tutorial);
            textChapter.text = string.Format(chapterStr, chapterIndex);
            textTitle.text = BF_Localization.Instance.GetText("Tutorial_Chapter_Name_" + chapterIndex, eTextCategory.Tutorial);

            // With a lastChapterIndex of 3, chapters 1 to 3 can be selected and chapter 4 cannot.
            // Chapters 1 and 2 show the clear text instead of the reward button; chapters 3 and 4
            // show the reward button.
            btnSelect.interactable = chapterIndex <= BF_Singleton_MonoBehaviour<TutorialManager>.Instance.lastChapterIndex;

            bool isRewardComplete = chapterIndex < BF_Singleton_MonoBehaviour<TutorialManager>.Instance.lastChapterIndex;
            btnReward.gameObject.SetActive(!isRewardComplete);
            textClear.gameObject.SetActive(isRewardComplete);

            // Chapter 1 never shows the reward button, even when the check above would show it.
            if(chapterIndex == 1) {
                btnReward.gameObject.SetActive(false);
            }

            // The alpha is set to 1 on every SetData, so the row becomes visible once its data is
            // set.
            gameObject.AddOrGetComponent<CanvasGroup>().alpha = 1f;
        }

        public void OnBtnReward()
        {
            string title = BF_Localization.Instance.GetText("Tutorial_Popup_RewardInfo", eTextCategory.Tutorial);
            var popup = FlowNavigationHelper.PushPopup<Popup_TutorialReward>(ePopupUi.Popup_TutorialReward);
            popup.Open(chapterIndex, title);
        }

        public void OnBtnSelect()
        {
            selectMapTutorialInfo.OnBtnStartTutorial(chapterIndex);
        }
    }
}
