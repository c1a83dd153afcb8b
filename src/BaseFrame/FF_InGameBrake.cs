using UnityEngine;
using UnityEngine.UI;

namespace BaseFrame
{
	/// <summary>
	/// The brake gauge of the runaway. Its pin runs back and forth until the touch stops it (or the
	/// count runs out); where it stops gives the result: inside the perfect area around the middle
	/// Perfect, inside the good area Good, elsewhere Miss.
	/// </summary>
	public class FF_InGameBrake : MonoBehaviour
	{
		[SerializeField] private RectTransform bar;
		[SerializeField] private RectTransform pin;
		[SerializeField] private Text textPinMoveTime;
		[SerializeField] private float pinMoveSpeed = 1.5f;
		[SerializeField] private float perfectAreaRate = 0.1f;
		[SerializeField] private float goodAreaRate = 0.3f;

		[HideInInspector]
		public eBrakeResult areaResult;

		private FF_InGame_Ui inGame;
		private bool isMovePin;
		private float pinRate;
		private float pinDirect = 1f;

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
				pinRate = 0f;
				pinDirect = 1f;
				areaResult = eBrakeResult.Miss;
				textPinMoveTime.text = string.Empty;
				isMovePin = true;
				SetPinPosition();
			}
		}

		public void SetPinMoveTime(float _time)
		{
			textPinMoveTime.text = ((int)_time).ToString();
		}

		private void Update()
		{
			if (!isMovePin)
			{
				return;
			}

			pinRate += pinDirect * pinMoveSpeed * Time.deltaTime;
			if (1f <= pinRate)
			{
				pinRate = 1f;
				pinDirect = -1f;
			}
			else if (pinRate <= 0f)
			{
				pinRate = 0f;
				pinDirect = 1f;
			}

			SetPinPosition();
		}

		private void SetPinPosition()
		{
			pin.localPosition = new Vector3((pinRate - 0.5f) * bar.sizeDelta.x, pin.localPosition.y, pin.localPosition.z);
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
