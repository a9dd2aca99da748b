/*
 * Drives the game headlessly from text commands. Run splits each line into words and sends it to
 * waiting, describing the screen, clicking, calling a method by name, or pressing the virtual
 * joystick, buttons and mouse. Time only moves forward through Engine.Frame, in fixed 0.02 s
 * steps. Start must be called first so the level builders exist and level 0 is loaded. Look walks
 * the scene from each root object downward and returns one line per active object.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// The engine's part: runs frames of 1/50 s and turns typed commands into input, clicks and calls.
/// </summary>
public static class Host
{
	/// <summary>
	/// One frame lasts 0.02 s, or 50 frames per simulated second. Wait and Click both step by this
	/// amount.
	/// </summary>
	public const float FrameTime = 0.02f;

	public static void Start()
	{
		// The level builders are registered after the reset and before level 0 is loaded, because
		// LoadLevelNow(0) runs the builder registered under index 0.
		Engine.Reset();
		Levels.Register();
		Engine.LoadLevelNow(0);
	}

	public static void Wait(float seconds)
	{
		// The time is rounded to whole frames, so 1.5 s gives 75 frames. A negative or very small
		// time gives zero or fewer frames, and then no frame runs.
		int frames = (int)Math.Round(seconds / FrameTime);
		for (int i = 0; i < frames; i++)
		{
			Engine.Frame(FrameTime);
		}
	}

	static float Number(string text)
	{
		// The invariant culture always reads "0.5" with a dot, whatever the machine's locale. Text
		// that does not parse throws FormatException, which Run turns into the usage line.
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	/// <summary>Echoes a command line, then runs it.</summary>
	public static void Run(string line)
	{
		line = line.Trim();
		// Blank lines and lines starting with # are skipped without being echoed, so scripts can
		// hold comments.
		if (line.Length == 0 || line.StartsWith("#")) return;
		Console.WriteLine("> " + line);
		string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		try
		{
			switch (words[0])
			{
			case "wait": Wait(Number(words[1])); break;
			case "look": Console.Write(Look()); break;
			// Taking everything after the six characters of "click " keeps spaces inside names
			// such as "Jump Button". A bare "click" throws ArgumentOutOfRangeException, which ends
			// in the usage line.
			case "click": Click(line.Substring(6).Trim()); break;
			// Every word after the method name is joined back into one argument string. With no
			// words left, the argument is null.
			case "send": Send(words[1], words[2], words.Length > 3 ? string.Join(" ", words, 3, words.Length - 3) : null); break;
			case "joystick":
				// The joystick and button commands do nothing unless their object is active.
				// OnScreen prints the reason when it is not.
				if (OnScreen("Joystick") == null) break;
				if (words[1] == "end") EasyJoystick.MoveEnd();
				else EasyJoystick.Move(new Vector2(Number(words[1]), Number(words[2])));
				break;
			case "button":
				// The button name is every word after down/up, so multi-word names work.
				string name = string.Join(" ", words, 2, words.Length - 2);
				if (OnScreen(name) == null) break;
				if (words[1] == "down") EasyButton.Down(name);
				else EasyButton.Up(name);
				break;
			case "mouse":
				Vector3 at = new Vector3(Number(words[2]), Number(words[3]), 0);
				// Any word other than down or up only moves the pointer.
				if (words[1] == "down") Input.PressMouse(at);
				else if (words[1] == "up") Input.ReleaseMouse(at);
				else Input.mousePosition = at;
				break;
			default: Console.WriteLine("unknown command: " + words[0]); break;
			}
		}
		catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException || e is InvalidCastException)
		{
			// Only missing words, unparsable numbers, bad arguments and failed conversions become
			// this usage line. Any other exception propagates to the caller.
			Console.WriteLine("usage: wait S | look | click NAME | send NAME METHOD [ARG] | joystick X Y | joystick end | button down|up NAME | mouse down|move|up X Y");
		}
	}

	static GameObject Find(string name)
	{
		// An active object with the name wins at once. Failing that, the first inactive one found
		// is returned, so Send can still reach hidden screens and popups.
		GameObject inactive = null;
		foreach (GameObject go in Engine.sceneObjects)
		{
			if (go.name != name) continue;
			if (go.activeInHierarchy) return go;
			inactive = inactive ?? go;
		}
		if (inactive == null) Console.WriteLine("no object named " + name);
		return inactive;
	}

	/// <summary>The active object of that name, or null with a line saying it is not on screen.</summary>
	static GameObject OnScreen(string name)
	{
		GameObject go = GameObject.Find(name);
		if (go == null) Console.WriteLine(name + " is not on screen");
		return go;
	}

	/// <summary>Lets one frame pass, so a screen opened just before has started, then clicks as a tap would.</summary>
	static void Click(string name)
	{
		// This is the frame the summary mentions, so a click always advances time by 0.02 s, even
		// when it fails.
		Engine.Frame(FrameTime);
		GameObject go = OnScreen(name);
		if (go == null) return;
		UIButton button = go.GetComponent<UIButton>();
		// A GameObject with no UIButton still gets the OnClick message. Only a UIButton whose
		// isEnabled is false blocks the click.
		if (button != null && !button.isEnabled)
		{
			Console.WriteLine(name + " is disabled");
			return;
		}
		go.SendMessage("OnClick");
	}

	/// <summary>Calls the method on the object's first component that has it, the argument parsed to its type.</summary>
	static void Send(string name, string method, string arg)
	{
		GameObject go = Find(name);
		if (go == null) return;
		foreach (Component c in go.GetComponents(typeof(Component)))
		{
			MethodInfo m = Engine.FindMethod(c.GetType(), method);
			if (m == null) continue;
			ParameterInfo[] ps = m.GetParameters();
			object value = null;
			if (ps.Length == 1)
			{
				Type type = ps[0].ParameterType;
				// Enum parameters are parsed by member name. Other types go through
				// Convert.ChangeType, so a missing argument for an int parameter throws
				// InvalidCastException and ends in the usage line.
				value = type.IsEnum ? Enum.Parse(type, arg) : Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
			}
			Engine.Call(c, method, value);
			return;
		}
		Console.WriteLine(name + " has no method " + method);
	}

	static void Describe(GameObject go, int depth, StringBuilder text)
	{
		// An inactive object hides its whole subtree, because its children are never visited.
		if (!go.activeInHierarchy) return;
		// Each nesting level adds two spaces of indentation, so the tree shape shows in the text.
		text.Append(new string(' ', depth * 2) + go.name + " " + go.transform.position);
		UILabel label = go.GetComponent<UILabel>();
		// Line breaks inside label and text-mesh text become spaces, which keeps each object on
		// one output line.
		if (label != null) text.Append(" label \"" + label.text.Replace("\n", " ") + "\"");
		TextMesh mesh = go.GetComponent<TextMesh>();
		if (mesh != null) text.Append(" text \"" + mesh.text.Replace("\n", " ") + "\"");
		Light light = go.GetComponent<Light>();
		if (light != null) text.Append(" light " + light.color);
		UISlider slider = go.GetComponent<UISlider>();
		if (slider != null) text.Append(" value " + slider.value.ToString("F2"));
		UIButton button = go.GetComponent<UIButton>();
		if (button != null) text.Append(button.isEnabled ? " enabled" : " disabled");
		DamageManager damage = go.GetComponent<DamageManager>();
		if (damage != null) text.Append(" HP " + damage.HP);
		AudioSource audio = go.GetComponent<AudioSource>();
		if (audio != null && audio.playingClip != null) text.Append(" plays \"" + audio.playingClip.name + "\"");
		text.AppendLine();
		for (int i = 0; i < go.transform.childCount; i++)
		{
			Describe(go.transform.GetChild(i).gameObject, depth + 1, text);
		}
	}

	/// <summary>The screen: level, state, each active object with what it shows, and the game's HUD values.</summary>
	public static string Look()
	{
		StringBuilder text = new StringBuilder();
		StateBase state = GameRoot.instance != null ? GameRoot.instance.currentState : null;
		text.AppendLine("level " + Application.loadedLevel + ", state " + (state != null ? state.GetType().Name : "none") + ", time " + Time.time.ToString("F2"));
		foreach (GameObject go in Engine.sceneObjects)
		{
			// Only root objects start a walk, and Describe reaches the children itself, so each
			// object is printed once.
			if (go.transform.parent == null) Describe(go, 0, text);
		}
		GameState game = GameState.instance;
		// The HUD line is added only while a GameState exists and reports itself active.
		if (game != null && game.isActive)
		{
			text.AppendLine("timeLeft " + game.timeLeft + ", healthPercent " + game.healthPercent.ToString("F2") + ", ammoPercent " + game.ammoPercent.ToString("F2")
				+ ", podTimeLeft " + game.podTimeLeft.ToString("F1") + ", bossHealthPercent " + game.bossHealthPercent.ToString("F2"));
		}
		return text.ToString();
	}
}
