/*
 * Puts two analytics SDKs behind one interface: each sender passes the event name, with or without
 * a parameter dictionary, straight to its SDK's event call. Callers can then hold several senders
 * and send the same event to each.
 */
using System.Collections.Generic;

namespace Statistics
{
    /// <summary>
    /// An analytics service that StatisticsSender hands each event to.
    /// </summary>
    public interface ISender
    {
        void SendEvent(string message);

        void SendEvent(string message, Dictionary<string, object> parameters);
    }

    public class SenderFacebook : ISender
    {
        public void SendEvent(string message)
        {
            Facebook.Unity.FB.LogAppEvent(message);
        }

        public void SendEvent(string message, Dictionary<string, object> parameters)
        {
            // The null fills the optional value-to-sum argument, so the event carries only its
            // name and parameters.
            Facebook.Unity.FB.LogAppEvent(message, null, parameters);
        }
    }

    public class SenderAppMetrica : ISender
    {
        public void SendEvent(string message)
        {
            AppMetrica.Instance.ReportEvent(message);
        }

        public void SendEvent(string message, Dictionary<string, object> parameters)
        {
            AppMetrica.Instance.ReportEvent(message, parameters);
        }
    }
}
