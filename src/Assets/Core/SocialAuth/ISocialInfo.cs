using System;
using System.Collections.Generic;

namespace Assets.Core.SocialAuth
{
    /// <summary>
    /// One record of the player's social data: a network's or the local profile.
    /// </summary>
    public interface ISocialInfo
    {
        string Uid { get; }

        /// <summary>Raised with the raw node key and the new value of a changed entry.</summary>
        event Action<string, string> OnChanged;
        event Action<string> OnChangeName;
        event Action<string> OnChangePhotoUrl;

        void SetName(string name);
        void SetPhotoUrl(string photoUrl);
        void SetCountry(string country);
        void SetDevice(string device);
        void UpdateData(Dictionary<string, object> node);
        void Clear();
        Dictionary<string, object> Serialize();
    }
}
