/*
 * Guides the player through dragging a panel item onto the field: either onto a random terrain
 * cube with nothing above it, or onto a named object to craft with it. Setup reads both ids from
 * the template. Start picks the target, subscribes to static drag events and opens a tutorial
 * window with a swipe hint from the panel icon to the free cell over the target. The hint then
 * follows the drag marker, Update drops the marker once it sits on that cell, and the matching
 * drop or craft event calls Complete. Dispose removes every static handler and closes the window
 * if one was opened.
 */
using UnityDI;
using System;
using System.Linq;
using UnityEngine;
using UniRx;
using DRARITEC.UI.Panel;
using Cubes.prototype;
using DRARITEC.Generic;
using DRARITEC.Generic.Extensions;
using DRARITEC.MoveObject;
using DRARITEC.Cubes.Cells;
using DRARITEC.Cubes.InputControl;

namespace DRARITEC.Cubes.UI
{
  public class PullStep : TutorialStepBase
  {
    [Dependency]
    public InputController InputController { get; private set; }
    TutorialWindow _tutorialWindow;
    string _pullObjectId, _dropObjectId;
    Transform _endPoint;
    IconController _icon;
    /// <summary>
    /// Cell the player is steered to; Start sets it, and both OnStartDrag and Update compare
    /// against it.
    /// </summary>
    IntVector3 _targetIndex;
    /// <summary>
    /// Set after Update clicks the marker, so that click happens at most once per step.
    /// </summary>
    bool _dropped;

	public override void Complete()
	{
		// Hands the marker timer and delete controls back before closing; only OnStartDrag is
		// removed here, and the other handlers are removed by Dispose.
		this.TutorialController.TutorialMarkerTimerControl = false;
		this.TutorialController.TutorialMarkerDeleteControl = false;
		BaseDragObject.OnStartDrag -= OnStartDrag;

        _tutorialWindow.CompleteTarget();
        _tutorialWindow.Close();
        base.Complete();
    }

    public override void Dispose()
    {
		BaseDragObject.OnCraftDragObject -= CompleteStepCraftObject;
		BaseDragObject.OnDropDragObject -= CompleteStepSetSwipeToFreeCell;
		BaseDragObject.OnDropDragObject -= OnDropInsteadCraft;
		BaseDragObject.OnStartDrag -= OnStartDrag;

        if (_tutorialWindow == null)
            return;

        UIController.CloseWindow(_tutorialWindow);
	}

	public override void Setup(string stepId, TutorialStepTemplate data)
	{
		base.Setup(stepId, data);

        _pullObjectId = data.PullObjectID;
        _dropObjectId = data.DropObjectID;
	}

