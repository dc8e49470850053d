/*
 * Checks the background pieces over running time: a rope holding its lure under a still anchor,
 * the fishing line, a bobbing buoy, a boat following the hook, and the camera's depth texture
 * mode.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SceneryTests : GameTest
{
   [Fact]
   public void RopeCarriesItsHangingObjectUnderTheStillAnchor()
   {
      Wait(6);
      // After six seconds the lure hangs 6.5 to 8.5 below the anchor and within 0.1 of it
      // sideways.
      Assert.InRange(S.RopeAnchor.position.y - S.Lure.position.y, 6.5f, 8.5f);
      Assert.InRange(S.Lure.position.x, S.RopeAnchor.position.x - 0.1f, S.RopeAnchor.position.x + 0.1f);
   }

   [Fact]
   public void FishingLineRunsFromTheRodTipToTheHookEveryFrame()
   {
      Do("play", "wait 1");
      Near(new Vector3(0, 8, 0), S.FishingLine.GetPosition(0));
      Near(S.Hook.position, S.FishingLine.GetPosition(1), 0.001f);
   }

   [Fact]
   public void BuoyBobsAroundWhereItWasPlaced()
   {
      // Over four seconds of frames, the heights must stay within 0.1 of zero on both sides and
      // swing by more than 0.05.
      var heights = Enumerable.Range(0, 240).Select(_ => { Wait(1 / 60f); return S.Buoy.position.y; }).ToList();
      Assert.InRange(heights.Min(), -0.1f, 0);
      Assert.InRange(heights.Max(), 0, 0.1f);
      Assert.True(heights.Max() - heights.Min() > 0.05f);
   }

   [Fact]
   public void BoatFollowsTheNetAcrossAndKeepsItsHeight()
   {
      Do("play", "move 1 0", "wait 0.5");
      Assert.True(S.Hook.position.x > 1);
      // The boat takes the hook's x but keeps y at 0.5 and z at 0.
      Near(new Vector3(S.Hook.position.x, 0.5f, 0), S.Boat.position, 0.001f);
   }

   [Fact]
   public void CameraDepthTextureModeIsSetAtAwake() => Assert.Equal(DepthTextureMode.Depth, S.Camera.depthTextureMode);
}
