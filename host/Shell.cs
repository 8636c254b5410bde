using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

namespace Host
{
	/// <summary>Reads the host's commands: each stands for a touch, a click, a key or what an inspector does.</summary>
	public class Shell
	{
		readonly TextWriter output;
		public Shell(TextWriter output) { this.output = output; }

		static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

		/// <summary>Runs one command line; false when the host should end.</summary>
		public bool Execute(string line)
		{
			var words = Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToList();
			if (words.Count == 0 || words[0].StartsWith("#")) return true;
			var args = words.Skip(1).ToArray();
			try
			{
				switch (words[0])
				{
					case "load": Engine.LoadScene(args[0]); Engine.Frame(); break;
					case "call": Call(args[0], args.Skip(1).ToArray()); Engine.Frame(); break;
					case "set": SetWidget(FindObject(args[0]), args[1]); Engine.Frame(); break;
					case "put": Put(args[0], args[1]); Engine.Frame(); break;
					case "get": output.WriteLine(Format(Get(args[0]))); break;
					case "axis": Input.SetAxis(args[0], Number(args[1])); break;
					case "button": Input.SetButton(args[0], args[1] == "down"); break;
					case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), args[0])); break;
					case "touch": Input.AddTouch(new Vector2(Number(args[0]), Number(args[1])), new Vector2(Number(args[2]), Number(args[3]))); break;
					case "wait": Engine.Run(Number(args[0])); break;
					case "show": Show(); break;
					case "phone": Application.isMobilePlatform = true; break;
					case "ads": Advertisement.ready = args[0] == "ready"; break;
					case "gizmos": Engine.drawGizmos = args[0] == "on"; break;
					case "quit": return false;
					default: output.WriteLine("unknown command: " + words[0]); break;
				}
			}
			catch (Exception e)
			{
				output.WriteLine("error: " + (e is TargetInvocationException t ? t.InnerException : e).Message);
			}
			return !Application.quitRequested;
		}

		static float Number(string s) => float.Parse(s, Inv);

		/// <summary>An object by name, active ones first; prefabs are not found.</summary>
		public static GameObject FindObject(string name) =>
			Engine.AllObjects.Where(o => o.name == name && o.transform.root.name != "Prefabs").OrderBy(o => o.activeInHierarchy ? 0 : 1).FirstOrDefault()
			?? throw new ArgumentException("no object named " + name);

		static Type FindType(string name) => AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetName().Name is "Game" or "UnityEngine")
			.SelectMany(a => a.GetTypes()).FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t))
			?? throw new ArgumentException("no component type " + name);

		/// <summary>"Object.Component" or, for a component the scene holds once, just "Component".</summary>
		static Component FindComponent(string objectName, string typeName)
		{
			var type = FindType(typeName);
			var c = objectName == null ? Engine.AllObjects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent(type)).FirstOrDefault(x => x != null) : FindObject(objectName).GetComponent(type);
			return c ?? throw new ArgumentException("no " + typeName + (objectName == null ? "" : " on " + objectName));
		}

		/// <summary>Splits "[Object.]Component.member[.member...]" into the component and the member path.</summary>
		static (Component, string[]) Target(string path, bool objectFirst)
		{
			var parts = path.Split('.');
			return objectFirst ? (FindComponent(parts[0], parts[1]), parts.Skip(2).ToArray()) : (FindComponent(null, parts[0]), parts.Skip(1).ToArray());
		}

		void Call(string path, string[] args)
		{
			var (c, rest) = Target(path, path.Count(ch => ch == '.') == 2);
			var method = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).FirstOrDefault(m => m.Name == rest[0] && m.GetParameters().Length == args.Length)
				?? throw new ArgumentException($"{c.GetType().Name} has no {rest[0]} taking {args.Length} arguments");
			// a ref parameter is given as a value of its element type
			var values = method.GetParameters().Select((p, i) => Parse(args[i], p.ParameterType.IsByRef ? p.ParameterType.GetElementType() : p.ParameterType)).ToArray();
			var result = method.Invoke(c, values);
			if (method.ReturnType != typeof(void)) output.WriteLine(Format(result));
		}

		static MemberInfo Member(Type type, string name) =>
			(MemberInfo)Build.Field(type, name) ?? type.GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
			?? throw new ArgumentException($"{type.Name} has no {name}");

		static object Read(object target, string name) => Member(target.GetType(), name) switch
		{
			FieldInfo f => f.GetValue(target),
			PropertyInfo p => p.GetValue(target),
			_ => null
		};

		static object Get(string path)
		{
			var (c, rest) = Target(path, true);
			return rest.Aggregate((object)c, Read);
		}

		static void Put(string path, string value)
		{
			var (c, rest) = Target(path, true);
			object holder = rest.Take(rest.Length - 1).Aggregate((object)c, Read);
			switch (Member(holder.GetType(), rest.Last()))
			{
				case FieldInfo f: f.SetValue(holder, Parse(value, f.FieldType)); break;
				case PropertyInfo p: p.SetValue(holder, Parse(value, p.PropertyType)); break;
			}
		}

		static void SetWidget(GameObject go, string value)
		{
			if (go.GetComponent<Toggle>() is Toggle t) t.isOn = bool.Parse(value);
			else if (go.GetComponent<Slider>() is Slider s) s.value = Number(value);
			// any other object is shown or hidden, as a close button does
			else go.SetActive(bool.Parse(value));
		}

		static object Parse(string s, Type type)
		{
			if (type == typeof(string)) return s;
			if (type == typeof(bool)) return bool.Parse(s);
			if (type.IsEnum) return Enum.Parse(type, s);
			if (type == typeof(Vector3) || type == typeof(Vector2))
			{
				var n = s.Split(',').Select(Number).ToArray();
				var v = new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0);
				return type == typeof(Vector3) ? v : (object)(Vector2)v;
			}
			if (type == typeof(Quaternion)) return Quaternion.Euler((Vector3)Parse(s, typeof(Vector3)));
			if (type == typeof(GameObject)) return FindObject(s);
			if (typeof(Component).IsAssignableFrom(type)) return FindObject(s).GetComponent(type);
			if (type == typeof(LayerMask)) return (LayerMask)int.Parse(s, Inv);
			return Convert.ChangeType(s, type, Inv);
		}

		public static string Format(object v) => v switch
		{
			null => "null",
			float f => f.ToString("0.###", Inv),
			double d => d.ToString("0.###", Inv),
			Vector3 p => $"{Format(p.x)},{Format(p.y)},{Format(p.z)}",
			Vector2 p => $"{Format(p.x)},{Format(p.y)}",
			Quaternion q => Format(q.eulerAngles),
			Color c => $"{Format(c.r)},{Format(c.g)},{Format(c.b)},{Format(c.a)}",
			UnityEngine.Object o => o ? o.name : "null",
			string s => s,
			IEnumerable e => "[" + string.Join(" ", e.Cast<object>().Select(Format)) + "]",
			_ => Convert.ToString(v, Inv)
		};

		/// <summary>The active panels and UI values, then the world's objects with their positions.</summary>
		void Show()
		{
			output.WriteLine($"time {Format(Time.time)} s, timeScale {Format(Time.timeScale)}");
			// effects and other objects without health that share a name are counted, not listed
			foreach (var group in Engine.AllObjects.Where(o => o.transform.parent == null && o.activeInHierarchy).GroupBy(o => o.name).ToArray())
				foreach (var root in group)
				{
					if (root.name == "Canvas") { ShowUI(root.transform, 0); continue; }
					var health = root.GetComponent<MobileFPS.IDamageable>();
					if (health == null && group.Count() > 1) { output.WriteLine($"{root.name} x{group.Count()}"); break; }
					output.WriteLine($"{root.name} at {Format(root.transform.position)}" + (health != null ? $" health {Format(health.health)}" : ""));
				}
		}

		void ShowUI(Transform t, int depth)
		{
			var go = t.gameObject;
			string value = go.GetComponent<Text>() is Text text ? $": \"{text.text}\"" :
				go.GetComponent<Toggle>() is Toggle toggle ? ": " + (toggle.isOn ? "on" : "off") :
				go.GetComponent<Slider>() is Slider slider ? ": " + Format(slider.value) :
				go.GetComponent<Button>() is Button button && !button.interactable ? " (not interactable)" :
				go.GetComponent<Image>() is Image image && image.sprite ? $" [{image.sprite.name}]" : "";
			output.WriteLine(new string(' ', depth * 2) + go.name + value);
			foreach (Transform child in t)
				if (child.gameObject.activeSelf) ShowUI(child, depth + 1);
		}
	}
}
