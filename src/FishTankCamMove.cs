/*
 * Pans a camera horizontally by mouse or touch drag while enjoy mode is on, clamped so the view
 * stays over a background plane. Resize derives the pan limit from the camera's visible width at
 * the plane's distance, and it reruns when a ChangePlaneMessage swaps the plane. Enjoy mode is
 * switched only by ChangeEnjoyMessage.
 */
using DG.Tweening;
using UniRx;
using UnityEngine;

public class FishTankCamMove : MonoBehaviour
{
    [SerializeField] private Camera _targetCamera;
    [SerializeField] private Transform _planeTransform;
    
    public struct ChangeEnjoyMessage
    {
	    public bool Enabled;
    }

    public struct ChangePlaneMessage
    {
	    public Transform Plane;
    }

    // Use this for initialization
    void Start()
    {
        Resize();
        
        MessageBroker.Default.Receive<ChangeEnjoyMessage>().Subscribe(msg =>
        {
	        _isEnjoyMode = msg.Enabled;
        }).AddTo(this);
        
        MessageBroker.Default.Receive<ChangePlaneMessage>().Subscribe(msg =>
        {
	        SetPlane(msg.Plane);
        }).AddTo(this);
    }

    private float moveValue = 6.9f;

    private bool m_flagOnTouch;
    private float m_fDeltaTouch;
    private float m_fWatchPosValue = 0;

    private bool _isEnjoyMode;
    
    // Update is called once per frame
    void Update()
    {
	    if (_isEnjoyMode)
	    {
		    if (Input.GetMouseButtonDown(0))
		    {
			    m_flagOnTouch = true;
			    m_fDeltaTouch = Input.mousePosition.x;
		    }
		    else if (Input.GetMouseButtonUp(0))
		    {
			    m_flagOnTouch = false;
		    }
		    else
		    {
			    if (m_flagOnTouch)
			    {
				    // Each frame's drag delta is scaled by -1/60, so dragging 120 pixels right
				    // moves the target 2 units left. The result is then clamped to plus or minus
				    // moveValue.
				    var fAddTouch = (Input.mousePosition.x - m_fDeltaTouch) / -60;
				    m_fWatchPosValue += fAddTouch;

				    if (m_fWatchPosValue <= -moveValue)
				    {
					    m_fWatchPosValue = -moveValue;
				    }
				    else if (m_fWatchPosValue >= moveValue)
				    {
					    m_fWatchPosValue = moveValue;
				    }

				    _targetCamera.transform.DOLocalMoveX(m_fWatchPosValue, 0.5f);

				    // The baseline resets every frame, so the next delta covers only movement
				    // since this frame.
				    m_fDeltaTouch = Input.mousePosition.x;
			    }
		    }
	    }
    }
    
    void Resize()
	{
		if (_planeTransform == null)
		{
			return;
		}

		var dist = (_targetCamera.transform.position - _planeTransform.position).magnitude;
		// This is the visible frustum height at the plane's distance. At 10 units and a 60 degree
		// field of view, h is about 11.55; with a 16:9 aspect, w is about 20.5.
		var h = 2 * dist * Mathf.Tan(_targetCamera.fieldOfView * 0.5f * Mathf.Deg2Rad);
		var w = h * _targetCamera.aspect;

		// A plane smaller than the view in either axis is stretched to fit exactly and panning is
		// disabled. Otherwise the limit is half the spare width, for example (30 - 20.5) / 2 =
		// 4.75.
		if (w > _planeTransform.localScale.x || h > _planeTransform.localScale.y)
		{
			_planeTransform.localScale = new Vector3(w, h, 1); 
			moveValue = 0;
		}
		else
		{
			moveValue = (_planeTransform.localScale.x - w) / 2;
		}
	}

    /// <summary>
    /// Stores the reference and recomputes the pan limit with Resize.
    /// </summary>
    public void SetPlane(Transform plane)
    {
	    _planeTransform = plane;
	    Resize();
    }
}
