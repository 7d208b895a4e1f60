/*
 * Turns input calls into queued IPlayerCommand objects and runs them later in one batch. Init must
 * run first, because it looks up the Player and GameController and creates the queue. Process
 * executes commands in the order they were queued and raises OnExecuteCommand after each.
 */
using Script.Base;
using System.Collections.Generic;

namespace Script.GamePlay.Player
{
	public class PlayerController
	{
		private Player _player;
		public bool CanControl {
			get;
			set;
		}

		private GameController _gameController;

		/// <summary>
		/// Raised after each command has executed, with the command object, so listeners see its
		/// effect already applied.
		/// </summary>
		public event System.Action<IPlayerCommand> OnExecuteCommand;
		private Queue<IPlayerCommand> _commands;

		public void Init(Context context)
		{
			_player = context.Get<Player>();
			_gameController = context.Get<GameController>();
			_commands = new Queue<IPlayerCommand>();

			CanControl = true;
		}

		public void SetPedalDown(bool isPedalDown)
		{
			PedalCommand command = new PedalCommand();
			command.IsDown = isPedalDown;
			_commands.Enqueue(command);
		}

		public void NitroPressed()
		{
			NitroCommand command = new NitroCommand(_gameController);
			_commands.Enqueue(command);
		}

		public void TNTPressed()
		{
			TNTCommand command = new TNTCommand(_gameController);
			_commands.Enqueue(command);
			UnityEngine.Debug.Log("TNT pressed PlayerCommands");
		}

		public void StartPress()
		{
			StartCommand command = new StartCommand(_gameController);
			_commands.Enqueue(command);
		}

		public void Process()
		{
			// Re-checking Count each pass means a command queued by a listener during processing
			// also runs in this same call.
			while (_commands.Count != 0)
			{
				var command = _commands.Dequeue();
				command.Execute(_player);
				OnExecuteCommand?.Invoke(command);
			}
		}
	}

}
