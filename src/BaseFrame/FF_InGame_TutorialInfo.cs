/*
 * Lets other code show or hide this component's whole GameObject and write an integer count into
 * one UI Text label.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BaseFrame
{
    public class FF_InGame_TutorialInfo : MonoBehaviour
    {
        [SerializeField]
        private FF_InGame_Ui inGame;
        [SerializeField]
        private Text textTensionDamageCount;

        public void SetActive(bool _active)
        {
            this.gameObject.SetActive(_active);
        }

        public void SetTutorialConditionCount(int _count)
        {
            textTensionDamageCount.text = _count.ToString();
        }
    }
}
