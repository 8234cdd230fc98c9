/*
 * Walks the player through placing grass terrain three times. Start picks the lowest free spot and
 * shows a swipe from the grass icon to it; the first drag start swaps that for a click hint and
 * subscribes the two click handlers. Each click on the current target cell goes through
 * DropTerrain, which advances the count and picks a neighbouring target. After the third drop the
 * click handlers are removed, the hint points at the marker, and destroying the marker completes
 * the step.
 */
using UnityDI;
using System.Linq;
using DRARITEC.UI.Panel;
using DRARITEC.Generic.Extensions;
using DRARITEC.Generic;
using DRARITEC.MoveObject;
using Cubes.prototype;
using DRARITEC.Cubes.Game;
using DRARITEC.Cubes.Marker;
using System.Collections.Generic;
using DRARITEC.Cubes.Cells;
using DRARITEC.Cubes.InputControl;
using UnityEngine;

namespace DRARITEC.Cubes.UI
{
  public class SetTerrainStep : TutorialStepBase
  {
    [Dependency]
    public GroundBorderManager GroundBorderManager { get; private set; }
    [Dependency]
    public InputController InputController { get; private set; }

    TutorialWindow _tutorialWindow;
    Transform _endPoint;
    IconController _icon;
    const string _terrainPrefabId = "TER001_GRASS";
    MarkerController _marker;
    /// <summary>
    /// _terrain counts the drops made; the step finishes when it reaches _terrainMax.
    /// </summary>
    int _terrainMax = 3, _terrain;
    bool _swiping;
    IntVector3 _targetIndex;

    public override void Complete()
    {
        _tutorialWindow.CompleteTarget();
        _tutorialWindow.Close();
        this.TutorialController.TutorialMarkerTimerControl = false;
        base.Complete();
    }

    public override void Dispose()
    {
		// Unsubscribes every handler whether or not the window was opened.
		InputController.OnClickDragObject -= OnClickBDO;
		InputController.OnTerrainDragClick -= OnTerrainDragClick;
		BaseDragObject.OnStartDrag -= BaseDragObjectOnStartDrag;
		DragController.OnMarkerDestroyed -= OnMarkerDestroyed;

        if (_tutorialWindow == null)
            return;

        UIController.CloseWindow(_tutorialWindow);
        // Only when the window was opened does Dispose also lock the category panel and turn the
        // marker timer control off.
        this.PanelsController.LockCategotyPanel(true);
        this.TutorialController.TutorialMarkerTimerControl = false;
    }

    public override void Start()
    {
        // The category panel is locked and the item panel unlocked for the length of the step.
        this.PanelsController.LockCategotyPanel(true);
        this.PanelsController.LockPanel(false);
        this.TutorialController.TutorialMarkerTimerControl = true;

        _icon = this.PanelsController.GetIconControllerByPanelElement(GlobalConfig.GetDragElementDataByPrefabName(_terrainPrefabId));
        _icon.SetScaleAnimation();

        _targetIndex = GetLowUpperIndex();
        var pos = CellsContainer.GetCellPosition(_targetIndex);

        _tutorialWindow = (TutorialWindow)UIController.OpenWindow(nameof(TutorialWindow));
        _tutorialWindow.SetAnimationTargetSwipe(_icon.transform, this.PanelsController, pos);
        if (this.PanelsController.CurrentCategory.Value != _icon.CategoryData.Type)
            OpenCurrentPanel();

		BaseDragObject.OnStartDrag += BaseDragObjectOnStartDrag;
	}

    void ShowClickAtTarget()
    {
        _tutorialWindow.CompleteTarget();
        var screenPos = Camera.WorldToScreenPoint(CellsContainer.GetCellPosition(_targetIndex));
        _tutorialWindow.SetAnimationTargetClick(screenPos, false);
    }

	void OnClickBDO(BaseDragObject dragObject)
  {
    // Only a single-cell object standing exactly on the target cell counts as a click on the
    // target.
    if (dragObject.Cells.Length != 1 || dragObject.Cells[0].Index != _targetIndex)
			return;

		DropTerrain();
  }

	void OnTerrainDragClick()
	{
		// A terrain drag click counts only while the captured marker is over the target cell.
		if (!_marker || _marker.LastCellIndex != _targetIndex)
			return;
		
		DropTerrain();
	}

