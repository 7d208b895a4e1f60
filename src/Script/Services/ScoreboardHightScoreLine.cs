/*
 * Adds no members, so it behaves exactly like ScoreboardLine.
 */
using Script.Services;
using UnityEngine.UI;

namespace Script.Services
{
    public class ScoreboardHightScoreLine : ScoreboardLine
    {
        
    }
}
