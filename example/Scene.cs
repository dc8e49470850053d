// The engine's part that a scene file would hold: the game's objects, built in code (no art), and the
// commands a player gives, turned into button clicks and input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Cinemachine;
using Project.Scripts;
using Project.Scripts.Controllers;
using Project.Scripts.Fish;
using Project.Scripts.Fish.Movement;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Command and Status read these fields, so they can be used only after Build has filled them
/// through Setup.
/// </summary>
public class Scene
{
   public MenuCanvasController Menu;
   public CanvasGroup MenuGroup, GamePanel, EndPanel;
   public GameObject Controls;
   public AudioSource Music;
   public TMP_Text Score, Final;
   public CinemachineVirtualCamera SlingshotCamera, FollowCamera;
   public Rigidbody Hook;
   public Transform HookModel, HookPoint, FishPoint, Basket, FirePoint, Target, Waypoint2, RopeAnchor, Lure, Buoy, Boat;
   public FishController[] Fish = new FishController[3];
   public FishGetter GoldFish;
   public Slider Slider;
   public LineRenderer FishingLine;
   public Camera Camera;
   /// <summary>
   /// Parentless, non-prefab objects, kept in the order Make created them. Build activates them in
   /// that order. Controls is taken out again so it stays hidden, and prefabs are never added, so
   /// they stay inactive templates.
   /// </summary>
   readonly List<GameObject> roots = new List<GameObject>();

   /// <summary>Builds the scene afresh: every object inactive while it is set up, then activated, GameManager first.</summary>
   public static Scene Build()
   {
      // Clears objects, timers, tweens and contacts, zeroes the frame count and reseeds Random. A
      // second Build therefore starts at t=0 and plays the same way as the first.
      Engine.Reset();
      var s = new Scene();
      // Components are added before their fields are set, so this order matters: if a root were
      // active during Setup, AddComponent would send Awake while those fields were still empty.
      s.Setup();
      foreach (var root in s.roots) root.SetActive(true);
      return s;
   }

   /// <summary>
   /// Coordinates are world ones, because the position is set after parenting; a child placed at
   /// (0, 2.5) under the hook at (0, 3) gets local (0, -0.5). Only parentless objects are switched
   /// off; a child stays active itself and follows its inactive root.
   /// </summary>
   GameObject Make(string name, float x, float y, Transform parent = null, string tag = "Untagged", bool prefab = false)
   {
      var go = new GameObject(name) { tag = tag };
      if (parent == null) go.SetActive(false);
      if (parent == null && !prefab) roots.Add(go);
      go.transform.SetParent(parent);
      go.transform.position = new Vector3(x, y, 0);
      return go;
   }

