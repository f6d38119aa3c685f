namespace Assets.Core.Game.Battle
{
    /// <summary>
    /// Result dialog for a won battle; it only sets its dialog id before the shared setup.
    /// </summary>
    public class VictoryController : GameoverController
    {
        protected override void OnInit()
        {
            DialogId = "victory";
            base.OnInit();
        }
    }
}
