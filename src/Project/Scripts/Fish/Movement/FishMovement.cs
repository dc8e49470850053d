using DG.Tweening;
using UnityEngine;

namespace Project.Scripts.Fish.Movement
{
    public class FishMovement : MonoBehaviour
    {
        [SerializeField] private float crossingTime = 2f;

        /// <summary>
        /// Limits are read from GameManager on every access, never cached.
        /// </summary>
        protected Transform leftLimit => GameManager.Instance.LeftLimit;
        protected Transform rightLimit => GameManager.Instance.RightLimit;

        private void Start()
        {
            // Swims along x between the limits, back and forth for ever, at its own height and depth;
            // FishController kills this tween on catch.
            var position = transform.position;
            transform.position = new Vector3(leftLimit.position.x, position.y, position.z);
            transform.DOMove(new Vector3(rightLimit.position.x, position.y, position.z), crossingTime)
                .SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
        }
    }
}
