// Stand-in for the Unity engine's physics (not a physics engine): bodies move under gravity, colliders are
// boxes of `size` around their transform, and a pair that starts to overlap sends trigger or collision messages.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
   /// <summary>
   /// Triggers fire here even when neither collider has a Rigidbody, which Unity requires for
   /// trigger messages. Only Enter messages are ever sent here, never Stay or Exit.
   /// </summary>
   public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

   public class Rigidbody : Component
   {
      public Vector3 velocity, angularVelocity;
      public float mass = 1;
      public bool useGravity = true, isKinematic;

      public Vector3 position { get => transform.position; set => transform.position = value; }
      public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

      public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { if (!isKinematic) velocity += Change(force, mode); }
      public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { if (!isKinematic) angularVelocity += Change(torque, mode); }

      Vector3 Change(Vector3 force, ForceMode mode) => mode switch
      {
         ForceMode.Force => force * Time.fixedDeltaTime / mass,
         ForceMode.Acceleration => force * Time.fixedDeltaTime,
         ForceMode.Impulse => force / mass,
         _ => force
      };

      internal void Step(float dt)
      {
         if (useGravity) velocity += Physics.gravity * dt;
         position += velocity * dt;
         if (angularVelocity.magnitude > 0)
            rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * rotation;
      }
   }

   public class Collider : Component
   {
      public bool isTrigger;
      public Vector3 size = Vector3.one;

      internal Rigidbody attachedRigidbody
      {
         get
         {
            for (var t = transform; t != null; t = t.parent)
               if (t.TryGetComponent(out Rigidbody body)) return body;
            return null;
         }
      }

      /// <summary>
      /// These boxes stay aligned to the world axes and ignore rotation and scale, unlike Unity's
      /// colliders, which turn and scale with their transform.
      /// </summary>
      internal bool Overlaps(Collider other)
      {
         var d = transform.position - other.transform.position;
         var reach = (size + other.size) / 2;
         return Mathf.Abs(d.x) < reach.x && Mathf.Abs(d.y) < reach.y && Mathf.Abs(d.z) < reach.z;
      }
   }

   /// <summary>
   /// This stub's capsule is a box of `size` with no radius or height, unlike Unity's
   /// CapsuleCollider.
   /// </summary>
   public class CapsuleCollider : Collider { }

   public class Collision
   {
      internal Collision(Collider collider) => gameObject = collider.gameObject;
      public GameObject gameObject { get; }
   }

   public static class Physics
   {
      /// <summary>
      /// Gravity is fixed here, while Unity's Physics.gravity can also be set.
      /// </summary>
      public static Vector3 gravity => new Vector3(0, -9.81f, 0);
      internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

      internal static void Step(float dt)
      {
         foreach (var body in Engine.Live<Rigidbody>().Where(b => !b.isKinematic)) body.Step(dt);
         var colliders = Engine.Live<Collider>();
         var now = new HashSet<(Collider, Collider)>();
         for (var i = 0; i < colliders.Count; i++)
         for (var j = i + 1; j < colliders.Count; j++)
         {
            Collider a = colliders[i], b = colliders[j];
            Rigidbody bodyA = a.attachedRigidbody, bodyB = b.attachedRigidbody;
            if (bodyA == bodyB || !a.Overlaps(b) || !now.Add((a, b)) || touching.Contains((a, b))) continue;
            if (a.isTrigger || b.isTrigger)
            {
               Tell(a, "OnTriggerEnter", b);
               Tell(b, "OnTriggerEnter", a);
            }
            else if (bodyA?.isKinematic == false || bodyB?.isKinematic == false)
            {
               // A moving body that hits something solid stops.
               foreach (var body in new[] { bodyA, bodyB }.Where(r => r?.isKinematic == false)) body.velocity = Vector3.zero;
               Tell(a, "OnCollisionEnter", new Collision(b));
               Tell(b, "OnCollisionEnter", new Collision(a));
            }
         }
         touching = now;
      }

      // The message goes to the collider's object, and to its body's object where that differs.
      static void Tell(Collider collider, string message, object other)
      {
         foreach (var go in new[] { collider.gameObject, collider.attachedRigidbody?.gameObject }.Where(g => g != null).Distinct())
            foreach (var b in go.components.OfType<MonoBehaviour>().ToList())
               b.Send(message, other);
      }
   }
}