   // Adds a component and sets its serialized fields, private ones too, by name.
   static T Add<T>(GameObject go, params object[] fields) where T : Component, new()
   {
      // Fields come as name, value pairs. An unknown name makes GetField return null, so SetValue
      // throws a NullReferenceException, and an odd count runs past the array. GetField on
      // typeof(T) also misses private fields declared on T's base classes.
      var component = go.AddComponent<T>();
      for (var i = 0; i < fields.Length; i += 2)
         typeof(T).GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, fields[i + 1]);
      return component;
   }

   static Collider Box(GameObject go, float width, float height, bool trigger, float depth = 4)
   {
      // The depth defaults to 4 units, deeper than the 1 unit passed for the hook and the fish
      // bodies.
      var box = go.AddComponent<Collider>();
      (box.size, box.isTrigger) = (new Vector3(width, height, depth), trigger);
      return box;
   }

   static AudioSource Sound(GameObject go, string clip)
   {
      var source = go.AddComponent<AudioSource>();
      source.clip = Clip(clip);
      return source;
   }

   /// <summary>
   /// A new clip on each call, carrying only the name that the audio source prints.
   /// </summary>
   static AudioClip Clip(string name) => new AudioClip { name = name };

   /// <summary>
   /// Made directly, not through Make, so it is neither a root nor placed. Setting the parent keeps
   /// world coordinates, so it stays at the world origin. It starts active itself and follows its
   /// parent's state.
   /// </summary>
   static ParticleSystem Particles(string name, Transform parent) => new GameObject(name) { transform = { parent = parent } }.AddComponent<ParticleSystem>();

   void Setup()
   {
      // Created first, so it is roots[0] and is activated before every other root.
      var manager = Make("GameManager", 0, 0);
      Score = Make("Score", 0, 0).AddComponent<TMP_Text>();
      Score.text = "0";
      EndPanel = Make("EndPanel", 0, 0).AddComponent<CanvasGroup>();
      EndPanel.alpha = 0;
      Final = Make("FinalScore", 0, 0, EndPanel.transform).AddComponent<TMP_Text>();
      SlingshotCamera = Make("SlingshotCamera", 0, 10).AddComponent<CinemachineVirtualCamera>();
      FollowCamera = Make("FollowCamera", 0, 0).AddComponent<CinemachineVirtualCamera>();
      Basket = Make("Basket", 12, 7).transform;
      Add<GameManager>(manager, "LeftLimit", Make("LeftLimit", -1.2f, 0).transform, "RightLimit", Make("RightLimit", 1.2f, 0).transform,
         "_scoreText", Score, "_finalScoreText", Final, "_thanksForPlaying", EndPanel, "_basket", Basket, "CMv", SlingshotCamera);

      // The hook sits at (0, 3) with a solid 1 by 1 by 1 box. HookPoint, HookModel, Reel and
      // FishPoint are placed relative to it.
      var hook = Make("Hook", 0, 3, tag: "Player");
      Hook = hook.AddComponent<Rigidbody>();
      Hook.isKinematic = true;
      Box(hook, 1, 1, false, 1);
      HookPoint = Make("HookPoint", 0, 2.5f, hook.transform).transform;
      HookModel = Make("HookModel", 0, 3, hook.transform).transform;
      Add<NetController>(hook, "Hook", HookPoint, "HookOBJ", HookModel, "netForceFactor", 180f);
      hook.AddComponent<CinemachineImpulseSource>();
      Add<CollisionDetector>(hook, "CMv", FollowCamera, "ripplePs", Particles("Ripple", hook.transform),
         "reel", Sound(Make("Reel", 0, 3, hook.transform), "reel"), "upForceFactor", 1500f, "StopTimerAfterCollision", 0.8f);

      MenuGroup = Make("Menu", 0, 0).AddComponent<CanvasGroup>();
      GamePanel = Make("GamePanel", 0, 0).AddComponent<CanvasGroup>();
      GamePanel.alpha = 0;
      // Made through Make but then dropped from roots, so Build never activates it. Status shows
      // it hidden until something calls SetActive(true) on it.
      Controls = Make("ControlsPanel", 0, 0);
      roots.Remove(Controls);
      // The source starts with the menu theme; the menu component is given this source together
      // with a separate play theme clip.
      Music = Sound(Make("Music", 0, 0), "menu theme");
      Menu = Add<MenuCanvasController>(MenuGroup.gameObject, "_game", GamePanel, "controlsPanel", Controls, "hook", Hook,
         "playtheme", Clip("play theme"), "themeSource", Music);

      // Ground lies 20 units below the water and a Goal trigger 6 above it, and the water itself
      // is a 0.5-thick trigger at y = 0; all three are 40 wide.
      Box(Make("Ground", 0, -20, tag: "Ground"), 40, 1, false);
      Box(Make("Goal", 0, 6, tag: "Goal"), 40, 1, true);
      var water = Make("Water", 0, 0);
      Box(water, 40, 0.5f, true);
      Sound(water, "splash");
      water.AddComponent<WaterSplash>();
      Buoy = Make("Buoy", 3, 0).transform;
      Buoy.gameObject.AddComponent<WaterBob>();

      // A prefab: kept out of roots and inactive, so Engine.Run gives it no Start or frames. It
      // serves only as a template to copy.
      var dieEffect = Make("DieEffect", 0, 0, prefab: true);
      dieEffect.AddComponent<ParticleSystem>();
      // Sanmi's diePs points at DieEffect, which lies outside Sanmi's hierarchy, so Instantiate's
      // remapping leaves every copy pointing at this same template.
      var sanmi = Make("Sanmi", 0, 0, prefab: true);
      Add<SanmiController>(sanmi, "diePs", dieEffect);
      for (var i = 0; i < Fish.Length; i++)
      {
         // Fish i sits at y = -6 - 4i, that is -6, -10 and -14.
         var fish = Make("Fish" + (i + 1), 0, -6 - 4 * i);
         fish.AddComponent<Rigidbody>().isKinematic = true;
         fish.AddComponent<FishMovement>();
         // The tagged Fish trigger is on a child, so the fish object itself carries no collider.
         Box(Make("FishBody", 0, -6 - 4 * i, fish.transform, "Fish"), 2, 1, true, 1);
         Sound(fish, "pop");
         // Points is 10 * (i + 1), giving 10, 20 and 30. Each fish also gets its own pop
         // AudioSource next to the separate pop clip set here.
         Fish[i] = Add<FishController>(fish, "CatchPs", Particles("CatchParticles", fish.transform), "Points", 10 * (i + 1),
            "SanmiPrefab", sanmi, "pop", Clip("pop"), "_jumpCurve", AnimationCurve.Linear(0, 0, 1, 1));
      }
      // At y = -3, above the three fish. It is kinematic with gravity off, and its trigger capsule
      // is handed to FishGetter as bc.
      var goldFish = Make("GoldFish", 0, -3);
      var body = goldFish.AddComponent<Rigidbody>();
      (body.isKinematic, body.useGravity) = (true, false);
      var capsule = goldFish.AddComponent<CapsuleCollider>();
      capsule.isTrigger = true;
      Waypoint2 = Make("Waypoint2", -25, 7).transform;
      // A child of the hook at world (0.5, 2.5), which is local (0.5, -0.5).
      FishPoint = Make("FishPoint", 0.5f, 2.5f, hook.transform).transform;
      GoldFish = Add<FishGetter>(goldFish, "fishTransform", FishPoint,
         "waypoin1", Make("Waypoint1", 0, 7).transform, "waypoin2", Waypoint2, "bc", capsule);

      // A 4 by 4 trigger at (12, 7). Its AudioSource has a null clip, so a plain Play would print
      // an empty clip name.
      Box(Basket.gameObject, 4, 4, true);
      Sound(Basket.gameObject, null);
      Basket.gameObject.AddComponent<Basket>();
      Add<CanastaShaker>(Basket.gameObject, "hit", Clip("hit"));

      // FirePoint starts on the slingshot at (6, 10), and MaxCharged lies 2 units left of it at
      // (4, 10).
      var slingshot = Make("Slingshot", 6, 10);
      FirePoint = Make("FirePoint", 6, 10, slingshot.transform).transform;
      Slider = Make("ChargeSlider", 0, 0).AddComponent<Slider>();
      Sound(slingshot, "stretch");
      Add<SlingshotController>(slingshot, "_firePoint", FirePoint, "_maxChargedPoint", Make("MaxCharged", 4, 10, slingshot.transform).transform,
         "_sliderUI", Slider, "_chargeCurve", AnimationCurve.Linear(0, 0, 1, 1));

      // The target sits at (18, 10) with a 2 by 2 trigger; its SpawnPoint is one unit above it in
      // world terms.
      var target = Make("Target", 18, 10);
      Target = target.transform;
      Box(target, 2, 2, true);
      target.AddComponent<CinemachineImpulseSource>();
      Sound(target, null);
      Add<ScoreTarget>(target, "_spawnPoint", Make("SpawnPoint", 18, 11, Target).transform, "PS", Particles("TargetParticles", Target),
         "CMv", SlingshotCamera, "score", Clip("score"));

      // The fishing line runs from a rod tip at (0, 8) down to the hook's transform.
      var rodTip = Make("RodTip", 0, 8).transform;
      FishingLine = Make("FishingLine", 0, 0).AddComponent<LineRenderer>();
      Add<RopeScript>(FishingLine.gameObject, "UpperTransform", rodTip, "DownerTransform", Hook.transform);
      // The second rope hangs a lure from an anchor, and both start at the same point, (-14, 12).
      RopeAnchor = Make("RopeAnchor", -14, 12).transform;
      Lure = Make("Lure", -14, 12).transform;
      var rope = Make("Rope", 0, 0);
      rope.AddComponent<LineRenderer>();
      Add<RopeControllerRealisticNoSpring>(rope, "whatTheRopeIsConnectedTo", RopeAnchor, "whatIsHangingFromTheRope", Lure);
      // The boat sits at y = 0.5 and is handed the hook's transform as NetPosition.
      Boat = Make("Boat", 0, 0.5f).transform;
      Add<FollowPlayer>(Boat.gameObject, "NetPosition", Hook.transform);
      var camera = Make("Main Camera", 0, 0, tag: "MainCamera");
      Camera = camera.AddComponent<Camera>();
      Add<CameraDepthTextureMode>(camera, "depthTextureMode", DepthTextureMode.Depth);
   }

   /// <summary>Carries out one typed command; false, with nothing changed, for one it doesn't know.</summary>
   public bool Command(string line)
   {
      // Runs of spaces collapse, so "  wait   1" is still read. An empty line gives no words,
      // becomes the empty case, falls to default and returns false.
      var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
      var input = GameManager.Instance.GetInputController().Player;
      // Uses the invariant culture, so "0.5" parses on any machine and "0,5" never does. A failed
      // parse fails the when guard, so the command counts as unknown.
      bool Number(int i, out float value) => float.TryParse(words[i], NumberStyles.Float, CultureInfo.InvariantCulture, out value);
      // The menu's buttons can be clicked only while the menu shows.
      var menu = Menu.gameObject.activeInHierarchy;
      switch (words.Length == 0 ? "" : words[0])
      {
         // A known menu word while the menu is hidden still returns true, though nothing happens.
         case "play" when words.Length == 1: if (menu) Menu.PlayButton(); break;
         case "controls" when words.Length == 1: if (menu) Menu.ControlsButton(); break;
         case "exit" when words.Length == 1: if (menu) Menu.ExitButton(); break;
         // The input action calls back only while enabled, so before the game enables it, move,
         // stop, charge and release are accepted but change nothing.
         case "move" when words.Length == 3 && Number(1, out var x) && Number(2, out var y): input.Movement.Perform(new Vector2(x, y)); break;
         case "stop" when words.Length == 1: input.Movement.Cancel(); break;
         case "charge" when words.Length == 1: input.Charge.Perform(1f); break;
         case "release" when words.Length == 1: input.Charge.Cancel(); break;
         // Engine.Run turns seconds into whole frames by rounding seconds / deltaTime: at 60
         // frames a second, "wait 1" runs 60 frames and "wait 0.005" rounds to 0. Negative times
         // are refused.
         case "wait" when words.Length == 2 && Number(1, out var seconds) && seconds >= 0: Engine.Run(seconds); break;
         default: return false;
      }
      return true;
   }

   /// <summary>
   /// Formatted with the invariant culture, so numbers always use a dot. The hook position comes
   /// from Vector3.ToString at two decimals, and cam reports the slingshot camera's Priority.
   /// </summary>
   public string Status() => FormattableString.Invariant(
      $"t={Time.time:F2} hook={Hook.position} score={Score.text} final=\"{Final.text}\" end={EndPanel.alpha:F2} menu={MenuGroup.alpha:F2} controls={(Controls.activeSelf ? "shown" : "hidden")} slider={Slider.value:F2} cam={SlingshotCamera.Priority}");
}
