/*
 * Checks the slingshot phase after the hook delivers the first fish. Charging swings the slider,
 * release launches the loaded fish, and the next fish reloads. A hit on the sliding target scores
 * points and spawns a Sanmi that dies into an effect. The last test replays the commands in
 * play.txt to the end screen.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SlingshotTests : GameTest
{
   [Fact]
   public void ChargeSwingsTheSliderAndReleaseShootsAlongTheClampedAimWithForceBySlider()
   {
      Loaded();
      Near(S.FirePoint.position, S.Fish[0].transform.position, 0.5f);
      Do("move 0 1", "charge");
      var swing = Enumerable.Range(0, 30).Select(_ => { Wait(1 / 60f); return S.Slider.value; }).ToList();
      // Half a second of charging must take the slider both below 0.2 and above 0.8.
      Assert.True(swing.Min() < 0.2f && swing.Max() > 0.8f);
      Wait(1);
      Do("release");
      var velocity = S.Fish[0].GetComponent<Rigidbody>().velocity;
      // An upward aim gives y/x = 0.75, about 36.9 degrees above level, so the aim is clamped.
      // Only the horizontal part follows the slider: at a slider of 0.5 it must be 45, with y at
      // 33.75.
      Assert.Equal(0.75f, velocity.y / velocity.x, 3);
      Assert.Equal(Mathf.Lerp(40, 50, S.Slider.value), velocity.x, 3);
      Wait(1.4f);
      // The next fish is still on its way 1.4 seconds after release and reaches the fire point by
      // 2.1 seconds.
      Assert.NotEqual(S.FirePoint.position.x, S.Fish[1].transform.position.x);
      Wait(0.7f);
      Near(S.FirePoint.position, S.Fish[1].transform.position, 0.5f);
   }

   [Fact]
   public void ReleaseWithoutAStartedChargeShootsNothing()
   {
      Do("play");
      Until(() => S.Slider.value > 0);
      // Charge pressed while the fish still jumps into place is ignored.
      Do("charge", "wait 0.6", "release", "wait 1", "release", "wait 1");
      Near(S.FirePoint.position, S.Fish[0].transform.position, 0.5f);
      // A velocity of exactly zero means neither release launched the fish.
      Assert.Equal(Vector3.zero, S.Fish[0].GetComponent<Rigidbody>().velocity);
   }

   [Fact]
   public void TargetSlidesAndAHitScoresTheFishsPointsAndSpawnsASanmi()
   {
      Loaded();
      // Over two seconds the target slides across x from 18 to 23.
      var xs = Enumerable.Range(0, 120).Select(_ => { Wait(1 / 60f); return S.Target.position.x; }).ToList();
      Assert.InRange(xs.Min(), 18, 18.1f);
      Assert.InRange(xs.Max(), 22.9f, 23);
      Do("charge", "wait 0.3", "release");
      // The score sound must come within a second of release, and one frame later the fish is
      // destroyed.
      Until(() => Heard("Target plays score") == 1, 1);
      Assert.Equal(1, Heard("particles: TargetParticles"));
      Assert.Equal(1, Heard("shake: Target"));
      Wait(1 / 60f);
      Assert.True(S.Fish[0] == null);
      var x = S.Target.position.x;
      Wait(0.7f);
      // The target holds still for 0.7 seconds after the hit. The score text reads 10 only between
      // 0.7 and 0.9 seconds after the hit, and the Sanmi then sits high above the hit point while
      // the target moves on.
      Assert.Equal(x, S.Target.position.x);
      Assert.Equal("0", S.Score.text);
      Wait(0.2f);
      Assert.Equal("10", S.Score.text);
      var sanmi = Engine.Objects.Single(o => o.name == "Sanmi(Clone)").transform;
      Wait(0.5f);
      Near(new Vector3(x, 11.7f, -4), sanmi.position, 0.2f);
      Assert.NotEqual(x, S.Target.position.x);
   }

   [Fact]
   public void SanmiDiesAfterFourSecondsLeavingItsDeathEffect()
   {
      Loaded();
      Do("charge", "wait 0.3", "release");
      Until(() => Engine.Objects.Any(o => o.name == "Sanmi(Clone)"), 2);
      var sanmi = Engine.Objects.Single(o => o.name == "Sanmi(Clone)");
      // The Sanmi is still alive 3.9 seconds after it first appears and gone by 4.1. Its death
      // effect appears within 0.05 of where it stood at 0.6 seconds.
      Wait(0.6f);
      var where = sanmi.transform.position;
      Wait(3.3f);
      Assert.False(sanmi == null);
      Wait(0.2f);
      Assert.True(sanmi == null);
      Near(where, Engine.Objects.Single(o => o.name == "DieEffect(Clone)").transform.position);
   }

   [Fact]
   public void ReadmeExamplePlaysToTheEndScreenWithTheLevelShotsScored()
   {
      // Each line of play.txt must be a command the scene accepts. The run ends with a score of 30
      // and the end panel fully shown, and the final text keeps pulsing in size.
      foreach (var command in File.ReadAllLines("play.txt")) Do(command);
      Assert.Equal("30", S.Score.text);
      Assert.Equal("Score: 30", S.Final.text);
      Assert.Equal(1, S.EndPanel.alpha);
      var sizes = Enumerable.Range(0, 30).Select(_ => { Wait(1 / 60f); return S.Final.transform.localScale.x; }).ToList();
      Assert.True(sizes.Max() - sizes.Min() > 0.1f);
   }
}
