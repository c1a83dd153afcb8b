/*
 * Shows one partner passive skill slot. Set displays the current level, or the level needed when
 * the skill is not learned, along with the thumbnail and lock overlay, and wires a tap handler. A
 * tap reports the slot id and this item to PartnerPassiveInfoViewController, then highlights the
 * slot. SetSelectObj lets the other side turn the highlight on or off.
 */
using UnityEngine;
using UnityEngine.UI;

using BaseFrame;
using DorteTor.Service;
using DorteTor.Data;
using PathologicalGames;

namespace DorteTor
{
	public class PartnerPassiveInfoItemViewController : MonoBehaviour
	{
		[SerializeField]
		private GameObject _lvObj;

		[SerializeField]
		private GameObject _condlvObj;

		[SerializeField]
		private AtlasImage imageSkillThumbnail;

		[SerializeField]
		private Button buttonSkillInfo;

		[SerializeField]
		private GameObject objectLock;

		[SerializeField]
		private GameObject objectSelect;

		[SerializeField]
		private PartnerPassiveInfoViewController infoVc;

		private int _selectIndex;


		/// <summary>
		/// level is a numeric string parsed with int.Parse, so non-numeric text throws. "0" shows
		/// condLv as the required level instead of a current level.
		/// </summary>
		public void Set(int id, string level, int skillId, bool isUnlocked, int condLv)
		{
			_selectIndex = id;

			if(int.Parse(level) == 0)
			{
				_lvObj.SetActive(false);
				_condlvObj.SetActive(true);
				_condlvObj.GetComponentInChildren<Text>().text = "Lv " + condLv.ToString();
			}
			else
			{
				_lvObj.SetActive(true);
				_condlvObj.SetActive(false);
				_lvObj.GetComponentInChildren<Text>().text = "Lv " + level;
			}

			imageSkillThumbnail.spriteName = ResourceHelper.GetPartnerPassiveSkillName(skillId);

			// The lock overlay is shown while the skill is locked.
			objectLock.SetActive(!isUnlocked);

			// Old listeners are removed so a reused item does not stack handlers.
			buttonSkillInfo.onClick.RemoveAllListeners();
			buttonSkillInfo.onClick.AddListener(ButtonSelectObj);
		}

		/// <summary>
		/// Notifies infoVc first, then turns on this item's own highlight.
		/// </summary>
		public void ButtonSelectObj()
		{
			infoVc.SetPassiveInfo(_selectIndex, this);
			objectSelect.SetActive(true);
		}

		public void SetSelectObj(bool isActive)
		{
			objectSelect.SetActive(isActive);
		}
	}

	public class PartnerPassiveInfoMaterialItemViewController : MonoBehaviour
	{
		void Start()
		{
		}

		void Update()
		{
		}
	}
}
