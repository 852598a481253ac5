// The start: plays Unity's part for Buddy Dash (builds the scenes, runs the frames, reads the player's typed commands).
using System;

namespace BuddyDash.Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var game = new Game(Settings.FromEnvironment(args));
            game.Output += Console.WriteLine;
            game.Start();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (!game.Execute(line)) break;
            }
            game.Quit();
            return 0;
        }
    }
}
