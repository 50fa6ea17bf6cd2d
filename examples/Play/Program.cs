using System;
using System.Linq;

namespace Play
{
    /// <summary>
    /// The start: `Play GAME [--seed N]` builds GAME's scene and plays it from the commands typed on
    /// standard input, one a line.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            int seedAt = Array.IndexOf(args, "--seed");
            int seed = seedAt >= 0 && seedAt + 1 < args.Length ? int.Parse(args[seedAt + 1]) : 0;
            string game = args.FirstOrDefault(a => !a.StartsWith("--") && (seedAt < 0 || a != args[seedAt + 1]));
            if (game == null || !Player.Games.Contains(game))
            {
                Console.WriteLine("usage: Play GAME [--seed N]; games: " + string.Join(", ", Player.Games));
                return 1;
            }
            Player player = new Player(game, seed, Console.WriteLine);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                player.Run(line);
            }
            return 0;
        }
    }
}
