// Stands in for the Chartboost ad SDK: no ad is ever ready unless a test's own call (TestMakeReady) makes one so.
using System;
using System.Collections.Generic;

namespace ChartboostSDK
{
    public class CBLocation
    {
        readonly string name;
        CBLocation(string name) { this.name = name; }
        public override string ToString() { return name; }
        public static readonly CBLocation Default = new CBLocation("Default");
        public static readonly CBLocation GameOver = new CBLocation("Game Over");
    }

    public static class Chartboost
    {
        static readonly HashSet<CBLocation> rewarded = new HashSet<CBLocation>(), interstitials = new HashSet<CBLocation>();
        public static event Action<CBLocation, int> didCompleteRewardedVideo;

        // Test hook: one rewarded video and one interstitial become ready at this location.
        public static void TestMakeReady(CBLocation location) { rewarded.Add(location); interstitials.Add(location); }

        // Caching asks the network, which never answers here.
        public static void cacheRewardedVideo(CBLocation location) { }
        public static void cacheInterstitial(CBLocation location) { }
        public static bool hasRewardedVideo(CBLocation location) { return rewarded.Contains(location); }
        public static bool hasInterstitial(CBLocation location) { return interstitials.Contains(location); }
        public static void showInterstitial(CBLocation location) { interstitials.Remove(location); }

        public static void showRewardedVideo(CBLocation location)
        {
            if (rewarded.Remove(location)) didCompleteRewardedVideo?.Invoke(location, 1);
        }
    }
}
