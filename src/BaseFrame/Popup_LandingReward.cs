/*
 * Shows the items dropped when a fish is landed. Show plays a reward sound and reads the fishing
 * result passed in. It rebuilds one LandingRewardListUnit per entry of its landingDropItemList
 * from a hidden template, then flashes a white overlay for 0.4 seconds. OK runs the did_ok
 * callback before popping, while Cancel pops without it.
 */
using BaseFrame;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BaseFrame
{
	public class Popup_LandingReward : DorteTor.PopupViewController
	{
        [SerializeField] private ScrollRect scrollRect;
		[SerializeField] private GameObject content;

		[SerializeField] private GameObject m_slotPrefeb;

        [SerializeField] private GameObject whiteFadeEffect;

		private System.Action m_didOk = null;

        FF_InGame_FishingResult fishingResultUi = null;

		void Awake()
		{
            InitInternalSprite();
		}

        public override void Show(Parameters parameters)
        {
            base.Show(parameters);

			BF_Singleton<BF_Sound>.Instance.PlayEffect(BF_Enum.eSound.FX_Pop_Reward);
            if (m_slotPrefeb.activeInHierarchy)
            {
                m_slotPrefeb.SetActive(false);
            }

            fishingResultUi = parameters.GetValue<FF_InGame_FishingResult>("ff_ingame_fishingresult", true);
			m_didOk = parameters.GetValueOrDefault<System.Action>("did_ok", null, true);

            SetData();

            whiteFadeEffect.SetActive(true);
            // Invoked by name, so the string must match the method name below.
            Invoke("HideWhiteFadeEffect", 0.4f);
        }

        void HideWhiteFadeEffect()
        {
            whiteFadeEffect.SetActive(false);
        }

        void SetData()
        {
			// Resets the scroll content to the origin so a new list starts at its beginning.
			content.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0.0f, 0.0f, 0.0f);

			DictionaryToList();
        }

        void DictionaryToList()
        {
            // Every child except the template is destroyed before the new slots are added.
            ClearListChild();

            foreach (LandingDropItemInfo item in fishingResultUi.landingDropItemList)
            {
                // One slot is created per drop entry, in list order; duplicate item indexes give
                // separate slots.
                SetListObjServer(item.dropItemIndex, item.dropItemCount);
            }
        }

        void SetListObjServer(int _dropIndex, int _dropCount)
        {
            GameObject go = CreateChild(content, m_slotPrefeb);
            go.SetActive(true);

            var script = go.GetComponent<LandingRewardListUnit>();
            script.Init(_dropIndex, _dropCount);
        }

        void ClearListChild()
        {
            foreach (Transform go in content.transform)
            {
                if (m_slotPrefeb != go.gameObject)
                {
                    UnityEngine.Object.Destroy(go.gameObject);
                }
            }
        }

        /// <summary>
        /// Closes without calling m_didOk, unlike OnBtnOk.
        /// </summary>
        public void OnBtnCancel()
        {
            DorteTor.FlowNavigationHelper.Pop(this);
        }

        public void OnBtnOk()
        {
            m_didOk.CallSafe();
            DorteTor.FlowNavigationHelper.Pop(this);
        }
	}
}
