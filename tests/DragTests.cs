/*
 * Checks the drag-and-drop tutorial steps and the placement rules around them. Tests drag panel
 * icons onto island columns, move and tap the marker a drag leaves, and tap the Ufo or the recycle
 * bin. Unlock and LongWait are step strings that ClickTests also uses. The helpers read the
 * tutorial hint: HintColumn turns its start or end screen point into the island column under it,
 * and At names what stands in a cell, giving null for an empty one.
 */
using System.Linq;
using DRARITEC.Cubes.Cells;
using DRARITEC.Cubes.UI;
using DRARITEC.MoveObject;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class DragTests : SceneTest
    {
        /// <summary>
        /// Holds two step objects; since Play joins its arguments with commas inside the Steps
        /// array, this string fills indices 0 and 1 and the next step is number 2.
        /// </summary>
        public const string Unlock = "{Type:'UnlockElements',UnlockElements:['CUB_WATER','CUB_ICE','TER001_GRASS','TER002_SAND','OBJ_HOUSE'],UnlockСategories:['Cubes','Terrain','Objects']},{Type:'ScrollToPanel',PanelType:'Cubes'}";
        /// <summary>
        /// A 100-second Wait placed last, so the steps before it can complete while the tutorial
        /// itself stays running through the test.
        /// </summary>
        public const string LongWait = "{Type:'Wait',Time:100}";

        protected TutorialWindow Hint => Object.FindObjectOfType<TutorialWindow>();

        /// <summary>
        /// The island's column under the hint's end.
        /// </summary>
        protected (int X, int Z) HintColumn(bool start = false)
        {
            // Maps the screen point into the world through the game camera and rounds x and z to
            // the nearest cell; Math.Round sends an exact half to the even neighbour, so 2.5 gives
            // 2.
            var world = Game.Camera.ScreenToWorldPoint(start ? Hint.StartPoint : Hint.EndPoint);
            return ((int)System.Math.Round(world.x), (int)System.Math.Round(world.z));
        }

        protected string At(int x, int y, int z) => Game.Cells[new IntVector3(x, y, z)].CellObject?.Data.PrefabName;

        [Fact]
        public void PullDropsTheElementOnAFreeTerrainTop()
        {
            Play(Unlock, "{Type:'Pull',PullObjectID:'CUB_WATER'}", LongWait);
            Assert.Contains("CUB_WATER pulsing", Screen());
            var (x, z) = HintColumn();
            Assert.True(Hint.IsSwipe && Hint.StartPoint == Game.Panel.Icons.First(i => i.Data.PrefabName == "CUB_WATER").transform.position);
            var top = Game.Cells.GetNotTerrainCellAbove(Game.Cells[new IntVector3(x, 0, z)]);
            Assert.True(top.Index.Y > 0 && Game.Cells.IsEmptyAbove(top.Index + IntVector3.Down));
            var elsewhere = x == 1 && z == 1 ? "2 2" : "1 1";
            // A placed cube and a water drag to the wrong column leave the step open, and the hint
            // then starts at the marker instead of the panel icon.
            Do("drag CUB_ICE " + elsewhere, "tap Marker", "drag CUB_WATER " + elsewhere);
            Assert.DoesNotContain("Complete step 2", Log);
            Assert.Equal(Game.Camera.WorldToScreenPoint(Game.DragController.InstantiatedMarker.transform.position), Hint.StartPoint);
            Do($"move {x} {z}");
            Assert.Equal("CUB_WATER", top.CellObject?.Data.PrefabName);
            Assert.Contains("Complete step 2:Pull", Log);
            // Once complete, the step no longer handles any of BaseDragObject's static events.
            Assert.DoesNotContain(nameof(PullStep), Listeners());
            // The same holds when the tutorial is forced to complete while a Pull is still
            // running; Play reuses the same steps file here.
            Play(Unlock, "{Type:'Pull',PullObjectID:'CUB_WATER'}", LongWait);
            Game.Tutorial.CompleteTutorial();
            Assert.DoesNotContain(nameof(PullStep), Listeners());
        }

        [Fact]
        public void PullOnTheNamedObjectCrafts()
        {
            Play(Unlock, "{Type:'Pull',PullObjectID:'CUB_WATER',DropObjectID:'CUB_EARTH'}", LongWait);
            // With a DropObjectID the hint ends at the column of that object, the earth cube at 0
            // 4.
            Assert.Equal((0, 4), HintColumn());
            Do("drag CUB_WATER 1 1", "tap Marker");
            Assert.Equal((1, 1), HintColumn(start: true));
            Assert.Equal((0, 4), HintColumn());
            Assert.DoesNotContain("Complete step 2", Log);
            Do("drag CUB_WATER 0 4");
            Assert.Equal("CUB_MUD", At(0, 1, 4));
            Assert.True(Game.PlayerProgress.IsObjectAvailable("CUB_MUD"));
            Assert.Contains("Complete step 2:Pull", Log);
        }

        [Fact]
        public void SetTerrainPlacesThreeGrassCubesThenTheUfoCloses()
        {
            Play(Unlock, "{Type:'SetTerrain'}", LongWait);
            Do("drag TER001_GRASS 3 0");
            Assert.Equal((0, 0), HintColumn());
            Do("move 0 0", "tap 0 1 0", "move 1 0");
            Assert.Equal((1, 0), HintColumn());
            Do("tap 1 1 0", "move 2 0", "tap 2 1 0");
            // Joins the first two cells, and only if both hold grass does the check read the third
            // cell, so one assertion covers all three.
            Assert.Equal("TER001_GRASS", At(0, 1, 0) + At(1, 1, 0) == "TER001_GRASSTER001_GRASS" ? At(2, 1, 0) : null);
            Assert.Equal(Game.Camera.WorldToScreenPoint(Game.DragController.InstantiatedMarker.Ufo.position), Hint.StartPoint);
            Assert.DoesNotContain("Complete step 2", Log);
            Do("tap Ufo");
            Assert.Null(At(2, 2, 0));
            Assert.Contains("Complete step 2:SetTerrain", Log);
            Play(Unlock, "{Type:'SetTerrain'}", LongWait);
            // Once the tutorial is forced complete, the same drag, move and tap place no grass.
            Game.Tutorial.CompleteTutorial();
            Do("drag TER001_GRASS 3 0", "move 0 0", "tap 0 1 0");
            Assert.Null(At(0, 1, 0));
        }

        [Fact]
        public void WaitForDragClosesTheBubble()
        {
            Play(Unlock, "{Type:'ShowBuble'}", "{Type:'WaitForDrag'}", LongWait);
            Assert.Contains("BubleWindow", Screen());
            Do("drag CUB_WATER 1 1");
            Assert.DoesNotContain("BubleWindow", Screen());
            Assert.Contains("Complete step 3:WaitForDrag", Log);
        }

        [Fact]
        public void WaitForCellsFilledCompletesAtTheLimitAndLocksThePanel()
        {
            // With FreeCellsOnScene 21, one placement leaves the step open and a second completes
            // it, locking the panel and its categories.
            Play(Unlock, "{Type:'WaitForCellsFilled',FreeCellsOnScene:21}", LongWait);
            Assert.False(Game.Panel.IsLocked);
            Do("drag CUB_WATER 1 1", "tap Marker");
            Assert.DoesNotContain("Complete step 2", Log);
            Do("drag CUB_WATER 2 2", "tap Marker");
            Assert.Contains("Complete step 2:WaitForCellsFilled", Log);
            Assert.True(Game.Panel.IsLocked && Game.Panel.IsCategoryPanelLocked);
        }

        [Fact]
        public void MarkerControlStopsOrStartsTheTimer()
        {
            Play(Unlock, "{Type:'TutorialMarkerControl',MarkerControlBlock:true}", "{Type:'TutorialMarkerControl'}", LongWait);
            Do("drag CUB_WATER 1 1");
            // The timer is started by hand; step 2, with MarkerControlBlock, stops it, and step 3,
            // without the flag, starts it again.
            Game.DragController.InstantiatedMarker.StartTimer();
            Do("wait 0.1");
            Assert.Contains("Complete step 2:TutorialMarkerControl", Log);
            Assert.False(Game.DragController.InstantiatedMarker.IsTimerRunning);
            Do("wait 0.2");
            Assert.Contains("Complete step 3:TutorialMarkerControl", Log);
            Assert.True(Game.DragController.InstantiatedMarker.IsTimerRunning);
            // Left running, the timer drops the marker's water on its own between 2.8 and 3
            // seconds after the previous check.
            Do("wait 2.8");
            Assert.Null(At(1, 1, 1));
            Do("wait 0.2");
            Assert.Equal("CUB_WATER", At(1, 1, 1));
        }

        [Fact]
        public void MarkerSwipeDropsOnATerrainTopInAnotherRowAndColumn()
        {
            Play(Unlock, "{Type:'WaitForDrag'}", "{Type:'MarkerSwipe'}", LongWait);
            Do("drag CUB_WATER 1 1");
            var (x, z) = HintColumn();
            Assert.True(x != 1 && z != 1 && Game.Cells[new IntVector3(x, 0, z)].CellObject is TerrainEntity);
            Do($"move {x} {z}");
            Assert.Equal("CUB_WATER", At(x, 1, z));
            Assert.Contains("Complete step 3:MarkerSwipe", Log);
        }

        [Fact]
        public void DropInMarkerWaitsForTheCameraThenDrops()
        {
            Play(Unlock, "{Type:'WaitForDrag'}", "{Type:'CameraMove',CameraMovePoint:{x:1,y:0,z:1}}", "{Type:'DropDragObjectInMarker'}", LongWait);
            Do("drag CUB_WATER 1 1");
            // While the camera flies to 1 0 1, input is blocked and the dragged water is not yet
            // dropped; half a second later the drop step places it and completes.
            Assert.Contains("input: Blocked", Screen());
            Assert.Null(At(1, 1, 1));
            Do("wait 0.5");
            Assert.Equal("CUB_WATER", At(1, 1, 1));
            Assert.Contains("Complete step 4:DropDragObjectInMarker", Log);
        }

        [Fact]
        public void DeleteObjectGoesThroughTheRecycleBin()
        {
            Play(Unlock, "{Type:'DeleteObject'}", LongWait);
            // The hint taps the tree at column 4 4; holding the tree shows the recycle bin and
            // moves the hint there, while other drags are refused.
            Assert.Contains("hint: tap (740, 1160) column 4 4\n", Screen());
            Assert.Contains("delete OBJ_TREE at (4, 2, 4)", Screen());
            Do("hold 4 2 4");
            Assert.Contains("recycle bin: shown", Screen());
            Assert.Contains("hint: tap (515, 1775), no hand, mirrored", Screen());
            Do("drag CUB_WATER 1 1");
            Assert.Contains("The drag is refused", Log);
            Do("tap RecycleBin");
            Assert.Null(Game.GameController.GetDragObjectById("OBJ_TREE"));
            Assert.Contains("recycle bin: hidden", Screen());
            Assert.Contains("Complete step 2:DeleteObject", Log);
        }

        [Fact]
        public void TheUfoDropsNothingAndPutsAHeldObjectBack()
        {
            Play(Unlock, LongWait);
            // With only the long wait running, tapping the Ufo cancels a new drag without placing
            // it, and a held earth cube moved to 2 2 goes back to 0 1 4 on the next Ufo tap.
            Do("drag CUB_WATER 1 1", "tap Ufo", "hold 0 1 4", "move 2 2");
            Assert.Null(At(1, 1, 1));
            Assert.Null(At(0, 1, 4));
            Do("tap Ufo");
            Assert.Equal("CUB_EARTH", At(0, 1, 4));
            Assert.Null(At(2, 1, 2));
            Assert.Contains("marker: none", Screen());
            Assert.DoesNotContain("Placed", Log);
        }

        [Fact]
        public void EachPlacementSendsItsEvent()
        {
            Play(Unlock, "{Type:'BlockPanel'}", LongWait);
            Do("tab Terrain", "drag TER002_SAND 1 1", "tap Marker", "tab Cubes", "drag CUB_WATER 2 2", "tap Marker", "tab Objects", "drag OBJ_HOUSE 3 0", "tap Marker");
            Assert.Contains("[AppMetrica] Tile {\"used_sand\":\"1\"}", Log);
            Assert.Contains("[AppMetrica] Object {\"Placed\":\"cubes\"}", Log);
            Assert.Contains("[AppMetrica] Object {\"Placed\":\"2\"}", Log);
        }

        [Fact]
        public void LockedDragsAndUncraftableDropsChangeNothing()
        {
            Play(Unlock, "{Type:'BlockPanel',BlockPanel:true}", LongWait);
            var before = Screen();
            Do("drag CUB_WATER 1 1");
            Assert.Equal(before, Screen());
            Game.Panel.LockPanel(false);
            before = Screen();
            // With the panel unlocked again, the mud that was never unlocked, the sand missing
            // from the shown Cubes category and a hold on the cell under the tree all leave the
            // screen unchanged.
            Do("drag CUB_MUD 1 1", "drag TER002_SAND 1 1", "hold 4 1 4");
            Assert.Equal(before, Screen());
            Assert.Equal(3, Log.Split("The drag is refused").Length - 1);
            Assert.Contains("No icon TER002_SAND in the category shown", Log);
            // Water dropped on column 4 4 is not placed in the tree's cell: the tree stays and the
            // marker remains there.
            Do("drag CUB_WATER 4 4", "tap Marker");
            Assert.Equal("OBJ_TREE", At(4, 2, 4));
            Assert.Contains("marker: CUB_WATER at (4, 2, 4)", Screen());
        }
    }
}
