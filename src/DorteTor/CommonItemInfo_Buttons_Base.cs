/*
 * Base for one button set. Every Open overload is empty here, so a subclass overrides only the
 * overload for the source it serves, and calls to any other overload do nothing.
 */
using System;
using UnityEngine;
using BaseFrame;
using DorteTor.Data;

namespace DorteTor
{
	public class CommonItemInfo_Buttons_Base : IBaseUi
	{
		#region Unity Inherit
		private void Awake()
		{
			InitInternalButton();
			InitInternalLabel();
			InitInternalSprite();
			InitInternalTexture();
		}
		#endregion Unity Inherit

		#region Public Function
		/// <summary>
		/// The owning panel calls this to hide every set before it opens one.
		/// </summary>
		public void SetActive(bool _isActive)
		{
			gameObject.SetActive(_isActive);
		}

		public virtual void Open(tb_Item _tbItem, Action _didOk = null)
		{

		}

		public virtual void Open(tb_ProductList _tbShop, bool _isPartnerItem, Action _didOk = null)
		{

		}

		public virtual void Open(GradeShopViewModel.GradeShopDesc gradeShopDesc, Action didOk = null)
		{

		}

		public virtual void Open(tb_Item _tbItem, ItemInfo _itemInfo, Action _didOk = null)
		{

		}

		public virtual void Open(FF_InGame_Ui _inGameUi, ItemInfo _itemInfo, Action _didOk = null)
		{

		}

		public virtual void Open(Popup_HaveItemSelectList _PopupHaveItemSelectList, ItemInfo _itemInfo, Action _didOk = null)
		{

		}
		#endregion Public Function
	}
}
