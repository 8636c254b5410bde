// Stand-in for the engine's animation: an Animator whose states are the clips of its controller,
// chosen by trigger name, with parameters kept and clip curves that move child transforms.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips = new AnimationClip[0];
	}

	public struct Keyframe
	{
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys;
		public AnimationCurve() { keys = new Keyframe[0]; }
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
		public float Evaluate(float time)
		{
			if (keys.Length == 0) return 0;
			if (time <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
				if (time <= keys[i].time)
					return Mathf.Lerp(keys[i - 1].value, keys[i].value, (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
			return keys[keys.Length - 1].value;
		}
	}

	public class AnimationClip : Object
	{
		public float length = 1f;
		internal readonly List<(string path, string property, AnimationCurve curve)> curves = new List<(string, string, AnimationCurve)>();
		/// <summary>Only "localPosition.x|y|z" curves of Transforms are played.</summary>
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve) => curves.Add((relativePath, propertyName, curve));
	}

	public struct AnimatorStateInfo
	{
		internal AnimationClip clip;
		internal float time;
		public float length => clip ? clip.length : 0;
		public float normalizedTime => clip ? time / clip.length : 0;
		public bool IsName(string name) => clip && clip.name == name;
	}

	public struct AnimatorClipInfo
	{
		public AnimationClip clip { get; internal set; }
		public float weight => 1;
	}

	public class Animator : Behaviour
	{
		static readonly Dictionary<int, string> hashes = new Dictionary<int, string>();
		public RuntimeAnimatorController runtimeAnimatorController;
		[NonSerialized] readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		[NonSerialized] AnimationClip current;
		[NonSerialized] float time;
		[NonSerialized] public Vector3 lookAtPosition;
		[NonSerialized] public float lookAtWeight;

		AnimationClip state => current ? current : current = runtimeAnimatorController?.animationClips.FirstOrDefault();

		public static int StringToHash(string name) { int h = name.GetHashCode(); hashes[h] = name; return h; }

		public void SetTrigger(string name)
		{
			parameters[name] = true;
			var clip = runtimeAnimatorController?.animationClips.FirstOrDefault(c => c.name == name);
			if (clip) { current = clip; time = 0; }
		}
		public void SetFloat(string name, float value) => parameters[name] = value;
		public void SetFloat(int hash, float value) => parameters[hashes[hash]] = value;
		public void SetFloat(string name, float value, float dampTime, float deltaTime) => parameters[name] = value;
		public void SetBool(string name, bool value) => parameters[name] = value;
		public float GetFloat(string name) => parameters.TryGetValue(name, out var v) && v is float f ? f : 0;
		public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;

		public bool IsInTransition(int layer) => false;
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { clip = state, time = time };
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layer) => default;
		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layer) => state ? new[] { new AnimatorClipInfo { clip = state } } : new AnimatorClipInfo[0];
		public AnimatorClipInfo[] GetNextAnimatorClipInfo(int layer) => new AnimatorClipInfo[0];

		public void SetLookAtWeight(float weight, float bodyWeight, float headWeight) => lookAtWeight = weight;
		public void SetLookAtPosition(Vector3 position) => lookAtPosition = position;

		internal void Step(float dt)
		{
			if (!enabled || !state) return;
			time += dt;
			foreach (var (path, property, curve) in state.curves)
			{
				var target = path.Split('/').Aggregate(transform, (t, n) => t ? t.Find(n) : null);
				if (!target) continue;
				var p = target.localPosition;
				float v = curve.Evaluate(Math.Min(time, state.length));
				if (property.EndsWith("x")) p.x = v; else if (property.EndsWith("y")) p.y = v; else p.z = v;
				target.localPosition = p;
			}
		}
	}
}