	public override void Start()
	{
		this.TutorialController.TutorialMarkerTimerControl = true;
		this.TutorialController.TutorialMarkerDeleteControl = true;

		BaseDragObject target;
		// Without a drop id, the destination is any terrain cube whose first cell has nothing
		// above it, and a drop of the pulled prefab completes the step. With a drop id, the named
		// object is the target and crafting with it completes the step.
		if (string.IsNullOrEmpty(_dropObjectId))
        {
			var terrainCubes = GameController.DragObjects.Where(dobj => dobj is TerrainEntity && CellsContainer.IsEmptyAbove(dobj.Cells[0].Index)).ToArray();
			target = terrainCubes.RandomElement();
            _endPoint = target.transform;
            BaseDragObject.OnDropDragObject += CompleteStepSetSwipeToFreeCell;
        }
        else
        {
			target = GameController.GetDragObjectById(_dropObjectId);
            _endPoint = target?.transform;
            BaseDragObject.OnCraftDragObject += CompleteStepCraftObject;
            BaseDragObject.OnDropDragObject += OnDropInsteadCraft;
        }


		// Covers a drop id that names no object: the step logs and stays started with no window,
		// although the drop or craft handlers are already subscribed.
		if (_endPoint == null)
		{
			Debug.LogErrorFormat("PullStep object not found {0}", _dropObjectId);
			return;
		}
		BaseDragObject.OnStartDrag += OnStartDrag;

        _icon = this.PanelsController.GetIconControllerByPanelElement(GlobalConfig.GetDragElementDataByPrefabName(_pullObjectId));
        _icon.SetScaleAnimation();
        // The swipe ends at the cell GetNotTerrainCellAbove returns for the Y 0 cell of the
        // target's column; for example, a target at (2,3,5) is looked up through (2,0,5).
        var emptyCell = CellsContainer.GetNotTerrainCellAbove(CellsContainer[target.Cells[0].Index.SetY(0)]);
        _targetIndex = emptyCell.Index;
        var pos = CellsContainer.GetCellPosition(_targetIndex);

		_tutorialWindow = (TutorialWindow)UIController.OpenWindow(nameof(TutorialWindow));
        _tutorialWindow.SetAnimationTargetSwipe(_icon.transform, this.PanelsController, pos);

        if (this.PanelsController.CurrentCategory.Value != _icon.CategoryData.Type)
            OpenCurrentPanel();

        // Whenever the player switches to another category, the icon's category is reopened and
        // the swipe hint is restarted one second later. AddTo ties both subscriptions to the
        // window object, so they end when it is destroyed.
        this.PanelsController.CurrentCategory.Where(type => type != _icon.CategoryData.Type).Subscribe(_ => {
			_tutorialWindow.CompleteTarget();
            OpenCurrentPanel();
            Observable.Timer(TimeSpan.FromSeconds(1)).Subscribe(time => {
                _tutorialWindow.SetAnimationTargetSwipe(_icon.transform, this.PanelsController, pos);
            }).AddTo(_tutorialWindow);
		}).AddTo(_tutorialWindow);
    }

    void OnStartDrag(BaseDragObject dragObject)
    {
        // Waits one frame after the drag starts before moving the hint onto the drag marker; the
        // Unity null check skips this if the window has been destroyed by then.
        Observable.TimerFrame(1).DoOnCompleted(() => {
            if (!_tutorialWindow)
                return;
            
            _tutorialWindow.CompleteTarget();
            _tutorialWindow.SetAnimationTransformTargetSwipe(DragController.InstantiatedMarker.transform, CellsContainer.GetCellPosition(_targetIndex));
        }).Subscribe();
    }

    public override void Update()
    {
        base.Update();
        var marker = DragController.InstantiatedMarker;
        // When the marker is being dragged in the timer state and rests on the target cell, the
        // floor marker is clicked for the player, once.
        if (!_dropped && marker && InputController.State == InputStates.DraggingObjectsTimer && marker.LastCellIndex == _targetIndex)
        {
            marker.OnClickFloorMarker();
            _dropped = true;
        }
    }

    void OpenCurrentPanel()
    {
        this.PanelsController.OpenCategory(_icon.CategoryData.Type);
    }

    void OnDropInsteadCraft(BaseDragObject obj)
    {
        // Runs on the first drop only: it changes the hint to a swipe from where the object landed
        // to the craft target.
        BaseDragObject.OnDropDragObject -= OnDropInsteadCraft;
        if (_tutorialWindow == null)
            return;

        _tutorialWindow.CompleteTarget();
        _tutorialWindow.SetAnimationTargetSwipeWorldToScreen(obj.transform.position, _endPoint.transform.position);
	}

    /// <summary>
    /// Removes the craft handler before completing, so a later craft event does nothing.
    /// </summary>
    void CompleteStepCraftObject(BaseDragObject obj)
	{
		BaseDragObject.OnDropDragObject += CompleteStepSetSwipeToFreeCell;
		BaseDragObject.OnCraftDragObject -= CompleteStepCraftObject;
		Complete();
	}

	void CompleteStepSetSwipeToFreeCell(BaseDragObject obj)
	{
		// Drops of other prefabs are ignored and leave the handler subscribed.
		if (obj.Data.PrefabName != _pullObjectId)
            return;

        BaseDragObject.OnDropDragObject -= CompleteStepSetSwipeToFreeCell;
        Complete();
	}
  }
}
