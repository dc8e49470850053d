/*
 * Attaches a fish to a Player-tagged object when it enters that object's trigger: it snaps to a
 * serialized transform, drops its roll and becomes a child of it. While attached, it tilts with
 * the NetController's horizontal input. A Goal trigger unparents it, makes the body non-kinematic
 * and jumps it to the second waypoint, turning gravity on when it lands. It is then marked FREE,
 * which stops the tilting.
 */
using DG.Tweening;
using Project.Scripts.Controllers;
using UnityEngine;

public class FishGetter : MonoBehaviour
{
   [SerializeField] private Transform fishTransform;
   private Rigidbody _rb;
   private NetController _netController;
   [SerializeField] private Transform waypoin1;
   [SerializeField] private Transform waypoin2;

   [SerializeField] private CapsuleCollider bc;

   /// <summary>
   /// Defaults to FREE, the first enum value.
   /// </summary>
   private FishStates _state;

   Vector3[] waypoints = new Vector3[2];

   enum FishStates
   {
      FREE,
      CATCHED,
      DONE
   }

   private void Awake()
   {
      _rb = GetComponent<Rigidbody>();
   }

   void Start()
   {
      waypoints[0] = waypoin1.position;
      waypoints[1] = waypoin2.position;
   }

   private void OnTriggerEnter(Collider other)
   {
      if (other.CompareTag("Player"))
      {
         // Only a CATCHED fish is skipped, so a fish set FREE by the goal can be caught again.
         if (_state != FishStates.CATCHED)
         {
            _netController = other.GetComponent<NetController>();
            _state = FishStates.CATCHED;
            transform.position = fishTransform.position;
            // Keeps pitch and yaw but zeroes roll before parenting.
            transform.rotation = Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y, 0);
            transform.SetParent(other.transform);
         }
      }

      if (other.CompareTag("Goal"))
      {
         transform.parent = null;
         _rb.isKinematic = false;
         _rb.DOJump(waypoin2.position, 1f, 1, 3f).OnComplete(() => _rb.useGravity = true);
         bc.isTrigger = false;
         _state = FishStates.FREE;
      }
   }

   void Update()
   {
      // _netController is null until the first catch, so tilting starts only after one.
      if (_netController != null && _state != FishStates.FREE)
      {
         AddTorqueToFish();
      }
   }

   private void AddTorqueToFish()
   {
      // Positive input tilts to −30 degrees of world z, negative to +30, and none returns to 0,
      // each over 0.5 s.
      if (_netController.GetInputDirection().x > 0)
      {
         transform.DORotate(new Vector3(0, 0, -30), 0.5f);
      }
      else if (_netController.GetInputDirection().x < 0)
      {
         transform.DORotate(new Vector3(0, 0, 30), 0.5f);
      }
      else
      {
         transform.DORotate(new Vector3(0, 0, 0), 0.5f);
      }
   }
}
