/*
 * Reverses a sequence by copying it into a Stack, which enumerates the last-pushed item first: 1,
 * 2, 3 yields 3, 2, 1.
 */
using System.Collections.Generic;


namespace PribeNex
{
    public static class Helpers
    {
        public static IEnumerable<T> Reverse<T>(IEnumerable<T> input)
        {
            return new Stack<T>(input);
        }
    }
}
