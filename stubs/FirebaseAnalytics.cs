// Stand-in for the Firebase Analytics SDK (Firebase.Analytics.FirebaseAnalytics): nothing is sent;
// each event is one line on standard output.
using System;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name) => Console.WriteLine("Firebase event: " + name);

        public static void LogEvent(string name, string parameterName, int parameterValue) =>
            Console.WriteLine($"Firebase event: {name}, {parameterName} = {parameterValue}");
    }
}
