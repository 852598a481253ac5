/*
 * Three strengths of haptic impact, from Light to Heavy.
 */
namespace PribeNex
{
    public enum ImpactFeedback
    {
        Light,
        Medium,
        Heavy
    }
}
