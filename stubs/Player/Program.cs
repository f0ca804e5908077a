// The host: plays the engine's part for the game in src/. It builds the first scene, runs frames
// and reads the player's commands from standard input.
using System;
using UnityEngine;

static class Program
{
	static int Main(string[] args)
	{
		string scene = args.Length > 0 ? args[0] : "Logo";
		Runtime.LoadSceneNow(scene);
		return 0;
	}
}
