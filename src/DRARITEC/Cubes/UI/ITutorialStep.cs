using System;

namespace DRARITEC.Cubes.UI
{
    /// <summary>
    /// A step of the tutorial, as TutorialController runs it.
    /// </summary>
    public interface ITutorialStep : IDisposable
    {
        void Setup(string stepId, TutorialStepTemplate data);

        void Start();

        void Update();
    }

    /// <summary>
    /// The kinds of steps, in TutorialStepsFactory's order.
    /// </summary>
    public enum TutorialStepType
    {
        Wait,
        Pull,
        BlockPanel,
        ShowBuble,
        ShowRecipeWindow,
        WaitForClick,
        TutorialMarkerControl,
        UnlockElements,
        MarkerSwipe,
        ScrollToPanel,
        WaitForCellsFilled,
        CameraMove,
        AllowTutorialExtention,
        EnableCameraMove,
        WaitForDrag,
        DeleteObject,
        SetTerrain,
        ScaleCamera,
        RotateCamera,
        ClickJoystick,
        ShowSubscriptionOffer,
        DropDragObjectInMarker
    }
}
