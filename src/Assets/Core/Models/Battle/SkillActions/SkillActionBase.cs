/*
 * Base lifecycle for one use of a skill. Init marks the caster busy, Play picks Targets and starts
 * the action, and Update drives it each frame until Duration runs out and Destroy ends it; Cancel
 * can stop it early. About 0.1 seconds after play, OnCastSkill fires, which by default frees the
 * caster. Subclasses override GetTargets and the On* hooks, and owners listen through the three
 * public callbacks.
 */
using System;
using System.Collections.Generic;
using Assets.Core.Manager;
using Assets.Core.Models.Skills;

namespace Assets.Core.Models.Battle.SkillActions
{
  public abstract class SkillActionBase
  {
    public Action OnPlaySkillAction;
    public Action OnDestroySkillAction;
    public Action OnCancelSkillAction;

    protected GameManager Manager;

    private float _counter;
    private float _counterCast;
    private bool _isCasted;

    public string Id { get; private set; }
    public float Duration { get; protected set; }
    public AttackType AttackType { get; protected set; }
    public bool IsPlaying { get; private set; }
    public List<PlayerModel> Targets { get; private set; }
    public List<PlayerModel> CacheTargets { get; private set; }
    public SkillView SkillView { get; private set; }
    public PlayerModel PlayerModel { get; private set; }

    public virtual void Init(string id, GameManager manager, PlayerModel playerModel, SkillView skillView)
    {
      Id = id;
      Manager = manager;
      PlayerModel = playerModel;
      SkillView = skillView;

      AttackType = AttackType.Spell;

      Duration = SkillView.Duration;
      _counter = Duration;
      // Cast delay: with a delta of 0.05 the counter goes 0.1, 0.05, 0, and the cast fires on the
      // third Update.
      _counterCast = 0.1f;
      Targets = new List<PlayerModel>();
      CacheTargets = new List<PlayerModel>();

      PlayerModel.SetBusy(true);
    }

    public void Play()
    {
      if (IsPlaying)
        return;

      IsPlaying = true;

      // Targets are chosen once, at play, before OnPlay and the play callback run.
      Targets = GetTargets();
      OnPlay();

      if (OnPlaySkillAction != null) OnPlaySkillAction();
    }

    public void Cancel()
    {
      if (!IsPlaying)
        return;

      IsPlaying = false;
      // Cancel frees the caster itself; Destroy does not.
      PlayerModel.SetBusy(false);

      OnCancel();
      if (OnCancelSkillAction != null) OnCancelSkillAction();
    }
    protected virtual void OnCancel()
    {
    }
    protected virtual void OnPlay()
    {
    }
    protected virtual List<PlayerModel> GetTargets()
    {
      CacheTargets.Add(PlayerModel.CurrentTarget);
      return new List<PlayerModel>(){PlayerModel.CurrentTarget};
    }
    protected virtual void OnCastSkill()
    {
      PlayerModel.SetBusy(false);
    }

    public void Update(float delta)
    {
      if (!IsPlaying)
        return;

      // OnUpdate runs before the timers, so a subclass still gets the tick on which the action
      // ends.
      OnUpdate(delta);

      _counter -= delta;
      if (!_isCasted)
      {
        if (_counterCast <= 0)
        {
          OnCastSkill();
          _isCasted = true;
        }
        else
        {
          _counterCast -= delta;
        }
      }

      if (_counter <= 0)
        Destroy();
    }
    protected virtual void OnUpdate(float delta)
    {
    }

    public void Destroy()
    {
      if (!IsPlaying)
        return;

      // Cleared before the hook, so Destroy and Cancel each run at most once per play, and only
      // whichever comes first.
      IsPlaying = false;

      OnDestroy();
      if (OnDestroySkillAction != null) OnDestroySkillAction();
    }
    protected virtual void OnDestroy()
    {
    }
  }
}
