/*
 * Get always returns a new empty list; nothing is pooled or reused.
 */
using System.Collections.Generic;

namespace BaseFrame
{
    public static class ListPool<T>
    {
        public static List<T> Get()
        {
            return new List<T>();
        }
    }
}
