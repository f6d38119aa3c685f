namespace Assets.Core.SocialAuth
{
    /// <summary>
    /// The networks a player can link, plus the local profile.
    /// </summary>
    public enum TypeSocial
    {
        Facebook,
        GameCenter,
        GPGS,
        Vk,
        Local
    }
}
