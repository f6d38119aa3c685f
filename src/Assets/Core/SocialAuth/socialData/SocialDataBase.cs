/*
 * Keeps a record as a map from unprefixed key to text, filled from the raw node when the record is
 * built. The setters, UpdateData and Clear all write through Set, which is where the events fire.
 * Serialize writes the map back under the prefixed keys, giving a node in the same shape as the
 * one read.
 */
using System;
using System.Collections.Generic;
using Assets.Core.Extensions;

namespace Assets.Core.SocialAuth.socialData
{
    /// <summary>
    /// A record read from and written back to the player's raw social node under its own prefix
    /// ("fb_uid", "fb_name", "fb_photo_url", ...). UpdateData takes the network's answer node with
    /// the same keys unprefixed ("uid", "name", "photo_url"); a key it lacks keeps its value.
    /// Events are raised only for a value that changes.
    /// </summary>
    public abstract class SocialDataBase : ISocialInfo
    {
        protected const string CountryKey = "country";
        protected const string DeviceKey = "device";
        private const string UidKey = "uid";
        private const string NameKey = "name";
        private const string PhotoUrlKey = "photo_url";

        public event Action<string, string> OnChanged;
        public event Action<string> OnChangeName;
        public event Action<string> OnChangePhotoUrl;

        private readonly string _prefix;
        /// <summary>
        /// These are the keys that the constructor, UpdateData and Clear loop over: uid, name and
        /// photo url, then any extra keys a subclass passes, such as country and device for the
        /// local profile.
        /// </summary>
        private readonly List<string> _keys = new List<string> { UidKey, NameKey, PhotoUrlKey };
        /// <summary>
        /// Holds the current text per unprefixed key, and Serialize writes out whatever it holds.
        /// </summary>
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        protected SocialDataBase(Dictionary<string, object> rawNode, string prefix, params string[] extraKeys)
        {
            _prefix = prefix;
            _keys.AddRange(extraKeys);
            foreach (var key in _keys)
                _values[key] = rawNode.GetString(prefix + key, string.Empty);
        }

        public string Uid
        {
            // The constructor stores every key in _keys, uid included, and nothing removes an
            // entry, so this lookup always finds one.
            get { return _values[UidKey]; }
        }

        public void SetName(string name)
        {
            Set(NameKey, name);
        }

        public void SetPhotoUrl(string photoUrl)
        {
            Set(PhotoUrlKey, photoUrl);
        }

        public void SetCountry(string country)
        {
            Set(CountryKey, country);
        }

        public void SetDevice(string device)
        {
            Set(DeviceKey, device);
        }

        public void UpdateData(Dictionary<string, object> node)
        {
            foreach (var key in _keys)
                Set(key, node.GetString(key, _values[key]));
        }

        public void Clear()
        {
            // Each non-empty entry fires OnChanged with its prefixed key and empty text, while
            // entries that are already empty are skipped by Set.
            foreach (var key in _keys)
                Set(key, string.Empty);
        }

        public Dictionary<string, object> Serialize()
        {
            var node = new Dictionary<string, object>();
            // Writes every entry in the map, which can include one a setter added beyond _keys;
            // for example, SetCountry on the Facebook record yields "fb_country".
            foreach (var item in _values)
                node[_prefix + item.Key] = item.Value;
            return node;
        }

        private void Set(string key, string value)
        {
            string old;
            // Null is stored as empty text, so SetName(null) on an empty name finds an equal value
            // and raises nothing.
            value = value ?? string.Empty;
            if (_values.TryGetValue(key, out old) && old == value)
                return;
            _values[key] = value;
            // OnChanged gets the prefixed key, such as "vk_photo_url", while the name and photo
            // events get only the value; all of them fire after the map is updated, so a handler
            // sees the new value.
            if (OnChanged != null) OnChanged(_prefix + key, value);
            if (key == NameKey && OnChangeName != null) OnChangeName(value);
            if (key == PhotoUrlKey && OnChangePhotoUrl != null) OnChangePhotoUrl(value);
        }
    }
}
