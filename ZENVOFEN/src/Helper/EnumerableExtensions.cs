using System;
using System.Collections.Generic;

namespace ZENVOFEN.Helper
{
    /// <summary>
    /// Runs an action on each element of a sequence, as the control panel's list updates call it.
    /// </summary>
    public static class EnumerableExtensions
    {
        public static void Each<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (T item in source)
            {
                action(item);
            }
        }
    }
}
