using UnityEngine;
using UnityEngine.UI;

namespace BaseFrame
{
	/// <summary>
	/// The partner's speech balloon with the face of the given emotion. With a duration above 0 it
	/// hides itself after that many seconds; otherwise it stays until it is despawned.
	/// </summary>
	public class FF_InGame_PartnerNotice : MonoBehaviour
	{
		[SerializeField] private Text textInfo;
		[SerializeField] private GameObject[] emotionObjs;

		public void Open(string _info)
		{
			Open(_info, 0, 0f);
		}

		public void Open(string _info, int _emotionType, float _during)
		{
			CancelInvoke("Hide");
			gameObject.SetActive(true);
			textInfo.text = _info;
			for (int i = 0; i < emotionObjs.Length; i++)
			{
				emotionObjs[i].SetActive(i == _emotionType);
			}

			if (0f < _during)
			{
				Invoke("Hide", _during);
			}
		}

		private void Hide()
		{
			gameObject.SetActive(false);
		}
	}
}
