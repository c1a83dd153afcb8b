/*
 * Init hides the panel and, in a master cup game, reads the player's own score for the current cup
 * into maxScore. SetStartFighting then shows the damage row (UFF) or the time row (time attack),
 * resets both texts to zero and shows the panel. During the fight, SetTime and SetUffDamage update
 * those texts.
 */
using DorteTor;
using UnityEngine;
using UnityEngine.UI;

namespace BaseFrame
{
	/// <summary>
	/// The master cup panel of the fight: the damage done (UFF) or the fight time (time attack),
	/// and the player's best score in the cup. A big fish cup shows no panel.
	/// </summary>
	public class FF_InGame_MasterCupInfo : MonoBehaviour
	{
		/// <summary>
		/// Set by Init only in a master cup game; outside one it keeps its earlier value.
		/// </summary>
		[HideInInspector]
		public int maxScore;

		[SerializeField] private GameObject damageObj;
		[SerializeField] private Text textDamage;
		[SerializeField] private GameObject timeObj;
		[SerializeField] private Text textTime;
		[SerializeField] private Text textMaxScore;

		public void Init(FF_InGame_Ui _inGame)
		{
			SetActive(false);
			if (BF_Singleton<BF_DataManager>.Instance.inGameType == BF_Enum.eInGameType.MasterCup)
			{
				maxScore = GameIoc.MasterCupViewModel.GetNowMasterCupDesc().MasterCups.MyRankingInfo.UserScore;
			}
		}

		private bool IsShowCup()
		{
			// Only a master cup that is not a big fish cup gets the panel; otherwise
			// SetStartFighting leaves it hidden as Init left it.
			return BF_Singleton<BF_DataManager>.Instance.inGameType == BF_Enum.eInGameType.MasterCup
				&& BF_Singleton<BF_DataManager>.Instance.masterCupType != BF_Enum.eMasterCupType.BIG_FISH;
		}

		public void SetActive(bool _isActive)
		{
			gameObject.SetActive(_isActive);
		}

		public void SetStartFighting()
		{
			if (!IsShowCup())
			{
				return;
			}

			BF_Enum.eMasterCupType masterCupType = BF_Singleton<BF_DataManager>.Instance.masterCupType;
			// One row shows for UFF or time attack; a cup of any other type shows neither row.
			damageObj.SetActive(masterCupType == BF_Enum.eMasterCupType.UFF);
			timeObj.SetActive(masterCupType == BF_Enum.eMasterCupType.TIME_ATTACK);
			textMaxScore.text = maxScore.ToString();
			SetUffDamage(0f);
			SetTime(0f);
			SetActive(true);
		}

		public void SetTime(float _fightingTime)
		{
			System.TimeSpan ts = System.TimeSpan.FromSeconds(_fightingTime);
			// Hours are dropped: 75.5 s shows 01:15:500, and 3700 s shows 01:40:000.
			textTime.text = string.Format("{0:D2}:{1:D2}:{2:D3}", ts.Minutes, ts.Seconds, ts.Milliseconds);
		}

		public void SetUffDamage(float _totalDamage)
		{
			// The cast cuts toward zero, so 123.9 shows 123.
			textDamage.text = ((int)_totalDamage).ToString();
		}
	}
}
