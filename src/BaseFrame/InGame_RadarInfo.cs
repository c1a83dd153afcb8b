/*
 * Fills and drives one row of the radar popup for a single radar type. SetData reads the stage's
 * predation table row and shows the name, icon, detection rate, default cost and ticket count. It
 * then forces Default payment when tickets are short. The buttons edit the PredatorRadarData
 * shared with the popup and call SaveSetting, which runs the popup's OnBtnOk so each change is
 * stored at once. SetRadarType and SetCheckTicket rebuild button and mark visibility from that
 * shared data.
 */
using BaseFrame;
using DorteTor;
using DorteTor.Service;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace BaseFrame
{
    public class InGame_RadarInfo : MonoBehaviour
    {
        [SerializeField] Text txtRadarName;


        [SerializeField] AtlasImage iconRadar;         // 사용하는 레이더의 아이콘
        [SerializeField] Text txtRadarRate;

        [SerializeField] AtlasImage iconDefaultCost;
        [SerializeField] Text txtDefaultCost;

        [SerializeField] AtlasImage iconTicket;
        [SerializeField] Text txtTicketCountInfo;
        [SerializeField] Button btnTicket;
        [SerializeField] GameObject tiketCheckMark;    // 사용하는 타입을 표시

		[SerializeField] GameObject imageRadarSelect;

		[SerializeField] Button btnUse;
        [SerializeField] Button btnUnuse;
		[SerializeField] Text txtFailCount;

		InGame_PopupRadar inGame_PopupRadar = null;
        BF_Enum.eRadarType radarType;   // now infomation
		/// <summary>
		/// Same instance the popup holds, so writes here are seen by the other slot as well.
		/// </summary>
		PredatorRadarData tempPredatorRadarData = null;
		DorteTor.Data.tb_PredationInfo tbPredationInfo = null;

		public void SetData(InGame_PopupRadar _inGame_PopupRadar, int _radarType, PredatorRadarData _tempPredatorRadarData)
        {
            inGame_PopupRadar = _inGame_PopupRadar;
			// The popup passes its slot index here, so it is used as the radar type.
			radarType = (BF_Enum.eRadarType)_radarType;
			tempPredatorRadarData = _tempPredatorRadarData;

			txtRadarName.text = BF_Singleton<BF_Localization>.Instance.GetText("InGame_Rader_Name_" + (int)radarType, eTextCategory.InGame);

			
			iconRadar.spriteName = string.Format("radar_{0}", (int)radarType);



            tbPredationInfo = DorteTor.Data.TableData.Instance.GetPredationInfo((int)tempPredatorRadarData.stageIndex, (int)radarType);

			int failCount = tempPredatorRadarData.failCount[(int)radarType];
			int radarRate = BF_Singleton<BF_DataManager>.Instance.playerData.GetRadarRate(tempPredatorRadarData.stageIndex, (int)radarType);

			// The shown rate is capped at the table's MaxRate; for example, a rate of 120 with
			// MaxRate 100 shows 100.
			if (tbPredationInfo.MaxRate < radarRate)
			{
				radarRate = tbPredationInfo.MaxRate;
			}

			string msg = BF_Singleton<BF_Localization>.Instance.GetText("InGame_Rader_Detection", eTextCategory.InGame);
			txtRadarRate.text = string.Format(msg, radarRate);
            iconDefaultCost.spriteName = ResourceHelper.ItemSpriteName(tbPredationInfo.CostIndex);
            txtDefaultCost.text = string.Format("x{0}", tbPredationInfo.CostCount);

            // True when the player lacks the default cost items, which turns the cost text red.
            bool isDefaultFree = !GameIoc.PlayerViewModel.CompareConsumeItemCount(tbPredationInfo.CostIndex, tbPredationInfo.CostCount);
            txtDefaultCost.color = isDefaultFree == true ? Color.red : Color.white;

            // 티켓에 대한 정보 표시
            iconTicket.spriteName = ResourceHelper.ItemSpriteName(tbPredationInfo.TicketIndex);
            int totalCount = GameIoc.InventoryViewModel.GetStackItemCount(tbPredationInfo.TicketIndex);

            // For example, 2 tickets held with TicketCount 3 shows a red "2/3", hides the ticket
            // button and forces Default payment.
            bool isTicketFree = totalCount < tbPredationInfo.TicketCount;
            string color = isTicketFree == true ? "#FF0000" : "#FFFFFF";
            msg = string.Format("<color={0}>", color);
            txtTicketCountInfo.text = string.Format("{0}{1}</color>/{2}", msg, totalCount, tbPredationInfo.TicketCount);

			btnTicket.gameObject.SetActive(!isTicketFree);
			if (isTicketFree)
			{
				// This change is only made in the shared data; it is not saved until the next
				// SaveSetting.
				tempPredatorRadarData.radarCostType[(int)radarType] = BF_Enum.eRadarCostType.Default;
			}


			txtFailCount.text = failCount.ToString();

			// SetCheckTicket runs after the forced Default so the ticket mark matches it.
			SetRadarType();
			SetCheckTicket();
		}

		public void SetRadarType()
		{
			// Only the slot whose type is the active radar shows Unuse and the highlight; when no
			// radar is active, both slots show Use.
			bool activeTicket = tempPredatorRadarData.active == true && radarType == tempPredatorRadarData.radarType;
			btnUse.gameObject.SetActive(!activeTicket);
			btnUnuse.gameObject.SetActive(activeTicket);
			imageRadarSelect.SetActive(activeTicket);
		}

		private void SetCheckTicket()
		{
			bool active = tempPredatorRadarData.radarCostType[(int)radarType] == BF_Enum.eRadarCostType.Ticket;
			tiketCheckMark.SetActive(active);
		}

		public void OnBtnCheckTicket()
        {
            BF_Sound.Instance.PlayUiButtonSound();

			// Toggles between Ticket and Default; any other value becomes Ticket.
			tempPredatorRadarData.radarCostType[(int)radarType] = tempPredatorRadarData.radarCostType[(int)radarType] == BF_Enum.eRadarCostType.Ticket ? BF_Enum.eRadarCostType.Default : BF_Enum.eRadarCostType.Ticket;

			SetCheckTicket();
			SaveSetting();
		}

		public void OnBtnUse()
        {
            BF_Sound.Instance.PlayUiButtonSound();
			// The cost check applies only to Default payment; with Ticket payment the radar
			// activates without a check here.
			if (CheckLackDefaultCost() == false)
			{
				tempPredatorRadarData.active = true;
				tempPredatorRadarData.radarType = radarType;
				// The popup refreshes every slot, this one included, since the other slot may lose
				// its selection.
				inGame_PopupRadar.SetRadarType();

				SaveSetting();
			}
		}

        public void BtnUnuse()
		{
			BF_Sound.Instance.PlayUiButtonSound();
			tempPredatorRadarData.active = false;
			// Only this slot needs refreshing, because with active false no slot shows Unuse.
			SetRadarType();

			SaveSetting();
		}

		/// <summary>
		/// The popup's OnBtnOk checks the default cost again, so saving an active radar with Default
		/// payment and too few items shows the lack message and stores nothing.
		/// </summary>
		private void SaveSetting()
		{
			inGame_PopupRadar.OnBtnOk();
		}

		/// <summary>
		/// Returns true, after showing the lack popup, only when payment is Default and the player
		/// holds fewer cost items than the table asks.
		/// </summary>
		bool CheckLackDefaultCost()
		{
			bool result = false;
			if (tempPredatorRadarData.radarCostType[(int)radarType] == BF_Enum.eRadarCostType.Default)
			{
				if (!GameIoc.PlayerViewModel.CompareConsumeItemCount(tbPredationInfo.CostIndex, tbPredationInfo.CostCount))
				{
					string lackText = BF_Singleton<BF_Localization>.Instance.GetText("Common_Lack", eTextCategory.Common);
					string lackItem = string.Format(lackText, BF_Singleton_MonoBehaviour<BF_App>.Instance.GetConsumeItemName(tbPredationInfo.CostIndex));

					BF_PopupManager.Open(ePopupType.ButtonType1, lackItem, "");
					result = true;
				}
			}

			return result;
		}
	}
}
