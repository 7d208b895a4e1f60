/*
 * Identifies tutorial text entries; each value is its position, starting with Welcome at zero.
 */
namespace Script.GamePlay.HUD
{
    public enum TutorialTextEnum
    {
        Welcome,
        GoGoGo,
        KeepYourFootDown,
        SetYourRamp,
        CheckYourStack,
        DragTheRamp,
        AimAtTheTop,
        StarCar,
        EnterName
    }
}
