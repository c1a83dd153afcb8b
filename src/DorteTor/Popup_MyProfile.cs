using BaseFrame;
using DorteTor.Data;
using UnityEngine;
using UnityEngine.UI;

namespace DorteTor
{
	/// <summary>
	/// The player's profile from the lobby's menu: the total abilities of the player and the partners, the grade
	/// medal and the watch chosen.
	/// </summary>
	public class Popup_MyProfile : PopupViewController
	{
		[SerializeField] private MyProfileStatusViewController _status;
		[SerializeField] private RawImage _gradeImg;
		[SerializeField] private Text _textGrade;
		[SerializeField] private Text _textWatch;

		public override void Show(Parameters parameters)
		{
			base.Show(parameters);
			_status.Set();
			int grade = GameIoc.ViewModel.GetInstance<MyProfileViewModel>().GetGradeLevel();
			// The medal of the last grade model reached, as the ranking page picks it.
			int gradeModel = 0;
			foreach (var match in TableData.Instance.GetUserGradeModelMatchRaw())
				if (match.Value.UsergradeLv <= grade)
					gradeModel = match.Value.Index;
			_gradeImg.texture = MyProfileViewModel.GetGradeTextThumbnail(gradeModel);
			_textGrade.text = tb_UserGradeLevel.Manager.GetItemByGradeLevel(grade).GetUserGradeName();
			_textWatch.text = GameIoc.PlayerViewModel.WatchIndex.Value.ToString();
		}

		public void OnBtnClose()
		{
			FlowNavigationHelper.Pop(this);
		}
	}
}
