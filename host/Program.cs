using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does Unity's part: builds the scenes, loads scene 0 (or a level scene), runs frames of 1/60 s
/// and feeds scripted input. Usage: host SCRIPT [--level SCENE]
/// </summary>
public class Host
{
	public const float FrameTime = 1f / 60f;

	EGameState lastState = (EGameState)(-1);
	public bool Ended { get; private set; }

	public static int Main(string[] args)
	{
		int levelIndex = Array.IndexOf(args, "--level");
		string level = levelIndex >= 0 && levelIndex + 1 < args.Length ? args[levelIndex + 1] : null;
		string script = args.Where((a, i) => a != "--level" && (levelIndex < 0 || i != levelIndex + 1)).FirstOrDefault();
		var lines = script == null || script == "-" ? Console.In.ReadToEnd().Split('\n') : File.ReadAllLines(script);
		var host = Start(level);
		foreach (var line in lines)
		{
			if (host.Ended)
				break;
			host.Run(line);
		}
		host.Quit();
		return 0;
	}

	/// <summary>
	/// A fresh world: every object, scene and static state of the game is dropped, the scenes are
	/// registered again and scene 0 (or the level scene) is loaded. Everything is printed to the
	/// console, the engine's log lines included.
	/// </summary>
	public static Host Start(string level = null)
	{
		Engine.Reset();
		Game.Loaded = false;
		Game.PreviouseScene = null;
		Game.Paused = false;
		Game.GameMode = default;
		typeof(AnalyticsManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		World.Register();
		var host = new Host();
		if (level == null)
			SceneManager.LoadScene(0);
		else
			SceneManager.LoadScene(level);
		host.Frames(2);
		return host;
	}

	public void Frames(int count)
	{
		for (int i = 0; i < count && !Ended; i++)
		{
			Engine.Frame(FrameTime);
			if (Game.Loaded && Game.State != lastState)
			{
				lastState = Game.State;
				Console.WriteLine("State: " + lastState);
			}
			if (Application.QuitRequested)
				Quit();
		}
	}

	/// <summary>Ends the run as Unity does when it quits: every object is destroyed.</summary>
	public void Quit()
	{
		if (Ended)
			return;
		Ended = true;
		Engine.Reset();
	}

	public static Rewired.Player Player(int player) => Rewired.ReInput.players.GetPlayer(player);

	public void Hold(int player, int action, bool negative = false) => Player(player).SetAxis(action, negative ? -1 : 1);

	public void Release(int player, int action) => Player(player).SetAxis(action, 0);

	public void Tap(int player, int action, bool negative = false)
	{
		Hold(player, action, negative);
		Frames(1);
		Release(player, action);
		Frames(1);
	}

	public void Key(KeyCode key)
	{
		Input.SetKey(key, true);
		Frames(1);
		Input.SetKey(key, false);
		Frames(1);
	}

	public void Mouse(float x, float y) => Input.SetMouse(new Vector3(x, y, 0), 0, Input.GetMouseButton(0));

	public void Click(float x, float y)
	{
		Input.SetMouse(new Vector3(x, y, 0), 0, true);
		Frames(1);
		Input.SetMouse(new Vector3(x, y, 0), 0, false);
		Frames(1);
	}

	/// <summary>The state, every active text with its object's name and every active body.</summary>
	public string Show()
	{
		var text = new StringBuilder();
		text.AppendLine("State: " + Game.State);
		if (Game.State == EGameState.Play && Game.References.PlayState.Level != null)
			text.AppendLine("Level: " + Game.References.PlayState.Level.State);
		var camera = Game.References.Camera;
		text.AppendLine("Camera at " + ((Vector2)camera.transform.position).ToString("F2") + " size " + camera.orthographicSize.ToString("F2", CultureInfo.InvariantCulture));
		foreach (var label in UnityEngine.Object.FindObjectsOfType<Text>())
			if (label.isActiveAndEnabled && label.text.Length > 0)
				text.AppendLine("  " + label.name + ": " + label.text);
		foreach (var body in UnityEngine.Object.FindObjectsOfType<Rigidbody2D>())
			if (body.gameObject.activeInHierarchy && body.simulated)
				text.AppendLine("  body " + body.name + " at " + body.position.ToString("F2"));
		// Players with their team colour, shots left (the icons shown) and an open slow-motion sphere.
		foreach (var player in UnityEngine.Object.FindObjectsOfType<PlayerReferences>())
			if (player.gameObject.activeInHierarchy)
				text.AppendLine("  player at " + ((Vector2)player.Root.position).ToString("F2") + " colour " + player.Bullets[0].color + " shots " + player.Bullets.Count(b => b.enabled) + (player.SlomotionSphere.activeSelf ? " sphere open" : ""));
		foreach (var bullet in UnityEngine.Object.FindObjectsOfType<BulletReference>())
			if (bullet.gameObject.activeInHierarchy)
				text.AppendLine("  bullet at " + ((Vector2)bullet.transform.position).ToString("F2"));
		return text.ToString();
	}

	static int Action(string name) => int.TryParse(name, out int id) ? id : (int)Enum.Parse<EInputAction>(name, true);

	/// <summary>Runs one line of a script.</summary>
	public void Run(string line)
	{
		var words = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return;
		bool negative = words.Length > 3 && words[3] == "neg";
		try
		{
			switch (words[0])
			{
				case "run": Frames(int.Parse(words[1])); break;
				case "hold": Hold(int.Parse(words[1]), Action(words[2]), negative); break;
				case "release": Release(int.Parse(words[1]), Action(words[2])); break;
				case "tap": Tap(int.Parse(words[1]), Action(words[2]), negative); break;
				case "key": Key(Enum.Parse<KeyCode>(words[1], true)); break;
				case "mouse": Mouse(Number(words[1]), Number(words[2])); break;
				case "click": Click(Number(words[1]), Number(words[2])); break;
				case "show": Console.Write(Show()); break;
				case "quit": Quit(); break;
				default: Console.WriteLine("Unknown script line: " + line); break;
			}
		}
		catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
		{
			// A mistyped line (unknown name, missing or bad number) is reported and skipped.
			Console.WriteLine("Bad script line: " + line);
		}
	}

	static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);
}
