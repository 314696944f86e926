// Shared fixture of the network-job tests: the server stand-in runs once per test run on 127.0.0.1, the game's
// settings point at it before GameInfo is read, and each test starts from a fresh engine world and caches.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using StubServer;
using UnityEngine;

public static class Harness
{
	public static readonly GameServer Server;
	/// <summary>Exceptions the engine logged (from Update, coroutines, messages) since the last Reset.</summary>
	public static readonly List<string> Exceptions = new List<string>();

	static Harness()
	{
		// The device's files (saved prefs, the downloaded table in ../cache) go to a folder of this run only.
		string device = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Engine.PersistentDataPath = Path.Combine(device, "persistent");
		EventHandler clean = (sender, e) => { try { Directory.Delete(device, true); } catch (IOException) { } };
		AppDomain.CurrentDomain.DomainUnload += clean;
		AppDomain.CurrentDomain.ProcessExit += clean;
		Server = GameServer.Start(BattleRig.DataDir, 0);
		GameHost.PointGameAt(Server);
		Engine.TextAssets["anonLogin"] = Server.AnonLoginJson();
	}

	/// <summary>A fresh world: no objects, no player, no desync, and the managers the requests report to.</summary>
	public static void Reset()
	{
		Engine.Reset();
		Exceptions.Clear();
		CentralCache.ResetDesyncError();
		CentralCache.Wipe();
		CentralCache.SetDirty();
		PlayerId.CoreUserId = string.Empty;
		PlayerId.Token = string.Empty;
		// The game's first scene as the start builds it, loaded as the engine loads a scene: its root object wakes and
		// instantiates its managers; it is disabled before it starts, so that its own start (the login screen flow)
		// leaves the jobs to the tests. Scenes the game loads later stay empty, as before.
		Engine.SceneLoader = scene => GameHost.Bootstrap();
		Application.LoadLevel("Bootstrap");
		Engine.Step();
		Engine.SceneLoader = null;
		GameManager.Instance.enabled = false;
		Application.RegisterLogCallback((text, stack, type) => { if (type == LogType.Exception) lock (Exceptions) Exceptions.Add(text + "\n" + stack); });
	}

	/// <summary>Steps the engine, each frame as long as it really took, until done() holds; false after the given number of frames.</summary>
	public static bool Until(Func<bool> done, int frames = 2000)
	{
		Stopwatch clock = Stopwatch.StartNew();
		for (int i = 0; i < frames && !done(); i++)
		{
			Thread.Sleep(2);
			Engine.Step((float)clock.Elapsed.TotalSeconds);
			clock.Restart();
		}
		return done();
	}

	/// <summary>Queues a request as the game does (on RequestQueue unless another queue is given) and steps until it completes; returns whether it succeeded.</summary>
	public static bool Run(ServerRequest request, RequestQueue queue = null, int frames = 2000)
	{
		(queue ?? RequestQueue.Instance).Add(request);
		if (!Until(request.IsComplete, frames))
			throw new TimeoutException(request + " did not complete in " + frames + " frames");
		return request.WasSuccessful();
	}

	/// <summary>Starts a game routine on the request queue's object (the host the game's own flows use) and steps until it ends.</summary>
	public static bool Finish(IEnumerator routine, int frames = 3000)
	{
		return Finish(RequestQueue.Instance.StartCoroutine(routine), frames);
	}

	/// <summary>Steps until a running coroutine of the game has ended; false after the given number of frames.</summary>
	public static bool Finish(Coroutine routine, int frames = 3000)
	{
		bool done = false;
		RequestQueue.Instance.StartCoroutine(After(routine, () => done = true));
		return Until(() => done, frames);
	}

	private static IEnumerator After(Coroutine routine, Action then)
	{
		yield return routine;
		then();
	}

	/// <summary>Logs a new player in as the game does for a new user: the login screen's version check and anonymous
	/// login, then the home castle's registration and login (which loads the tables).</summary>
	public static void Login()
	{
		CentralCache.newUser = true;
		if (!Finish(CentralCache.WaitForLogin(RequestQueue.Instance)) || !Finish(CentralCache.WaitForRegister(RequestQueue.Instance)) || !CentralCache.HasRealId())
			throw new InvalidOperationException("login failed: " + CentralCache.GetDesyncError() + "\n" + string.Join("\n", Exceptions));
	}

	/// <summary>The server's record of the logged-in player.</summary>
	public static Player Me { get { return Server.State.ById(PlayerId.CoreUserId); } }
}
