namespace Assets.Core.Manager
{
    public enum CacheType
    {
        Object
    }

    /// <summary>
    /// Keeps objects of a scene for reuse; nothing here caches any yet, so Remove has nothing to
    /// let go.
    /// </summary>
    public class ObjectsCacheManager : ManagerBase
    {
        private GameManager _manager;

        public override void Init(GameManager manager)
        {
            _manager = manager;
        }

        public void Remove(CacheType type)
        {
        }

        public override void Dispose()
        {
            _manager = null;
        }
    }
}
