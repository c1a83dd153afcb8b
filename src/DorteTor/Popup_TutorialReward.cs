using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BaseFrame;
using DorteTor.Data;

namespace DorteTor
{
	/// <summary>
	/// The rewards of a tutorial chapter (tb_TutorialReward) under a title: the chapter's reward
	/// info from the stage map, or the rewards just earned at the chapter's end, where OK runs the
	/// callback.
	/// </summary>
	public class Popup_TutorialReward : PopupViewController
	{
		[SerializeField] private Text _textTitle;
		[SerializeField] private GameObject _content;
		[SerializeField] private GameObject _slotPrefeb;

		private readonly List<GameObject> _slots = new List<GameObject>();
		private Action m_didOk;

		public void Open(int _chapterIndex, string _title, Action _didOk = null)
		{
			m_didOk = _didOk;
			_textTitle.text = _title;

			_slotPrefeb.SetActive(false);
			foreach (GameObject slot in _slots)
				Destroy(slot);
			_slots.Clear();

			tb_TutorialReward tb = TableData.Instance.GetTutorialReward(_chapterIndex);
			if (tb == null || tb.RewardIndex == null)
				return;

			for (int i = 0; i < tb.RewardIndex.Length && i < tb.RewardCount.Length; i++)
			{
				if (tb.RewardIndex[i] <= 0)
					continue;

				GameObject slot = Instantiate(_slotPrefeb, _content.transform);
				slot.SetActive(true);
				slot.GetComponent<LandingRewardListUnit>().Init(tb.RewardIndex[i], tb.RewardCount[i]);
				_slots.Add(slot);
			}
		}

		public void OnBtnOk()
		{
			Action didOk = m_didOk;
			m_didOk = null;
			FlowNavigationHelper.Pop(this);
			didOk.CallSafe();
		}

		public override void OnBackKey()
		{
			OnBtnOk();
		}
	}
}
