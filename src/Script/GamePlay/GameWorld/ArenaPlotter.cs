/*
 * Fills every StadiumTile under this object with one shared look at startup, picking each part's
 * sprite by using indices stored in DataManager.Data. Awake collects the tiles and Start reads
 * them, so each tile must already be a child when Awake runs.
 */
using UnityEngine;

namespace Script.GamePlay.GameWorld
{
    public class ArenaPlotter : MonoBehaviour
    {
        public Sprite[] TierLower;
        public Sprite[] TierUpper;
        public Sprite[] StadiumRoof;
        public Sprite[] Hordings;
        public Sprite[] CrowdLower;
        public Sprite[] CrowdUpper;

        private StadiumTile[] _tiles;
        
        // ------------------------------ BUILT INS ----------------------------------
        private void Awake()
        {
            _tiles = GetComponentsInChildren<StadiumTile>();
        }

        private void Start()
        {
            var tl = TierLower[DataManager.Data.TierLower];
            var tu = TierUpper[DataManager.Data.TierUpper];
            var ts = StadiumRoof[DataManager.Data.StadiumRoof];
            var crowds = GetCrowdLevel();
            
            foreach (var t in _tiles)
            {
                t.SetStadiumRoof(ts);
                t.SetTierLower(tl);
                t.SetTierUpper(tu);
                t.SetCrowdLower(crowds[0]);
                t.SetCrowdUpper(crowds[1]);
            }
        }
        
        // ------------------------------ METHODS ---------------------------
        private Sprite[] GetCrowdLevel()
        {
            var level = DataManager.Data.CrowdLevel;
            // Both indices come from one crowd level with integer division. For example, level 3
            // gives lower 1 and upper 1, level 4 gives lower 2 and upper 1, and level 0 gives 0
            // for both because -1/2 truncates to 0.
            return new[] {CrowdLower[level / 2], CrowdUpper[(level - 1) / 2]};
        }
    }
}
