using System;
using System.Linq;

namespace game
{
    /// <summary>
    /// The level being played and the cheat modes, which the program's command line turns on
    /// (-cheats, -mapcheats, -collector).
    /// </summary>
    public static class GameController
    {
        public static int CurrentLevelNumber { get; set; }
        public static bool IsGamePlayCheats = Environment.GetCommandLineArgs().Contains("-cheats");
        public static bool IsMapCheats = Environment.GetCommandLineArgs().Contains("-mapcheats");
        public static bool IsCollectorMode = Environment.GetCommandLineArgs().Contains("-collector");
    }
}
