// Stands in for the maker's MIVEFEN.MoPubLib ad library: the base of the game's ad manager. The ad network has no
// fill: the interstitial it requests on start fails, and no interstitial or rewarded video is ever ready.
using UnityEngine;

namespace MIVEFEN.MoPubLib
{
	public abstract class AdManagerBase<T> : MonoBehaviour where T : AdManagerBase<T>
	{
		public static T Instance { get; private set; }

		protected virtual void Awake()
		{
			Instance = (T)this;
		}

		protected virtual void Start()
		{
			OnInterstitialLoadFailed();
		}

		public static bool IsConnected()
		{
			return Application.internetReachability != NetworkReachability.NotReachable;
		}

		public static bool IsInterstitialReady()
		{
			return false;
		}

		public static bool IsRewardedVideoReady()
		{
			return false;
		}

		/// <summary>
		/// Shows the loaded interstitial; none is ever loaded.
		/// </summary>
		protected static bool ShowInterstitial()
		{
			return IsInterstitialReady();
		}

		protected static void ShowRewardedVideo()
		{
		}

		protected static void DestroyInterstitial()
		{
		}

		protected virtual void OnInterstitialLoadFailed()
		{
		}

		protected virtual void OnInterstitialDismissed()
		{
		}

		protected virtual void OnRewardedVideoCompleted()
		{
		}
	}
}
