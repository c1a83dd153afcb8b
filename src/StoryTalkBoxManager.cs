/*
 * Passes the animation name and position to each talk box, marking only the box at index
 * _talkBoxId active.
 */
using UnityEngine;
using BaseFrame;

public class StoryTalkBoxManager : MonoBehaviour
{
	[SerializeField] StoryTalkBox[] storyTalkBox;

	public void SetData (int _talkBoxId, string _aniName, BaseFrame.eMissionStoryActivePos _activePos)
	{
		for (int i =0; i < storyTalkBox.Length; i++)
		{
			storyTalkBox[i].SetData (i == _talkBoxId, _aniName, _activePos);
		}
	}
}
