/*
 * Each frame copies only the net's x coordinate, keeping this object's own y and z.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class FollowPlayer : MonoBehaviour
{
   [SerializeField] private Transform NetPosition;
   
   void Update()
   {
      transform.position = new Vector3(NetPosition.position.x, transform.position.y, transform.position.z);
   }
}
