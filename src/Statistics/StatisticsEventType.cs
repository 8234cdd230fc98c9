/*
 * Three enums name the parts of an analytics event: its type, its key and a data value.
 */
namespace Statistics
{
    /// <summary>
    /// The event names sent to the analytics.
    /// </summary>
    public enum StatisticsEventType
    {
        Tutorial,
        Combination,
        Object,
        Tile,
        Mission,
        Offer
    }

    public enum StatisticsEventkey
    {
        All,
        Placed,
        Done,
        Buy,
        Show
    }

    public enum StatisticsEventData
    {
        /// <summary>
        /// Being the first member, none is the default value of a StatisticsEventData field that
        /// was never set.
        /// </summary>
        none,
        defaultData,
        complete,
        first,
        ice,
        sand,
        first_ice,
        first_sand,
        sand_ice,
        cubesComplete,
        cubes,
        used_earth,
        used_ice,
        used_sand,
        used_water,
        subscribe
    }
}
