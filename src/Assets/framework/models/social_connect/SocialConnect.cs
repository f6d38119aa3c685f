/*
 * Builds one social-profile entry for each provider from the same raw dictionary, stores them in
 * Data keyed by TypeSocial, and exposes the local entry as SocialInfo. When a provider raises a
 * non-empty name or photo URL, that value is copied onto the local entry. A data change on any
 * entry raises OnChange. The lookup helpers count a provider as connected only when its Uid is
 * non-empty, and Serialize merges every entry's output into one flat dictionary.
 */
using System;
using System.Collections.Generic;
using Assets.Core.SocialAuth;
using Assets.Core.SocialAuth.socialData;



namespace Assets.framework.models.social_connect
{
    public class SocialConnect
    {
        /// <summary>
        /// Raised with no arguments whenever any of the five entries fires OnChanged; it is null
        /// when nothing subscribes, hence the check in OnChangedData.
        /// </summary>
        public Action OnChange;
        public ISocialInfo SocialInfo { get; private set; }

        public Dictionary<TypeSocial, ISocialInfo> Data { get; private set; }


        /// <summary>
        /// Each entry reads the same rawNode. Local gets no name or photo handlers, so it only
        /// reports changes and never copies from itself.
        /// </summary>
        public SocialConnect(Dictionary<string, object> rawNode)
        {
            Data = new Dictionary<TypeSocial, ISocialInfo>();
            Data[TypeSocial.Facebook] = new FbSocialData(rawNode);
            Data[TypeSocial.Facebook].OnChanged += OnChangedData;
            Data[TypeSocial.Facebook].OnChangePhotoUrl += OnChangedPhotoUrl;
            Data[TypeSocial.Facebook].OnChangeName += OnChangeName;
            Data[TypeSocial.GameCenter] = new GcSocialData(rawNode);
            Data[TypeSocial.GameCenter].OnChanged += OnChangedData;
            Data[TypeSocial.GameCenter].OnChangeName += OnChangeName;
            Data[TypeSocial.GPGS] = new GPGSSocialData(rawNode);
            Data[TypeSocial.GPGS].OnChanged += OnChangedData;
            Data[TypeSocial.GPGS].OnChangeName += OnChangeName;
            Data[TypeSocial.Vk] = new VkSocialData(rawNode);
            Data[TypeSocial.Vk].OnChanged += OnChangedData;
            Data[TypeSocial.Vk].OnChangePhotoUrl += OnChangedPhotoUrl;
            Data[TypeSocial.Vk].OnChangeName += OnChangeName;
            // Assigned before being stored, so SocialInfo and Data[TypeSocial.Local] are the same
            // instance.
            SocialInfo = new LocalSocialData(rawNode);
            Data[TypeSocial.Local] = SocialInfo;
            Data[TypeSocial.Local].OnChanged += OnChangedData;
        }

        /// <summary>
        /// The key and value are discarded; subscribers learn only that something changed.
        /// </summary>
        private void OnChangedData(string key, string value)
        {
            if (OnChange != null) 
                OnChange();
        }

        /// <summary>
        /// Null or empty names are skipped, so a provider clearing its name leaves the local name
        /// intact.
        /// </summary>
        private void OnChangeName(string name)
        {
            if(!string.IsNullOrEmpty(name))
                Data[TypeSocial.Local].SetName(name);
        }

        /// <summary>
        /// Only Facebook and Vk are wired to this handler; empty URLs are skipped.
        /// </summary>
        private void OnChangedPhotoUrl(string photoUrl)
        {
            if(!string.IsNullOrEmpty(photoUrl))
                Data[TypeSocial.Local].SetPhotoUrl(photoUrl);
        }


        public bool IsSocialConnected(TypeSocial type)
        {
            // For example, a provider whose Uid is "" counts as not connected.
            return Data.ContainsKey(type) && !string.IsNullOrEmpty(Data[type].Uid);
        }

        public bool IsValidId(TypeSocial type, string id)
        {
            // Returns false for an unconnected provider even when id is also empty, because the
            // empty-Uid test runs before the comparison.
            return Data.ContainsKey(type) && !string.IsNullOrEmpty(Data[type].Uid) && id == Data[type].Uid;
          
        }
        public string GetId(TypeSocial type)
        {
            // Gives string.Empty rather than null when the provider has no id.
            return Data.ContainsKey(type) && !string.IsNullOrEmpty(Data[type].Uid) ? Data[type].Uid : string.Empty;
        }

        public void UpdateSocialData(TypeSocial type, Dictionary<string, object> node)
        {
            // This indexes Data directly, so a TypeSocial not added in the constructor throws
            // KeyNotFoundException.
            Data[type].UpdateData(node);
            
        }

        public void ClearSocialData(TypeSocial type)
        {
            Data[type].Clear();
        }


        public void SetName(string name)
        {
            // Only the local entry changes; provider entries keep their own names.
            Data[TypeSocial.Local].SetName(name);
        }

        public void SetCountry(string country)
        {
            Data[TypeSocial.Local].SetCountry(country);
        }

        public void SetDevice(string device)
        {
            Data[TypeSocial.Local].SetDevice(device);
        }

        public void SetToken(string token)
        {
        }

        /// <summary>
        /// When two entries emit the same key, the entry enumerated later overwrites the earlier
        /// value.
        /// </summary>
        public Dictionary<string, object> Serialize()
        {
            Dictionary<string, object> rawNode = new Dictionary<string, object>();

            foreach (var socialInfo in Data)
            {
                var node = socialInfo.Value.Serialize();
                foreach (var item in node)
                {
                    rawNode[item.Key] = item.Value;
                }
            }
            return rawNode;
        }
    }

}
