// Stand-in for what the Unity engine shows and plays (no renderer, no audio): sounds and particles print a
// line as they start, and lines, cameras, canvas groups, curves and the application keep their values.
using System;
using System.Linq;

namespace UnityEngine
{
   /// <summary>A blank placeholder for a sound: only its name.</summary>
   public class AudioClip : Object
   {
      public string name;
   }

   public class AudioSource : Component
   {
      public AudioClip clip;
      public float volume = 1;
      /// <summary>
      /// Set by Play and cleared only by Pause. A clip has no length here, so unlike Unity it never
      /// turns false when the sound ends.
      /// </summary>
      public bool isPlaying;

      public void Play()
      {
         isPlaying = true;
         PlayOneShot(clip);
      }

      public void Pause() => isPlaying = false;
      public void PlayOneShot(AudioClip clip) => Console.WriteLine($"sound: {gameObject.name} plays {clip?.name}");
   }

   public class ParticleSystem : Component
   {
      public bool isPlaying;

      public void Play()
      {
         isPlaying = true;
         Console.WriteLine($"particles: {gameObject.name}");
      }
   }

   public class LineRenderer : Component
   {
      public float startWidth, endWidth;
      Vector3[] positions = new Vector3[2];

      public int positionCount { get => positions.Length; set => Array.Resize(ref positions, value); }
      public void SetPosition(int index, Vector3 position) => positions[index] = position;
      public void SetPositions(Vector3[] positions) => Array.Copy(positions, this.positions, positions.Length);
      public Vector3 GetPosition(int index) => positions[index];
   }

   [Flags] public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }

   public class Camera : Behaviour
   {
      public DepthTextureMode depthTextureMode;
   }

   public class CanvasGroup : Component
   {
      public float alpha = 1;
   }

   public static class Application
   {
      public static bool quitting { get; internal set; }
      public static void Quit() => quitting = true;
   }

   public static class Debug
   {
      public static void Log(object message) => Console.WriteLine(message);
   }

   public static class Gizmos
   {
      public static Color color;
      public static void DrawLine(Vector3 from, Vector3 to) { }
   }

   public struct Keyframe
   {
      public float time, value;
      public Keyframe(float time, float value) { this.time = time; this.value = value; }
   }

   public class AnimationCurve
   {
      public Keyframe[] keys;
      public AnimationCurve(params Keyframe[] keys) => this.keys = keys;
      public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd) =>
         new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));

      /// <summary>Straight lines between the keys, held flat past the ends.</summary>
      public float Evaluate(float time)
      {
         if (keys.Length == 0) return 0;
         if (time <= keys[0].time) return keys[0].value;
         var next = keys.Skip(1).FirstOrDefault(k => k.time >= time);
         if (next.time < time) return keys[keys.Length - 1].value;
         var before = keys.Last(k => k.time < time);
         return before.value + (next.value - before.value) * (time - before.time) / (next.time - before.time);
      }
   }
}
