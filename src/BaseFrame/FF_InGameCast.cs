using UnityEngine;

namespace BaseFrame
{
	/// <summary>
	/// The cast gauge. Its pin runs back and forth along the bar until the touch stops it; the cast
	/// reaches as far as the pin stood on the bar, from half the casting point at the left end to the
	/// full casting point at the right end.
	/// </summary>
	public class FF_InGameCast : MonoBehaviour
	{
		[SerializeField] private RectTransform bar;
		[SerializeField] private RectTransform pin;
		[SerializeField] private float pinMoveSpeed = 1.2f;

		private FF_InGame_Ui inGame;
		private bool isMovePin;
		private float pinRate;
		private float pinDirect = 1f;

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
				pinRate = 0f;
				pinDirect = 1f;
				isMovePin = true;
				SetPinPosition();
			}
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
