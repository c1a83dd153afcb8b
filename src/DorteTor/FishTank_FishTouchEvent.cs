using UniRx;
using UnityEngine;

namespace DorteTor
{
	/// <summary>
	/// The touch on a fish in the tank. The fish detail view turns it off while it is open
	/// (TouchMessage) and on again when it closes.
	/// </summary>
	public class FishTank_FishTouchEvent : MonoBehaviour
	{
		public class TouchMessage
		{
			public bool Enable;
		}

		private void Awake()
		{
			MessageBroker.Default.Receive<TouchMessage>().TakeUntilDestroy(this).Subscribe(msg => enabled = msg.Enable);
		}
	}
}
