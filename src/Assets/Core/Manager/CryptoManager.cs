/*
 * Saves the player as AES-CBC encrypted JSON in PlayerPrefs and reads it back. GetData(references)
 * passes the stored string to the second overload, which falls back to the references' default
 * player node when that string is empty. The stored text is Base64 of a 16-byte IV followed by the
 * ciphertext. The key is a SHA-256 hash of a fixed string, so saving and loading use the same
 * 32-byte key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Assets.Core.Models;
using UnityEngine;

namespace Assets.Core.Manager
{
    /// <summary>
    /// Keeps the player encrypted in PlayerPrefs: AES, the IV before the data, in Base64.
    /// </summary>
    public class CryptoManager : ManagerBase
    {
        private const string PlayerKey = "player";
        private static readonly byte[] Key = SHA256.HashData(Encoding.UTF8.GetBytes("arena.player"));

        private GameManager _manager;

        public override void Init(GameManager manager)
        {
            _manager = manager;
        }

        /// <summary>
        /// The saved player, or the default one of the references when nothing is saved.
        /// </summary>
        public Dictionary<string, object> GetData(References references)
        {
            return GetData(references, PlayerPrefs.GetString(PlayerKey, string.Empty));
        }

        public Dictionary<string, object> GetData(References references, string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                return references.GetNode("player");
            }
            var bytes = Convert.FromBase64String(data);
            using (var aes = Aes.Create())
            {
                aes.Key = Key;
                // The first 16 bytes are the IV that SaveData wrote and the rest is ciphertext;
                // text that is not Base64, or is too short, throws instead of falling back to the
                // default.
                var json = aes.DecryptCbc(bytes.Skip(16).ToArray(), bytes.Take(16).ToArray());
                return (Dictionary<string, object>)fastJSON.JSON.Parse(Encoding.UTF8.GetString(json));
            }
        }

        public void SaveData(Player player)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = Key;
                // Aes.Create draws a fresh random IV, so two saves of the same player give
                // different strings.
                var data = aes.EncryptCbc(Encoding.UTF8.GetBytes(fastJSON.JSON.ToJSON(player.Serialize())), aes.IV);
                PlayerPrefs.SetString(PlayerKey, Convert.ToBase64String(aes.IV.Concat(data).ToArray()));
            }
            // Writes PlayerPrefs to storage now instead of waiting for the app to quit.
            PlayerPrefs.Save();
        }

        public override void Dispose()
        {
            _manager = null;
        }
    }
}
