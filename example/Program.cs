// The host's part: registers the scenes and runs the stand-in player on standard input.
using System;
using UnityEngine;

namespace example
{
  public static class Program
  {
    public static void Main()
    {
      Scenes.Register();
      Player.Run("LogoScene", Console.In);
    }
  }
}
