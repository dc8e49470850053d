using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The engine is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test gets the example's scene, built afresh, and what it printed.</summary>
public abstract class GameTest
{
   protected readonly Scene S = Scene.Build();
   readonly StringWriter printed = new StringWriter();

   protected GameTest() => Console.SetOut(printed);

   protected void Do(params string[] commands)
   {
      foreach (var command in commands) Assert.True(S.Command(command), command);
   }

   protected static void Wait(float seconds) => Engine.Run(seconds);

   /// <summary>How many times a line was printed: a sound, particles or a shake.</summary>
   protected int Heard(string line) => Regex.Matches(printed.ToString(), Regex.Escape(line)).Count;

   /// <summary>Runs frames until the condition holds, failing after the given seconds.</summary>
   protected static void Until(Func<bool> condition, float seconds = 12)
   {
      for (var end = Time.time + seconds; !condition(); Engine.Run(1 / 60f))
         Assert.True(Time.time < end, "timed out");
   }

   protected static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.05f) =>
      Assert.True((expected - actual).magnitude < tolerance, $"expected {expected}, got {actual}");

   protected static void Turned(Vector3 euler, Quaternion actual) =>
      Near(Quaternion.Euler(euler) * new Vector3(1, 2, 3), actual * new Vector3(1, 2, 3), 0.1f);

   /// <summary>Plays until the first fish sits at the slingshot's fire point, ready to charge.</summary>
   protected void Loaded()
   {
      Do("play");
      Until(() => S.Slider.value > 0);
      Wait(0.6f);
   }
}
