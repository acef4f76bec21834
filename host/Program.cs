// The host: plays the engine player's part. It registers the scene builders, starts scene 0 and runs
// frames at EngineHost.frameStep, taking the player's input as typed commands (one a line).
using System;
using System.IO;
using System.Text;
using UnityEngine;

public static class HostProgram
{
	/// <summary>
	/// The single simulated finger: touch sets its point and marks it held, drag moves it, release
	/// clears the flag, and SetTouch reads the point for every phase it sends.
	/// </summary>
	private static Vector2 touchPos;
	private static bool touching;

	public static void Setup()
	{
		EngineHost.RegisterScene(0, Scene0Builder.Build);
		EngineHost.RegisterScene(1, Scene1Builder.Build);
		EngineHost.RegisterScene(2, Scene2Builder.Build);
		EngineHost.RegisterScene(3, Scene3Builder.Build);
		EngineHost.LoadScene(0);
	}

	public static void Main()
	{
		// Setup must run before the first command, because it registers every scene builder and
		// loads scene 0.
		Setup();
		string line;
		// Reading stops at the end of input or as soon as a command sets EngineHost.quit, and each
		// command's output is written before the next line is read.
		while (!EngineHost.quit && (line = Console.ReadLine()) != null)
		{
			Console.Write(Run(line));
		}
		// When input runs out without a quit, one is issued so the game still passes through
		// Application.Quit and its output is printed.
		if (!EngineHost.quit)
		{
			Console.Write(Run("quit"));
		}
		Environment.Exit(0);
	}

