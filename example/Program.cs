using System;

/// <summary>
/// Reads typed commands, one a line, until quit or the end of input; prints what look shows.
/// </summary>
static class Program
{
    static void Main()
    {
        Game game = new Game();
        game.Start();

        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Console.Write(game.Run(line));
        }
    }
}
