using UnityEngine;

namespace BaseFrame
{
	/// <summary>
	/// The middle of the fish's swimming area: a fish further than limitX to one side is told to turn
	/// back.
	/// </summary>
	public class FishMoveDatumPoint : MonoBehaviour
	{
		[SerializeField] private float limitX = 3f;

		/// <returns>-1 past the left limit, 1 past the right limit, otherwise 0.</returns>
		public int CheckLimitPos(Vector3 _fishPos)
		{
			float offsetX = _fishPos.x - transform.position.x;
			if (offsetX < -limitX)
			{
				return -1;
			}

			if (limitX < offsetX)
			{
				return 1;
			}

			return 0;
		}
	}
}
