// Stand-in for the engine's runtime services: time, input (set by the host), application and scene
// loading, screen, cursor, quality, PlayerPrefs kept in a file, Debug and Gizmos that log, cameras,
// lights, renderers, particle systems, navigation agents and audio that logs each clip played.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float timeScale = 1;
		public static float fixedDeltaTime = 0.02f;
		public static float unscaledDeltaTime = 1f / 60;
		public static int frameCount { get; internal set; }
		internal static float frameDelta;
		internal static bool inFixedStep;
		public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDelta;
	}

	public enum KeyCode { None, Escape }

	public struct Touch
	{
		public Vector2 position, deltaPosition;
	}

	/// <summary>Axes and held buttons stay as the host sets them; button presses, keys and touches last one frame
	/// (a touch lasts until a frame with a physics step, so fixed-step readers see it).</summary>
	public static class Input
	{
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly HashSet<string> held = new HashSet<string>(), pressed = new HashSet<string>();
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static readonly List<Touch> current = new List<Touch>();

		public static float GetAxis(string name) => axes.TryGetValue(name, out var v) ? v : 0;
		public static bool GetButton(string name) => held.Contains(name);
		public static bool GetButtonDown(string name) => pressed.Contains(name);
		public static bool GetKey(KeyCode key) => keys.Contains(key);
		public static Touch[] touches => current.ToArray();

		public static void SetAxis(string name, float value) => axes[name] = value;
		public static void SetButton(string name, bool down)
		{
			if (down) { held.Add(name); pressed.Add(name); }
			else held.Remove(name);
		}
		public static void PressKey(KeyCode key) => keys.Add(key);
		public static void AddTouch(Vector2 position, Vector2 delta) => current.Add(new Touch { position = position, deltaPosition = delta });

		internal static void EndFrame(bool fixedRan)
		{
			pressed.Clear(); keys.Clear();
			if (fixedRan) current.Clear();
		}
		internal static void Reset() { axes.Clear(); held.Clear(); EndFrame(true); }
	}

	public static class Application
	{
		/// <summary>
		/// Settable here, unlike Unity, where isMobilePlatform is read-only and reports the running
		/// platform.
		/// </summary>
		public static bool isMobilePlatform { get; set; }
		public static int loadedLevel { get; internal set; }
		/// <summary>Set by Quit; the host ends when it sees it.</summary>
		public static bool quitRequested { get; internal set; }
		public static void Quit() { quitRequested = true; Engine.Log("[app] quit"); }
		/// <summary>Loads at the end of the frame, as the engine does.</summary>
		public static void LoadLevel(string name) => Engine.pendingLoad = name;
		public static void LoadLevel(int index) => Engine.pendingLoad = Engine.SceneName(index);
	}

	public static class Screen
	{
		/// <summary>
		/// Plain fields fixed at 1280 by 720 that anyone can set, unlike Unity, where width and
		/// height are read-only and follow the window or device.
		/// </summary>
		public static int width = 1280;
		public static int height = 720;
	}

	public enum CursorLockMode { None, Locked, Confined }
	public static class Cursor
	{
		public static CursorLockMode lockState;
		public static bool visible = true;
	}

	public static class QualitySettings
	{
		static int level;
		public static int GetQualityLevel() => level;
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = index;
	}

	/// <summary>Kept in a text file (one "type key value" line each); tests point path at their own file.</summary>
	public static class PlayerPrefs
	{
		static string _path = "PlayerPrefs.txt";
		static Dictionary<string, object> values;

		public static string path { get => _path; set { _path = value; values = null; } }

		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, object>();
				if (File.Exists(_path))
					foreach (var parts in File.ReadAllLines(_path).Select(l => l.Split('\t')).Where(p => p.Length == 3))
						values[parts[1]] = parts[0] == "int" ? int.Parse(parts[2]) : parts[0] == "float" ? float.Parse(parts[2], CultureInfo.InvariantCulture) : (object)parts[2];
				return values;
			}
		}

		static void Save() => File.WriteAllLines(_path, Values.Select(p =>
			(p.Value is int ? "int" : p.Value is float ? "float" : "string") + "\t" + p.Key + "\t" + Convert.ToString(p.Value, CultureInfo.InvariantCulture)));

		static T Get<T>(string key, T defaultValue) => Values.TryGetValue(key, out var v) && v is T t ? t : defaultValue;
		static void Set(string key, object value)
		{
			if (Values.TryGetValue(key, out var old) && old.Equals(value)) return;
			Values[key] = value;
			// Every change is written to the file at once, unlike Unity, which writes to disk on
			// PlayerPrefs.Save or when the application quits; setting a value equal to the stored
			// one skips the write.
			Save();
		}

		public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
		public static float GetFloat(string key, float defaultValue = 0) => Get(key, defaultValue);
		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetFloat(string key, float value) => Set(key, value);
		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static void DeleteAll() { Values.Clear(); Save(); }
	}

	public static class Debug
	{
		public static void Log(object message) => Engine.Log("[debug] " + message);
		public static void LogWarning(object message) => Engine.Log("[warning] " + message);
		public static void LogError(object message) => Engine.Log("[error] " + message);
		public static void LogException(Exception e) => Engine.Log("[exception] " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n').FirstOrDefault()?.Trim());
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) => Engine.Log($"[debug] ray from {start} along {dir}");
	}

	public static class Gizmos
	{
		public static Color color = Color.white;
		public static Matrix4x4 matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one);
		public static void DrawRay(Vector3 from, Vector3 direction) => Engine.Log($"[gizmo] ray from {from} along {direction} {color}");
		public static void DrawCube(Vector3 center, Vector3 size) =>
			Engine.Log($"[gizmo] cube at {matrix.MultiplyPoint(center)} size {Vector3.Scale(matrix.lossyScale, size)} {color}");
	}

	public class Sprite : Object { }

	public class Renderer : Component { public bool enabled = true; }
	public class MeshRenderer : Renderer { }
	public class Light : Behaviour { }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public static Camera main => Engine.Active<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

		public Ray ScreenPointToRay(Vector3 p)
		{
			float tan = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2), aspect = (float)Screen.width / Screen.height;
			var local = new Vector3((p.x / Screen.width * 2 - 1) * tan * aspect, (p.y / Screen.height * 2 - 1) * tan, 1);
			return new Ray(transform.position, transform.rotation * local);
		}
	}

	/// <summary>While playing, sends OnParticleCollision (to its own object) for what its forward ray hits, hitsPerSecond times a second.</summary>
	public class ParticleSystem : Component
	{
		public float hitsPerSecond = 4;
		public float range = 6;
		[NonSerialized] bool playing;
		[NonSerialized] float sinceHit;
		public bool isPlaying => playing;
		public void Play() { playing = true; Engine.Log("[particles] " + name + " play"); }
		public void Stop() { if (playing) Engine.Log("[particles] " + name + " stop"); playing = false; }

		internal void Step(float dt)
		{
			if (!playing || dt <= 0) return;
			sinceHit += dt;
			if (sinceHit < 1 / hitsPerSecond) return;
			sinceHit = 0;
			// Each shot takes only the first non-trigger collider on one forward ray within range,
			// unlike Unity particles, which collide one particle at a time and only when collision
			// is turned on.
			if (Physics.Raycast(new Ray(transform.position, transform.forward), out var hit, range, -1, QueryTriggerInteraction.Ignore))
				SendMessage("OnParticleCollision", hit.collider.gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
			new AudioClip { name = name, length = (float)lengthSamples / frequency };
	}

	public static class AudioListener
	{
		public static float volume = 1;
		public static bool pause;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;
		public bool mute;
		public bool loop;
		[NonSerialized] float endTime = -1;
		public bool isPlaying => clip && (loop ? endTime >= 0 : Time.time < endTime);

		public void Play()
		{
			endTime = Time.time + (clip ? clip.length / Math.Max(pitch, 0.01f) : 0);
			Played(clip, volume);
		}
		public void Stop() => endTime = -1;
		public void PlayOneShot(AudioClip clip, float volumeScale = 1) => Played(clip, volume * volumeScale);

		void Played(AudioClip c, float v) => Engine.Log($"[sound] {(c ? c.name : "(no clip)")} from {name}" +
			(v != 1 ? $" volume {v:0.##}" : "") + (pitch != 1 ? $" pitch {pitch:0.###}" : "") + (mute ? " (muted)" : ""));

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1) =>
			Engine.Log($"[sound] {(clip ? clip.name : "(no clip)")} at {position}");
	}
}

