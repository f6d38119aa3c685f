using System.Collections.Generic;

namespace Assets.Core.SocialAuth.socialData
{
    /// <summary>
    /// The player's Game Center record: uid, name and photo url under the "gc_" keys.
    /// </summary>
    public class GcSocialData : SocialDataBase
    {
        public GcSocialData(Dictionary<string, object> rawNode) : base(rawNode, "gc_")
        {
        }
    }
}
