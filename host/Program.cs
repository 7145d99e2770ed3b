// The start: one game run, commands typed one a line on standard input.
using System;

public static class Program
{
	public static int Main(string[] args)
	{
		using (GameHost host = new GameHost(Console.Out))
		{
			host.Start(Environment.GetEnvironmentVariable("GAME_USER_FOLDER"));
			string line;
			while (!host.m_Ended && (line = Console.ReadLine()) != null)
				host.Execute(line);
		}
		return 0;
	}
}
