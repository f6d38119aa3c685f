/*
 * Keeps itself alive across scene loads and, in Start, indexes every Sprite under the Resources
 * folder "UI" by its name. Get looks sprites up by that name.
 */
namespace Assets
{
    using System.Collections.Generic;
    using UnityEngine;

    public class SpritesLoader : MonoBehaviour
    {
        private Dictionary<string, Sprite> _sprites;

        private void Awake()
        {
            Object.DontDestroyOnLoad(this.gameObject);
        }

        private void Start()
        {
            this._sprites = new Dictionary<string, Sprite>();
            var sprites = Resources.LoadAll<Sprite>("UI");

            // Dictionary.Add throws if two sprites share a name.
            foreach (var sprite in sprites)
                this._sprites.Add(sprite.name, sprite);
        }

        public Sprite Get(string spriteName)
        {
            // An unknown name throws KeyNotFoundException. A call before Start runs finds the
            // dictionary still null.
            return this._sprites[spriteName];
        }
    }
}
