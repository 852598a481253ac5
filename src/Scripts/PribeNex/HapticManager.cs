// Stand-in for the device's haptic plugin (no device here): each call is reported to the host through Engine.Print.
using UnityEngine;

namespace PribeNex
{
    public static class HapticManager
    {
        public static bool IsSupported()
        {
            return true;
        }

        public static void Impact(ImpactFeedback feedback)
        {
            Engine.Print("[haptic] impact " + feedback);
        }

        public static void Selection()
        {
            Engine.Print("[haptic] selection");
        }
    }
}
