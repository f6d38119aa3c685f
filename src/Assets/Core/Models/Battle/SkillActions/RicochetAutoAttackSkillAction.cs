/*
 * Auto-attack that hits the current target and then ricochets to a neighbouring living ally of
 * that target. The first hit, at the caster's Attack, lands after Interval seconds; the second,
 * scaled by DamageModifer, lands on Targets[1] when the action is destroyed.
 */
using System;
using System.Collections.Generic;
using Assets.Core.Manager;
using Assets.Core.Models.Skills;
using UnityEngine;

namespace Assets.Core.Models.Battle.SkillActions
{
  public class RicochetAutoAttackSkillAction : SkillActionBase
  {
    private int _damage;
    private float _attackTime;

    private float _attackModifer;
    private bool _shot;

    public override void Init(string id, GameManager manager, PlayerModel playerModel, SkillView skillView)
    {
      base.Init(id, manager, playerModel, skillView);

      AttackType = AttackType.AutoAttack;
      _damage = PlayerModel.Attack;
      _attackModifer = SkillView.DamageModifer;
      _attackTime = SkillView.Interval;
    }
    protected override void OnPlay()
    {
      base.OnPlay();
      // Frees the caster at play time rather than at cast, since OnCastSkill is emptied.
      PlayerModel.SetBusy(false);
    }
    protected override List<PlayerModel> GetTargets()
    {
      List<PlayerModel> players = base.GetTargets();
      PlayerModel target = players[0];

      List<PlayerModel> targets = new List<PlayerModel>();
      foreach (PlayerModel playerModel in target.SelfTeam)
      {
        if (!playerModel.IsDead)
          targets.Add(playerModel);
      }

      int indexPlayer = targets.IndexOf(target);
      if (targets.Count == 3)
      {
        // With three living allies a side is picked at random, and an index off either end becomes
        // the middle slot, e.g. target at 0 with sign -1 gives -1, then 1.
        int sign = UnityEngine.Random.Range(0, 100) > 50 ? 1 : -1;
        int otherTargetIndex = indexPlayer + sign;
        if (otherTargetIndex < 0 || otherTargetIndex > 2)
          otherTargetIndex = 1;

        CacheTargets.Add(targets[otherTargetIndex]);
        players.Add(targets[otherTargetIndex]);
      }
      else if (targets.Count == 2)
      {
        // With two allies the other one is the bounce; with one or none, no second target is
        // added.
        targets.Remove(target);
        CacheTargets.Add(targets[0]);
        players.Add(targets[0]);
      }

      return players;
    }
    protected override void OnCastSkill()
    {
    }
    protected override void OnUpdate(float delta)
    {
      if (_shot)
        return;

      _attackTime -= delta;
      if (_attackTime <= 0)
      {
        _shot = true;
        DamageTarget(0, _damage);
      }
    }

    protected void DamageTarget(int id, int damage)
    {
      // Cleared on every hit, so CacheTargets ends up holding only this call's victim, or nothing.
      CacheTargets.Clear();

      if (Targets.Count > id)
      {
        PlayerModel target = Targets[id];
        
        if (!target.IsDead)
        {
          PlayerModel.AttackPlayer(target, damage, AttackType);
          CacheTargets.Add(target);
        }
      }
    }
    protected override void OnDestroy()
    {
      // E.g. Attack 40 and DamageModifer 0.5 give a 20-damage ricochet.
      int damage = (int)(_attackModifer * _damage);
      DamageTarget(1, damage);
      PlayerModel.SetBusy(false);
    }
  }
}
