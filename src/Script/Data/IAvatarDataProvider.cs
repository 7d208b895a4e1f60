/*
 * Supplies an avatar sprite for a given integer index.
 */
using UnityEngine;

namespace Script.Data
{
    public interface IAvatarDataProvider 
    {
        Sprite GetSprite(int index);
    }
}
