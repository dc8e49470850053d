/*
 * Runs a slingshot that launches fish rigidbodies through a small state machine: Waiting, then
 * Prepared, then Charging, then Shooting. Awake takes the shared input actions from the game
 * manager and registers this slingshot with it. PrepareFish loads the next fish and moves it onto
 * the fire point. Update aims while Prepared, and both charges and aims while Charging. Pressing
 * Charge starts charging, and releasing it fires with a force set by the slider, then schedules
 * the next fish.
 */
using System.Collections;
using DG.Tweening;
using Project.Input;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace Project.Scripts.Controllers
{
    public class SlingshotController : MonoBehaviour
    {
        private InputActions _inputController;
        private SlingshotState _state;
        private float _inputDirection;
        [SerializeField] private Transform _firePoint;
        [SerializeField] private Transform _maxChargedPoint;
        private Vector2 _shotDirection = new Vector2(1, 0);
        [Range(0, 1)] [SerializeField] private float _directionClamp = 0.75f;
        [SerializeField] private GameObject _fishPrefab;
        [SerializeField] private Slider _sliderUI;
        [SerializeField] private float _maxShotForce = 50;
        [SerializeField] private float _minShotForce = 40;
        private float _multiplier = 5;
        private Rigidbody _fish;
        private float _alpha;
        [SerializeField] private AnimationCurve _chargeCurve;
        private GameManager _gameManager;

        /// <summary>
        /// Awake runs before OnEnable, so _inputController is set before OnEnable subscribes to it.
        /// </summary>
        private void Awake()
        {
            _gameManager = GameManager.Instance;
            _inputController = _gameManager.GetInputController();
            _gameManager.RegisterSlingshot(this);
        }
        private void Update()
        {
            // Waiting is the enum's default value, so nothing happens here until a PrepareFish
            // jump completes. Shooting is also ignored until the next fish lands.
            switch (_state)
            {
                case SlingshotState.Waiting:
                    break;
                case SlingshotState.Prepared:
                    Aim();
                    break;
                case SlingshotState.Charging:
                    Charge();
                    Aim();
                    break;
            }
        }

        private void OnEnable()
        {
            // Canceled is hooked to the same handler because a canceled action reads back a zero
            // vector, which stops the aim from drifting.
            _inputController.Player.Movement.performed += ChangeDirection;
            _inputController.Player.Movement.canceled += ChangeDirection;
            _inputController.Player.Movement.Enable();

            _inputController.Player.Charge.performed += StartCharge;
            _inputController.Player.Charge.canceled += Shoot;
            _inputController.Player.Charge.Enable();
        }

        private void OnDisable()
        {
            _inputController.Player.Movement.performed -= ChangeDirection;
            _inputController.Player.Movement.canceled -= ChangeDirection;
            _inputController.Player.Movement.Disable();

            _inputController.Player.Charge.performed -= StartCharge;
            _inputController.Player.Charge.canceled -= Shoot;
            _inputController.Player.Charge.Disable();
        }

        private void ChangeDirection(InputAction.CallbackContext obj)
        {
            _inputDirection = obj.ReadValue<Vector2>().y;
        }

        private void Shoot(InputAction.CallbackContext obj)
        {
            // Releasing the button without a charge in progress does nothing.
            if (_state != SlingshotState.Charging) return;
            _state = SlingshotState.Shooting;
            gameObject.GetComponent<AudioSource>().Pause();
            // The slider's 0 to 1 charge maps linearly onto the force range. For example, a slider
            // of 0.5 with the defaults gives 40 + 0.5 × 10 = 45.
            var shotForce = Mathf.Lerp(_minShotForce,_maxShotForce, _sliderUI.value);
            _fish.AddForce(_shotDirection * shotForce, ForceMode.Impulse);
            
            
            Debug.Log(_shotDirection);
            _fish.useGravity = true;
            _fish.AddTorque(new Vector3(0,0,-1),ForceMode.Impulse);
            // Shooting blocks new input until the next fish finishes its jump, which starts 1.5
            // seconds later.
            PrepareFish(1.5f);
        }

        private void StartCharge(InputAction.CallbackContext obj)
        {
            if (_state != SlingshotState.Prepared) return;
            gameObject.GetComponent<AudioSource>().Play();
            _state = SlingshotState.Charging;
        }

        private void Aim()
        {
            
            // The vertical input tilts the direction at one unit per second. The y value is then
            // held within ±_directionClamp, which is ±0.75 by default.
            _shotDirection.y += _inputDirection * Time.deltaTime;
            _shotDirection.y = Mathf.Clamp(_shotDirection.y, -_directionClamp, _directionClamp);
            var fishTransform = _fish.transform;
            var fishPos = fishTransform.position;
            // The fish is pulled back toward _maxChargedPoint as the charge grows. At slider 0 it
            // sits on the fire point; at slider 1 it sits at that point's x and is lowered by the
            // full aim y, so aiming up drags it down.
            var fishX = Mathf.Lerp(_firePoint.position.x, _maxChargedPoint.position.x, _sliderUI.value);
            var heightOffset = Mathf.Lerp(0, _shotDirection.y, _sliderUI.value);
            fishTransform.position =
                new Vector3(fishX, _firePoint.position.y-heightOffset, fishPos.z);
            fishTransform.LookAt(_firePoint.position + (Vector3)_shotDirection);
            // The LookAt rotation is remapped so the fish keeps its tilt as a rotation around z.
            fishTransform.eulerAngles = new Vector3(fishTransform.eulerAngles.z,0,-fishTransform.eulerAngles.x);
            

        }
        
        private void Charge()
        {
            // _alpha ping-pongs between 0 and 1 by flipping the sign of _multiplier at either
            // edge. The sign carries over between shots.
            if(_alpha >= 1 || _alpha <= 0)
                _multiplier = -_multiplier;
            // Heavier fish charge more slowly. With mass 2 at 50 fps, each frame changes alpha by
            // 0.02 × 5 / 2 = 0.05.
            _alpha += Time.deltaTime * (_multiplier/_fish.mass);
            _sliderUI.value = _chargeCurve.Evaluate(_alpha);
        }

        private void OnDrawGizmos()
        {
            Gizmos.color = Color.magenta;
            Gizmos.DrawLine(_firePoint.position, _firePoint.position + (Vector3)_shotDirection * 3);
        }

        public void PrepareFish(float waitTime)
        {
            StartCoroutine(PrepareFishCO(waitTime));
        }

        IEnumerator PrepareFishCO(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            
            var fishObj = _gameManager.GetFish();
            // With no fish available the coroutine stops, and the state stays where it was.
            if (fishObj == null) yield break;
            
            _fish = fishObj.GetComponent<Rigidbody>();
            // The collider becomes a trigger during the jump so it does not collide on the way to
            // the fire point.
            _fish.GetComponentInChildren<Collider>().isTrigger = true;
            _fish.DOJump(_firePoint.position, 3, 1, 0.5f).OnComplete(() =>
            {
                
                _state = SlingshotState.Prepared;
            });
            _fish.DORotate(Vector3.zero, 0.5f);

            _fish.useGravity = false;
            _fish.isKinematic = false;
            _fish.velocity = Vector3.zero;
            // Setting alpha to 0.1 and running one Charge step puts the slider at a low starting
            // value before aiming begins.
            _alpha = 0.1f;
            Charge();
        }
        private enum SlingshotState
        {
            Waiting,
            Prepared,
            Charging,
            Shooting
        }
    }
}
