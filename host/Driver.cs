using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Runs the frames and the commands typed or piped to the start program, one a line:
/// send, click, key, type, check, wait, load, press, screen, show, quit.
/// </summary>
public class Driver
{
	readonly Queue<string> commands = new Queue<string>();
	readonly List<Action> afterFrame = new List<Action>();
	float waitUntil;

	public TextWriter Out = Console.Out;
	public bool Quit;

	public void Enqueue(string line) { lock (commands) commands.Enqueue(line); }

	/// <summary>No command is left and no wait holds the next one.</summary>
	public bool Idle { get { lock (commands) return commands.Count == 0 && Time.time >= waitUntil; } }

	/// <summary>Runs the commands that are due, then one frame.</summary>
	public void Tick(float deltaTime)
	{
		while (!Quit && Time.time >= waitUntil)
		{
			string line;
			lock (commands)
			{
				if (commands.Count == 0) break;
				line = commands.Dequeue();
			}
			if (!Execute(line.Trim())) break;
		}
		Engine.Step(deltaTime);
		Action[] actions = afterFrame.ToArray();
		afterFrame.Clear();
		foreach (Action action in actions) action();
	}

	/// <summary>False when the next command has to wait for a frame.</summary>
	bool Execute(string line)
	{
		if (line.Length == 0 || line.StartsWith("#")) return true;
		string[] words = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		string verb = words[0], arg = words.Length > 1 ? words[1] : string.Empty, rest = words.Length > 2 ? words[2] : string.Empty;
		try
		{
			switch (verb)
			{
				case "send":
					string[] message = rest.Split(' ');
					GameObject target = Find(arg);
					target.SendMessage(message[0], message.Length > 1 ? Find(message[1]) : target, SendMessageOptions.DontRequireReceiver);
					return true;
				case "click":
					return Click(Find(arg));
				case "key":
					Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
					return false;
				case "type":
					Find(arg).GetComponent<UIInput>().text = rest;
					return true;
				case "check":
					Find(arg).GetComponent<UICheckbox>().isChecked = rest == "on";
					return true;
				case "wait":
					waitUntil = Time.time + float.Parse(arg, CultureInfo.InvariantCulture);
					return false;
				case "load":
					Application.LoadLevel(arg);
					return true;
				case "press":
					GUI.Press(line.Substring(6));
					return false;
				case "screen":
					Screen.width = int.Parse(arg);
					Screen.height = int.Parse(rest);
					return false;
				case "show":
					Show();
					return true;
				case "quit":
					Quit = true;
					return false;
			}
			Out.WriteLine("? unknown command: " + line);
		}
		catch (Exception e)
		{
			Out.WriteLine("? " + line + ": " + e.Message);
		}
		return true;
	}

	/// <summary>An active object by name or by a path of names.</summary>
	public static GameObject Find(string name)
	{
		GameObject[] all = Engine.Objects.ToArray();
		GameObject found = all.Where(o => o.activeInHierarchy).FirstOrDefault(o => Matches(o, name)) ?? all.FirstOrDefault(o => Matches(o, name));
		if (found == null) throw new ArgumentException("no object named " + name);
		return found;
	}

	static bool Matches(GameObject go, string path)
	{
		string[] names = path.Split('/');
		Transform t = go.transform;
		for (int i = names.Length - 1; i >= 0; i--, t = t.parent)
			if (t == null || t.name != names[i]) return false;
		return true;
	}

	/// <summary>A widget gets NGUI's OnClick; a 3D object a mouse press and release at its place on screen.</summary>
	bool Click(GameObject go)
	{
		BoxCollider box = go.GetComponentsInChildren<BoxCollider>().FirstOrDefault();
		if (box == null)
		{
			go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
			return true;
		}
		Input.MouseDown(0, Camera.main.WorldToScreenPoint(box.transform.position));
		afterFrame.Add(() => Input.MouseUp(0));
		return false;
	}

	/// <summary>Each active panel with the text of its active labels and its active sprites, then what OnGUI drew.</summary>
	public void Show()
	{
		foreach (UIPanel panel in UnityEngine.Object.FindObjectsOfType(typeof(UIPanel)))
		{
			var parts = new List<string>();
			foreach (MonoBehaviour widget in panel.GetComponentsInChildren<MonoBehaviour>())
			{
				if (widget.GetComponentInParentPanel() != panel) continue;
				if (widget is UILabel && ((UILabel)widget).text.Length > 0) parts.Add("\"" + ((UILabel)widget).text + "\"");
				if (widget is UISprite) parts.Add(widget.name + (((UISprite)widget).spriteName.Length > 0 ? "=" + ((UISprite)widget).spriteName : string.Empty));
				if (widget is UIInput) parts.Add(widget.name + "='" + ((UIInput)widget).text + "'");
				if (widget is UIImageButton || widget is UIButton) parts.Add("<" + widget.name + ">");
			}
			Out.WriteLine("[" + panel.name + "] " + string.Join(" ", parts));
		}
		foreach (DrawnControl control in GUI.Drawn) Out.WriteLine("(gui) " + control);
	}
}

static class WidgetExtensions
{
	/// <summary>The nearest panel above the widget.</summary>
	public static UIPanel GetComponentInParentPanel(this Component c)
	{
		for (Transform t = c.transform; t != null; t = t.parent)
		{
			UIPanel panel = t.GetComponent<UIPanel>();
			if (panel != null) return panel;
		}
		return null;
	}
}
