/*
 * Grade-shop overlay that shows either a sold-out cover or a lock naming the user grade needed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DorteTor
{
	public class ListUnitGrade : MonoBehaviour
	{
		[SerializeField] GameObject _soldOutObject;
		[SerializeField] GameObject _lockedObject;
		[SerializeField] Text _gradeNameLabel;


		public void SetSoldout()
		{
			_soldOutObject.SetActive(true);
			_lockedObject.SetActive(false);
		}

		public void SetLocked(int gradeLevel)
		{
			_soldOutObject.SetActive(false);
			_lockedObject.SetActive(true);

			// Looks up the grade record by level to show its localized name.
			var gradeRecord = Data.tb_UserGradeLevel.Manager.GetItemByGradeLevel(gradeLevel);
			_gradeNameLabel.text = gradeRecord.GetUserGradeName();
		}
	}
}
