using System.Collections.Generic;

namespace Assets.Core.SocialAuth.socialData
{
    /// <summary>
    /// The player's Google Play Games record: uid, name and photo url under the "gpgs_" keys.
    /// </summary>
    public class GPGSSocialData : SocialDataBase
    {
        public GPGSSocialData(Dictionary<string, object> rawNode) : base(rawNode, "gpgs_")
        {
        }
    }
}
