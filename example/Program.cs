// Starts the game in the example host and reads commands, one a line, until quit or the end of input.
using System;

Host host = new Host(Console.Out);
Console.WriteLine("Commands: screen, tap NAME, type NAME TEXT, wait SECONDS, touch A B, quit");
for (string line = Console.ReadLine(); line != null && line.Trim() != "quit"; line = Console.ReadLine())
{
    try
    {
        host.Execute(line);
    }
    catch (Exception e)
    {
        Console.WriteLine("error: " + e.Message);
    }
}
