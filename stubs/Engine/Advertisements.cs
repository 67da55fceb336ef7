// Stand-in for the Unity Ads service (UnityEngine.Advertisements: Advertisement, ShowOptions, ShowResult).
// Not the ad service: no ad is fetched or shown; an ad is ready unless a test's own call (Ready, visible to the
// test project alone) says it is not, and its show ends Finished at once.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		/// <summary>How many ads have been shown in this run.</summary>
		public static int Shown { get; private set; }
		internal static bool Ready = true;
		public static bool IsReady() => Ready;
		public static bool IsReady(string placementId) => Ready;
		public static void Show(string placementId, ShowOptions options)
		{
			Shown++;
			Host.Output("[ad] " + (placementId ?? "video"));
			options?.resultCallback?.Invoke(ShowResult.Finished);
		}
	}
}
