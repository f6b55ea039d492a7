namespace ZENVOFEN.Helper
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Runs an action on each item of a sequence.
    /// </summary>
    public static class EnumerableExtensions
    {
        public static void Each<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (T item in items)
            {
                action(item);
            }
        }
    }
}
