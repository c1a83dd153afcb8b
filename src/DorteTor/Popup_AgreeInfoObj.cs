/*
 * Opens a combined agreement popup and loads each panel's text from Resources/AgreeData, giving
 * panel i the i-th title and file name. Panels call CheckAllAgree after each toggle, and the popup
 * hides once all marks are on.
 */
using UnityEngine;
using UnityEngine.UI;
using BaseFrame;

namespace DorteTor {
    public class Popup_AgreeInfoObj : ViewController {
        
        [SerializeField] Popup_AgreeInfoNew[] agreeInfos;

        string[] titles = new string[] {"개인정보취급방침", "이용약관 수집 안내"};
        string[] fileNames = new string[] {"agree_person", "agree_use"};

        public void SetActive(bool _isActive) {
            gameObject.SetActive(_isActive);
        }

        public void Open() {

            Show();
            SetActive(true);

            for(int i = 0; i < agreeInfos.Length; i++) {
                agreeInfos[i].InitScrollContentPos();

                // Loads "AgreeData/agree_person" and then "AgreeData/agree_use", so the panel
                // order in the inspector decides which text each panel gets.
                TextAsset ta = Resources.Load<TextAsset>("AgreeData/" + fileNames[i]);
                agreeInfos[i].Open(titles[i], ta.text);    
            }

            
        }

        public void CheckAllAgree() {

            // The loop stops at the first unchecked panel. With no panels, the flag stays true and
            // the popup hides.
            bool isCheckAllAgree = true;
            for(int i = 0; i < agreeInfos.Length; i++) {
                isCheckAllAgree = agreeInfos[i].IsActiveCheckMark();
                if(!isCheckAllAgree) {
                    break;
                }
            }

            if(isCheckAllAgree) {
                Hide();
            }
        }
    }
}
