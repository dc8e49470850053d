/*
 * Drives a falling net through two states. While descending it adds a downward acceleration each
 * frame. Touching a fish trigger or the ground switches it to ascending and turns gravity off. On
 * the first ascending frame it starts the reel sound and a coroutine. That coroutine lets the
 * camera's follow offset start easing at once, then applies one upward acceleration after a
 * serialized delay. Other scripts call Shake to fire the attached impulse source.
 */
using System.Collections;
using Cinemachine;
using UnityEngine;
using UnityEngine.Serialization;

public class CollisionDetector : MonoBehaviour
{
   private Rigidbody _rb;
   /// <summary>
   /// Starts as DESCENDING, so Update pushes the body down from the first frame.
   /// </summary>
   private NetStates _state = NetStates.DESCENDING;
   [SerializeField] private float upForceFactor;
   [SerializeField] private float downForceFactor = 2f;
   [SerializeField] private float StopTimerAfterCollision;

   [SerializeField] private CinemachineVirtualCamera CMv;
   private CinemachineImpulseSource Impulse;

   [SerializeField] private ParticleSystem ripplePs;
   [SerializeField] AudioSource reel;
   private bool playingReel;

   private float lerpDuration = 8f;
   private float timeElapsed;
   private float startValue;
   private float valueToLerp;
   private float endValue = 3f;
   
   private bool canChangeCamera;

   enum NetStates
   {
      ASCENDING,
      DESCENDING
   }

   private void Awake()
   {
      _rb = GetComponent<Rigidbody>();
      Impulse = GetComponent<CinemachineImpulseSource>();
      playingReel = false;
   }

   private void OnTriggerEnter(Collider other)
   {
      // The Goal check runs before the fish filter, so a goal contact always pauses the reel and
      // plays ripples, whatever the state.
      if (other.gameObject.CompareTag("Goal"))
      {
         reel.Pause();
         ripplePs.Play();
      }

      // Only the first fish contact while descending changes state; later fish triggers return
      // early.
      if (!other.gameObject.CompareTag("Fish")) return;
      if (_state == NetStates.ASCENDING) return;
      _state = NetStates.ASCENDING;
      _rb.useGravity = false;
   }

   public void Shake()
   {
      Impulse.GenerateImpulse();
   }

   private void OnCollisionEnter(Collision other)
   {
      if (!other.gameObject.CompareTag("Ground")) return;

      // Unlike the fish trigger, a ground hit has no state guard and re-applies ascending each
      // time.
      _state = NetStates.ASCENDING;
      _rb.useGravity = false;
      ripplePs.Play();
   }

   private void Update()
   {
      switch (_state)
      {
         case NetStates.ASCENDING:
         {
            // playingReel is never cleared, so the reel and coroutine start once per object.
            if(!playingReel)
            {
               reel.Play();
               playingReel = true;
               StartCoroutine(nameof(StopAfterCollision), StopTimerAfterCollision);
            }
            CinemachineTransposer transposer = CMv.GetCinemachineComponent<CinemachineTransposer>();
            if (timeElapsed < lerpDuration && canChangeCamera)
            {
               // Lerps from the current offset rather than a stored start, so each frame covers a
               // growing share of the remaining gap. For example, y = 10 at t = 0.25 gives 10 + (3
               // − 10) × 0.25 = 8.25. Easing stops once timeElapsed reaches 8 seconds.
               valueToLerp = Mathf.Lerp(transposer.m_FollowOffset.y, endValue, timeElapsed / lerpDuration);
               timeElapsed += Time.deltaTime;
               transposer.m_FollowOffset = new Vector3(transposer.m_FollowOffset.x, valueToLerp, transposer.m_FollowOffset.z);
            }
         }
            break;
         case NetStates.DESCENDING:
            _rb.AddForce(Vector3.down * downForceFactor, ForceMode.Acceleration);
            break;
      }
   }

   IEnumerator StopAfterCollision(float time)
   {
      canChangeCamera = true;
      yield return new WaitForSeconds(time);
      // Applied once, so this is a single-step push rather than a sustained lift.
      _rb.AddForce(Vector3.up * upForceFactor, ForceMode.Acceleration);
   }
}
