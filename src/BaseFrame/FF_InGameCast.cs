using UnityEngine;

namespace BaseFrame
{
	/// <summary>
	/// The cast gauge. Its pin runs back and forth along the bar until the touch stops it; the cast
	/// reaches as far as the pin stood on the bar, from half the casting point at the left end to the
	/// full casting point at the right end.
	/// </summary>
	public class FF_InGameCast : FF_InGamePinGauge
	{
		[SerializeField] private float pinMoveSpeed = 1.2f;

		private FF_InGame_Ui inGame;

		protected override float PinMoveSpeed
		{
			get { return pinMoveSpeed; }
		}

		public void Init(FF_InGame_Ui _inGame)
		{
			inGame = _inGame;
			isMovePin = false;
		}

		public void SetActive(bool _isActive)
		{
			gameObject.SetActive(_isActive);
			if (_isActive)
			{
				StartMovePin();
			}
		}

		public float GetCastingDistance()
		{
			return BF_Define.POINT_CASTING * (0.5f + pinRate * 0.5f);
		}

		public void StopMovePin()
		{
			if (!isMovePin)
			{
				return;
			}

			isMovePin = false;
			inGame.rod.lure.castingDistance = GetCastingDistance();
			inGame.noticeCastResult.Open(pinRate);
			SetActive(false);
			inGame.SetStatus(eInGameStatus.Casting);
		}
	}
}
