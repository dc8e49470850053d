// A small working replacement for DOTween: tweens that really move, turn, scale and fade their targets,
// driven every frame by the engine's loop. A tween takes its start values on its first frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
   /// <summary>
   /// Only three of DOTween's many eases exist in this stub.
   /// </summary>
   public enum Ease { Linear, OutQuad, InOutCubic }

   public enum LoopType { Restart, Yoyo }

   public class Tween
   {
      internal readonly object target;
      readonly float duration;
      readonly Func<Action<float>> begin;
      Action<float> apply;
      Func<float, float> ease = k => k * (2 - k);
      float elapsed;
      int loops = 1;
      LoopType loopType;
      Action onComplete;
      bool paused;
      internal bool done;

      internal Tween(object target, float duration, Func<Action<float>> begin)
      {
         (this.target, this.duration, this.begin) = (target, duration, begin);
         DOTween.tweens.Add(this);
      }

      public Tween OnComplete(Action action) { onComplete = action; return this; }

      /// <summary>-1 loops for ever.</summary>
      public Tween SetLoops(int loops, LoopType loopType = LoopType.Restart)
      {
         (this.loops, this.loopType) = (loops, loopType);
         return this;
      }

      public Tween SetEase(Ease ease)
      {
         this.ease = ease switch
         {
            Ease.Linear => k => k,
            Ease.InOutCubic => k => k < 0.5f ? 4 * k * k * k : 1 - (float)Math.Pow(2 - 2 * k, 3) / 2,
            _ => k => k * (2 - k)
         };
         return this;
      }

      public Tween SetEase(AnimationCurve curve) { ease = curve.Evaluate; return this; }

      // There is no time scale here, so unscaled time is the same as game time.
      public Tween SetUpdate(bool isIndependentUpdate) => this;

      public bool IsPlaying() => !paused && !done;
      /// <summary>
      /// Pause and Play return nothing here, while DOTween's return the tween so calls can be
      /// chained.
      /// </summary>
      public void Pause() => paused = true;
      public void Play() => paused = false;

      internal void Update(float deltaTime)
      {
         if (paused || done) return;
         apply ??= begin();
         elapsed += deltaTime;
         var cycles = duration > 0 ? elapsed / duration : float.MaxValue;
         done = loops >= 0 && cycles >= loops;
         var cycle = done ? loops - 1 : (int)cycles;
         var k = done ? 1 : cycles - cycle;
         apply(ease(loopType == LoopType.Yoyo && cycle % 2 == 1 ? 1 - k : k));
         if (done) onComplete?.Invoke();
      }
   }

   public static class DOTween
   {
      internal static readonly List<Tween> tweens = new List<Tween>();

      internal static void Update(float deltaTime)
      {
         // Tweens of a destroyed object end with it.
         foreach (var tween in tweens.ToList())
            if (tween.target is UnityEngine.Object o && o == null) tween.done = true;
            else tween.Update(deltaTime);
         tweens.RemoveAll(t => t.done);
      }
   }

   public static class ShortcutExtensions
   {
      static Tween To(object target, float duration, Func<Action<float>> begin) => new Tween(target, duration, begin);

      public static Tween DOMove(this Transform t, Vector3 to, float duration) =>
         To(t, duration, () => { var from = t.position; return k => t.position = Vector3.LerpUnclamped(from, to, k); });

      public static Tween DOScale(this Transform t, Vector3 to, float duration) =>
         To(t, duration, () => { var from = t.localScale; return k => t.localScale = Vector3.LerpUnclamped(from, to, k); });

      /// <summary>Arcs of jumpPower height, numJumps of them, ending on the target.</summary>
      public static Tween DOJump(this Transform t, Vector3 to, float jumpPower, int numJumps, float duration) =>
         Jump(t, () => t.position, p => t.position = p, to, jumpPower, numJumps, duration);

      public static Tween DOJump(this Rigidbody r, Vector3 to, float jumpPower, int numJumps, float duration) =>
         Jump(r, () => r.position, p => r.position = p, to, jumpPower, numJumps, duration);

      static Tween Jump(object target, Func<Vector3> get, Action<Vector3> set, Vector3 to, float power, int jumps, float duration) =>
         To(target, duration, () =>
         {
            var from = get();
            return k => set(Vector3.LerpUnclamped(from, to, k) + Vector3.up * power * Mathf.Abs(Mathf.Sin(k * Mathf.PI * jumps)));
         });

      public static Tween DORotate(this Transform t, Vector3 to, float duration) => Rotate(t, () => t.rotation, q => t.rotation = q, to, duration);
      public static Tween DORotate(this Rigidbody r, Vector3 to, float duration) => Rotate(r, () => r.rotation, q => r.rotation = q, to, duration);
      public static Tween DOLocalRotate(this Transform t, Vector3 to, float duration) => Rotate(t, () => t.localRotation, q => t.localRotation = q, to, duration);

      static Tween Rotate(object target, Func<Quaternion> get, Action<Quaternion> set, Vector3 to, float duration) =>
         To(target, duration, () => { var from = get(); return k => set(Quaternion.Lerp(from, Quaternion.Euler(to), k)); });

      public static Tween DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) =>
         To(t, duration, () => { var from = t.localScale; return k => t.localScale = from + punch * Punch(k, vibrato, elasticity); });

      public static Tween DOPunchRotation(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) =>
         To(t, duration, () => { var from = t.localRotation; return k => t.localRotation = from * Quaternion.Euler(punch * Punch(k, vibrato, elasticity)); });

      // vibrato swings that die away and end where they began; elasticity scales the swings back past the start.
      static float Punch(float k, int vibrato, float elasticity)
      {
         var swing = Mathf.Sin(k * Mathf.PI * vibrato) * (1 - k);
         return swing < 0 ? swing * elasticity : swing;
      }

      public static Tween DOFade(this CanvasGroup g, float to, float duration) =>
         To(g, duration, () => { var from = g.alpha; return k => g.alpha = from + (to - from) * k; });

      public static Tween DOFade(this AudioSource s, float to, float duration) =>
         To(s, duration, () => { var from = s.volume; return k => s.volume = from + (to - from) * k; });

      /// <summary>
      /// Unlike DOTween's DOKill, this takes no complete flag, so a killed tween stays wherever it
      /// stopped.
      /// </summary>
      public static int DOKill(this Component target)
      {
         var killed = DOTween.tweens.Where(t => ReferenceEquals(t.target, target) && !t.done).ToList();
         killed.ForEach(t => t.done = true);
         return killed.Count;
      }
   }
}
