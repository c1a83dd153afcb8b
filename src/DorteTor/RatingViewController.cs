/*
 * Shows a rating as lit check images; the background images are toggled once on Start.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DorteTor
{
	public class RatingViewController : MonoBehaviour
	{
		[SerializeField]
		private Image[] _backgroundImages;
		[SerializeField]
		private Image[] _checkImages;
		[SerializeField]
		private bool _visibleBackground = true;

		#region Unity Inherit
		private void Start()
		{
			SetBackground(_visibleBackground);
		}
		#endregion Unity Inherit

		#region Public Function
		/// <summary>
		/// Lights the first max checks: max 3 with five images enables 0 to 2, max 0 hides all, and
		/// a max above the count lights all.
		/// </summary>
		public void SetCheck(int max)
		{
			for (int i = 0; i < _checkImages.Length; i++)
			{
				_checkImages[i].enabled = i < max;
			}
		}

		public void SetBackground(bool enable)
		{
			foreach (Image image in _backgroundImages)
			{
				image.enabled = enable;
			}
		}
		#endregion Public Function
	}
}
