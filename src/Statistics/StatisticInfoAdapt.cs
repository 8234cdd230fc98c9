/*
 * Turns a placed drag object into one analytics event: terrain reports its surface type as a Tile
 * event, cubes report a placed-cube event, and anything else reports a placed event carrying its
 * size.
 */
using DRARITEC.Generic.Extensions;
using DRARITEC.Cubes.Config;
using UnityEngine;
using System;
using DRARITEC.Cubes.Purchases;
using DRARITEC.UI.Panel;
using DRARITEC.Cubes.Cells;

namespace Statistics
{
    public static class StatisticInfoAdapt
    {

        public static void InfoForStatisticsFromDragObject(DRARITEC.MoveObject.BaseDragObject obj)
        {
            if (obj.ElementType == ElementTypes.Terrain)
            {
                UsedTerrainTypeInfo(obj);
            }

            if (obj.ElementType == ElementTypes.Cubes)
            {
                StatisticsSender.SendEvent(StatisticsEventType.Object.ToString(), StatisticsEventkey.Placed.ToString(), StatisticsEventData.cubes.ToString());
            }

            // The three conditions exclude one another, so each object sends one event, or none
            // for terrain with an unlisted surface.
            if (obj.ElementType != ElementTypes.Terrain && obj.ElementType != ElementTypes.Cubes)
            {
                // The size string becomes the data, giving {"Placed": size} under the Object
                // event.
                StatisticsSender.SendEvent(StatisticsEventType.Object.ToString(), StatisticsEventkey.Placed.ToString(), obj.GetSize.ToString());
                Debug.Log("Отправил в статистику объект размером " + obj.GetSize.ToString());
            }
        }

        public static void UsedTerrainTypeInfo(DRARITEC.MoveObject.BaseDragObject obj)
        {
            // The two-argument SendEvent wraps the data as {data: "1"}, so Forest sends Tile with
            // {"used_earth": "1"}.
            switch (obj.Data.SurfaceType)
            {
                case SurfaceType.Forest:
                    {

                        StatisticsSender.SendEvent(StatisticsEventType.Tile.ToString(), StatisticsEventData.used_earth.ToString());
                    }
                    break;
                case SurfaceType.North:
                    {
                        StatisticsSender.SendEvent(StatisticsEventType.Tile.ToString(), StatisticsEventData.used_ice.ToString());
                    }
                    break;
                case SurfaceType.Sand:
                    {
                        StatisticsSender.SendEvent(StatisticsEventType.Tile.ToString(), StatisticsEventData.used_sand.ToString());
                    }
                    break;
                case SurfaceType.Water:
                    {
                        StatisticsSender.SendEvent(StatisticsEventType.Tile.ToString(), StatisticsEventData.used_water.ToString());
                    }
                    break;
                // Unlisted surfaces only log a warning and send nothing.
                default:
                    {
                        Debug.LogWarning("unkown type of surface");
                        break;
                    }
            }
        }
    }
}
