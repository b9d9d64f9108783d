// Part of the Unity engine stand-in (Unity is not on this machine): Time, and the Host API through which
// the player and the tests drive the frame loop, click and tap, read the screen and quit.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float smoothDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            smoothDeltaTime = deltaTime = dt;
            time += dt;
            frameCount++;
        }
    }

    public static class Host
    {
        public static float FrameLength = 1f / 30f;
        public static List<string> Errors = new List<string>();
        public static List<string> Records = new List<string>();
        static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();

        /// <summary>One frame: Time advances, posted actions, Start, Update, coroutines, then queued
        /// destroys and a scene load.</summary>
        public static void Frame(float dt)
        {
            Time.Advance(dt);
            World.inFrame = true;
            try
            {
                while (posted.TryDequeue(out Action a))
                    try { a(); } catch (Exception e) { ReportException(e); }
                MonoBehaviour[] all = World.behaviours.ToArray();
                foreach (MonoBehaviour mb in all)
                    if (mb.live && !mb.started) { mb.started = true; Messages.Call(mb, "Start"); }
                foreach (MonoBehaviour mb in all) if (mb.live && mb.started) Messages.Call(mb, "Update");
                foreach (Coroutine c in World.coroutines.ToArray()) if (c.Ready()) c.Step();
                World.coroutines.RemoveAll(c => c.done);
            }
            finally { World.inFrame = false; }
            World.EndOfFrame();
        }

        public static void RunFrames(float seconds)
        {
            for (int n = (int)Math.Ceiling(seconds / FrameLength - 1e-3); n > 0; n--) Frame(FrameLength);
        }

        public static void Post(Action a) => posted.Enqueue(a);

        public static GameObject Find(string path) => World.Find(path);

        /// <summary>An active enabled Button: onClick; else an EventTrigger: its PointerDown and PointerUp
        /// entries with the object's screen point.</summary>
        public static bool Click(string path)
        {
            GameObject go = Find(path);
            if (!go) return false;
            Button b = go.GetComponent<Button>();
            if (b && b.enabled) { b.onClick.Invoke(); return true; }
            EventTrigger et = go.GetComponent<EventTrigger>();
            if (!et || !et.enabled) return false;
            var data = new PointerEventData { position = go.transform.ScreenPoint() };
            return Dispatch(et, EventTriggerType.PointerDown, data) | Dispatch(et, EventTriggerType.PointerUp, data);
        }

        /// <summary>A press on a world object: PointerDown at its screen point to the topmost active
        /// EventTrigger with pointer entries whose rect holds that point, one frame, then PointerUp.</summary>
        public static bool Tap(string path)
        {
            GameObject go = Find(path);
            Camera cam = Camera.main;
            if (!go || !cam) return false;
            Vector2 point = cam.WorldToScreenPoint(go.transform.position);
            EventTrigger et = World.Objects(true).Select(g => g.GetComponent<EventTrigger>())
                .LastOrDefault(t => t && t.enabled && Covers(t.transform as RectTransform, point)
                    && t.triggers.Any(e => e.eventID == EventTriggerType.PointerDown || e.eventID == EventTriggerType.PointerUp));
            if (!et) return false;
            var data = new PointerEventData { position = point };
            Dispatch(et, EventTriggerType.PointerDown, data);
            Frame(FrameLength);
            Dispatch(et, EventTriggerType.PointerUp, data);
            return true;
        }

        /// <summary>Whether the rect, centred on its screen point, holds the point.</summary>
        static bool Covers(RectTransform rt, Vector2 point)
        {
            if (rt is null) return false;
            Vector2 d = point - rt.ScreenPoint();
            return Math.Abs(d.x) <= rt.sizeDelta.x / 2f && Math.Abs(d.y) <= rt.sizeDelta.y / 2f;
        }

        static bool Dispatch(EventTrigger et, EventTriggerType type, BaseEventData data)
        {
            bool any = false;
            foreach (EventTrigger.Entry e in et.triggers.ToArray())
                if (e.eventID == type)
                {
                    any = true;
                    try { e.callback.Invoke(data); } catch (Exception ex) { ReportException(ex); }
                }
            return any;
        }

        /// <summary>"path: text" of active non-empty Text/TMP_Text and "[button] path" of active Buttons under
        /// path (or the whole scene), in hierarchy order; a text's line breaks become spaces.</summary>
        public static List<string> Texts(string path = null)
        {
            var lines = new List<string>();
            IEnumerable<GameObject> from = null;
            if (path != null)
            {
                GameObject top = Find(path);
                if (!top) return lines;
                from = new[] { top };
            }
            foreach (GameObject go in World.Objects(true, from))
                foreach (Component c in go.comps)
                {
                    string text = c is Text t && t.enabled ? t.text : c is TMPro.TMP_Text tmp && tmp.enabled ? tmp.text : null;
                    if (!string.IsNullOrEmpty(text)) lines.Add(World.PathOf(go) + ": " + text.Replace("\r", "").Replace('\n', ' '));
                    else if (c is Button b && b.enabled) lines.Add("[button] " + World.PathOf(go));
                }
            return lines;
        }

        static IEnumerable<MonoBehaviour> Live() => World.behaviours.ToArray().Where(mb => !mb.destroyed && mb.gameObject.activeInHierarchy);

        public static void Quit()
        {
            foreach (MonoBehaviour mb in Live()) Messages.Call(mb, "OnApplicationFocus", 1, false);
            foreach (MonoBehaviour mb in Live()) Messages.Call(mb, "OnApplicationPause", 1, true);
            foreach (MonoBehaviour mb in Live()) Messages.Call(mb, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        public static void Focus(bool focus)
        {
            foreach (MonoBehaviour mb in Live()) Messages.Call(mb, "OnApplicationFocus", 1, focus);
            foreach (MonoBehaviour mb in Live()) Messages.Call(mb, "OnApplicationPause", 1, !focus);
        }

        public static void Record(string line)
        {
            lock (Records) Records.Add(line);
            Console.WriteLine("[host] " + line);
        }

        internal static void ReportError(string text)
        {
            lock (Errors) Errors.Add(text);
            if (Debug.Verbose) Console.Error.WriteLine(text);
        }
        internal static void ReportException(Exception e) => ReportError(e.ToString());
    }
}
