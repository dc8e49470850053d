using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class RopeTests
{
   [Fact]
   public void RopeCarriesItsHangingObjectUnderTheStillAnchor()
   {
      Engine.Reset();
      var anchor = new GameObject("Anchor").transform;
      anchor.position = new Vector3(2, 9, 0);
      var hanging = new GameObject("Lure").transform;
      var rope = new GameObject("Rope");
      rope.AddComponent<LineRenderer>();
      var controller = rope.AddComponent<RopeControllerRealisticNoSpring>();
      controller.whatTheRopeIsConnectedTo = anchor;
      controller.whatIsHangingFromTheRope = hanging;
      Engine.Run(6);
      Assert.InRange(anchor.position.y - hanging.position.y, 6.5f, 8.5f);
      Assert.InRange(hanging.position.x, 1.9f, 2.1f);
   }
}
