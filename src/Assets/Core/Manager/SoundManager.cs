/*
 * Adds two AudioSources to its own object at Init. One plays overlapping one-shot sounds. The
 * other loops battle music, and each new clip replaces the current one. Clips are loaded from
 * Resources by the path that References keeps for each sound id.
 */
using UnityEngine;

namespace Assets.Core.Manager
{
    /// <summary>
    /// Plays the game's sounds by id, and one looping music track.
    /// </summary>
    public class SoundManager : ManagerBase
    {
        private GameManager _manager;
        private AudioSource _soundSource;
        private AudioSource _musicSource;

        public override void Init(GameManager manager)
        {
            _manager = manager;
            _soundSource = gameObject.AddComponent<AudioSource>();
            _musicSource = gameObject.AddComponent<AudioSource>();
            _musicSource.loop = true;
        }

        private AudioClip GetClip(string id)
        {
            // An id missing from AudioViews throws KeyNotFoundException.
            return Resources.Load<AudioClip>(_manager.References.AudioViews[id].Path);
        }

        public void PlaySound(string id)
        {
            _soundSource.PlayOneShot(GetClip(id));
        }

        public void PlayBattleSound(string id)
        {
            _musicSource.clip = GetClip(id);
            _musicSource.Play();
        }

        public void StopBattleSound()
        {
            _musicSource.Stop();
        }

        public override void Dispose()
        {
            // Removes the two sources that Init added.
            Destroy(_soundSource);
            Destroy(_musicSource);
            _manager = null;
        }
    }
}
