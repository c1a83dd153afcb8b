using UnityEngine;

namespace BaseFrame
{
	/// <summary>
	/// A gauge whose pin runs back and forth along its bar, at PinMoveSpeed bar lengths a second,
	/// until StopMovePin; pinRate is where it stands, 0 at the left end and 1 at the right.
	/// </summary>
	public abstract class FF_InGamePinGauge : MonoBehaviour
	{
		[SerializeField] protected RectTransform bar;
		[SerializeField] protected RectTransform pin;

		protected bool isMovePin;
		protected float pinRate;
		private float pinDirect = 1f;

		protected abstract float PinMoveSpeed { get; }

		protected void StartMovePin()
		{
			pinRate = 0f;
			pinDirect = 1f;
			isMovePin = true;
			SetPinPosition();
		}

		private void Update()
		{
			if (!isMovePin)
			{
				return;
			}

			pinRate += pinDirect * PinMoveSpeed * Time.deltaTime;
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
	}
}
