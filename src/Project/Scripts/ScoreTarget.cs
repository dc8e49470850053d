using System.Collections;
using Cinemachine;
using DG.Tweening;
using Project.Scripts.Fish;
using UnityEngine;

namespace Project.Scripts
{
    /// <summary>
    /// Slides back and forth 5 units on x from its start position forever. When something whose
    /// parent holds a FishController enters, it scores that fish, destroys it, pauses the slide and
    /// runs a coroutine. The coroutine punches the target and fires a camera impulse. After 0.8 s
    /// it spawns the reward prefab, jumps it forward and resumes the slide on landing, then adds
    /// the fish's points to GameManager.
    /// </summary>
    public class ScoreTarget : MonoBehaviour
    {
        private Vector3 _initialPos;
        [SerializeField] private Transform _spawnPoint;
        Tween moveTween;
        Tween punchTween;

        [SerializeField] private ParticleSystem PS;

        [SerializeField] private CinemachineVirtualCamera CMv;
        private CinemachineImpulseSource Impulse;
        public AudioClip score;

        private void Awake()
        {
            Impulse = GetComponent<CinemachineImpulseSource>();
        }

        // Start is called before the first frame update
        void Start()
        {
            _initialPos = transform.position;
            Move();
        }

        private void Move()
        {
            moveTween = transform.DOMove(_initialPos + new Vector3(5, 0, 0), 1).SetLoops(-1, LoopType.Yoyo)
                .SetEase(Ease.InOutCubic);
        }

        private void OnTriggerEnter(Collider other)
        {
            // Checks the parent because the entering collider sits on a child of the fish.
            if (other.transform.parent != null && other.transform.parent.TryGetComponent(out FishController fishController))
            {
                GetComponent<AudioSource>().PlayOneShot(score);
                // Prefab and points are read before the fish is destroyed below.
                GameObject sanmiPrefab = fishController.SanmiPrefab;
                int points = fishController.Points;
                PS.Play();
                Destroy(fishController.gameObject);
                moveTween.Pause();
                StartCoroutine(SpawnSanmi(sanmiPrefab, points));
            }
        }

        IEnumerator SpawnSanmi(GameObject sanmiPrefab, int points)
        {
            // Skips a new punch while one is playing, so hits close together do not stack.
            if (punchTween == null || !punchTween.IsPlaying())
            {
                punchTween = transform.DOPunchScale(new Vector3(.5f, .5f, .5f), 0.8f, 3, 1);
                transform.DOPunchRotation(new Vector3(.7f, .7f, .7f), 0.8f, 3, 1);
            }

            Impulse.GenerateImpulse();
            yield return new WaitForSeconds(0.8f);
            // Jumps 0.7 up and 4 back on z over 0.5 s.
            Instantiate(sanmiPrefab, _spawnPoint.position, Quaternion.identity)
                .transform.DOJump(_spawnPoint.position + new Vector3(0, 0.7f, -4), 1f, 1, .5f)
                .OnComplete(() => moveTween.Play());

            // Points are added right after the spawn, before the jump finishes.
            GameManager.Instance.AddPoints(points);
        }
    }
}
