// The start: builds the first scene as Unity would load it, runs the engine loop and obeys the commands read
// from standard input, one a line (see Commands), until the input ends or the game quits.
using System;

namespace Host
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Server.Start();
            Scenes.Register();
            Scenes.LoadFirst();
            string line;
            while (!UnityEngine.Application.quitRequested && (line = Console.ReadLine()) != null)
            {
                string error = Commands.Run(line, Console.Out);
                if (error != null) Console.WriteLine("? " + error);
            }
        }
    }
}
