/*
 * Initializes the mobile ads SDK and loads a banner, an interstitial and a rewarded video on
 * Awake, keeping them in static fields shared by every instance. The rewarded video's callbacks
 * add crystals to GameManager.Crystal and save the new total to PlayerPrefs.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using GoogleMobileAds;
using System;
using UnityEngine.Events;

public sealed class MonoPInvokeCallbackAttribute : Attribute
{
    public MonoPInvokeCallbackAttribute(Type type)
    {
    }
}

public class AdsManager : MonoBehaviour
{
    public string AppID;
    public string BannerID;
    public string IntertitialID;
    public string RewardVideoID;

    [HideInInspector]
    public static BannerView bannerView;
    [HideInInspector]
    public static InterstitialAd interstitialView;
    [HideInInspector]
    public static RewardBasedVideoAd rewardVideo;

    private void Awake()
    {
        // Initialization comes before the three ad requests that follow.
        MobileAds.Initialize(AppID);

        RequestBanner();
        RequestInterstitial();
        RequestRewardVideo();
    }

    public static void Reward(object sender, Reward args)
    {
        // A rewarded video grants 10 crystals, saved at once so the total survives a restart.
        GameManager.Crystal += 10;
        PlayerPrefs.SetInt("Crystal", GameManager.Crystal);
    }

    public static void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        // Leaving the app from the video grants 20, separate from the 10 for finishing it.
        GameManager.Crystal += 20;
        PlayerPrefs.SetInt("Crystal", GameManager.Crystal);
    }

    void RequestRewardVideo()
    {
        rewardVideo = RewardBasedVideoAd.Instance;
        AdRequest request = new AdRequest.Builder().Build();
        rewardVideo.LoadAd(request, RewardVideoID);


        //event subscribe: the video outlives the menu scene, so it is subscribed once
        rewardVideo.OnAdRewarded -= Reward;
        rewardVideo.OnAdRewarded += Reward;
        // Same remove-then-add pairing as above; removing a handler that is not attached does
        // nothing.
        rewardVideo.OnAdLeavingApplication -= HandleRewardBasedVideoLeftApplication;
        rewardVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;
    }
    void RequestBanner()
    {
        bannerView = new BannerView(BannerID, AdSize.Banner, AdPosition.Top);
        AdRequest request = new AdRequest.Builder().Build();
        bannerView.LoadAd(request);
    }
    void RequestInterstitial()
    {
        interstitialView = new InterstitialAd(IntertitialID);
        AdRequest request = new AdRequest.Builder().Build();
        interstitialView.LoadAd(request);
    }
}
