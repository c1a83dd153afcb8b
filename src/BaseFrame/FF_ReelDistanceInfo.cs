using UnityEngine;
using UnityEngine.UI;

namespace BaseFrame
{
	/// <summary>
	/// The reel's line length (the player's LineLength with the gear on), in the player's distance
	/// unit.
	/// </summary>
	public class FF_ReelDistanceInfo : MonoBehaviour
	{
		[SerializeField] private Text textDistance;

		public void Refresh()
		{
			float lineLength = BF_Singleton<BF_DataManager>.Instance.playerData.GetTotalAbility(BF_Enum.eAbilityType.LineLength);
			BF_Enum.eUnitType unitType = BF_Singleton<BF_DataManager>.Instance.distanceUnitType;
			textDistance.text = string.Format("{0:F1}{1}", BF_Util.ConvertUnit(lineLength, unitType), unitType);
		}
	}
}
