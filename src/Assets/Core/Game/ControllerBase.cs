namespace Assets.Core.Game
{
    using UnityEngine;

    /// <summary>
    /// Base of the game's view controllers: keeps its transform and GameObject at hand.
    /// </summary>
    public abstract class ControllerBase : MonoBehaviour
    {
        public Transform CachedTransform { get; private set; }

        public GameObject CachedGo { get; private set; }

        protected virtual void Awake()
        {
            this.UpdateCachedFields();
        }

        public void UpdateCachedFields()
        {
            this.CachedTransform = this.transform;
            this.CachedGo = this.gameObject;
        }

        public abstract void Dispose();
    }
}
