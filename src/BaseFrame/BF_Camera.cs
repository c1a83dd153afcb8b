/*
 * Callers fill the twenty motor slots by index (anchor, offsets, distance, target), pick one with
 * CameraControllerMotos, and request shake, zoom and fighting field of view; most of these calls
 * only store state. Each LateUpdate then reads that state and, in this order, places Camera.main
 * at the active motor's goal, turns it toward the target, adds the shake and steps the field of
 * view. The calls act only on that next LateUpdate, except InitFightingFov, which sets the field
 * of view at once. With no main camera, nothing moves.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BaseFrame
{
    /// <summary>
    /// The fishing camera. Its controller holds numbered motors (camera set-ups: an anchor it
    /// follows at an offset and distance, a target it looks at); one motor is active and the
    /// camera moves to it over the given time. On top come shakes, a zoom and the fighting field
    /// of view. It belongs to the fishing scene and ends with it.
    /// </summary>
    public class BF_Camera : MonoBehaviour
    {
        /// <summary>
        /// Motor slots run from 0 to 19; an index outside that range makes the List indexer throw,
        /// both in the setters and in LateUpdate through ActiveMotor.
        /// </summary>
        private const int MOTOR_COUNT = 20;
        private const float DEFAULT_FOV = 60f;
        private const float FIGHTING_FOV_UP = 70f;
        private const float FIGHTING_FOV_SPEED = 5f;
        /// <summary>
        /// A fish scale of 1.5 puts the camera 3 units from its anchor.
        /// </summary>
        private const float LANDING_DISTANCE_PER_SCALE = 2f;

        public class CameraMotor
        {
            public Transform Anchor;
            public Vector3 AnchorOffset;
            public Vector3 Offset;
            public Transform Target;
            public Vector3 TargetOffset;
            public float DistanceFromAnchor;
        }

        public class CameraController
        {
            public readonly List<CameraMotor> Motors = new List<CameraMotor>();
            public int ActiveMotorIndex;
            public Transform Anchor;

            public CameraMotor ActiveMotor
            {
                get { return Motors[ActiveMotorIndex]; }
            }
        }

        private static BF_Camera _instance;

        /// <summary>
        /// This is the one controller, shared by LateUpdate and by every caller of
        /// GetCameraController.
        /// </summary>
        private readonly CameraController _controller = new CameraController();
        private float _moveTime;
        /// <summary>
        /// A duration of 0 means the camera snaps to its goal on every frame.
        /// </summary>
        private float _moveDuration;
        private float _shakeAmount;
        private float _shakeDelay;
        private float _shakeTime;
        private float _shakeDecay;
        private bool _isActiveZoom;
        private float _zoom;
        private bool _isActiveFightingFov;
        private bool _isUpFightingFov;

        /// <summary>
        /// Finds a BF_Camera in the scene, or creates one when there is none. A destroyed Unity
        /// object compares equal to null, so after the fishing scene ends the next access searches
        /// again.
        /// </summary>
        public static BF_Camera Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<BF_Camera>();
                    if (_instance == null)
                        _instance = new GameObject("BF_Camera").AddComponent<BF_Camera>();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Filling the motors here, when the component is created, keeps ActiveMotor (index 0)
        /// valid from the first frame.
        /// </summary>
        public BF_Camera()
        {
            for (int i = 0; i < MOTOR_COUNT; i++)
                _controller.Motors.Add(new CameraMotor());
        }

        /// <summary>
        /// Returns the live controller; edits made through it, such as its fallback Anchor, apply
        /// on the next LateUpdate.
        /// </summary>
        public CameraController GetCameraController()
        {
            return _controller;
        }

        /// <summary>
        /// Makes motor index the active one; with isSmooth the camera gets there in duration
        /// seconds, else at once.
        /// </summary>
        public void CameraControllerMotos(int index, bool isSmooth = false, float duration = 0f)
        {
            _controller.ActiveMotorIndex = index;
            _moveDuration = isSmooth ? duration : 0f;
            // Resetting the elapsed time restarts the blend toward the new motor.
            _moveTime = 0f;
        }

        public bool IsActiveCameraControllerMotos(int index)
        {
            return _controller.ActiveMotorIndex == index;
        }

        public void SetCameraControllerAnchor(int index, Transform anchor)
        {
            _controller.Motors[index].Anchor = anchor;
        }

        public void SetCameraControllerAnchorOffset(int index, Vector3 offset)
        {
            _controller.Motors[index].AnchorOffset = offset;
        }

        public void SetCameraControllerOffset(int index, float x, float y, float z)
        {
            _controller.Motors[index].Offset = new Vector3(x, y, z);
        }

        public void SetCameraControllerTarget(int index, Transform target)
        {
            _controller.Motors[index].Target = target;
        }

        public void SetCameraControllerTargetOffset(int index, Vector3 offset)
        {
            _controller.Motors[index].TargetOffset = offset;
        }

        public void SetCameraControllerTargetOffset(int index, float x, float y, float z)
        {
            SetCameraControllerTargetOffset(index, new Vector3(x, y, z));
        }

        public void SetDistanceFromAnchor(int index, float distance)
        {
            _controller.Motors[index].DistanceFromAnchor = distance;
        }

        /// <summary>
        /// The landing shot: the bigger the fish, the farther the camera.
        /// </summary>
        public void SetForLandingCamera(float fishScale)
        {
            _controller.ActiveMotor.DistanceFromAnchor = fishScale * LANDING_DISTANCE_PER_SCALE;
        }

        public void CameraControllerShake(float amount, float duration)
        {
            // With no delay and no decay, the shake keeps its full amount for the whole duration.
            CameraControllerShake(amount, 0f, duration, 0f);
        }

        /// <summary>
        /// A shake of amount after delay seconds, for duration seconds, fading by decay a second.
        /// </summary>
        public void CameraControllerShake(float amount, float delay, float duration, float decay)
        {
            // A new shake replaces any running one; it does not add to it.
            _shakeAmount = amount;
            _shakeDelay = delay;
            _shakeTime = duration;
            _shakeDecay = decay;
        }

        public void SetImpactShake(float amount)
        {
            // With a decay of five times the amount, the shake reaches 0 at exactly 0.2 s: for
            // amount 0.5, the decay is 2.5 a second, and 2.5 × 0.2 = 0.5.
            CameraControllerShake(amount, 0f, 0.2f, amount * 5f);
        }

        public void SetActiveZoom(bool isActive)
        {
            _isActiveZoom = isActive;
            // Clearing the zoom when it is turned off brings the motor's full distance back.
            if (isActive == false)
                _zoom = 0f;
        }

        public void SetInstanceZoom(float zoom)
        {
            if (_isActiveZoom)
                _zoom = zoom;
        }

        public void InitFightingFov()
        {
            _isActiveFightingFov = false;
            _isUpFightingFov = false;
            Camera camera = Camera.main;
            if (camera != null)
                camera.fieldOfView = DEFAULT_FOV;
        }

        public void SetIsActiveFightingFov(bool isActive)
        {
            _isActiveFightingFov = isActive;
        }

        public void SetIsUpFightingFov(bool isUp)
        {
            _isUpFightingFov = isUp;
        }

        /// <summary>
        /// Back to the first motor, with no shake, zoom or fighting field of view.
        /// </summary>
        public void SetInitCamera()
        {
            CameraControllerMotos(0);
            _shakeTime = 0f;
            SetActiveZoom(false);
            InitFightingFov();
        }

        private void LateUpdate()
        {
            Camera camera = Camera.main;
            if (camera == null)
                return;

            CameraMotor motor = _controller.ActiveMotor;
            // The motor's own anchor wins; the controller's Anchor is the fallback. With neither,
            // the camera keeps its position.
            Transform anchor = motor.Anchor != null ? motor.Anchor : _controller.Anchor;
            if (anchor != null)
            {
                // Anchor at the origin, no offsets, distance 10 and zoom 3 give z = -7. The zoom
                // pulls the camera in along world forward, not along the camera's own axis.
                Vector3 goal = anchor.position + motor.AnchorOffset + motor.Offset
                               - Vector3.forward * (motor.DistanceFromAnchor - _zoom);
                _moveTime += Time.deltaTime;
                // Each frame lerps from the current position with a rate that rises to 1 at the
                // duration, so the camera lands exactly on the goal. After that the rate stays at
                // 1, so the camera keeps following a moving anchor.
                float rate = _moveDuration <= 0f ? 1f : Mathf.Clamp01(_moveTime / _moveDuration);
                camera.transform.position = Vector3.Lerp(camera.transform.position, goal, rate);
            }

            // Aiming comes after the move and before the shake, so the shake displaces the camera
            // without turning it.
            if (motor.Target != null)
                camera.transform.rotation = Quaternion.LookRotation(motor.Target.position + motor.TargetOffset - camera.transform.position);

            // The delay counts down first; the shake time only starts running once the delay is
            // used up.
            if (_shakeDelay > 0f)
            {
                _shakeDelay -= Time.deltaTime;
            }
            else if (_shakeTime > 0f)
            {
                _shakeTime -= Time.deltaTime;
                camera.transform.position += new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)) * _shakeAmount;
                // Max stops the amount at 0, so a large decay cannot flip the shake into negative
                // amounts.
                _shakeAmount = Mathf.Max(0f, _shakeAmount - _shakeDecay * Time.deltaTime);
            }

            // While inactive, the field of view stays wherever it was last set.
            if (_isActiveFightingFov)
            {
                float goalFov = _isUpFightingFov ? FIGHTING_FOV_UP : DEFAULT_FOV;
                float step = FIGHTING_FOV_SPEED * Time.deltaTime;
                // Moving from 60 to 70 at 5 degrees a second takes 2 s. The last step snaps to the
                // goal, so the value never overshoots.
                camera.fieldOfView = Mathf.Abs(goalFov - camera.fieldOfView) <= step
                    ? goalFov
                    : camera.fieldOfView + Mathf.Sign(goalFov - camera.fieldOfView) * step;
            }
        }
    }
}
