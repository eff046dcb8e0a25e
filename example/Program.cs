// The start: loads the scene "game" as the engine would and runs typed commands, one a line.
using System;

public static class Program
{
    public static void Main(string[] args)
    {
        var game = new Game(args);
        Console.Write(game.Output());
        string line;
        while (!game.Quitted && (line = Console.ReadLine()) != null)
        {
            Console.Write(game.Run(line));
        }
        // Input ended without quit, so quit is sent to stop the engine and show the last output.
        if (!game.Quitted)
        {
            Console.Write(game.Run("quit"));
        }
    }
}
