using UnityEngine;
using UnityEngine.UI;

namespace BaseFrame
{
	/// <summary>
	/// One talk box of the tutorial chapter popup: the story text, the speaker's name and the mark
	/// that asks for the next line.
	/// </summary>
	public class TutorialChapter_TalkBoxInfo : MonoBehaviour
	{
		[SerializeField] private Text textStory;
		[SerializeField] private Text textNpcName;
		[SerializeField] private GameObject nextObj;

		public void SetActive(bool _isActive)
		{
			gameObject.SetActive(_isActive);
		}

		public Text GetTextStory()
		{
			return textStory;
		}

		public Text GetTextNpcName()
		{
			return textNpcName;
		}

		public GameObject GetNextObj()
		{
			return nextObj;
		}
	}
}
