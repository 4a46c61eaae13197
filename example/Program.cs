// Starts a level: dotnet run --project example -- LEVEL [SEED], then one command a line.
using System;

if (args.Length < 1 || (args[0] != "1" && args[0] != "2"))
{
    Console.WriteLine("usage: example LEVEL [SEED], LEVEL 1 or 2");
    return 1;
}
Game.Begin(int.Parse(args[0]), args.Length > 1 ? int.Parse(args[1]) : null);
string line;
while (!Game.ended && (line = Console.ReadLine()) != null)
{
    Game.Command(line);
}
return 0;
