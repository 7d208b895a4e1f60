/*
 * Gives the player Notes on each rank-up. GetRewardCount picks the normal or extra amount from the
 * rank and scales it by any active Notes boost from DiscountManager. RankIncreased then credits
 * that amount through SoftPurchaseHandler.
 */
using Script.Base;
using Script.Data;
using Script.Services;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Script.UI.PlayerXPBar
{
    /// <summary>
    /// Adds Notes to the player on rank change.
    /// </summary>
    public class RankNoteRewardHandler : MonoBehaviour
    {
        [InfoBox("The amount of Notes to reward the player every time they rank up", InfoMessageType.Info)]
        public int NotesToAward = 2;

        [InfoBox("The amount of extra Notes to reward the player every <x> number of ranks, e.g every 5", InfoMessageType.Info)]
        public int ExtraNotesToAward = 5;

        [InfoBox("How often we award extra Notes to the player, e.g. every 5 rank increases", InfoMessageType.Info)]
        public int ExtraAwardsEvery = 5;

        public void RankIncreased(int currentRank)
        {
            SoftPurchaseHandler.Instance.IncreaseCurrency2(GetRewardCount(currentRank));
        }

        public int GetRewardCount(int currentRank)
        {
            int awardAmount;

            // With the defaults (every 5), ranks 6, 11, 16… get the extra amount, and rank 1 does
            // not because it is not above 5. ExtraAwardsEvery must be non-zero or the modulo
            // throws.
            if (currentRank % ExtraAwardsEvery == 1 && currentRank > ExtraAwardsEvery)
            {
                awardAmount = ExtraNotesToAward;
            }
            else
            {
                awardAmount = NotesToAward;
            }

            float discountMod;

            if (Context.Instance.Get<DiscountManager>().GetSimpleDiscount(DiscountType.NotesBoosts, out discountMod))
            {
                // The cast truncates: a modifier of 1.5 on 5 Notes gives 7.
                awardAmount = (int) (discountMod * awardAmount);
            }

            return awardAmount;
        }
    }
}
