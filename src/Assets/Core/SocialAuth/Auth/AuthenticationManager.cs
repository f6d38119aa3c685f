/*
 * A manager that holds the GameManager passed to Init until Dispose clears it, and does nothing
 * more.
 */
using Assets.Core.Manager;

namespace Assets.Core.SocialAuth.Auth
{
    public class AuthenticationManager : ManagerBase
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
