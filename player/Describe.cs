/*
 * Builds the text that the `screen` command prints from the live scene, one line per part:
 * windows, panel, camera, joystick, marker, recycle bin and extension marker, dreams and input
 * state, joined by newlines. Windows come from a scene search and are each described by
 * DescribeWindow. A hint's screen points go through Point, which maps them into the world and
 * names the grid column under them. Formatted numbers go through Format with the invariant
 * culture, so the text does not change with the machine's locale.
 */
using System.Globalization;
using System.Linq;
using DRARITEC.Cubes.UI;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The `screen` command: what the player sees, a line a part.
    /// </summary>
    public partial class Game
    {
        public string Describe()
        {
            string OnOff(bool on) => on ? "on" : "off";
            // The windows come in whatever order FindObjectsOfType returns them, and an empty
            // result prints "none".
            var windows = Object.FindObjectsOfType<Window>().Select(DescribeWindow).ToArray();
            // Only icons of the category shown are listed, each tagged "locked" or "pulsing" when
            // that applies.
            var icons = Panel.Icons.Where(i => i.CategoryData.Type == Panel.CurrentCategory.Value)
                .Select(i => i.Data.PrefabName + (i.IsLocked ? " locked" : "") + (i.IsScaleAnimating ? " pulsing" : ""));
            // Every configured category appears as a tab, including the ones the panel reports as
            // locked.
            var tabs = Panel.GlobalConfig.Categories.Select(c => c.Type + (Panel.IsCategoryLocked(c.Type) ? " locked" : ""));
            var position = Camera.transform.position;
            var marker = DragController.InstantiatedMarker;
            return string.Join("\n",
                "windows: " + (windows.Any() ? string.Join(" | ", windows) : "none"),
                $"panel: {(Panel.IsLocked ? "locked" : "open")}, tabs {(Panel.IsCategoryPanelLocked ? "locked" : "open")} ({string.Join(", ", tabs)}), category {Panel.CurrentCategory.Value}: {string.Join(", ", icons)}",
                Format("camera: height {0:0.##}, turn {1:0.##}, over ({2:0.##}, {3:0.##}){4}, scaling {5}, turning {6}, moving {7}", CameraGroup.CameraPositionY, CameraGroup.CameraRotationY,
                    position.x, position.z, CameraGroup.IsFlying ? " flying" : "", OnOff(CameraGroup.IsScalingEnabled), OnOff(CameraGroup.IsRotatingEnabled), OnOff(CameraGroup.IsMovingEnabled)),
                $"joystick: {(Joystick.IsBlocked ? "blocked" : "free")}{(Joystick.IsInTutorial ? ", in tutorial" : "")}, knob {Joystick.Knob}",
                marker ? Format("marker: {0} at {1}, timer {2:0.0}{3}", marker.DragObject.Data.PrefabName, marker.LastCellIndex, marker.TimerValue, marker.IsTimerRunning ? " running" : "") : "marker: none",
                $"recycle bin: {(DragController.RecycleBin.gameObject.activeSelf ? "shown" : "hidden")}, extension marker: {(GroundBorder.ExtentionMarker.gameObject.activeSelf ? "shown" : "hidden")}",
                $"dreams: {OnOff(Dreams.IsEnabled)}{(Dreams.HasSingleCubeDream ? ", a cube is dreamt of" : "")}{(Dreams.DeleteBubleTarget ? ", delete " + Dreams.DeleteBubleTarget.Data.PrefabName + " at " + Dreams.DeleteBubleTarget.Cells[0].Index : "")}",
                $"input: {Input.State}");
        }

        private string DescribeWindow(Window window)
        {
            // A recipe window shows its two ingredient ids and the result id after its name.
            if (window is RecipeWindow recipe)
                return $"{window.name}: {recipe.FirstObjectId} + {recipe.SecondObjectId} = {recipe.ResultObjectId}";
            // Any window that is neither a recipe window nor a tutorial window is shown by its
            // name alone.
            if (!(window is TutorialWindow hint))
                return window.name;
            // A tutorial window with no target prints "hint: none" whatever its name is.
            if (!hint.HasTarget)
                return "hint: none";
            // A swipe gives a start point and an end point, and a tap gives only the start point.
            var text = hint.IsSwipe ? "hint: swipe " + Point(hint.StartPoint) + " -> " + Point(hint.EndPoint) : "hint: tap " + Point(hint.StartPoint);
            // Only departures from the usual hint are added: "no hand" when the hand is hidden,
            // and "mirrored" when the hint is reverted.
            return text + (hint.ShowHand ? "" : ", no hand") + (hint.IsReverted ? ", mirrored" : "");
        }

        /// <summary>
        /// A screen point, and the island's column under it.
        /// </summary>
        private string Point(Vector3 point)
        {
            // ScreenToWorldPoint takes the point's z as the distance from the camera, so the
            // hint's z decides which world point is read.
            var world = Camera.ScreenToWorldPoint(point);
            // Each coordinate rounds to the nearest column, so a world x of 2.6 gives column 3.
            int x = Mathf(world.x), z = Mathf(world.z);
            // Only the ground layer (y 0) is checked; the indexer returns null outside the grid,
            // so a point off the island adds no column text.
            var column = Cells[new DRARITEC.Cubes.Cells.IntVector3(x, 0, z)] != null ? $" column {x} {z}" : "";
            // The screen coordinates print as whole numbers.
            return Format("({0:0}, {1:0}){2}", point.x, point.y, column);
        }

        /// <summary>
        /// System.Math.Round rounds halves to even, so 2.5 gives 2 and 3.5 gives 4.
        /// </summary>
        private static int Mathf(float value) => (int)System.Math.Round(value);

        /// <summary>
        /// The invariant culture keeps the decimal point a dot, so 2.5 never prints as "2,5".
        /// </summary>
        private static string Format(string format, params object[] args) => string.Format(CultureInfo.InvariantCulture, format, args);
    }
}
