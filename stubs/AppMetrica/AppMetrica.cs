// Stand-in for the AppMetrica SDK: prints each event it is given.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public class AppMetrica
{
    public static AppMetrica Instance { get; } = new AppMetrica();

    public void ReportEvent(string message, IDictionary<string, object> parameters = null) =>
        Console.WriteLine("[AppMetrica] " + message + " " + JsonConvert.SerializeObject(parameters));
}
