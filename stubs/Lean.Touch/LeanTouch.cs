// Stand-in for Lean Touch: turns the host's pointer into one finger each frame (unscaled time) and raises the finger events.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lean.Touch
{
    public class LeanFinger
    {
        internal readonly List<(float time, Vector2 position)> snapshots = new List<(float, Vector2)>();
        public float Age;
        public Vector2 StartScreenPosition;
        public Vector2 ScreenPosition;

        public Vector2 SwipeScreenDelta { get { return ScreenPosition - StartScreenPosition; } }

        // Movement over the last deltaTime seconds.
        public Vector2 GetSnapshotScreenDelta(float deltaTime)
        {
            float since = Time.unscaledTime - deltaTime;
            int i = snapshots.FindLastIndex(s => s.time <= since);
            return ScreenPosition - snapshots[Math.Max(i, 0)].position;
        }
    }

    public class LeanTouch : MonoBehaviour
    {
        public static LeanTouch Instance;
        public static event Action<LeanFinger> OnFingerDown;
        public static event Action<LeanFinger> OnFingerSet;
        public static event Action<LeanFinger> OnFingerUp;
        public static event Action<LeanFinger> OnFingerSwipe;

        public float TapThreshold = 0.2f;
        public float SwipeThreshold = 50f;
        private LeanFinger _finger;

        private void OnEnable() { Instance = this; }

        private void Update()
        {
            bool down = Input.GetMouseButton(0);
            Vector2 position = Input.mousePosition;
            if (down && _finger == null)
            {
                _finger = new LeanFinger { StartScreenPosition = position, ScreenPosition = position };
                _finger.snapshots.Add((Time.unscaledTime, position));
                OnFingerDown?.Invoke(_finger);
            }
            if (_finger == null) return;
            _finger.Age += Time.unscaledDeltaTime;
            _finger.ScreenPosition = position;
            _finger.snapshots.Add((Time.unscaledTime, position));
            if (down)
            {
                OnFingerSet?.Invoke(_finger);
                return;
            }
            LeanFinger finger = _finger;
            _finger = null;
            // On release this stub raises only the swipe and the up event; Lean Touch also raises
            // OnFingerTap for a short release that moved little, which never happens here.
            if (finger.Age <= TapThreshold && finger.SwipeScreenDelta.magnitude >= SwipeThreshold) OnFingerSwipe?.Invoke(finger);
            OnFingerUp?.Invoke(finger);
        }
    }
}
