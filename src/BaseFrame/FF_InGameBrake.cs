using UnityEngine;
using UnityEngine.UI;

namespace BaseFrame
{
	/// <summary>
	/// The brake gauge of the runaway. Its pin runs back and forth until the touch stops it (or the
	/// count runs out); where it stops gives the result: inside the perfect area around the middle
	/// Perfect, inside the good area Good, elsewhere Miss.
	/// </summary>
	public class FF_InGameBrake : FF_InGamePinGauge
	{
		[SerializeField] private Text textPinMoveTime;
		[SerializeField] private float pinMoveSpeed = 1.5f;
		[SerializeField] private float perfectAreaRate = 0.1f;
		[SerializeField] private float goodAreaRate = 0.3f;

		[HideInInspector]
		public eBrakeResult areaResult;

		private FF_InGame_Ui inGame;

		protected override float PinMoveSpeed
		{
			get { return pinMoveSpeed; }
		}

		public void Init(FF_InGame_Ui _inGame)
		{
			inGame = _inGame;
			isMovePin = false;
			areaResult = eBrakeResult.Miss;
		}

		public void SetActive(bool _isActive)
		{
			gameObject.SetActive(_isActive);
			if (_isActive)
			{
				areaResult = eBrakeResult.Miss;
				textPinMoveTime.text = string.Empty;
				StartMovePin();
			}
		}

		public void SetPinMoveTime(float _time)
		{
			textPinMoveTime.text = ((int)_time).ToString();
		}

		public void StopMovePin()
		{
			isMovePin = false;
			areaResult = GetAreaResult(pinRate);
		}

		public eBrakeResult GetAreaResult(float _pinRate)
		{
			float fromMiddle = Mathf.Abs(_pinRate - 0.5f);
			if (fromMiddle <= perfectAreaRate / 2f)
			{
				return eBrakeResult.Perfect;
			}

			if (fromMiddle <= goodAreaRate / 2f)
			{
				return eBrakeResult.Good;
			}

			return eBrakeResult.Miss;
		}
	}
}
