// The engine's part of a run: a fresh start of the game's scene, typed commands (button clicks, widget values,
// HUD touches, waiting), and a print of what the screen shows. No game logic lives here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public class Host
{
	public Scene scene;
	public HighScoreServer server;
	int touchId = 10;

	public static Host Start(string prefsFile = null)
	{
		Host host = new Host();
		// the device's locale: en-US with two decimal digits
		System.Globalization.CultureInfo.DefaultThreadCurrentCulture = new System.Globalization.CultureInfo("en-US");
		System.Globalization.CultureInfo.DefaultThreadCurrentCulture.NumberFormat.NumberDecimalDigits = 2;
		System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.DefaultThreadCurrentCulture;
		host.server = HighScoreServer.Start();
		EngineLoop.Reset();
		EngineLoop.PrefsFile = prefsFile;
		host.Load();
		return host;
	}

	// A new start of the game on the same device: the saved progress stays, everything else is fresh.
	public void Restart()
	{
		EngineLoop.Reset(true);
		Load();
	}

	void Load()
	{
		ResetGameStatics();
		scene = Scene.Build(server.Url);
		EngineLoop.Step();
	}

	public void Stop()
	{
		server.Stop();
	}

	static Dictionary<FieldInfo, object> initial;

	// A process start: the scripts' static fields hold their initial values again (taken before the first start).
	static void ResetGameStatics()
	{
		if (initial == null)
		{
			initial = new Dictionary<FieldInfo, object>();
			foreach (Type t in typeof(MainController).Assembly.GetTypes())
				if (!t.ContainsGenericParameters)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsLiteral && !f.IsInitOnly)
							initial[f] = f.GetValue(null) is Array a ? a.Clone() : f.GetValue(null);
		}
		foreach (KeyValuePair<FieldInfo, object> v in initial)
			v.Key.SetValue(null, v.Value is Array a ? a.Clone() : v.Value);
	}

	// Runs one typed command; false after quit.
	public bool Execute(string line)
	{
		string[] words = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		string verb = words[0];
		string arg = words.Length > 1 ? words[1].Trim() : null;
		switch (verb)
		{
			case "quit":
				EngineLoop.Quit();
				return false;
			case "wait":
				EngineLoop.Run(float.Parse(arg));
				return true;
			case "hold":
				EngineLoop.Press(TouchId(arg), ScreenPoint(Find(arg)));
				break;
			case "release":
				EngineLoop.Release(TouchId(arg));
				break;
			case "tap":
				EngineLoop.Press(TouchId(arg), ScreenPoint(Find(arg)));
				EngineLoop.Step();
				EngineLoop.Release(TouchId(arg));
				break;
			case "set":
				SetWidget(arg);
				break;
			case "paint":
				Paint(arg);
				break;
			default:
				Click(verb, arg);
				break;
		}
		EngineLoop.FlushDestroyed();
		EngineLoop.Step();
		return true;
	}

	int TouchId(string name)
	{
		return Math.Abs(name.GetHashCode() % 1000) + touchId;
	}

	static Vector2 ScreenPoint(GameObject go)
	{
		GUITexture t = go.GetComponent<GUITexture>();
		if (t)
			return t.GetScreenRect().center;
		Vector3 p = Camera.main.WorldToScreenPoint(go.transform.position);
		return new Vector2(p.x, p.y);
	}

	// The object a button passes: the active one of that name, preferring the open menu.
	public GameObject Find(string name)
	{
		GameObject[] all = UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(g => g.name == name && g.activeInHierarchy).ToArray();
		int open = Values.menuIndex;
		GameObject menu = open >= 0 && open < scene.main.menues.Length ? scene.main.menues[open] : null;
		GameObject inMenu = all.FirstOrDefault(g => menu && Under(g.transform, menu.transform));
		return inMenu ? inMenu : all.FirstOrDefault();
	}

	static bool Under(Transform t, Transform parent)
	{
		for (; t; t = t.parent)
			if (t == parent)
				return true;
		return false;
	}

	// A widget value set by the player: "set NAME VALUE" (scroll bar / slider, toggle, text input).
	void SetWidget(string arg)
	{
		string[] p = arg.Split(new[] { ' ' }, 2);
		GameObject go = Find(p[0]);
		string value = p.Length > 1 ? p[1] : string.Empty;
		if (go.GetComponent<UIProgressBar>())
			go.GetComponent<UIProgressBar>().value = float.Parse(value);
		else if (go.GetComponent<UIToggle>())
			go.GetComponent<UIToggle>().value = value == "1" || value == "true";
		else
			go.GetComponent<UIInput>().value = value;
	}

	// The colour picker puts the picked colour on the current car's body.
	void Paint(string arg)
	{
		float[] c = arg.Split(' ').Select(float.Parse).ToArray();
		Values.car.GetComponent<BrakeLights>().CarMaterial.color = new Color(c[0], c[1], c[2]);
	}

	// A button click: the handler on the passed object, else on MainController, the camera's other scripts or any
	// active script; "Script.Handler" names the script.
	void Click(string handler, string arg)
	{
		GameObject target = arg != null ? Find(arg) : null;
		string script = handler.Contains('.') ? handler.Substring(0, handler.IndexOf('.')) : null;
		handler = handler.Substring(handler.IndexOf('.') + 1);
		var owners = (target ? target.GetComponents<MonoBehaviour>() : new MonoBehaviour[0])
			.Concat(new MonoBehaviour[] { scene.main })
			.Concat(scene.camera.GetComponents<MonoBehaviour>())
			.Concat(UnityEngine.Object.FindObjectsOfType<MonoBehaviour>());
		foreach (MonoBehaviour mb in owners)
		{
			MethodInfo m = mb.GetType().GetMethod(handler, BindingFlags.Public | BindingFlags.Instance);
			if (m == null || !mb.gameObject.activeInHierarchy || script != null && mb.GetType().Name != script)
				continue;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = new object[ps.Length];
			if (ps.Length == 1)
				args[0] = Argument(ps[0].ParameterType, arg, target);
			m.Invoke(mb, args);
			if (ps.Length == 1 && args[0] is GameObject passed && passed != target)
				UnityEngine.Object.Destroy(passed);
			return;
		}
		throw new ArgumentException("no handler " + handler);
	}

	static object Argument(Type type, string arg, GameObject target)
	{
		if (type == typeof(GameObject))
			return target ? target : new GameObject(arg);
		if (type == typeof(string))
			return arg;
		if (type == typeof(bool))
			return arg == "1" || arg == "true";
		return Convert.ChangeType(arg, type, System.Globalization.CultureInfo.InvariantCulture);
	}

	// What the screen shows: the open menu, the message line, the money and the visible labels.
	public string State()
	{
		StringBuilder sb = new StringBuilder();
		sb.Append("menu: ").Append(Values.menuIndex).Append('\n');
		GameObject msg = scene.main.Message;
		sb.Append("message: ").Append(msg.activeInHierarchy ? Plain(msg.GetComponent<UILabel>().text) : string.Empty).Append('\n');
		sb.Append("money: ").Append(Values.money).Append('\n');
		foreach (UILabel l in UnityEngine.Object.FindObjectsOfType<UILabel>())
			if (l.gameObject != msg && l.enabled && l.gameObject.activeInHierarchy && !string.IsNullOrEmpty(l.text))
				sb.Append("  ").Append(l.name).Append(": ").Append(Plain(l.text)).Append('\n');
		Camera cam = Camera.main;
		foreach (TextMesh t in UnityEngine.Object.FindObjectsOfType<TextMesh>())
		{
			Vector3 p = cam.WorldToScreenPoint(t.transform.position);
			bool onScreen = p.z > 0 && p.z < cam.farClipPlane && p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height;
			if (onScreen && t.gameObject.activeInHierarchy && !string.IsNullOrEmpty(t.text))
				sb.Append("  ").Append(t.name).Append(": ").Append(Plain(t.text)).Append('\n');
		}
		return sb.ToString();
	}

	// NGUI colour tags ([99ff00], [-]) stripped, lines joined.
	public static string Plain(string text)
	{
		return Regex.Replace(text ?? string.Empty, @"\[([0-9a-fA-F]{6}|-)\]", string.Empty).Replace("\n", " | ");
	}
}