	/// <summary>
	/// Executes one command and returns what it printed (its own lines and the game's output).
	/// </summary>
	public static string Run(string command)
	{
		// Console.Out is swapped for a buffer so that everything the command and its frames print
		// is captured. The finally restores it even when parsing or the game throws, and the
		// exception's message becomes an "error: " line in the same buffer.
		TextWriter stdout = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try
		{
			// RemoveEmptyEntries collapses repeated spaces, and an all-blank line gives an empty
			// array, which Execute ignores.
			Execute(command.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
		}
		catch (Exception e)
		{
			output.WriteLine("error: " + e.Message);
		}
		finally
		{
			Console.SetOut(stdout);
		}
		return output.ToString();
	}

	private static void Execute(string[] a)
	{
		if (a.Length == 0)
		{
			return;
		}
		switch (a[0])
		{
		case "frames":
			Frames(int.Parse(a[1]));
			break;
		case "wait":
			// Seconds become whole frames, rounding up, with 0.001 taken off first so that float
			// error on an exact multiple does not add a frame. With a step of 0.1, "wait 0.3" can
			// give a quotient just above 3; minus 0.001 its ceiling is 3, not 4.
			Frames((int)Math.Ceiling(float.Parse(a[1]) / EngineHost.frameStep - 0.001f));
			break;
		case "click":
			GameObject go = Lookup(a[1]);
			if (go == null || !go.activeInHierarchy)
			{
				Console.WriteLine((go == null ? "not found: " : "inactive: ") + a[1]);
				break;
			}
			go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			Frames(1);
			break;
		case "key":
			// The key name is parsed case-insensitively, and the key is held for exactly one
			// frame, then released for one more, so scripts see both the press and the release.
			KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), a[1], true);
			Input.hostKeys.Add(key);
			Frames(1);
			Input.hostKeys.Remove(key);
			Frames(1);
			break;
		case "touch":
			touching = true;
			touchPos = new Vector2(float.Parse(a[1]), float.Parse(a[2]));
			// The touch is Began for one frame, then left Stationary so that later frames,
			// including those of wait, see the finger held until drag or release.
			SetTouch(TouchPhase.Began);
			Frames(1);
			SetTouch(TouchPhase.Stationary);
			break;
		case "drag":
			if (!touching)
			{
				Console.WriteLine("no touch held");
				break;
			}
			// drag moves in five equal steps, one frame each. From (0,0) to (100,50) it sends
			// (20,10), (40,20) and so on up to (100,50) as Moved, then leaves the finger
			// Stationary there.
			Vector2 from = touchPos, step = new Vector2(float.Parse(a[1]), float.Parse(a[2])) - from;
			for (int i = 1; i <= 5; i++)
			{
				touchPos = new Vector2(from.x + step.x * i / 5f, from.y + step.y * i / 5f);
				SetTouch(TouchPhase.Moved);
				Frames(1);
			}
			SetTouch(TouchPhase.Stationary);
			break;
		case "release":
			touching = false;
			// Ended is shown for one frame, and SetTouch has already cleared mouse button 0;
			// clearing the list afterwards leaves no touch at all.
			SetTouch(TouchPhase.Ended);
			Frames(1);
			Input.hostTouches.Clear();
			break;
		case "send":
			GameObject target = GameObject.Find(a[1]);
			if (a.Length < 3 || (a[2] != "TextMessage" && a[2] != "TextUserName"))
			{
				// Billing answers unpaid: only the text dialogs' answers are delivered.
				Console.WriteLine("not a phone dialog answer: " + string.Join(" ", a, 2, a.Length - 2));
				break;
			}
			if (target == null)
			{
				Console.WriteLine("not found: " + a[1]);
				break;
			}
			// Words after the message name are joined back with single spaces into one string
			// argument; with none, the message is sent without an argument.
			if (a.Length > 3)
			{
				target.SendMessage(a[2], string.Join(" ", a, 3, a.Length - 3));
			}
			else
			{
				target.SendMessage(a[2]);
			}
			Frames(1);
			break;
		case "pause":
		case "resume":
			// pause passes true and resume false, and one frame runs so the change takes effect.
			EngineHost.Pause(a[0] == "pause");
			Frames(1);
			break;
		case "show":
			GameObject root = Lookup(a[1]);
			if (root == null)
			{
				Console.WriteLine("not found: " + a[1]);
				break;
			}
			Show(root.transform, string.Empty, string.Empty);
			break;
		case "prefs":
			foreach (var pair in EngineHost.Prefs())
			{
				Console.WriteLine(pair.Key + " = " + pair.Value);
			}
			break;
		case "quit":
			Application.Quit();
			break;
		default:
			Console.WriteLine("unknown command: " + a[0]);
			break;
		}
	}

	private static void Frames(int count)
	{
		// The loop stops early once the game quits, so a long wait after quit runs nothing.
		for (int i = 0; i < count && !EngineHost.quit; i++)
		{
			EngineHost.Frame();
		}
	}

	private static void SetTouch(TouchPhase phase)
	{
		// The list is replaced, not added to, so only finger 0 ever exists. The same point is
		// mirrored into mouse button 0 and the mouse position, so code reading either kind of
		// input sees it.
		Input.hostTouches.Clear();
		Input.hostTouches.Add(new Touch(0, touchPos, phase));
		Input.hostMouseButtons[0] = phase != TouchPhase.Ended;
		Input.hostMousePosition = new Vector3(touchPos.x, touchPos.y, 0f);
	}

	/// <summary>
	/// An object by path from a root or by name, inactive ones too. A segment "name#N" picks the Nth
	/// (from 0) of the children so named, e.g. levelScene/stages/stage(Clone)#5.
	/// </summary>
	private static GameObject Lookup(string path)
	{
		// GameObject.Find is tried only for paths without '#'. Anything else, or a miss, is walked
		// from the host's roots, where the first segment must equal a root's name exactly and only
		// later segments take "#N".
		GameObject go = path.IndexOf('#') < 0 ? GameObject.Find(path) : null;
		if (go != null)
		{
			return go;
		}
		string[] parts = path.Split('/');
		foreach (GameObject root in EngineHost.Roots())
		{
			Transform t = root.name == parts[0] ? root.transform : null;
			for (int i = 1; t != null && i < parts.Length; i++)
			{
				t = Child(t, parts[i]);
			}
			if (t != null)
			{
				return t.gameObject;
			}
		}
		return null;
	}

	private static Transform Child(Transform t, string segment)
	{
		// LastIndexOf splits at the final '#', so "stage(Clone)#5" gives the name "stage(Clone)"
		// and n 5. n counts down on each same-named child, so the sixth such child is returned,
		// and null if there are fewer. A bad number after '#' throws, and Run reports it.
		int hash = segment.LastIndexOf('#');
		string name = hash < 0 ? segment : segment.Substring(0, hash);
		int n = hash < 0 ? 0 : int.Parse(segment.Substring(hash + 1));
		for (int i = 0; i < t.childCount; i++)
		{
			if (t.GetChild(i).name == name && n-- == 0)
			{
				return t.GetChild(i);
			}
		}
		return null;
	}

	/// <summary>
	/// One object a line: name (#N among same-named siblings), active flag, label text, sprite name,
	/// fill amount below 1 (blank sprites show none), "hidden" for a disabled widget, "disabled" for a
	/// disabled button, "playing" for a playing audio source; then its children.
	/// </summary>
	private static void Show(Transform t, string indent, string index)
	{
		StringBuilder line = new StringBuilder(indent + t.name + index + (t.gameObject.activeSelf ? " [on]" : " [off]"));
		UILabel label = t.GetComponent<UILabel>();
		if (label != null)
		{
			line.Append(" text=\"" + label.text + "\"");
		}
		UISprite sprite = t.GetComponent<UISprite>();
		// A sprite is listed only if it has a name or is partly filled, and fill= appears only
		// below 1.
		if (sprite != null && (!string.IsNullOrEmpty(sprite.spriteName) || sprite.fillAmount < 1f))
		{
			line.Append(" sprite=" + sprite.spriteName + (sprite.fillAmount < 1f ? " fill=" + sprite.fillAmount : string.Empty));
		}
		UIWidget widget = t.GetComponent<UIWidget>();
		if (widget != null && !widget.enabled)
		{
			line.Append(" hidden");
		}
		UIButton button = t.GetComponent<UIButton>();
		if (button != null && (!button.enabled || !button.isEnabled))
		{
			line.Append(" disabled");
		}
		AudioSource audio = t.GetComponent<AudioSource>();
		if (audio != null && audio.isPlaying)
		{
			line.Append(" playing");
		}
		Console.WriteLine(line);
		for (int i = 0; i < t.childCount; i++)
		{
			// same counts the children sharing this child's name, and before counts those ahead of
			// it. Three "stage(Clone)" children therefore print #0, #1 and #2 in child order, the
			// numbering Child uses, while a lone name gets no suffix.
			int same = 0, before = 0;
			for (int j = 0; j < t.childCount; j++)
			{
				if (t.GetChild(j).name == t.GetChild(i).name)
				{
					same++;
					before += j < i ? 1 : 0;
				}
			}
			Show(t.GetChild(i), indent + "  ", same > 1 ? "#" + before : string.Empty);
		}
	}
}
