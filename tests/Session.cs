// Test helper: starts the game through the host's scene builders with the PlayerPrefs in a fresh
// temporary file, runs the host's typed commands and reads the screen objects back.
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Session
{
	/// <summary>Starts scene 0 as the host does, after `prefs` has set saved values, and lets the menu load.</summary>
	public static void Start(Action prefs = null)
	{
		Environment.SetEnvironmentVariable("GAME_PREFS_PATH", Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt"));
		EngineHost.Reset();
		if (prefs != null)
		{
			prefs();
		}
		GameHelper.NEXTSCENE = 1;
		HostProgram.Setup();
		Run("wait 0.5");
	}

	/// <summary>
	/// Start as a later run of the app: the once-a-run daily bonus flags start cleared when
	/// `bonusDue`, else marked shown so the panel does not open over the menu mid-test.
	/// </summary>
	public static void StartMenu(Action prefs = null, bool bonusDue = false)
	{
		GameHelper.isDailyBonusShow = !bonusDue;
		typeof(MenuScene).GetField("isShowingDailyBonus", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		Start(() => { PlayerPrefs.SetInt("Opened", 1); GameVar.isFirstOpen = false; if (prefs != null) prefs(); });
	}

	/// <summary>Runs host commands one after another and returns what they printed.</summary>
	public static string Run(params string[] commands)
	{
		string output = string.Empty;
		foreach (string command in commands)
		{
			output += HostProgram.Run(command);
		}
		return output;
	}

	/// <summary>An object by path from a root, inactive ones too.</summary>
	public static GameObject Find(string path)
	{
		int slash = path.IndexOf('/');
		string rootName = slash < 0 ? path : path.Substring(0, slash);
		foreach (GameObject root in EngineHost.Roots())
		{
			Transform t = root.name != rootName ? null : slash < 0 ? root.transform : root.transform.Find(path.Substring(slash + 1));
			if (t != null)
			{
				return t.gameObject;
			}
		}
		Assert.True(false, "not found: " + path);
		return null;
	}

	public static string Text(string path)
	{
		return Find(path).GetComponent<UILabel>().text;
	}

	/// <summary>Screen offset from the sight to a world point.</summary>
	public static Vector3 Off(Vector3 world)
	{
		Vector3 d = Camera.main.WorldToScreenPoint(world) - UICamera.mainCamera.WorldToScreenPoint(Find("game/ui/aim/focus").transform.position);
		return new Vector3(d.x, d.y, 0f);
	}

	/// <summary>Aims as a player does: holds the touch pushed toward the point until the sight is within
	/// `pixels` of it. Returns what the commands printed.</summary>
	public static string Aim(Vector3 world, float pixels)
	{
		string output = Run("touch 400 240", "frames 1");
		for (int i = 0; i < 60 && Off(world).magnitude > pixels; i++)
		{
			Vector3 d = Off(world) * 4f;
			d = d * Math.Min(1f, 250f / d.magnitude);
			output += Run("drag " + (int)(400 + d.x) + " " + (int)(240 + d.y));
		}
		return output + Run("drag 400 240", "release");
	}

	/// <summary>Waits (in game frames) until the condition holds; false when it never did.</summary>
	public static bool WaitFor(Func<bool> condition, float seconds = 10f)
	{
		for (float t = 0; t < seconds; t += 0.1f)
		{
			if (condition())
			{
				return true;
			}
			Run("wait 0.1");
			Thread.Sleep(20);
		}
		return condition();
	}
}

/// <summary>The stand-in game server, started from its build output beside the tests.</summary>
public sealed class Server : IDisposable
{
	private readonly Process process;

	public Server(string arguments = "")
	{
		string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GameServer.exe");
		process = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + arguments) { UseShellExecute = false, RedirectStandardOutput = true });
		process.OutputDataReceived += (s, e) => { };
		process.BeginOutputReadLine();
		Thread.Sleep(1500);
	}

	public void Dispose()
	{
		if (!process.HasExited)
		{
			process.Kill();
		}
		process.WaitForExit();
		Thread.Sleep(200);
	}
}

/// <summary>Base of the tests against the stand-in server: the server, isolated network singletons and
/// all the game prints, from its network threads too (they write between the host's commands).</summary>
public abstract class OnlineTests : IDisposable
{
	protected Server server;
	protected static StringWriter log;
	protected static TextWriter sync;
	static TextWriter stdout;

	/// <summary>The server (args: port, robot patience) and network singletons left by no earlier test.</summary>
	protected void Connect(string serverArgs = "")
	{
		server = new Server(serverArgs);
		NewConnection();
		typeof(ItemManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		log = new StringWriter();
		sync = TextWriter.Synchronized(log);
		stdout = Console.Out;
		Console.SetOut(sync);
	}

	/// <summary>Closes the last test's connection and starts from a fresh connection object: requests and answers
	/// of the last test still wait in the old one's queues.</summary>
	protected static void NewConnection()
	{
		NetManager.Dispose();
		typeof(NetConnect).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
	}

	/// <summary>The app quits (closing its connection) before the server goes.</summary>
	public void Dispose()
	{
		if (log != null)
		{
			Run("quit");
			Console.SetOut(stdout);
			log = null;
		}
		if (server != null)
		{
			server.Dispose();
		}
	}

	protected static string Run(params string[] commands)
	{
		string s = Session.Run(commands);
		sync.Write(s);
		return s;
	}

	protected static bool Until(Func<bool> condition, float seconds = 20f)
	{
		for (float t = 0; t < seconds && !condition(); t += 0.1f)
		{
			Run("wait 0.1");
			Thread.Sleep(20);
		}
		return condition();
	}
}
