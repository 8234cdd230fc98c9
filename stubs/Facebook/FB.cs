// Stand-in for the Facebook SDK: prints each event it is given.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Facebook.Unity
{
    public static class FB
    {
        public static void Init() => Console.WriteLine("[Facebook] init");

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null) =>
            Console.WriteLine("[Facebook] " + logEvent + " " + JsonConvert.SerializeObject(parameters));
    }
}
