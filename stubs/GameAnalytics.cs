// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK.GameAnalytics): nothing is sent; each call is
// one line on standard output.
using System;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus { Start, Complete, Fail }

    /// <summary>
    /// Every call here only prints a line, whereas the real SDK sends each event to GameAnalytics.
    /// </summary>
    public static class GameAnalytics
    {
        public static void Initialize() => Console.WriteLine("GameAnalytics: initialized");

        public static void NewDesignEvent(string eventName) => Console.WriteLine("GameAnalytics design: " + eventName);

        public static void NewDesignEvent(string eventName, float eventValue) =>
            Console.WriteLine($"GameAnalytics design: {eventName} = {eventValue}");

        public static void NewProgressionEvent(GAProgressionStatus status, string progression01) =>
            Console.WriteLine($"GameAnalytics progression: {status} {progression01}");

        public static void NewProgressionEvent(GAProgressionStatus status, string progression01, int score) =>
            Console.WriteLine($"GameAnalytics progression: {status} {progression01}, score {score}");
    }
}
