using System.Collections.Generic;
using DorteTor;
using DorteTor.Service.Param;
using UnityEngine;

namespace BaseFrame
{
	/// <summary>
	/// The master cup's live ranking on the ready screen, asked from the server each time the ready
	/// buttons show, and drawn again when a landing's reply replaces the list. GoMasterCupUi leaves
	/// for the lobby's master cup page (as when the cup is over).
	/// </summary>
	public class FF_InGame_MasterCupRankingInfo : MonoBehaviour
	{
		[SerializeField] private InGameMasterCupRankingListUnit[] rankingListUnits;
		private List<Ranking> _shownRankings;

		public void Init()
		{
			bool isMasterCup = BF_Singleton<BF_DataManager>.Instance.inGameType == BF_Enum.eInGameType.MasterCup;
			gameObject.SetActive(isMasterCup);
			if (!isMasterCup || !BF_Singleton_MonoBehaviour<BF_App>.Instance.IsConnectServer())
			{
				return;
			}

			int masterCupIdx = GameIoc.MasterCupViewModel.GetNowMasterCupDesc().Idx;
			GameIoc.MasterCupViewModel.RequestMasterCupEstimatedRanking(masterCupIdx).OnSuccessContinueWith(SetRankingList);
		}

		private void Update()
		{
			if (_shownRankings != GameIoc.MasterCupViewModel.masterCupRankingForInGame)
				SetRankingList();
		}

		private void SetRankingList()
		{
			List<Ranking> rankings = _shownRankings = GameIoc.MasterCupViewModel.masterCupRankingForInGame;
			for (int i = 0; i < rankingListUnits.Length; i++)
			{
				rankingListUnits[i].SetData(rankings != null && i < rankings.Count ? rankings[i] : null);
			}
		}

		public void GoMasterCupUi()
		{
			Parameters parameters = FlowNavigationHelper.SpawnParam();
			parameters["sub_page"] = ePageUi.MasterCup_Ui;
			FlowNavigationHelper.ChangeScene(eScene.Lobby, parameters);
		}
	}
}
