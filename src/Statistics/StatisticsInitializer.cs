/*
 * Initializes the Facebook SDK and registers the Facebook and AppMetrica senders; each call to
 * Init adds both senders again.
 */
using DRARITEC.Cubes.Config;
using UnityDI;

namespace Statistics
{
    public class StatisticsInitializer
    {
        public StatisticsInitializer()
        {
        }

        public void Init()
        {
            Facebook.Unity.FB.Init();
            StatisticsSender.AddSender(new SenderFacebook());
            StatisticsSender.AddSender(new SenderAppMetrica());
        }
    }
}
