/*
 * Screen that only tags itself as UIScreens.Arena before starting.
 */
using Script.Base;

namespace Script.UI.Arena
{
    public class ArenaScreen : ScreenBoilerPlate
    {
        public override void PreStart()
        {
            CurrentScreen = UIScreens.Arena;
        }
    }
}
