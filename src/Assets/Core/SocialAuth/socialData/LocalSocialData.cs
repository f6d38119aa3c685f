using System.Collections.Generic;

namespace Assets.Core.SocialAuth.socialData
{
    /// <summary>
    /// The local profile: uid, name, photo url, country and device under the "local_" keys.
    /// </summary>
    public class LocalSocialData : SocialDataBase
    {
        public LocalSocialData(Dictionary<string, object> rawNode) : base(rawNode, "local_", CountryKey, DeviceKey)
        {
        }
    }
}
