// Stand-ins for the outside services the scripts call: the social platform (a signed-in local user
// that keeps what is reported), the ad SDKs (an ad is ready and finishes unless told otherwise), the
// shop's funds store (kept in PlayerPrefs), the floating HUD text plug-in (logs its texts) and the
// cross-platform input wrapper (reads Input).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;

namespace UnityEngine
{
	public class LocalUser { public bool authenticated = true; }

	public static class Social
	{
		public static LocalUser localUser = new LocalUser();
		public static readonly Dictionary<string, double> achievements = new Dictionary<string, double>();
		public static readonly Dictionary<string, long> scores = new Dictionary<string, long>();

		public static void ReportProgress(string id, double progress, Action<bool> callback)
		{
			achievements[id] = progress;
			Engine.Log($"[social] achievement {id} {progress}%");
			callback(true);
		}
		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			scores[board] = score;
			Engine.Log($"[social] score {score} on {board}");
			callback(true);
		}
		public static void ShowAchievementsUI() => Engine.Log("[social] achievements: " + string.Join(", ", achievements.Select(a => $"{a.Key} {a.Value}%")));
		public static void ShowLeaderboardUI() => Engine.Log("[social] leaderboard: " + string.Join(", ", scores.Select(s => $"{s.Key} {s.Value}")));
	}
}

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }
	public class ShowOptions { public Action<ShowResult> resultCallback; }

	public static class Advertisement
	{
		/// <summary>The host or a test clears this to run the no-ad branches.</summary>
		public static bool ready = true;
		public static bool IsReady() => ready;
		public static void Show(string placement, ShowOptions options)
		{
			Engine.Log($"[ad] {placement} watched to the end");
			options?.resultCallback?.Invoke(ShowResult.Finished);
		}
	}
}

public class Ads
{
	static readonly Ads instance = new Ads();
	public static Ads GetInstance() => instance;
	public void ShowInterstitialFirst() => Engine.Log("[ad] interstitial");
	public void ShowVideoFirst() => Engine.Log("[ad] video");
}

public enum bl_Guidance { Up, Down, Left, Right }

public class bl_HUDText : MonoBehaviour
{
	public void NewText(string text, Transform target, Color color, int size, bl_Guidance guidance) =>
		Engine.Log($"[hud] {text} at {target.name}");
}

namespace SIS
{
	public static class DBManager
	{
		public static int GetFunds(string currency) => PlayerPrefs.GetInt(currency);
		public static void SetFunds(string currency, int value) => PlayerPrefs.SetInt(currency, value);
		public static void IncreaseFunds(string currency, int value) => SetFunds(currency, GetFunds(currency) + value);
	}
}

namespace UnityStandardAssets.CrossPlatformInput
{
	public static class CrossPlatformInputManager
	{
		public static float GetAxis(string name) => Input.GetAxis(name);
	}
}
