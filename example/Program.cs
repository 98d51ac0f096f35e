// Starts the game in the example host and reads commands from standard input, one a line (see README).
using System;

public static class Program
{
	public static void Main(string[] args)
	{
		GameHost host = GameHost.Build();
		host.Start();
		string line;
		while((line = Console.ReadLine()) != null && host.Command(line)) {
		}
	}
}
