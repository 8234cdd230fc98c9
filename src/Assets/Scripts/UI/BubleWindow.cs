using DRARITEC.Cubes.UI;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// The speech bubble of a dream.
    /// </summary>
    public class BubleWindow : Window
    {
    }
}
