/*
 * Shows a partner item's icon, name, description and held count, and passes the OK press on to a
 * callback. Awake hooks the button once, and each Open stores its own callback, so a press calls
 * the one from whichever Open ran last. The count adds up every stack that the partner view model
 * returns for the item's index.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using BaseFrame;
using DorteTor.Data;

namespace DorteTor
{
	/// <summary>
	/// The top panel of a partner item: icon, name, description and how many are held.
	/// </summary>
	public class CommonItemInfo_PartnerItemInfo : MonoBehaviour
	{
		[SerializeField] private AtlasImage _iconItem;
		[SerializeField] private Text _textName;
		[SerializeField] private Text _textDesc;
		[SerializeField] private Text _textCount;
		[SerializeField] private Button _btnOk;

		private Action m_didOk;

		private void Awake()
		{
			_btnOk.onClick.AddListener(OnBtnOk);
		}

		public void SetActive(bool _isActive)
		{
			gameObject.SetActive(_isActive);
		}

		public void Open(tb_PartnerItemEx _tbPartnerItem, Action _didOk)
		{
			SetActive(true);
			m_didOk = _didOk;

			_iconItem.atlas = AtlasManager.Instance.GetAtlas(AtlasManager.AtlasType.PartnerItem);
			_iconItem.spriteName = ResourceHelper.PartnerItemSpriteName(_tbPartnerItem.Index);
			_textName.text = _tbPartnerItem.GetName();
			_textDesc.text = _tbPartnerItem.GetDesc();

			int haveCount = 0;
			// An item with no stacks shows x0.
			foreach (PartnerItemPair pair in GameIoc.PartnerViewModel.GetPartnerItems(_tbPartnerItem.Index))
				haveCount += pair.Item.count;
			_textCount.text = string.Format("x{0}", haveCount);
		}

		public void OnBtnOk()
		{
			m_didOk.CallSafe();
		}
	}
}
