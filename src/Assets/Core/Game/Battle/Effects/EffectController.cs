/*
 * Base class for visual effects bound to an effect model. Init stores the battle context and
 * listens for the model's destroy event. Play waits Delay seconds and then calls the subclass's
 * OnPlay. When the model signals destruction, OnDestroyEffect disposes the controller: it stops
 * the pending delay, unhooks the event and destroys the object.
 */
using System.Collections;
using UnityEngine;
using Assets.Core.Manager;
using Assets.Core.Models.Battle.Effects;

namespace Assets.Core.Game.Battle.Effects
{
    public class EffectController : ControllerBase
    {
        #region Properties
        
        [Space]
        public float Delay;
        protected GameManager Manager;
        protected EffectModelBase EffectModel;
        protected BattleController BattleController;

        #endregion

        #region Methods

        public virtual void Init(GameManager manager, EffectModelBase effectModel, BattleController battleController)
        {
            Manager = manager;
            EffectModel = effectModel;
            BattleController = battleController;
            EffectModel.OnDestroyEffect += OnDestroyEffect;
        }
        
        public void Play()
        {
            StartCoroutine(PlayCoroutine());
        }

        private IEnumerator PlayCoroutine()
        {
            yield return new WaitForSeconds(Delay);
            OnPlay();
        }

        protected virtual void OnPlay()
        {
        }

        /// <summary>
        /// Subclasses override this to undo their visuals and then call the base last, because the
        /// base destroys the object.
        /// </summary>
        public virtual void OnDestroyEffect()
        {
            Dispose();
        }
        
        public override void Dispose()
        {
            // If the effect ends before Delay has elapsed, OnPlay never runs.
            StopAllCoroutines();
            EffectModel.OnDestroyEffect -= OnDestroyEffect;
            Destroy(CachedGo);
        }

        #endregion
    }
}
