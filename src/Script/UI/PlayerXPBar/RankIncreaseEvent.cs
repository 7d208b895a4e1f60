/*
 * A message carrying a new rank number, with its matching receiver type.
 */
using Script.Extensions;

namespace Script.UI.PlayerXPBar
{
    

    public class RankIncreaseEvent : EventSender
    {
       public int rank;
    }
    public class RankIncreaseReceiver : EventReceiver<RankIncreaseEvent> { }
}
