using System.Collections.Generic;

namespace Assets.Core.SocialAuth.socialData
{
    /// <summary>
    /// The player's Facebook record: uid, name and photo url under the "fb_" keys.
    /// </summary>
    public class FbSocialData : SocialDataBase
    {
        public FbSocialData(Dictionary<string, object> rawNode) : base(rawNode, "fb_")
        {
        }
    }
}
