using System;

namespace Player
{
    /// <summary>
    /// Plays the game on standard input, a command a line; an argument names another tutorial
    /// steps JSON.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var game = Game.Build(args.Length > 0 ? args[0] : null);
            game.Start();
            for (var line = Console.ReadLine(); line != null; line = Console.ReadLine())
                game.Execute(line);
        }
    }
}
