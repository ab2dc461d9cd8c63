// Stand-ins for the plug-ins: two ad services, Unity Ads and Prime31's AdMob (there is no ad
// network here; each counts the ads that it shows), and Play Games, whose namespaces alone are named.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Finished
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static int shown;
		// How the next rewarded video ends; set by its caller beforehand, Failed where none was set.
		public static ShowResult result;

		public static void Show()
		{
			shown++;
		}

		public static void Show(string placementId, ShowOptions options)
		{
			shown++;
			var ended = result;
			result = ShowResult.Failed;
			options.resultCallback(ended);
		}
	}
}

namespace Prime31
{
	public static class AdMobAndroid
	{
		public static int shown;
		static bool ready;

		public static bool isInterstitialReady()
		{
			return ready;
		}

		public static void requestInterstitial(string adUnitId)
		{
			ready = true;
		}

		public static void displayInterstitial()
		{
			if (ready) shown++;
			ready = false;
		}
	}
}

// controlScript names only Play Games' namespaces (scores go through Social): this lets them resolve.
namespace GooglePlayGames.BasicApi
{
	public class PlayGames
	{
	}
}
