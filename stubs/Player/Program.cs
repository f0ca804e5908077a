// The host: plays the engine's part for the game in src/. It registers the scene builders, loads the
// first scene (the first argument, Logo by default), and runs frames of 1/60 s as the player's
// commands on standard input ask:
//   wait S | tap NAME | drag DX DY [S] | key escape | set NAME VALUE | show | quit
// (NAME may end in #N: the N-th object of that name, for clones of one prefab)
// Standard output is the player's view: scene, sound, url, share, ad and error lines as they happen,
// and what show prints. Logs go to standard error.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class Program
{
	static int Main(string[] args)
	{
		System.Threading.Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		Console.OutputEncoding = new System.Text.UTF8Encoding(false);
		Runtime.Output = Console.Out;
		Application.version = "1.0.0";
		Application.identifier = "com.example.game";
		Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);

		Runtime.RegisterScene("Logo", LogoScene.Build);
		Runtime.RegisterScene("Title", TitleScene.Build);
		Runtime.RegisterScene("Battle", BattleScene.Build);
		Runtime.RegisterScene("AdmobExample", AdmobExampleScene.Build);

		string first = args.Length > 0 ? args[0] : "Logo";
		if (!Runtime.HasScene(first))
		{
			Console.Error.WriteLine("no scene named " + first);
			return 2;
		}
		Runtime.LoadSceneNow(first);

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] p = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (p.Length == 0 || p[0].StartsWith("#")) continue;
			try
			{
				if (!Command(p)) break;
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(line + ": " + e.Message);
			}
		}
		return 0;
	}

	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	/// <summary>Runs one command; false ends the program.</summary>
	static bool Command(string[] p)
	{
		switch (p[0])
		{
			case "quit":
				return false;
			case "wait":
				Runtime.Run(Number(p[1]));
				break;
			case "tap":
				Tap(p[1]);
				Runtime.Step();
				break;
			case "drag":
				Drag(Number(p[1]), Number(p[2]), p.Length > 3 ? Number(p[3]) : 0.5f);
				break;
			case "key":
				if (p[1] != "escape") throw new ArgumentException("only the escape key is known");
				Input.PressKey(KeyCode.Escape);
				Runtime.Step();
				break;
			case "set":
				SetValue(p[1], string.Join(" ", p.Skip(2)));
				Runtime.Step();
				break;
			case "show":
				Show();
				break;
			default:
				throw new ArgumentException("unknown command");
		}
		return true;
	}

	/// <summary>
	/// Live objects named by NAME, or by a path a/b matching the end of their path; NAME#N is the
	/// N-th of them in the hierarchy's order (clones of one prefab share their names).
	/// </summary>
	static IEnumerable<GameObject> Named(string name)
	{
		int hash = name.LastIndexOf('#'), n;
		if (hash > 0 && int.TryParse(name.Substring(hash + 1), out n))
			return NamedAll(name.Substring(0, hash)).Skip(n - 1).Take(1);
		return NamedAll(name);
	}

	static IEnumerable<GameObject> NamedAll(string name)
	{
		string[] parts = name.Split('/');
		foreach (var t in Runtime.Roots().SelectMany(r => r.GetComponentsInChildren<Transform>()))
		{
			Transform c = t;
			bool ok = true;
			for (int i = parts.Length - 1; i >= 0 && ok; i--, c = c == null ? null : c.parent)
				ok = c != null && c.name == parts[i];
			if (ok) yield return t.gameObject;
		}
	}

	static int SortingOrder(GameObject go)
	{
		var c = go.GetComponentInParent<Canvas>();
		return c == null ? 0 : c.sortingOrder;
	}

	static void Tap(string name)
	{
		var buttons = Named(name).Where(g => g.GetComponent<Selectable>() != null).ToList();
		if (buttons.Count == 0) throw new ArgumentException("no button named " + name);
		var target = buttons.Where(EventSystem.CanClick).OrderByDescending(SortingOrder).FirstOrDefault();
		if (target == null || !EventSystem.Click(target))
			Console.Error.WriteLine("tap " + name + ": the button cannot be pressed now");
	}

	static void Drag(float dx, float dy, float seconds)
	{
		Vector2 start = Input.mousePosition;
		int frames = Math.Max(1, (int)Math.Round(seconds / Runtime.FrameTime));
		Input.PointerDown(start);
		Runtime.Step();
		for (int i = 1; i <= frames; i++)
		{
			Input.PointerMove(start + new Vector2(dx, dy) * ((float)i / frames));
			Runtime.Step();
		}
		Input.PointerUp(start + new Vector2(dx, dy));
		Runtime.Step();
	}

	static void SetValue(string name, string value)
	{
		var go = Named(name).FirstOrDefault(g => g.GetComponent<Slider>() != null || g.GetComponent<Dropdown>() != null
			|| g.GetComponent<InputField>() != null || g.GetComponent<Toggle>() != null);
		if (go == null) throw new ArgumentException("no slider, dropdown, toggle or input field named " + name);
		if (!EventSystem.CanClick(go)) throw new ArgumentException(name + " cannot be changed now");
		var slider = go.GetComponent<Slider>();
		var dropdown = go.GetComponent<Dropdown>();
		var toggle = go.GetComponent<Toggle>();
		if (slider != null)
		{
			EventSystem.Press(go);
			slider.value = Number(value);
			EventSystem.Release(go);
		}
		else if (dropdown != null) dropdown.value = (int)Number(value);
		else if (toggle != null) toggle.isOn = value == "1" || value.ToLowerInvariant() == "true" || value == "on";
		else go.GetComponent<InputField>().text = value;
	}

	/// <summary>Each active, enabled text and each button a tap would reach, in the hierarchy's order.</summary>
	static void Show()
	{
		var all = Runtime.Roots().SelectMany(r => r.GetComponentsInChildren<Transform>()).Select(t => t.gameObject).ToList();
		foreach (var go in all)
		{
			foreach (var t in go.GetComponents<Text>())
				if (t.enabled) Runtime.Print("text " + PathName(go) + ": " + t.text.Replace("\r", "").Replace("\n", " / "));
			if (go.GetComponent<Selectable>() != null && EventSystem.CanClick(go))
				Runtime.Print((go.GetComponent<Button>() != null ? "button " : "control ") + PathName(go));
		}
	}

	/// <summary>The shortest end of the object's path that names it alone among the live objects.</summary>
	static string PathName(GameObject go)
	{
		string path = go.name;
		Transform t = go.transform;
		while (t.parent != null && Named(path).Count() > 1)
		{
			t = t.parent;
			path = t.name + "/" + path;
		}
		if (Named(path).Count() > 1) return go.name + "#" + (Named(go.name).ToList().IndexOf(go) + 1);
		return path;
	}
}
