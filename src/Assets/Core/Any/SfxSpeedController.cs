/*
 * Pushes one speed multiplier to the particle systems, animators and AutoDestruct components on
 * this object and its children. Start gathers the components once, so anything added later is not
 * affected. Update sends Speed out only when it differs from the last value it applied. A change
 * made through the field or through ChangeSpeed therefore takes effect on the next frame.
 */
namespace Assets.Core.Any
{
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    public class SfxSpeedController : MonoBehaviour
    {
        /// <summary>
        /// Last speed that was pushed out. It starts at 0, so with the default Speed of 1 the first
        /// Update applies 1 everywhere. A Speed of 0 at start matches this value, so nothing is
        /// pushed until Speed changes.
        /// </summary>
        private float _speedOld;

        public float Speed = 1f;

        private List<ParticleSystem> _particleSystems = new List<ParticleSystem>();
        private List<Animator> _animators = new List<Animator>();
        private List<AutoDestruct> _autoDestructs = new List<AutoDestruct>();

        public void Start()
        {
            this._particleSystems = this.transform.GetComponentsInChildren<ParticleSystem>().ToList();

            var psMain = this.transform.GetComponent<ParticleSystem>();

            if (psMain != null)
            {
                this._particleSystems.Add(psMain);
            }

            this._animators = this.transform.GetComponentsInChildren<Animator>().ToList();

            var animatorMain = this.transform.GetComponent<Animator>();

            if (animatorMain != null)
            {
                this._animators.Add(animatorMain);
            }

            this._autoDestructs = this.transform.GetComponentsInChildren<AutoDestruct>().ToList();

            var autoDestructMain = this.transform.GetComponent<AutoDestruct>();
            if (autoDestructMain != null)
            {
                this._autoDestructs.Add(autoDestructMain);
            }
        }

        public void Update()
        {
            // The approximate comparison skips work on frames where Speed has not changed and
            // tolerates tiny float differences.
            if (!Mathf.Approximately(this.Speed, this._speedOld))
            {
                foreach (var ps in this._particleSystems)
                {
                    ps.playbackSpeed = this.Speed;
                }

                foreach (var a in this._animators)
                {
                    a.speed = this.Speed;
                }

                foreach (var autodestroy in this._autoDestructs)
                {
                    autodestroy.SpeedControl = this.Speed;
                }

                // Recorded only after every list has been updated, so the next frame does nothing
                // until Speed changes again.
                this._speedOld = this.Speed;
            }
        }

        /// <summary>
        /// Only stores the value. The components pick it up in the next Update.
        /// </summary>
        public void ChangeSpeed(float speed)
        {
            this.Speed = speed;
        }
    }
}
