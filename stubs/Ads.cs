// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): no network and nothing shown; a load
// leaves an ad loaded, and showing a loaded reward video pays out through its event and uses it up.
using System;

namespace GoogleMobileAds.Api
{
    public static class MobileAds { public static void Initialize(string appId) { } }
    public class AdRequest { public class Builder { public AdRequest Build() => new AdRequest(); } }
    public class AdSize { public static readonly AdSize Banner = new AdSize(); }
    public enum AdPosition { Top }
    public class Reward : EventArgs { }

    public class BannerView
    {
        public bool loaded;
        public BannerView(string adUnitId, AdSize size, AdPosition position) { }
        public void LoadAd(AdRequest request) => loaded = true;
    }

    public class InterstitialAd
    {
        public bool loaded, shown;
        public InterstitialAd(string adUnitId) { }
        public void LoadAd(AdRequest request) => loaded = true;
        public void Show()
        {
            shown = loaded;
            Console.WriteLine(loaded ? "[interstitial ad shown]" : "[interstitial ad not loaded]");
        }
    }

    public class RewardBasedVideoAd
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();
        bool loaded, shown;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdLeavingApplication;
        public void LoadAd(AdRequest request, string adUnitId) => loaded = true;
        public bool IsLoaded() => loaded;
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            shown = true;
            Console.WriteLine("[reward video shown]");
            OnAdRewarded?.Invoke(this, new Reward());
        }
        /// <summary>The host's side: the user leaves the app from a video that was shown.</summary>
        public void LeaveApplication()
        {
            if (shown) OnAdLeavingApplication?.Invoke(this, EventArgs.Empty);
        }
    }
}
