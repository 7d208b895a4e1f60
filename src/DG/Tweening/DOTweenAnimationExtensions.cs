/*
 * Adds a generic extension that reports whether a component is a T, subclasses included.
 */
using DG.Tweening;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTweenAnimationExtensions
    {
        public static bool IsSameOrSubclassOf<T>(this Component t)
        {
            return t is T;
        }
    }
}
