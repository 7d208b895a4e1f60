/*
 * Command objects that PlayerController queues and later runs against the Player. PedalCommand
 * copies its IsDown flag onto the player. The Nitro, TNT and Start commands ignore the player and
 * forward to the GameController they were built with.
 */
using UnityEngine;

namespace Script.GamePlay.Player
{
    public class PedalCommand : IPlayerCommand
    {
        /// <summary>
        /// Captured when the command is created, so the player gets the pedal state from the moment
        /// of input even though it is applied later in Process.
        /// </summary>
        public bool IsDown { get; set; }

        public void Execute(Player player)
        {
            player.IsPedalDown = IsDown;
        }
    }

    public class NitroCommand : IPlayerCommand
    {
        private GameController _gameController;

        public NitroCommand(GameController gameController)
        {
            _gameController = gameController;
        }

        public void Execute(Player player)
        {
            _gameController.NitroPressed();
        }
    }

    public class TNTCommand : IPlayerCommand
    {
        private GameController _gameController;

        public TNTCommand(GameController gameController)
        {
            _gameController = gameController;
        }

        public void Execute(Player player)
        {
            _gameController.TNTPressed();

        }
    }

    public class StartCommand : IPlayerCommand
    {
        private GameController _gameController;

        public StartCommand(GameController gameController)
        {
            _gameController = gameController;
        }

        public void Execute(Player player)
        {
            _gameController.PlayerStartDriving();
        }
    }
}
