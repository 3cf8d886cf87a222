using System;
using System.Threading;
using UnityEngine;

/// <summary>
/// The start: builds the scene and runs frames until the game quits. GAME_SERVER_URL (the server
/// the game's requests go to) and ENGINE_DATA_DIR (the run's data folder, default ./run-data) come
/// from the environment.
/// </summary>
public static class Program
{
	public static void Main(string[] a_args) {
		string strServerUrl = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
		if(!string.IsNullOrEmpty(strServerUrl))
			EngineHost.ServerUrl = strServerUrl;
		string strDataDir = Environment.GetEnvironmentVariable("ENGINE_DATA_DIR");
		EngineHost.DataFolder = string.IsNullOrEmpty(strDataDir) ? "./run-data" : strDataDir;

		SceneSetup.Build();

		while(!EngineHost.QuitRequested) {
			EngineHost.RunFrame(1 / 30f);
			Thread.Sleep(33);
		}
	}
}
