using System;
using UnityEngine;
using UnityEngine.UI;
using BaseFrame;

namespace DorteTor
{
	/// <summary>
	/// One cheer buff in the cheer info list: icon, level (or lock) and the selection highlight.
	/// A tap reports the item's index and itself through onClick, then highlights it.
	/// </summary>
	public class PartnerCheerInfoItemViewController : MonoBehaviour
	{
		[SerializeField] private AtlasImage _cheerImg;
		[SerializeField] private Text _levelText;
		[SerializeField] private GameObject _lockObj;
		[SerializeField] private GameObject _selectObj;
		[SerializeField] private Button _button;

		private int _index;

		public Action<int, PartnerCheerInfoItemViewController> onClick;

		public void SetInfo(PartnerCheerDesc _desc, int _arrayIndex)
		{
			_index = _arrayIndex;

			_cheerImg.spriteName = ResourceHelper.GetPartnerBuffName(_desc.CheerId);
			_levelText.text = _desc.CheerLv > 0 ? "Lv " + _desc.CheerLv : string.Empty;
			_lockObj.SetActive(_desc.CheerLv == 0);
			_selectObj.SetActive(false);

			_button.onClick.RemoveAllListeners();
			_button.onClick.AddListener(ButtonSelectObj);
		}

		public void ButtonSelectObj()
		{
			onClick.CallSafe(_index, this);
			_selectObj.SetActive(true);
		}

		public void SetSelectObj(bool _isActive)
		{
			_selectObj.SetActive(_isActive);
		}
	}
}
