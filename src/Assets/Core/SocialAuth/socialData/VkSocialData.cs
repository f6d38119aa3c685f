using System.Collections.Generic;

namespace Assets.Core.SocialAuth.socialData
{
    /// <summary>
    /// The player's VK record: uid, name and photo url under the "vk_" keys.
    /// </summary>
    public class VkSocialData : SocialDataBase
    {
        public VkSocialData(Dictionary<string, object> rawNode) : base(rawNode, "vk_")
        {
        }
    }
}
