namespace Assets.Core.Any
{
    using Assets.Core.Game;

    /// <summary>
    /// The ice rock that the ice block effect puts around its target.
    /// </summary>
    public class IceRockController : ControllerBase
    {
        public override void Dispose()
        {
            Destroy(this.CachedGo);
        }
    }
}
