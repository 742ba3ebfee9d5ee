// Stand-in for the ad SDK (Advertisements, BannerPosition): it shows no ad; each request is one line
// on standard output, and a rewarded video reports not completed.
using System;

public enum BannerPosition { BOTTOM }

public class Advertisements
{
    public static Advertisements Instance { get; } = new Advertisements();

    public bool debug;

    public void Initialize() => Console.WriteLine("Ads: initialized");

    public void HideBanner() => Console.WriteLine("Ads: banner hidden");

    public void ShowBanner(BannerPosition position) => Console.WriteLine("Ads: banner shown at " + position);

    public void ShowInterstitial() => Console.WriteLine("Ads: interstitial requested");

    public void ShowRewardedVideo(Action<bool> completeMethod)
    {
        Console.WriteLine("Ads: rewarded video requested");
        completeMethod(false);
    }
}
