/*
 * Holds the sprite renderers for one repeated stadium section, and each setter swaps the sprite on
 * a single renderer. ArenaPlotter drives these setters.
 */
using UnityEngine;

namespace Script.GamePlay.GameWorld
{
    public class StadiumTile : MonoBehaviour
    {
        // ------------------------------ FIELDS ----------------------------------
        public SpriteRenderer Hordings;
        public SpriteRenderer TierLower;
        public SpriteRenderer TierUpper;
        public SpriteRenderer StadiumRoof;
        public SpriteRenderer CrowdLower;
        public SpriteRenderer CrowdUpper;

        // ------------------------------ METHODS ---------------------------
        
        public void SetHoarding(Sprite image)
        {
            // Each renderer must be assigned in the inspector, or its setter throws an
            // UnassignedReferenceException.
            Hordings.sprite = image;
        }

        public void SetTierLower(Sprite image)
        {
            TierLower.sprite = image;
        }
        
        public void SetTierUpper(Sprite image)
        {
            TierUpper.sprite = image;
        }

        public void SetStadiumRoof(Sprite image)
        {
            StadiumRoof.sprite = image;
        }

        public void SetCrowdLower(Sprite image)
        {
            CrowdLower.sprite = image;
        }

        public void SetCrowdUpper(Sprite image)
        {
            CrowdUpper.sprite = image;
        }

    }
}
