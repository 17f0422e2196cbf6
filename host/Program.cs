// The start: the host that does the engine's part. Opens a scene (default 0, level select) and
// takes a player's commands, one a line, from standard input.
using System;
using UnityEngine;

public static class Program {
	public static int Main(string[] args) {
		int scene = 0;
		PlayerPrefs.path = "playerprefs.txt";
		for (int i = 0; i < args.Length; i++) {
			if (args[i] == "-screen-width") {
				Screen.width = int.Parse(args[++i]);
			}
			else if (args[i] == "-screen-height") {
				Screen.height = int.Parse(args[++i]);
			}
			else if (args[i] == "-prefs") {
				PlayerPrefs.path = args[++i];
			}
			else {
				scene = int.Parse(args[i]);
			}
		}
		try {
			Session session = new Session(Console.Out);
			session.Start(scene);
			string line;
			while (!Engine.quit && (line = Console.ReadLine()) != null) {
				session.Execute(line);
			}
		}
		catch (Exception e) {
			Console.Error.WriteLine(e);
			return 1;
		}
		Console.WriteLine("quit");
		return 0;
	}
}
