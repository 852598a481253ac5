/*
 * Singleton that turns LeanTouch finger swipes into left or right events. A swipe counts only when
 * its horizontal movement is strictly larger than its vertical movement.
 */
using System;
using UnityEngine;
using Lean.Touch;

public class SwipeDetector : MSingleton<SwipeDetector> {

    #region Events
    
    public Action onSwipeLeft;
    public Action onSwipeRight;

    #endregion

    #region Unity

    public override void Awake() {
        base.Awake();
        LeanTouch.OnFingerSwipe += OnFingerSwipe;
    }

    private void OnDestroy() {
        LeanTouch.OnFingerSwipe -= OnFingerSwipe;
    }

    #endregion

    #region Methods

    public void OnFingerSwipe(LeanFinger finger) {
        // Worked examples: a delta of (-50, 20) fires left, (40, -10) fires right, and (30, 30)
        // fires neither. The two conditions exclude each other, so at most one event fires per
        // swipe.
        Vector2 delta = finger.SwipeScreenDelta;

        if (delta.x < -Mathf.Abs(delta.y)) {
            // The null check keeps a swipe with no subscribers from throwing.
            if (onSwipeLeft != null)
                onSwipeLeft();
        }

        if (delta.x > Mathf.Abs(delta.y)) {
            if (onSwipeRight != null)
                onSwipeRight();
        }
    }

    #endregion
}
