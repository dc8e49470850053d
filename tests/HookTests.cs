/*
 * Plays the scene through text commands and checks the hook's whole trip: its dive, catching fish,
 * turning at the first fish or at the ground, rising to the goal, and releasing fish into the
 * basket and to the slingshot. Time moves only through Wait and Until. Each sound, particle burst
 * or shake is checked by counting its printed line with Heard. Steering uses the move and stop
 * commands, and tilts are compared with Turned.
 */
using System.Linq;
using Cinemachine;
using Project.Scripts.Fish.Movement;
using UnityEngine;
using Xunit;

public class HookTests : GameTest
{
   /// <summary>
   /// The reel sound sits on a child of the hook. Its isPlaying and the printed "Reel plays reel"
   /// line show when the reel runs.
   /// </summary>
   AudioSource Reel => S.Hook.GetComponentInChildren<AudioSource>();

   [Fact]
   public void HookSinksFasterThanItFallsTurnsOnTheFirstFishAndStopsItsReelAtTheGoal()
   {
      Do("play", "wait 1");
      // Worked number: if the hook starts at rest at y 3, gravity alone brings it to 3 - 4.905 =
      // -1.905 after one second. The bound of -2.405 asks for half a unit more than that.
      Assert.True(S.Hook.position.y < 3 - 9.81f / 2 - 0.5f);
      Until(() => S.Fish[0].transform.parent != null);
      // Once the first fish is caught, the hook no longer falls under gravity and its reel sound
      // is playing.
      Assert.False(S.Hook.useGravity);
      Assert.True(Reel.isPlaying);
      Until(() => S.Hook.velocity.y > 0);
      // One push turns the hook, and it rises at a steady speed.
      var rising = S.Hook.velocity.y;
      // The values are compared for exact equality, so neither gravity nor any further force may
      // change the rising velocity over these 0.2 seconds.
      Wait(0.2f);
      Assert.Equal(rising, S.Hook.velocity.y);
      // The Ripple burst marks the goal. By then the reel has stopped, and the follow camera's
      // offset height lies between 0.5 and 3.
      Until(() => Heard("particles: Ripple") == 1);
      Assert.False(Reel.isPlaying);
      Assert.InRange(S.FollowCamera.GetCinemachineComponent<CinemachineTransposer>().m_FollowOffset.y, 0.5f, 3);
      // Later fish contacts while ascending don't turn the hook again: the reel started once.
      Assert.Equal(3, Heard("plays pop"));
      Assert.Equal(1, Heard("Reel plays reel"));
   }

   [Fact]
   public void GroundTurnsTheHookWithNoFishCaught()
   {
      // With every fish destroyed before play, only the ground can turn the hook, and it must turn
      // between heights -20 and -18.
      foreach (var fish in S.Fish) Object.Destroy(fish.gameObject);
      Do("play");
      Until(() => Heard("particles: Ripple") == 1);
      Assert.InRange(S.Hook.position.y, -20, -18);
      Until(() => S.Hook.velocity.y > 0);
   }

   [Fact]
   public void MovementPushesTheNetWhileHeldAndTiltsItsModel()
   {
      // Moving right for a second carries the hook past x 1 and tilts its model to 60 degrees
      // about z. Moving left tilts it to 120, and stopping brings it back to 90.
      Do("play", "wait 0.2", "move 1 0", "wait 1");
      Assert.True(S.Hook.position.x > 1);
      var speed = S.Hook.velocity.x;
      Turned(new Vector3(90, 0, 60), S.HookModel.localRotation);
      Do("move -1 0", "wait 1");
      Turned(new Vector3(90, 0, 120), S.HookModel.localRotation);
      Do("stop");
      // After stop, the sideways velocity is kept exactly for a whole second, so nothing slows the
      // hook sideways once input ends.
      var sideways = S.Hook.velocity.x;
      Wait(1);
      Assert.Equal(sideways, S.Hook.velocity.x);
      Turned(new Vector3(90, 0, 90), S.HookModel.localRotation);
      // The same input pushes as hard at twice the frame rate.
      var faster = Scene.Build();
      Time.captureDeltaTime = 1 / 120f;
      foreach (var command in new[] { "play", "wait 0.2", "move 1 0", "wait 1" }) faster.Command(command);
      Assert.Equal(speed, faster.Hook.velocity.x, 1f);
   }

   [Fact]
   public void CaughtFishStopsSwimmingHangsUprightAtTheHookAndTiltsWithMovement()
   {
      Do("play");
      var fish = S.Fish[0].transform;
      Until(() => fish.parent == S.Hook.transform);
      // The catch prints the fish's pop once, one Hook shake and one CatchParticles burst, and
      // removes the fish's FishMovement.
      Assert.Equal(1, Heard("Fish1 plays pop"));
      Assert.Equal(1, Heard("shake: Hook"));
      Assert.Equal(1, Heard("particles: CatchParticles"));
      Assert.Null(fish.GetComponent<FishMovement>());
      // The fish lands within 0.6 of HookPoint. 0.4 seconds later it hangs at 90 degrees about z
      // in world space.
      Near(S.HookPoint.position, fish.position, 0.6f);
      Wait(0.4f);
      Turned(new Vector3(0, 0, 90), fish.rotation);
      // Even a 0.01 input tilts the fish a full 30 degrees, to 60 about z in its local rotation.
      Do("move 0.01 0", "wait 1");
      Turned(new Vector3(0, 0, 60), fish.localRotation);
   }

