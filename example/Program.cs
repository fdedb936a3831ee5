// The host: starts the game as the Unity player does, then runs the commands read from standard
// input, printing the game's log as it comes.
using System;

public static class Program
{
    public static void Main()
    {
        Commands.Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            try
            {
                string output = Commands.Run(line);
                if (output.Length > 0) Console.WriteLine(output);
            }
            catch (Exception e)
            {
                Console.WriteLine("command failed: " + e.Message);
            }
        }
    }
}
