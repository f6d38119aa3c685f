/*
 * Holds an audio entry's id and the file path read from the "path" key of its description node,
 * which becomes an empty string when the key is absent.
 */
using System.Collections.Generic;
using Assets.Core.Extensions;

namespace Assets.Core.Models.Audio
{
    public class AudioView
    {
        /// <summary>
        /// Идентификатор
        /// </summary>
        public string Id { get; private set; }

        /// <summary>
        /// путь до аудиофайла
        /// </summary>
        public string Path { get; private set; }
        
        public AudioView(string id, Dictionary<string,object> descrNode)
        {
            Id = id;
            Path = descrNode.GetString("path", string.Empty);
        }
    }
}
