// The start of the game: boots the first scene, then turns each typed line into the player's
// input (see README.md): tap Type.Method [args], set Type.Field value, press Button [x y], wait S,
// screen, load Scene, quit.
using System;
using UnityEngine;

namespace GameHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Game.Boot(Game.DataFolderFromEnvironment(), Environment.GetEnvironmentVariable(Game.AssetsFolderVariable));
            Console.WriteLine("Ready. Commands: tap Type.Method [args] | set Type.Field value | press Button [x y] | wait S | screen | load Scene | quit");
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (!Commands.Run(line))
                {
                    break;
                }
            }

            Engine.Quit();
            return 0;
        }
    }
}
