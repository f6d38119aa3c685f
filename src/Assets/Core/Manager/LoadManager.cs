/*
 * Keeps the GameManager it is given at Init and drops it at Dispose, and does nothing else.
 */
namespace Assets.Core.Manager
{
    public class LoadManager : ManagerBase
    {
        private GameManager _manager;

        public override void Init(GameManager manager)
        {
            _manager = manager;
        }

        public override void Dispose()
        {
            _manager = null;
        }
    }
}
