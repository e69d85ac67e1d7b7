// Unity's part of the start: the first scene (the bootstrap prefab), the frame loop, touches, keys and pauses from stdin.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program
{
	/// <summary>
	/// The bootstrap instance; Show prints its active direct children that carry no Canvas.
	/// </summary>
	private static GameObject s_scene;

	public static void Main()
	{
		// The bootstrap is built and one frame stepped before any command is read, so its scripts
		// have started when the first command arrives.
		s_scene = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Bootstrap"));
		EngineHost.Step();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			// Drops a '#' comment at line start or after whitespace, then splits on spaces and
			// discards empty words; "down 1.5 2 # tap" gives ["down","1.5","2"], and a
			// comment-only line gives none.
			string[] words = Regex.Replace(line, @"(^|\s)#.*", "").Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
			{
				continue;
			}
			switch (words[0])
			{
				case "frames": EngineHost.Step(int.Parse(words[1])); break;
				case "down": EngineHost.PointerDown(Float(words[1]), Float(words[2])); break;
				case "move": EngineHost.PointerMove(Float(words[1]), Float(words[2])); break;
				case "up": EngineHost.PointerUp(); break;
				case "key": EngineHost.KeyDown(Enum.Parse<KeyCode>(words[1])); break;
				case "pause": EngineHost.ApplicationPause(true); break;
				case "resume": EngineHost.ApplicationPause(false); break;
				case "offline": EngineHost.SetInternetReachability(NetworkReachability.NotReachable); break;
				case "online": EngineHost.SetInternetReachability(NetworkReachability.ReachableViaLocalAreaNetwork); break;
				case "press": Press(words[1], words.Skip(2).ToArray()); break;
				case "show": Show(); break;
				// Quits and returns at once; when input ends, the loop exits and the app quits
				// below instead.
				case "quit": EngineHost.ApplicationQuit(); return;
				default: Console.WriteLine("unknown command: " + words[0]); break;
			}
		}
		EngineHost.ApplicationQuit();
	}

	/// <summary>
	/// Invariant culture, so "1.5" parses the same under any locale.
	/// </summary>
	private static float Float(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	// As a button's onClick wired in the editor: a public method of the active instance of a type (Type#N: the N-th).
	private static void Press(string target, string[] args)
	{
		int dot = target.LastIndexOf('.');
		string[] typeAndNumber = target.Substring(0, dot).Split('#');
		string typeName = typeAndNumber[0];
		// With no "#N" the first instance is used; a non-numeric N gives 0, so
		// ElementAtOrDefault(-1) finds nothing and "nothing to press" is printed.
		int number = typeAndNumber.Length == 1 ? 1 : int.TryParse(typeAndNumber[1], out int n) ? n : 0;
		// Types are searched only in the assembly of Core.Utils.BaseBehaviour, by full or short
		// name.
		Type type = typeof(Core.Utils.BaseBehaviour).Assembly.GetTypes().FirstOrDefault(t => t.FullName == typeName || t.Name == typeName);
		Object instance = type == null ? null : Object.FindObjectsOfType<Component>().Where(type.IsInstanceOfType).ElementAtOrDefault(number - 1);
		// The first public method with that name and the same number of parameters as the given
		// words is chosen; "Type#2.Method" picks the second matching component.
		MethodInfo method = instance == null ? null : type.GetMethods().FirstOrDefault(m => m.Name == target.Substring(dot + 1) && m.GetParameters().Length == args.Length);
		if (method == null)
		{
			Console.WriteLine("nothing to press: " + target);
			return;
		}
		ParameterInfo[] ps = method.GetParameters();
		object[] values = new object[args.Length];
		for (int i = 0; i < args.Length; i++)
		{
			Type p = ps[i].ParameterType;
			// Enum parameters take a member name; others are converted with invariant culture.
			values[i] = p.IsEnum ? Enum.Parse(p, args[i]) : Convert.ChangeType(args[i], p, CultureInfo.InvariantCulture);
		}
		try
		{
			method.Invoke(instance, values);
		}
		catch (TargetInvocationException e)
		{
			// Exceptions thrown by the pressed method arrive wrapped; only the inner one is logged
			// and the run goes on.
			Debug.LogException(e.InnerException);
		}
	}

	private static void Show()
	{
		// Only canvases with no canvas above them are walked, so a nested canvas prints once,
		// inside its parent's tree.
		foreach (Canvas canvas in Object.FindObjectsOfType<Canvas>().Where(c => c.transform.parent == null || c.transform.parent.GetComponentInParent<Canvas>() == null))
		{
			Show(canvas.transform, "");
		}
		foreach (Transform board in s_scene.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf && t.GetComponent<Canvas>() == null))
		{
			Show(board, "");
		}
		foreach (string drawn in EngineHost.DrawnGUI)
		{
			Console.WriteLine("IMGUI " + drawn);
		}
	}

	private static void Show(Transform t, string indent)
	{
		UnityEngine.UI.Text text = t.GetComponent<UnityEngine.UI.Text>();
		TMPro.TMP_Text tmp = t.GetComponent<TMPro.TMP_Text>();
		string words = text != null ? text.text : tmp != null ? tmp.text : null;
		// A position is printed only for a plain Transform whose position differs from its
		// parent's.
		string at = t is RectTransform || t.position == t.parent.position ? "" : string.Format(CultureInfo.InvariantCulture, " ({0:0.##}, {1:0.##})", t.position.x, t.position.y);
		Console.WriteLine(indent + t.name + at + (string.IsNullOrEmpty(words) ? "" : ": \"" + words + "\""));
		foreach (Transform child in t)
		{
			// Inactive children are skipped along with their whole subtree.
			if (child.gameObject.activeSelf)
			{
				Show(child, indent + "  ");
			}
		}
	}
}
