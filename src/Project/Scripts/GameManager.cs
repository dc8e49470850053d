/*
 * Singleton that keeps the first instance across scene loads and destroys later ones. It holds
 * shared state: input actions, a queue of caught fish, the score, and references that other
 * components register. CatchFish appends fish and GetFish takes them oldest first. An empty queue
 * makes GetFish return null and schedule the end screen two seconds later. The first FishFree call
 * calls the net's ChangeKinematicRb after 1 s, raises a virtual camera's priority after 2 s and
 * asks the slingshot to prepare fish.
 */
using System.Collections.Generic;
using Cinemachine;
using DG.Tweening;
using Project.Input;
using Project.Scripts.Controllers;
using TMPro;
using UnityEngine;

namespace Project.Scripts
{
    public class GameManager : MonoBehaviour
    {
        private static GameManager _instance;
        public static GameManager Instance => _instance;
    
        private InputActions _inputController;
        public Transform LeftLimit, RightLimit;
        [SerializeField] private TMP_Text _scoreText;
        [SerializeField] private TMP_Text _finalScoreText;
        [SerializeField] private CanvasGroup _thanksForPlaying;
    
        // Baskets
        [SerializeField] private Transform _basket;
    
        // Fish
        private List<GameObject> _fishes;
        
        private bool _fishFree;
        private SlingshotController _slingshot;
        [SerializeField] private CinemachineVirtualCamera CMv;
        private NetController _netController;
    
        // Points
        private int _points;

        private void Awake()
        {
            // A duplicate destroys its object but still reaches the input setup below.
            if (_instance != null && _instance != this)
            {
                Destroy(gameObject);
            }
            else
            {
                _instance = this;
                DontDestroyOnLoad(gameObject);
            }

            _inputController = new InputActions();
        }

        void Start()
        {
            // The list exists only after Start, so CatchFish and GetFish depend on it having run.
            _fishes = new List<GameObject>();
        }

        public InputActions GetInputController()
        {
            return _inputController;
        }

        public void CatchFish(GameObject fish)
        {
            _fishes.Add(fish);
        }

        public void FishFree()
        {
            // _fishFree is never reset here, so the sequence runs once per instance; it needs
            // RegisterSlingshot and RegisterNetController to have been called.
            if (!_fishFree)
            {
                Invoke(nameof(StopCameraBeforeBlend), 1);
                Invoke(nameof(CameraBlendDelay), 2);
                _fishFree = true;
                _slingshot.PrepareFish(3);
            }
        }

        void CameraBlendDelay()
        {
            CMv.Priority = 20;
        }

        void StopCameraBeforeBlend()
        {
            _netController.ChangeKinematicRb();
        }

        public Vector3 GetBasketPosition()
        {
            return _basket.position;
        }

        public void RegisterSlingshot(SlingshotController slingshotController)
        {
            _slingshot = slingshotController;
        }

        public void RegisterNetController(NetController netController)
        {
            _netController = netController;
        }

        public GameObject GetFish()
        {
            if (_fishes.Count == 0)
            {
                // Each call on an empty queue schedules another FinishGame.
                Invoke(nameof(FinishGame),2);
                return null;
            }

            GameObject fish = _fishes[0];
            _fishes.RemoveAt(0);
            return fish;
        }

        public void AddPoints(int points)
        {
            _points += points;
            _scoreText.transform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.2f, 10, 1);
            _scoreText.SetText(_points.ToString());
        }
        
        private void FinishGame(){
            // SetUpdate(true) runs the fade on unscaled time, so it still plays if time scale is
            // zero.
            _thanksForPlaying.DOFade(1, 0.5f).SetUpdate(true);
            _finalScoreText.SetText("Score: " + _points.ToString());
            // Infinite yoyo loop pulses the final score between its current scale and 1.2.
            _finalScoreText.transform.DOScale(new Vector3(1.2f,1.2f,1.2f), 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutCubic);
        }
    }
}
