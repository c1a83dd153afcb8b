/*
 * Shows a two-slot radar settings popup for the current stage. Show copies the player's stored
 * radar data for the stage into a scratch PredatorRadarData. It then builds one InGame_RadarInfo
 * slot per radar type from a hidden template, and every slot shares and edits that same scratch
 * object. Slots call back into SetRadarType so all slots refresh their selection state, and into
 * OnBtnOk to write the scratch object back to player data. OnBtnOk refuses to store only when an
 * active radar pays by Default and the player lacks the cost items.
 */
using DorteTor;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BaseFrame
{
    public class InGame_PopupRadar : DorteTor.PopupViewController
    {
		[SerializeField] private GameObject content;
        [SerializeField] private GameObject m_slotPrefeb;
        [SerializeField] private Text textUseExplain;

        private FF_InGame_Ui inGame;
		private System.Action m_didOk = null;

        private List<InGame_RadarInfo> radarInfoList = null;

		/// <summary>
		/// Scratch copy that the slots edit. It is created once in Awake and refilled on each Show,
		/// so edits reach player data only through SuccessRadarSetting.
		/// </summary>
		private PredatorRadarData tempPredatorRadarData = null;

		private void Awake()
		{
			tempPredatorRadarData = new PredatorRadarData();

            // The template stays a child of content but hidden; ClearListChild skips it when
            // clearing.
            if (m_slotPrefeb.activeInHierarchy)
            {
                m_slotPrefeb.SetActive(false);
            }
            radarInfoList = new List<InGame_RadarInfo>();

		}

        public override void OnBackKey()
        {
            m_didOk.CallSafe();
            FlowNavigationHelper.Pop(this);
        }

        public override void Show(Parameters parameters)
        {
            base.Show(parameters);

            inGame = parameters.GetValue<FF_InGame_Ui>("ingame_ui", true);
            // Run by OnBackKey before the pop. It may be null, which is why CallSafe is used.
            m_didOk = parameters.GetValueOrDefault<System.Action>("did_ok", null, true);

            textUseExplain.text = BF_Singleton<BF_Localization>.Instance.GetText("InGame_Rader_Info", eTextCategory.InGame);

			PredatorRadarData currentRadarData = BF_Singleton<BF_DataManager>.Instance.playerData.GetPredatorRadar(inGame.tbStage.Index);

			// Fields are copied one by one into the scratch object instead of keeping
			// currentRadarData, so slot edits stay apart from the stored data until saved.
			tempPredatorRadarData.active = currentRadarData.active;
			tempPredatorRadarData.stageIndex = currentRadarData.stageIndex;
			tempPredatorRadarData.radarType = currentRadarData.radarType;
			tempPredatorRadarData.selectRadarCostType = currentRadarData.selectRadarCostType;

			// Both array loops are bounded by the scratch arrays' lengths, so the stored arrays
			// must be at least as long.
			for (int i = 0; i < tempPredatorRadarData.radarCostType.Length; i++)
			{
				tempPredatorRadarData.radarCostType[i] = currentRadarData.radarCostType[i];
			}

			for (int i = 0; i < tempPredatorRadarData.failCount.Length; i++)
			{
				tempPredatorRadarData.failCount[i] = currentRadarData.failCount[i];
			}

			SetData();
			
			// Advances the tutorial step only after the slots are built and visible.
			if(BF_Singleton_MonoBehaviour<TutorialManager>.Instance.isTutorialPredatorRadar)		// 레이더 보는 표시가 뜨도록 처리해 봅니다.
				BF_Singleton_MonoBehaviour<TutorialManager>.Instance.CheckTutorialCondition(eTutorialNextConditionType.InGame_Predator_Radar, 1);
		}

		private void SetData()
		{
			// The old slots are destroyed and the list is emptied so each Show rebuilds both slots
			// from the fresh scratch data.
			ClearListChild();
			radarInfoList.Clear();

			// The loop index becomes the slot's radar type, so slot 0 is radar type 0 and slot 1
			// is radar type 1.
			for (int i = 0; i < 2; i++)
			{
				SetListObj( i );
			}
		}

		private void SetListObj(int _slotIndex)
		{
			GameObject go = CreateChild(content, m_slotPrefeb);
			go.SetActive(true);
			go.gameObject.name = "slot" + _slotIndex;

			InGame_RadarInfo script = go.GetComponent<InGame_RadarInfo>();
			script.SetData(this, _slotIndex, tempPredatorRadarData);
			radarInfoList.Add(script);
		}

        void ClearListChild()
        {
            foreach (Transform go in content.transform)
            {
                if (m_slotPrefeb != go.gameObject)
                {
                    Destroy(go.gameObject);
                }
            }
        }

		/// <summary>
		/// Called by a slot after it changes the active radar, so the other slot also updates its
		/// Use/Unuse buttons.
		/// </summary>
		public void SetRadarType()
		{
			for (int i = 0; i < radarInfoList.Count; i++)
			{
				radarInfoList[i].SetRadarType();
			}
		}

		public void OnBtnCancel()
        {
            OnBackKey();
        }

        public void OnBtnOk()
        {
            // The table row comes from the selected radarType, not from the slot that triggered
            // the save.
            DorteTor.Data.tb_PredationInfo tbradar = DorteTor.Data.TableData.Instance.GetPredationInfo(tempPredatorRadarData.stageIndex, (int)tempPredatorRadarData.radarType);
            // Only an active radar's Default payment is checked against item count. The ticket
            // option is only offered when enough tickets are held.
            if (tempPredatorRadarData.active && tempPredatorRadarData.radarCostType[(int)tempPredatorRadarData.radarType] == BF_Enum.eRadarCostType.Default)
            {
				// For example, if CostCount is 3 and the player holds 2 of CostIndex, the lack
				// popup opens and nothing is stored.
				if (!GameIoc.PlayerViewModel.CompareConsumeItemCount(tbradar.CostIndex, tbradar.CostCount))
				{
					string text = BF_Singleton<BF_Localization>.Instance.GetText("Common_Lack", eTextCategory.Common);
					string explain = string.Format(text, BF_Singleton_MonoBehaviour<BF_App>.Instance.GetConsumeItemName(tbradar.CostIndex));

					BF_PopupManager.Open(ePopupType.ButtonType1, explain, "");
					return;
				}
			}

            SuccessRadarSetting();
        }

        /// <summary>
        /// Stores the scratch data without popping, so the popup stays open for more changes.
        /// </summary>
        void SuccessRadarSetting()
        {
            BF_Singleton<BF_DataManager>.Instance.playerData.SetPredatorRadar(tempPredatorRadarData);
		}
    }
}
