/*
 * Rotates the selected partner's model around its vertical axis while the pointer is dragged
 * sideways. Callers invoke DragStart, then DragOn on each move, then DragEnd. OnEnable looks up
 * the model, and OnDisable resets its local rotation to zero.
 */
using BaseFrame;
using UnityEngine;

public class Partner_TouchRotate : MonoBehaviour
{
	[SerializeField] private float _dragValue;

	private bool isDrag;
	private Vector3 _oriPos;
	private Vector3 _dragPos;
	private Vector3 _distansPos;
	private DorteTor.CharacterSystem _baseModel;

	private void OnEnable()
	{
		var partnerDesc = DorteTor.GameIoc.PartnerViewModel.GetSelectedPartner();
		_baseModel = DorteTor.CharacterManager.Instance.GetCharaterAncherTrans(partnerDesc.PartnerIndex);

		SetDrag(false);
	}

	private void OnDisable()
	{
		_baseModel.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
	}

	public void DragStart()
	{
		SetDrag(true);
		_oriPos.x = Input.mousePosition.x;
	}

	public void DragOn()
	{
		if (isDrag)
		{
			_dragPos.x = Input.mousePosition.x;
			_distansPos.x = _oriPos.x - _dragPos.x;

			// Rotation is pixel delta × Deg2Rad × _dragValue. For example, 100 px leftward with
			// _dragValue 10 gives about 17.45 degrees.
			float rot = _distansPos.x * Mathf.Deg2Rad * _dragValue;
			_baseModel.transform.localRotation *= Quaternion.Euler(0f, rot, 0f);
			// Moving the origin to the current point makes each call apply only the movement since
			// the previous call.
			_oriPos.x = _dragPos.x;
		}
	}

	public void DragEnd()
	{
		SetDrag(false);
	}

	public void SetDrag(bool _enable)
	{
		isDrag = _enable;
	}
}
