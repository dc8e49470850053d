/*
 * Moves a fish through FREE, CATCHED and DONE. Touching any object with a NetController while free
 * plays sound and particles, shakes that net's impulse and removes FishMovement. The fish then
 * snaps near the hook, becomes a child of the net and is queued in GameManager. While caught it
 * tilts in local space with the net's horizontal input, but only after its first 90-degree turn
 * ends. A Goal trigger while caught unparents it, throws it toward the basket and reports it to
 * GameManager.
 */
using Cinemachine;
using DG.Tweening;
using Project.Scripts.Controllers;
using Project.Scripts.Fish.Movement;
using UnityEngine;

namespace Project.Scripts.Fish
{
    [RequireComponent(typeof(Rigidbody))]
    public class FishController : MonoBehaviour
    {
        [SerializeField] private ParticleSystem CatchPs;
        public int Points;
        public GameObject SanmiPrefab;
    
        private enum FishStates
        {
            FREE,
            CATCHED,
            DONE
        }
    
        private Rigidbody _rb;
        Vector3 _lastPos = Vector3.zero;
        public AudioClip pop;
    
        private NetController _netController;
        FishStates _state = FishStates.FREE;
        private bool _canRotate;
    
        private FishMovement _fishMovement;
    
        [SerializeField] private AnimationCurve _jumpCurve;

        private GameManager _gameManager;

        private void Awake()
        {
            _rb = GetComponent<Rigidbody>();
            _fishMovement = GetComponent<FishMovement>();
            // Reads the singleton in Awake, so this is null if GameManager's Awake has not run
            // yet.
            _gameManager = GameManager.Instance;
        }
        /// <summary>
        /// When Fish collides with Hook, it's Caught
        /// </summary>
        private void OnTriggerEnter(Collider other)
        {
            // Catches only a free fish, never one already caught or delivered; the goal check below
            // runs on the same trigger.
            if (_state == FishStates.FREE)
            {
                if (other.TryGetComponent(out NetController netController))
                {
                    GetComponent<AudioSource>().PlayOneShot(pop);
                    netController.GetComponent<CollisionDetector>().Shake();
                    CatchPs.Play();
                    // Kills tweens on this transform so swimming motion stops before the movement
                    // component is removed.
                    _fishMovement.transform.DOKill();
                    Destroy(_fishMovement);
                    _netController = netController;
                    _state = FishStates.CATCHED;
                    // Random offset within ±0.5 on x and ±0.3 on y around the hook.
                    transform.position = netController.Hook.position + new Vector3(Random.Range(-0.5f,0.5f), Random.Range(-0.3f,0.3f), 0);
                    // _canRotate turns on only when this turn completes, so Update's tilt tweens
                    // do not fight the initial rotation.
                    transform.DORotate(new Vector3(0, 0, 90), 0.3f).OnComplete(() => _canRotate = true);
                    transform.SetParent(other.transform);
                    _gameManager.CatchFish(gameObject);
                }
            }

            if (_state == FishStates.CATCHED && other.CompareTag("Goal"))
            {
                // DONE means a later hook or goal contact leaves this fish alone.
                _state = FishStates.DONE;
                transform.DORotate(new Vector3(0, 0, -50), 3);
                // The collider becomes solid so the thrown fish can land on things.
                GetComponentInChildren<Collider>().isTrigger = false;
                _canRotate = false;
                transform.parent = null;
                // Target is the basket plus up to 1 unit per axis. Jump height is 4 to 10 and
                // duration 1.5 to 3 s, with velocity zeroed on landing.
                Vector3 pos = _gameManager.GetBasketPosition() + new Vector3(Random.Range(-1f,1f),Random.Range(-1f,1f),Random.Range(-1f,1f));
                transform.DOJump(pos, Random.Range(4f,10f), 1, Random.Range(1.5f, 3))
                    .OnComplete(() => { _rb.velocity = Vector3.zero; }).SetEase(_jumpCurve);
                _gameManager.FishFree();
            }
        }

        private void Update()
        {
            if (_canRotate)
            {
                AddTorqueToFish();
            }
        }

        private void AddTorqueToFish()
        {
            // Tilts ±30 degrees around the resting 90: 60 for positive input, 120 for negative.
            if (_netController.GetInputDirection().x > 0)
            {
                transform.DOLocalRotate(new Vector3(0, 0, 60), 0.5f);
            }
            else if (_netController.GetInputDirection().x < 0)
            {
                transform.DOLocalRotate(new Vector3(0, 0, 120), 0.5f);
            }
            else
            {
                transform.DOLocalRotate(new Vector3(0, 0, 90), 0.5f);
            }
        }
    }
}
