/*
 * Mailbox tab screen. On Show it stores an optional did_ok callback, sets the top title and guide
 * text, opens the first tab and splits the mail list between two sheets. On Hide it records the
 * current mail count for notifications, clears the title and runs the callback, all before the
 * base hide.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BaseFrame;
using CommonParams;

public class MailViewController : TabViewController 
{
	[SerializeField]
	private Text textGuide;

	private System.Action _didOk;

	public override void OnForeground(string closedName)
	{
		base.OnForeground(closedName);

		SetUiTitle();
	}

	private void SetUiTitle()
	{
		BF_UiManager.Instance.topInfo.SetTopMenuTitle(BF_Localization.Instance.GetText("Common_Mail" , eTextCategory.Common));
	}

	public override void Show(Parameters parameters)
	{
		base.Show(parameters);
		this._didOk = parameters.GetValue<System.Action>("did_ok", true);

		SetUiTitle();

		textGuide.text = BF_Localization.Instance.GetText("MailBox_ViewGuide", eTextCategory.MailBox);

		SetActiveView(0);
		SetData();
	}

	public void SetData() 
	{
		var tabViewDescs = GetTabViewDescs();
	
		var tabViewDesc1 = tabViewDescs[0];
		var viewController1 = tabViewDesc1.sheetView.GetComponent<MailItemSheetViewController>();

		var tabViewDesc2 = tabViewDescs[1];
		var viewController2 = tabViewDesc2.sheetView.GetComponent<MailItemSheetViewController>();

		List<MailDataInfo> mailDataInfoList = BF_DataManager.Instance.mailData.GetMailDataInfoList();
		// Tab 0 gets every entry whose itemIndex is not 6001, and tab 1 gets only those equal to
		// 6001, so each mail appears in exactly one sheet. At least two tab descriptors must
		// exist.
		List<MailDataInfo> mailDataInfoNormalList = mailDataInfoList.FindAll(x => x.itemIndex != 6001);
		List<MailDataInfo> mailDataInfoGoldList = mailDataInfoList.FindAll(x => x.itemIndex == 6001);

		viewController1.Initialize(mailDataInfoNormalList.ToArray());
		viewController2.Initialize(mailDataInfoGoldList.ToArray());
	}

	public override void Hide()
	{
		var mailCount = BF_DataManager.Instance.mailData.GetMailDataInfoListCount();
		BF_DataManager.Instance.mailData.SetMailCountForNoti(mailCount);
		
		BF_UiManager.Instance.topInfo.SetTopMenuTitle(string.Empty);
		
		_didOk.CallSafe();
		base.Hide();
	}
}
