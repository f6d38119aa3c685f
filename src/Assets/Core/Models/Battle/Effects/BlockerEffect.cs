namespace Assets.Core.Models.Battle.Effects
{
    /// <summary>
    /// An effect with no rule of its own (stun, taunt, invisibility, ice block, polymorph, ...):
    /// for its duration its target has the blockers that its view lists.
    /// </summary>
    public class BlockerEffect : EffectModelBase
    {
        private float _counter;

        protected override void OnPlay()
        {
            _counter = Duration;
            TargetModel.Blockers.AddRange(EffectView.Blockers);
        }

        protected override void OnUpdate(float delta)
        {
            _counter -= delta;
            if (_counter <= 0)
                Destroy();
        }

        protected override void OnDestroy()
        {
            foreach (PlayerActionType blocker in EffectView.Blockers)
                TargetModel.Blockers.Remove(blocker);
            base.OnDestroy();
        }
    }
}
