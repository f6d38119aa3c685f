using UnityEngine;

namespace Assets.Core.Manager
{
    /// <summary>
    /// A manager on the GameManager object, inited with it and disposed with it.
    /// </summary>
    public abstract class ManagerBase : MonoBehaviour
    {
        public abstract void Init(GameManager manager);

        public abstract void Dispose();
    }
}
