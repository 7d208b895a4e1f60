/*
 * Command object that acts on a Player when Execute is called.
 */
using Script.GamePlay.Player;


namespace Script.GamePlay.Player
{
    public interface IPlayerCommand
    {
        void Execute(Player player);

        
    }
}
