using UnityEngine;

namespace DorteTor
{
	/// <summary>
	/// Lets the player turn the fish shown in the fish detail by dragging across the screen, from
	/// StartMode until EndMode, which puts the fish back as it was.
	/// </summary>
	public class WatchModeViewController : MonoBehaviour
	{
		[SerializeField] private float _dragValue = 0.5f;

		private Transform _rotateTransform;
		private Collider _fishCollider;
		private Quaternion _originRotation;
		private bool _isWatching;
		private bool _isDrag;
		private float _oriPosX;

		public void StartMode(Camera _camera, Transform _rotate, Collider _collider)
		{
			_rotateTransform = _rotate;
			_fishCollider = _collider;
			_originRotation = _rotateTransform != null ? _rotateTransform.localRotation : Quaternion.identity;
			_isWatching = _rotateTransform != null;
			_isDrag = false;
		}

		public void EndMode()
		{
			if (_rotateTransform != null)
				_rotateTransform.localRotation = _originRotation;

			_isWatching = false;
			_isDrag = false;
			_rotateTransform = null;
			_fishCollider = null;
		}

		public void DragStart()
		{
			if (_isWatching == false || _fishCollider == null)
				return;

			_isDrag = true;
			_oriPosX = Input.mousePosition.x;
		}

		public void DragOn()
		{
			if (_isDrag == false)
				return;

			float dragPosX = Input.mousePosition.x;
			_rotateTransform.localRotation *= Quaternion.Euler(0f, (_oriPosX - dragPosX) * _dragValue, 0f);
			_oriPosX = dragPosX;
		}

		public void DragEnd()
		{
			_isDrag = false;
		}
	}
}
