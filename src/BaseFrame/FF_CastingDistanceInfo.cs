using UnityEngine;
using UnityEngine.UI;

namespace BaseFrame
{
	/// <summary>
	/// Shows how far the lure was cast, in the player's distance unit, from the landing of the lure
	/// until the bite.
	/// </summary>
	public class FF_CastingDistanceInfo : MonoBehaviour
	{
		[SerializeField] private Text textDistance;

		public void SetDistance(float _distance)
		{
			BF_Enum.eUnitType unitType = BF_Singleton<BF_DataManager>.Instance.distanceUnitType;
			textDistance.text = string.Format("{0:F1}{1}", BF_Util.ConvertUnit(_distance, unitType), unitType);
		}

		public void SetActive(bool _isActive)
		{
			gameObject.SetActive(_isActive);
		}
	}
}
