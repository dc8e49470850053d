// Stand-in for the Cinemachine camera package: virtual cameras keep their priority and follow offset, and an
// impulse (a camera shake) prints a line.
using System;
using UnityEngine;

namespace Cinemachine
{
   public class CinemachineTransposer
   {
      public Vector3 m_FollowOffset;
   }

   public class CinemachineVirtualCamera : Behaviour
   {
      public int Priority = 10;
      readonly CinemachineTransposer transposer = new CinemachineTransposer();
      public T GetCinemachineComponent<T>() where T : class => transposer as T;
   }

   public class CinemachineImpulseSource : Behaviour
   {
      public void GenerateImpulse() => Console.WriteLine($"shake: {gameObject.name}");
   }
}
