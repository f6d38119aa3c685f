/*
 * Holds the GameManager passed to Init until Dispose clears it, and does nothing more.
 */
using Assets.Core.Manager;

namespace Assets.Core.SocialAuth
{
    public class SocialServices
    {
        private GameManager _manager;

        public void Init(GameManager manager)
        {
            _manager = manager;
        }

        public void Dispose()
        {
            _manager = null;
        }
    }
}
