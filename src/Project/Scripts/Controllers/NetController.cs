/*
 * Moves a physics body sideways from a 2D movement input and tilts a hook object toward the
 * direction of travel. Input callbacks store a direction and a move flag. Update pushes the body
 * along x while the flag is set, and on every frame eases HookOBJ toward an angle picked by the
 * direction's sign. Awake takes the input actions from GameManager, so GameManager.Instance must
 * exist first, and OnEnable depends on that input object.
 */
using UnityEngine;
using DG.Tweening;
using Project.Input;

namespace Project.Scripts.Controllers
{
    public class NetController : MonoBehaviour
    {
        [SerializeField] float netForceFactor=3;
        private Rigidbody _rb;
        private InputActions _inputController;
        /// <summary>
        /// Set by the performed callback and cleared on cancel; Update moves the body only while it
        /// is true.
        /// </summary>
        private bool _canMove;
        private Vector2 _inputDirection;
        public Transform Hook;
        public Transform HookOBJ;

        private void Awake()
        {
            _rb=GetComponent<Rigidbody>();
            _inputController = GameManager.Instance.GetInputController();
            GameManager.Instance.RegisterNetController(this);
        }
        private void Update()
        {
            if (_canMove)
                Move();

            // Runs while idle too, so after release the hook eases back to its 90-degree rest
            // angle.
            AddTorqueToNet();
        }
        private void OnEnable()
        {
            // Handlers are added on each enable and removed in OnDisable, so each is subscribed once.
            _inputController.Player.Movement.performed += SetInputDirection;
            _inputController.Player.Movement.canceled += StopMovement;
            _inputController.Player.Movement.Enable();
        }

        private void OnDisable()
        {
            _inputController.Player.Movement.performed -= SetInputDirection;
            _inputController.Player.Movement.canceled -= StopMovement;
            _inputController.Player.Movement.Disable();
        }

        private void SetInputDirection(UnityEngine.InputSystem.InputAction.CallbackContext obj)
        {
            _canMove = true;

            // Only x is used; y is stored but never applied.
            _inputDirection = obj.ReadValue<Vector2>();
        }

        void Move()
        {
           // The impulse is applied once per rendered frame and scaled by the frame's time, so the
           // push per second is the same at any frame rate.
           _rb.AddForce(new Vector3(_inputDirection.x,0,0)*netForceFactor*Time.deltaTime,ForceMode.Impulse);

        }
        private void StopMovement(UnityEngine.InputSystem.InputAction.CallbackContext obj)
        {
            _canMove = false;
            // A zero direction makes AddTorqueToNet choose the rest angle.
            _inputDirection=Vector2.zero;
        }
        public Vector2 GetInputDirection()
        {
            return _inputDirection;
        }

        public void ChangeKinematicRb()
        {
            // Nothing here sets it back, and forces from Move no longer move a kinematic body.
            _rb.isKinematic = true;
        }

        void AddTorqueToNet()
        {
            // Only the sign of x counts: x = 0.4 gives z = 60, and x = -1 gives z = 120.
            if (GetInputDirection().x >0)
            {
                HookOBJ.transform.DOLocalRotate(new Vector3(90, 0, 60), .5f);

            }
            else if (GetInputDirection().x <0)
            {
                HookOBJ.transform.DOLocalRotate(new Vector3(90, 0, 120), .5f);
            }
            else
            {
                HookOBJ.transform.DOLocalRotate(new Vector3(90, 0, 90), .5f);
            }
        }
        
    }
}
