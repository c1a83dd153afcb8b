/*
 * Full-screen overlay showing one line of result text; Init stretches it to the screen before
 * setting the text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BaseFrame
{
    public class InGame_Result_Mark : MonoBehaviour
    {
        public Text info;

        public void Init(string _info)
        {
            BF_Singleton_MonoBehaviour<BF_UiManager>.Instance.ExtendScreenFullSize(this.gameObject);

            info.text = _info;
        }
    }
}
