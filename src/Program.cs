/*
 * Creates the game, runs its loop until it exits, then disposes it.
 */
using System;

namespace Garsato
{
    public static class Program
    {
        [STAThread]
        static void Main()
        {
            using (var game = new Game1())
                game.Run();
        }
    }
}
