/*
 * Clamp limits any comparable value to the range [min, max], e.g. 15.Clamp(0, 10) gives 10.
 */
using System;

namespace AppPacientes.Helpers
{
    public static class ExtensionMethods
    {
        //Clamping extension methods: https://stackoverflow.com/questions/3176602/how-to-force-a-number-to-be-in-a-range-in-c
        public static T Clamp<T>(this T val, T min, T max) where T : IComparable<T>
        {
            // The lower bound is checked first, so with min above max a low value returns min.
            if (val.CompareTo(min) < 0) return min;
            else if (val.CompareTo(max) > 0) return max;
            else return val;
        }
    }
}
