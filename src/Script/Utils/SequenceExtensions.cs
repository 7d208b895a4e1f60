/*
 * Hash of a sequence built from its elements in order, so that two saves with the same contents
 * hash the same.
 */
using System.Collections.Generic;

namespace Utils
{
    public static class SequenceExtensions
    {
        public static int GetSequenceHashCode<T>(this IEnumerable<T> sequence)
        {
            unchecked
            {
                var hash = 17;
                foreach (var item in sequence)
                {
                    hash = hash * 397 ^ (item != null ? item.GetHashCode() : 0);
                }

                return hash;
            }
        }
    }
}