   [Fact]
   public void FishReleasedAtTheGoalJumpIntoTheBasketAndTheFirstHandsOverToTheSlingshot()
   {
      Do("play");
      Until(() => Heard("particles: Ripple") == 1);
      // The fish hang below the hook and reach the goal a few frames after it.
      Wait(0.05f);
      // At release every fish is unparented and its collider is solid again rather than a trigger.
      foreach (var fish in S.Fish)
      {
         Assert.Null(fish.transform.parent);
         Assert.False(fish.GetComponentInChildren<Collider>().isTrigger);
      }
      // About 1.1 seconds after the goal the hook is kinematic and the slingshot camera still has
      // priority 10. One second later it has 20.
      Wait(1.05f);
      Assert.True(S.Hook.isKinematic);
      Assert.Equal(10, S.SlingshotCamera.Priority);
      Wait(1);
      Assert.Equal(20, S.SlingshotCamera.Priority);
      Wait(1.5f);
      // Only the first release loads a fish; the others stay in the basket.
      Near(S.FirePoint.position, S.Fish[0].transform.position, 0.5f);
      for (var i = 1; i < 3; i++) Near(S.Basket.position, S.Fish[i].transform.position, 1.8f);
      Wait(3);
      // Three more seconds on, the last fish still lies in the basket.
      Near(S.Basket.position, S.Fish[2].transform.position, 1.8f);
      // A delivered fish that touches the net again is not caught again.
      S.Hook.position = S.FirePoint.position;
      Wait(0.1f);
      Assert.Null(S.Fish[0].transform.parent);
      Assert.Equal(1, Heard("Fish1 plays pop"));
   }

   [Fact]
   public void BasketSoundsAndPunchesForEachFishAndSettlesBack()
   {
      Do("play");
      // The first hit starts a punch, so 0.1 seconds in the scale is off one. After 4 seconds,
      // three hits were heard and the scale is back within 0.001.
      Until(() => Heard("Basket plays hit") == 1);
      Wait(0.1f);
      Assert.NotEqual(Vector3.one, S.Basket.localScale);
      Wait(4);
      Assert.Equal(3, Heard("Basket plays hit"));
      Near(Vector3.one, S.Basket.localScale, 0.001f);
   }

   [Fact]
   public void GoldFishRidesTheHookTiltsAndJumpsToItsWaypointAtTheGoal()
   {
      Do("play");
      var goldFish = S.GoldFish.transform;
      // Turning the fish 40 degrees about y before the catch gives the range check below a turn to
      // keep.
      goldFish.rotation = Quaternion.Euler(0, 40, 0);
      Until(() => goldFish.parent == S.Hook.transform);
      Near(S.FishPoint.position, goldFish.position);
      // The catch keeps the fish's turn about x and y.
      Assert.InRange(goldFish.eulerAngles.y, 30, 40);
      // Unlike the other fish, the gold fish tilts to -30 about z when moving right and to +30
      // when moving left, in world rotation.
      Do("move 0.01 0", "wait 0.6");
      Turned(new Vector3(0, 0, -30), goldFish.rotation);
      Do("move -0.01 0", "wait 0.6");
      Turned(new Vector3(0, 0, 30), goldFish.rotation);
      Do("stop");
      // After release the gold fish's capsule is solid again. Within 3.1 seconds its gravity is
      // back on and it stands at Waypoint2.
      Until(() => goldFish.parent == null);
      Assert.False(S.GoldFish.GetComponent<CapsuleCollider>().isTrigger);
      var body = S.GoldFish.GetComponent<Rigidbody>();
      Until(() => body.useGravity, 3.1f);
      Near(S.Waypoint2.position, goldFish.position);
   }

   [Fact]
   public void FishSwimBetweenTheLimitsUntilCaughtThenStayAtTheHook()
   {
      var fish = S.Fish[0].transform;
      // Across 240 frames, four seconds at 1/60, the fish's extreme x values must both lie between
      // 1.1 and 1.2 from zero, one on each side.
      var xs = Enumerable.Range(0, 240).Select(_ => { Wait(1 / 60f); return fish.position.x; }).ToList();
      Assert.InRange(xs.Min(), -1.2f, -1.1f);
      Assert.InRange(xs.Max(), 1.1f, 1.2f);
      Do("play");
      Until(() => fish.parent == S.Hook.transform);
      // Once caught, its local position stays within 0.001 for a second, so it rides the hook
      // without drifting.
      var atHook = fish.localPosition;
      Wait(1);
      Near(atHook, fish.localPosition, 0.001f);
   }

   [Fact]
   public void HookEnteringTheWaterSplashes()
   {
      // One second after play, exactly one splash has been printed.
      Do("play", "wait 1");
      Assert.Equal(1, Heard("Water plays splash"));
   }
}
