/*
 * Holds one skill of a player: its modified SkillView, its use requirement and its cooldown.
 * Activate checks that the skill can be used, interrupts the current auto-attack, builds a fresh
 * action and hands it to OnCreateSkillAction listeners. Cancelable skills keep that action and
 * start cooldown when it ends; other skills start cooldown at once. Update counts the cooldown
 * down to zero.
 */
using System;
using Assets.Core.Factory;
using Assets.Core.Manager;
using Assets.Core.Models.Battle.SkillActions;
using Assets.Core.Models.Skills;
using Assets.Core.Models.SkillModifers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Core.Models.Battle.Skills
{
  public class SkillModel
  {
    public Action<SkillActionBase> OnCreateSkillAction;
    public Action OnCancelSkill;

    protected readonly GameManager Manager;

    private SkillActionBase _currentSkillAction;

    public SkillModel(string id, GameManager manager, PlayerModel playerModel, System.Collections.Generic.List<SkillModiferView> modifers)
    {
      Id = id;
      Manager = manager;
      PlayerModel = playerModel;

      // Modifiers are applied in list order before Cooldown and the requirement are read, so both
      // see the modified values.
      SkillView = new SkillView(Manager.References.SkillViews[id]);
      foreach (SkillModiferView skillModifer in modifers)
      {
        SkillView.Update(skillModifer);   
      }

      Cooldown = SkillView.Cooldown;
      SkillRequirement = FactoryManager.Factory.Build<UseRequirement.SkillRequirementBase>(SkillView.Requirement);
      SkillRequirement.Init(SkillView.SkillActionId, Manager, PlayerModel, SkillView);
    }

    public string Id { get; private set; }
    public float Cooldown { get; private set; }
    public float CurrentCooldown { get; private set; }
    public SkillView SkillView { get; protected set; }
    public UseRequirement.SkillRequirementBase SkillRequirement { get; protected set; }
    public PlayerModel PlayerModel { get; protected set; }

    public bool IsUnlocked()
    {
      // E.g. level 5 with a LevelRequirement of 5 counts as unlocked.
      int level = Convert.ToInt32(this.PlayerModel.Character.CurrentLevel);
      return level >= this.SkillView.LevelRequirement;
    }
    public int GetOrder()
    {
      return this.SkillView.Order;
    }
    public bool CheckCancel()
    {
      return SkillView.CanCancel && _currentSkillAction != null;
    }

    public void Activate()
    {
      // Requires the cooldown to be exactly 0, which Update's clamp makes reachable.
      if (!CheckUse() || CurrentCooldown != 0)
        return;
      
      Debug.Log($"Class = {PlayerModel.Character.Id} playerId = {PlayerModel.Id} use skill = {SkillView.Id}");

      PlayerModel.ActivateSkillAction(SkillView.Id);

      // Using another skill interrupts the auto-attack, which puts it on cooldown and cancels its
      // action if that action is cancelable.
      if (PlayerModel.SkillModels.CurrentAutoAttack != this)
        PlayerModel.SkillModels.CurrentAutoAttack.Deactivate();

      SkillActionBase skillAction = CreateSkillAction();

      // The action is not played here; only the OnCreateSkillAction listeners receive it. A
      // cancelable skill holds on to it, which blocks CheckUse until the action ends.
      if (SkillView.CanCancel)
      {
        _currentSkillAction = skillAction;
        _currentSkillAction.OnDestroySkillAction += OnDestroyCurrentSkillAction;
      }
      else
      {
        Deactivate();
      }
    }

    private void OnDestroyCurrentSkillAction()
    {
      Deactivate();
    }

    public void Deactivate()
    {
      // Every deactivation starts the cooldown; for non-cancelable skills, that is all it does.
      CurrentCooldown = Cooldown;

      if (SkillView.CanCancel)
      {
        if (_currentSkillAction != null)
        {
          // The handler is removed first. When this runs from the action's own destroy event,
          // IsPlaying is already false, so Cancel does nothing.
          _currentSkillAction.OnDestroySkillAction -= OnDestroyCurrentSkillAction;
          _currentSkillAction.Cancel();
        }

        _currentSkillAction = null;

        if (OnCancelSkill != null)
          OnCancelSkill();
      }
    }

    protected SkillActionBase CreateSkillAction()
    {
      SkillActionBase skillAction = FactoryManager.Factory.Build<SkillActionBase>(SkillView.SkillActionId);
      skillAction.Init(SkillView.SkillActionId, Manager, PlayerModel, SkillView);

      if (OnCreateSkillAction != null) OnCreateSkillAction(skillAction);
      return skillAction;
    }

    public void SetCooldown(float percent)
    {
      // percent is a fraction: a Cooldown of 10 with percent 0.5 leaves 5 seconds.
      CurrentCooldown = Cooldown * percent;
    }
    public bool CheckUse()
    {
      return !PlayerModel.IsBusy && SkillRequirement.Check() && _currentSkillAction == null;
    }

    public void Update(float deltaTime)
    {
      if (CurrentCooldown > 0)
      {
        // E.g. 0.3 left and a 0.5 tick give 0, not -0.2.
        CurrentCooldown = Mathf.Max(0, CurrentCooldown - deltaTime);
      }
    }

    public void ResetCooldown()
    {
      CurrentCooldown = 0;
    }

    public void Dispose()
    {
      if (_currentSkillAction != null)
      {
        _currentSkillAction.OnCancelSkillAction -= OnDestroyCurrentSkillAction;
        _currentSkillAction.OnDestroySkillAction -= OnDestroyCurrentSkillAction;
      }
      _currentSkillAction = null;

      // Drops all listeners so that this model no longer keeps any of them referenced.
      OnCreateSkillAction = null;
      OnCancelSkill = null;
    }
  }
}
