/*
 * Marks the game-over dialog as the "defeat" dialog before the base setup runs.
 */
using Assets.Core.Game.Dialogs;

namespace Assets.Core.Game.Battle
{
    public class DefeatController : GameoverController
    {
        protected override void OnInit()
        {
            DialogId = "defeat";
            base.OnInit();
        }
    }
}