  void DropTerrain()
  {
    // Example: the first two drops leave _terrain at 1 and 2, below 3, so a new target is shown;
    // the third reaches 3 and takes the finishing branch.
    _terrain++;
		DragController.DropTerrain();
    if (_terrain < _terrainMax)
    {
      _targetIndex = GetNextTargetIndex();
      ShowClickAtTarget();
    }
    else
    {
     	InputController.OnClickDragObject -= OnClickBDO;
			InputController.OnTerrainDragClick -= OnTerrainDragClick;

      this.TutorialController.TutorialMarkerDeleteControl = false;
      // With marker delete control released, the hint points at the marker's Ufo, and
      // OnMarkerDestroyed then completes the step.
      _tutorialWindow.SetAnimationTargetClick(_marker.Ufo, false);

      DragController.OnMarkerDestroyed += OnMarkerDestroyed;
    }
  }

  void OnMarkerDestroyed()
  {
    DragController.OnMarkerDestroyed -= OnMarkerDestroyed;
    Complete();
  }

  void BaseDragObjectOnStartDrag(BaseDragObject bdo)
  {
		// Unsubscribes at once, so only the first drag start captures the marker and subscribes
		// the click handlers.
		BaseDragObject.OnStartDrag -= BaseDragObjectOnStartDrag;
		_marker = DragController.InstantiatedMarker;
    _tutorialWindow.CompleteTarget();

    SetClickAtTarget();
	}

    private void SetClickAtTarget()
    {
		InputController.OnClickDragObject += OnClickBDO;
		InputController.OnTerrainDragClick += OnTerrainDragClick;

		ShowClickAtTarget();
    }

    void OpenCurrentPanel()
    {
        this.PanelsController.OpenCategory(_icon.CategoryData.Type);
    }

    IntVector3 GetNextTargetIndex()
    {
		// Neighbours are tried in the order right, forward, left, back. A neighbour qualifies if
		// its cell is free and the cell below it holds terrain.
		IntVector3[] around = { _targetIndex + IntVector3.Right,  _targetIndex + IntVector3.Forward,  _targetIndex + IntVector3.Left, _targetIndex + IntVector3.Back };
		around = around.Where(n => {
            var emptyCell = CellsContainer[n];
			if (emptyCell == null || !emptyCell.IsFree)
				return false;
			var low = CellsContainer[n + IntVector3.Down];
			return low != null && !low.IsFree && low.CellObject.ElementType == ElementTypes.Terrain;
		}).ToArray();
        // Example: from (1,1,0), if (2,1,0) is free over terrain at (2,0,0), it is chosen. When no
        // neighbour qualifies, the lowest free spot is searched again.
        return around.Any() ? around.First() : GetLowUpperIndex();
    }

    IntVector3 GetLowUpperIndex()
    {
        var cells = GetLowUpperTerrainCells();
        // Ties at the lowest height go to the smallest X, then the smallest Z, and the target is
        // the cell above. For example, candidates (0,1,2) and (1,1,0) give (0,2,2). First needs at
        // least one candidate.
        var lowAndUpper = cells.OrderBy(c => c.Index.X).ThenBy(c => c.Index.Z).First();
        return lowAndUpper.Index + IntVector3.Up;
    }

    List<Cell> GetLowUpperTerrainCells()
    {
		var cells = new List<Cell>();
        // Scans every column of the current ground square, using the loop's y as the Z coordinate.
        var groundSize = GroundBorderManager.CurrentExpanseValue;
        for (int x = 0; x < groundSize; x++)
        {
            for (int y = 0; y < groundSize; y++)
            {
				// The candidate is the cell under the non-terrain cell above the column; it is
				// skipped when that upper cell is missing or occupied.
				var emptyCell = CellsContainer.GetNotTerrainCellAbove(CellsContainer[new IntVector3(x, 0, y)]);
                if (emptyCell == null || !emptyCell.IsFree)
                    continue;
				var cell = CellsContainer[emptyCell.Index + IntVector3.Down];
                if (cell == null)
                    continue;
                if (!cells.Any())
				{
					cells.Add(cell);
					continue;
                }
                // Only the lowest candidates are kept: higher ones are skipped, equal ones
                // appended, and a lower one replaces the list. For example, heights 2, 1, 1 leave
                // the two Y 1 cells.
                if (cells[0].Index.Y < cell.Index.Y)
                    continue;
                
                if (cells[0].Index.Y == cell.Index.Y)
				{
                    cells.Add(cell);
				    continue;
                }
                cells.Clear();
                cells.Add(cell);
            }
        }
        return cells;
    }

  }
}
