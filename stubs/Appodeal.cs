// Stand-in for the Appodeal ads SDK: every ad kind loads at once when cached, and a shown ad is watched to the end and answers on the next frame, so no network or device is needed.
using UnityEngine;
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        // Bit flags, combined with |. CommercialController.ShowBanner passes the literal 16, so 16 is BANNER.
        public const int INTERSTITIAL = 1;
        public const int NON_SKIPPABLE_VIDEO = 2;
        public const int REWARDED_VIDEO = 4;
        public const int BANNER = 16;

        // Checked in this order when a mask holds more than one kind.
        private static readonly int[] kinds = { INTERSTITIAL, NON_SKIPPABLE_VIDEO, REWARDED_VIDEO, BANNER };

        private static int loaded;
        private static int autoCacheOff;
        private static bool bannerShown;
        private static IInterstitialAdListener interstitialListener;
        private static INonSkippableVideoAdListener nonSkippableListener;
        private static IRewardedVideoAdListener rewardedListener;

        public static void disableNetwork(string network)
        {
            Debug.Log("Appodeal: network " + network + " disabled");
        }

        public static void disableLocationPermissionCheck()
        {
            Debug.Log("Appodeal: location permission check disabled");
        }

        /// <summary>Auto-cache is on for every kind until turned off here.</summary>
        public static void setAutoCache(int adTypes, bool autoCache)
        {
            autoCacheOff = autoCache ? autoCacheOff & ~adTypes : autoCacheOff | adTypes;
            Debug.Log("Appodeal: auto-cache " + autoCache + " for " + adTypes);
        }

        public static void setInterstitialCallbacks(IInterstitialAdListener listener) { interstitialListener = listener; }
        public static void setNonSkippableVideoCallbacks(INonSkippableVideoAdListener listener) { nonSkippableListener = listener; }
        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener) { rewardedListener = listener; }

        /// <summary>Caches at once each kind in the mask whose auto-cache is on.</summary>
        public static void initialize(string appKey, int adTypes)
        {
            Debug.Log("Appodeal: initialized for " + adTypes);
            cache(adTypes & ~autoCacheOff);
        }

        /// <summary>Each kind in the mask becomes loaded and its listener is told so.</summary>
        public static void cache(int adTypes)
        {
            foreach (int kind in kinds)
            {
                if ((adTypes & kind) == 0) continue;
                loaded |= kind;
                Debug.Log("Appodeal: " + Name(kind) + " loaded");
                if (kind == INTERSTITIAL && interstitialListener != null) interstitialListener.onInterstitialLoaded();
                if (kind == NON_SKIPPABLE_VIDEO && nonSkippableListener != null) nonSkippableListener.onNonSkippableVideoLoaded();
                if (kind == REWARDED_VIDEO && rewardedListener != null) rewardedListener.onRewardedVideoLoaded();
            }
        }

        /// <summary>True when any kind in the mask is loaded.</summary>
        public static bool isLoaded(int adTypes)
        {
            return (loaded & adTypes) != 0;
        }

        /// <summary>
        /// Shows the first loaded kind in the mask. A banner stays loaded and shown. Any other ad
        /// is no longer loaded; on the next frame it is watched to the end (shown, finished for the
        /// two videos, closed) and cached again if its auto-cache is on.
        /// </summary>
        public static bool show(int adTypes)
        {
            foreach (int kind in kinds)
            {
                if ((adTypes & loaded & kind) == 0) continue;
                Debug.Log("Appodeal: " + Name(kind) + " shown");
                if (kind == BANNER)
                {
                    bannerShown = true;
                    return true;
                }
                loaded &= ~kind;
                Engine.later.Add(() => Watched(kind));
                return true;
            }
            Debug.Log("Appodeal: nothing loaded to show for " + adTypes);
            return false;
        }

        // The ad plays outside the game, so its listener hears of it on a later frame.
        private static void Watched(int kind)
        {
            if (kind == INTERSTITIAL && interstitialListener != null)
            {
                interstitialListener.onInterstitialShown();
                interstitialListener.onInterstitialClosed();
            }
            if (kind == NON_SKIPPABLE_VIDEO && nonSkippableListener != null)
            {
                nonSkippableListener.onNonSkippableVideoShown();
                nonSkippableListener.onNonSkippableVideoFinished();
                nonSkippableListener.onNonSkippableVideoClosed();
            }
            if (kind == REWARDED_VIDEO && rewardedListener != null)
            {
                rewardedListener.onRewardedVideoShown();
                rewardedListener.onRewardedVideoFinished(1, "reward");
                rewardedListener.onRewardedVideoClosed();
            }
            Debug.Log("Appodeal: " + Name(kind) + " closed");
            if ((autoCacheOff & kind) == 0) cache(kind);
        }

        public static void hide(int adTypes)
        {
            if ((adTypes & BANNER) == 0) return;
            Debug.Log(bannerShown ? "Appodeal: banner hidden" : "Appodeal: no banner shown to hide");
            bannerShown = false;
        }

        private static string Name(int kind)
        {
            switch (kind)
            {
                case INTERSTITIAL: return "interstitial";
                case NON_SKIPPABLE_VIDEO: return "non-skippable video";
                case REWARDED_VIDEO: return "rewarded video";
                default: return "banner";
            }
        }
    }
}

namespace AppodealAds.Unity.Common
{
    public interface IBannerAdListener
    {
        void onBannerLoaded();
        void onBannerFailedToLoad();
        void onBannerShown();
        void onBannerClicked();
    }

    public interface IInterstitialAdListener
    {
        void onInterstitialLoaded();
        void onInterstitialFailedToLoad();
        void onInterstitialShown();
        void onInterstitialClosed();
        void onInterstitialClicked();
    }

    public interface INonSkippableVideoAdListener
    {
        void onNonSkippableVideoLoaded();
        void onNonSkippableVideoFailedToLoad();
        void onNonSkippableVideoShown();
        void onNonSkippableVideoFinished();
        void onNonSkippableVideoClosed();
    }

    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoLoaded();
        void onRewardedVideoFailedToLoad();
        void onRewardedVideoShown();
        void onRewardedVideoFinished(int amount, string name);
        void onRewardedVideoClosed();
    }
}
