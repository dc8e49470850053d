using UnityEngine;

namespace Project.Scripts.Fish.Movement
{
    public class FishMovement : MonoBehaviour
    {
        /// <summary>
        /// Limits are read from GameManager on every access, never cached.
        /// </summary>
        protected Transform leftLimit => GameManager.Instance.LeftLimit;
        protected Transform rightLimit => GameManager.Instance.RightLimit;
    }
}