namespace UnityEngine.AI
{
	/// <summary>Walks straight to its destination over the ground at its speed, facing where it goes.</summary>
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		public float stoppingDistance;
		[NonSerialized] public Vector3 velocity;
		[NonSerialized] Vector3 target;
		[NonSerialized] bool hasPath, stopped;
		public Vector3 destination => target;
		public float remainingDistance => hasPath ? Flat(target - transform.position).magnitude : 0;

		static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0, v.z);
		/// <summary>
		/// Always accepts the destination and returns true, unlike Unity, which returns false when
		/// the path request cannot be made; the agent then walks a straight line with no navigation
		/// mesh.
		/// </summary>
		public bool SetDestination(Vector3 target) { this.target = target; hasPath = true; return true; }
		public void Stop() { stopped = true; velocity = Vector3.zero; }
		public void Resume() => stopped = false;

		internal void Step(float dt)
		{
			if (!hasPath || stopped || dt <= 0) return;
			var to = Flat(target - transform.position);
			float step = Math.Min(speed * dt, to.magnitude - stoppingDistance);
			if (step <= 0) { velocity = Vector3.zero; return; }
			velocity = to.normalized * speed;
			transform.position += to.normalized * step;
			transform.rotation = Quaternion.LookRotation(to);
		}
	}
}
