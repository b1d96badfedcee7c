// Replacement for MEC (More Effective Coroutines): a component that runs IEnumerator<float> coroutines per segment.
// A yielded value is the local time to resume at; the first step runs inside RunCoroutine.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MEC
{
    public enum Segment { Update, FixedUpdate, LateUpdate, SlowUpdate }

    public struct CoroutineHandle { }

    public class Timing : MonoBehaviour
    {
        public const float WaitForOneFrame = float.NegativeInfinity;
        public float TimeBetweenSlowUpdateCalls = 1f / 7f;
        private static Timing instance;
        private static CustomYieldInstruction pendingWait;
        private readonly List<Routine> routines = new List<Routine>();
        private float lastSlow = float.NegativeInfinity;

        private class Routine
        {
            public IEnumerator<float> e;
            public Segment segment;
            public string tag;
            public float resumeAt;
            public CustomYieldInstruction wait;
            public bool dead;
        }

        public static Timing Instance
        {
            // Unlike MEC, which first looks for an existing object named Timing Controller and
            // keeps a new one across scene loads, this just makes a fresh object whenever none is
            // stored.
            get
            {
                if (instance == null) instance = new GameObject("Timing Controller").AddComponent<Timing>();
                return instance;
            }
            set { instance = value; }
        }

        public static float LocalTime { get { return Time.time; } }

        public static CoroutineHandle RunCoroutine(IEnumerator<float> e) { return Instance.RunCoroutineOnInstance(e, Segment.Update, null); }
        public static CoroutineHandle RunCoroutine(IEnumerator<float> e, string tag) { return Instance.RunCoroutineOnInstance(e, Segment.Update, tag); }
        public static CoroutineHandle RunCoroutine(IEnumerator<float> e, Segment segment) { return Instance.RunCoroutineOnInstance(e, segment, null); }
        public static CoroutineHandle RunCoroutine(IEnumerator<float> e, Segment segment, string tag) { return Instance.RunCoroutineOnInstance(e, segment, tag); }
        public CoroutineHandle RunCoroutineOnInstance(IEnumerator<float> e) { return RunCoroutineOnInstance(e, Segment.Update, null); }
        public CoroutineHandle RunCoroutineOnInstance(IEnumerator<float> e, string tag) { return RunCoroutineOnInstance(e, Segment.Update, tag); }
        public CoroutineHandle RunCoroutineOnInstance(IEnumerator<float> e, Segment segment) { return RunCoroutineOnInstance(e, segment, null); }

        /// <summary>
        /// Unlike MEC, whose handle names the started coroutine so it can be paused or killed
        /// through it, this returns an empty handle; a coroutine here can be reached only by its
        /// tag or by killing all.
        /// </summary>
        public CoroutineHandle RunCoroutineOnInstance(IEnumerator<float> e, Segment segment, string tag)
        {
            if (e == null) return default(CoroutineHandle);
            var r = new Routine { e = e, segment = segment, tag = tag };
            routines.Add(r);
            Advance(r);
            return default(CoroutineHandle);
        }

        private void Advance(Routine r)
        {
            bool more;
            try { more = r.e.MoveNext(); }
            catch (Exception ex)
            {
                Debug.LogException(ex);
                more = false;
            }
            if (!more || r.dead) { r.dead = true; routines.Remove(r); return; }
            float v = r.e.Current;
            if (float.IsNaN(v)) { r.wait = pendingWait; pendingWait = null; r.resumeAt = float.NegativeInfinity; }
            else r.resumeAt = v;
        }

        private void RunSegment(Segment segment)
        {
            foreach (var r in routines.Where(x => x.segment == segment).ToList())
            {
                if (r.dead) continue;
                if (r.wait != null) { if (r.wait.keepWaiting) continue; r.wait = null; }
                else if (r.resumeAt > LocalTime + 1e-5f) continue;
                Advance(r);
            }
        }

        private void Update()
        {
            RunSegment(Segment.Update);
            if (Time.time - lastSlow >= TimeBetweenSlowUpdateCalls) { lastSlow = Time.time; RunSegment(Segment.SlowUpdate); }
        }
        private void FixedUpdate() { RunSegment(Segment.FixedUpdate); }
        private void LateUpdate() { RunSegment(Segment.LateUpdate); }
        private void OnDestroy() { routines.Clear(); if (instance == this) instance = null; }

        public static float WaitForSeconds(float seconds) { return LocalTime + seconds; }
        public float WaitForSecondsOnInstance(float seconds) { return LocalTime + seconds; }

        /// <summary>Pauses the coroutine that yields this until the instruction stops waiting.</summary>
        public static float WaitUntilDone(CustomYieldInstruction wait)
        {
            pendingWait = wait;
            return float.NaN;
        }

        public static int KillCoroutines(string tag) { return Instance.KillCoroutinesOnInstance(tag); }
        public static int KillCoroutines() { return Instance.KillCoroutinesOnInstance(); }
        public int KillCoroutinesOnInstance() { return Kill(r => true); }
        public int KillCoroutinesOnInstance(string tag) { return Kill(r => r.tag == tag); }

        private int Kill(Func<Routine, bool> which)
        {
            var list = routines.Where(which).ToList();
            foreach (var r in list) { r.dead = true; routines.Remove(r); }
            return list.Count;
        }
    }
}
