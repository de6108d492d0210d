// Builds what the game's scene and its assets held: the camera, the object with the game's
// controllers, the canvas with the menus, the event system, the level prefabs with their pieces,
// and the ad, purchase and notification objects. Art and sound are blank placeholders (Blanks.cs);
// the inspector values, the buttons' targets and the animation clips are set here by name.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    static partial class Scene
    {
        /// <summary>
        /// Set by Build and handed to GUIController as its eventlistener. Listing.InputOn refuses
        /// every press while this object is inactive in the hierarchy.
        /// </summary>
        internal static GameObject eventSystem;

        // A new object outside the scene: a prefab, or a part of the scene before it is loaded.
        internal static GameObject Object(string name, params Type[] components)
        {
            var go = new GameObject(name, false);
            // Components are added in the order given, so a later one can find those added before
            // it.
            foreach (var t in components) go.AddComponent(t);
            return go;
        }

        internal static GameObject Child(string name, Transform parent, params Type[] components)
        {
            var go = Object(name, components);
            // A parent with a RectTransform marks UI, so the child gets one too. Under a plain
            // Transform it stays plain. SetParent with false keeps the child's local position
            // rather than its world one.
            if (parent is RectTransform) go.AddComponent<RectTransform>();
            go.transform.SetParent(parent, false);
            return go;
        }

        internal static T Child<T>(string name, Transform parent) where T : Component => Child(name, parent, typeof(T)).GetComponent<T>();

        /// <summary>
        /// The Image becomes button.image, whose sprite Listing reports, and the "Text" child is
        /// what SceneDebug finds by name. A null onClick, as Blanks passes, adds no listener.
        /// </summary>
        internal static Button Button(string name, Transform parent, params Action[] onClick)
        {
            var button = Child<Button>(name, parent);
            button.image = button.gameObject.AddComponent<Image>();
            Child<Text>("Text", button.transform);
            foreach (Action listener in onClick ?? []) button.onClick.AddListener(listener);
            return button;
        }

        /// <summary>
        /// Adds a listener to an existing button and returns that same button so the call can sit
        /// inside an assignment.
        /// </summary>
        internal static Button Wire(Button button, Action onClick)
        {
            button.onClick.AddListener(onClick);
            return button;
        }

        internal static AnimationClip Clip(string startedBy, float length, params (float time, string method)[] events)
        {
            // The clip's name and startedBy are the same string. The events keep the given order,
            // each a time in seconds and the name of the method it calls.
            var clip = new AnimationClip { name = startedBy, startedBy = startedBy, length = length };
            foreach (var (time, method) in events) clip.events.Add(new AnimationEvent(time, method));
            return clip;
        }

        /// <summary>
        /// A straight ramp from (0, from) to (duration, to). For example, Linear(0, 1, 0.3f) rises
        /// from 0 to 1 over 0.3 seconds.
        /// </summary>
        internal static AnimationCurve Linear(float from, float to, float duration = 1f) => AnimationCurve.Linear(0f, from, duration, to);

        /// <summary>
        /// The camera comes first because the game, the tap controller and the data sender all take
        /// parts of it. The canvas exists before Menus fills it.
        /// </summary>
        internal static void Build()
        {
            var camera = Object("Main Camera", typeof(Camera), typeof(Animator), typeof(ControllingCameraAspectScript), typeof(SendData));
            camera.tag = "MainCamera";
            camera.GetComponent<ControllingCameraAspectScript>().maxAspect = 0.75f;

            eventSystem = Object("EventSystem");
            var canvas = Object("Canvas", typeof(Canvas), typeof(GraphicRaycaster));

            var main = Object("GameController", typeof(AudioSource), typeof(FadingAudioSource), typeof(GUIController), typeof(TapController), typeof(GameController));
            var game = main.GetComponent<GameController>();
            var gui = main.GetComponent<GUIController>();
            var taps = main.GetComponent<TapController>();

            // Both controllers share the one Camera component.
            game.myCamera = taps.myCamera = camera.GetComponent<Camera>();
            game.cameraAnim = camera.GetComponent<Animator>();
            game.cameraStart = new Vector3(0, 0, -10);
            game.menuCanvas = canvas.GetComponent<Canvas>();
            // Builds one level prefab per skin row and gives them to the game as its level list.
            game.lvl_prefabs = Levels(game);
            game.commercialPeriod = 3;
            game.minRoundsToShowCommercial = 3;
            game.minRoundsToShowRate = 3;
            game.facebookRewardPeriod = 3;
            game.videoRewardPeriod = 2;
            game.periodToShowSkipAtLose = 3;
            game.lvlInCurve = Linear(0, 1);
            game.lvlOutCurve = Linear(0, 1);
            // There are sixteen challenge curves, each the same 0-to-1 ramp.
            game.challengeGrowCurves = new AnimationCurve[16];
            for (int i = 0; i < game.challengeGrowCurves.Length; i++) game.challengeGrowCurves[i] = Linear(0, 1);
            game.dayNotifyMess = new[] { "Come back and pop some corn!", "Your best score is {s}. Can you beat it?", "Challenge x{m} is waiting for you!", "The corn is popping without you!", "Only {c} more stars to unlock a new skin!" };
            game.day3NotifyMess = new[] { "Your best is {s}. Come back and reach x{m}!", "Three days without popcorn! Can you beat {s} at x{m}?" };
            game.leftTriangle = Child("leftTriangle", main.transform, typeof(SpriteRenderer)).transform;
            game.rightTriangle = Child("rightTriangle", main.transform, typeof(SpriteRenderer)).transform;
            taps.tapPrefabs = new[] { TapPrefab("TapCircle"), TapPrefab("TapSlide") };

            gui.dataSender = camera.GetComponent<SendData>();
            gui.dataSender.gameController = game;
            gui.dataSender.guiController = gui;
            gui.eventlistener = eventSystem;
            gui.quitCheckText = "Quit the game?";
            gui.toMenuCheckText = "Back to the menu?";
            gui.toRateCheckText = "Do you like the game? Rate it!";
            gui.toShareCheckText = new[] { "Share your score!", "Tell your friends!" };
            Menus(game, gui, canvas.transform);

            var inApp = Object("InApp", typeof(InApp));
            var commercial = Object("CommercialController", typeof(CommercialController));
            var notification = Object("Notification", typeof(Notification));

            // Blanks runs only after every named field is set, because it fills only fields that
            // are still empty. InApp, the commercial controller and the notification object are
            // loaded without it.
            foreach (var root in new[] { camera, eventSystem, canvas, main }) Blanks.Fill(root);
            // The seven objects are loaded in the listed order.
            Engine.Load(inApp, commercial, notification, eventSystem, camera, canvas, main);
        }
    }
}
