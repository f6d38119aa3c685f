/*
 * Maps string ids from game data to the types of skill actions, effects and use requirements, and
 * builds a new instance of the mapped type on request. Init creates the static Factory and fills
 * its table, so Build can only be called after Init. Each key joins a kind name and the id, so the
 * same id can map to a different type under each kind. Build<T> looks up under T's kind and
 * creates the type through Activator, which needs a public parameterless constructor.
 */
using System;
using System.Collections.Generic;
using Assets.Core.Models.Battle.Effects;
using Assets.Core.Models.Battle.SkillActions;
using Assets.Core.Models.Battle.Skills.UseRequirement;

namespace Assets.Core.Factory
{
    /// <summary>
    /// Makes the skill actions, effects and skill requirements that the game data names by id.
    /// </summary>
    public class FactoryManager
    {
        /// <summary>
        /// Null until Init runs; each Init call replaces it with a freshly filled factory.
        /// </summary>
        public static FactoryManager Factory { get; private set; }

        /// <summary>
        /// Keys look like "SkillActionBase/bless" and "EffectModelBase/bless", which here map to
        /// two different types.
        /// </summary>
        private readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();

        public static void Init()
        {
            Factory = new FactoryManager();

            Factory.Register(typeof(AutoAttackSkillAction), "auto_attack");
            Factory.Register(typeof(RicochetAutoAttackSkillAction), "ricochet_auto_attack");
            Factory.Register(typeof(BlessSkillAction), "bless");
            Factory.Register(typeof(InvisibilityModSkillAction), "invisibility_mod");
            Factory.Register(typeof(ClearSkillAction), "clear");
            Factory.Register(typeof(ClearModSkillAction), "clear_mod");
            Factory.Register(typeof(ClearMod2SkillAction), "clear_mod2");
            Factory.Register(typeof(HealSkillAction), "heal");
            Factory.Register(typeof(HealModSkillAction), "heal_mod");
            Factory.Register(typeof(HealingRainSkillAction), "healing_rain");
            Factory.Register(typeof(InnerFireSkillAction), "inner_fire");
            Factory.Register(typeof(ResetSkillAction), "reset");
            Factory.Register(typeof(ResetModSkillAction), "reset_mod");
            Factory.Register(typeof(IceBlockSkillAction), "ice_block");
            Factory.Register(typeof(IceBlockModSkillAction), "ice_block_mod");
            Factory.Register(typeof(WerebearSkillAction), "werebear");
            Factory.Register(typeof(IceLanceSkillAction), "ice_lance");
            Factory.Register(typeof(DarkDestructionModSkillAction), "dark_destruction_mod");
            Factory.Register(typeof(HeadShotModSkillAction), "head_shot_mod");
            Factory.Register(typeof(IceWaveSkillAction), "ice_wave");
            Factory.Register(typeof(IceWaveModSkillAction), "ice_wave_mod");
            Factory.Register(typeof(PolimorphSkillAction), "polimorph");
            Factory.Register(typeof(BleedingModSkillAction), "bleeding_mod");
            Factory.Register(typeof(HealingTouchModSkillAction), "healing_touch_mod");
            Factory.Register(typeof(RapidShotSkillAction), "rapid_shot");
            Factory.Register(typeof(RapidShotModSkillAction), "rapid_shot_mod");
            Factory.Register(typeof(RevengeSkillAction), "revenge");
            Factory.Register(typeof(ShieldBlastSkillAction), "shield_blast");
            Factory.Register(typeof(ShieldBlastModSkillAction), "shield_blast_mod");
            Factory.Register(typeof(ShieldWallSkillAction), "shield_wall");
            Factory.Register(typeof(TauntSkillAction), "taunt");
            Factory.Register(typeof(TauntModSkillAction), "taunt_mod");

            Factory.Register(typeof(BleedingEffect), "bleeding");
            Factory.Register(typeof(BlessEffect), "bless");
            Factory.Register(typeof(ConvertDamageEffect), "convert_damage");
            Factory.Register(typeof(ConvertDamageModEffect), "convert_damage_mod");
            Factory.Register(typeof(CurseEffect), "curse");
            Factory.Register(typeof(CurseModEffect), "curse_mod");
            Factory.Register(typeof(CurseMod2Effect), "curse_mod2");
            Factory.Register(typeof(HealingTouchEffect), "healing_touch");
            // One type serves seven ids, so Build<EffectModelBase>("frost") and
            // Build<EffectModelBase>("stun") each give a new BlockerEffect.
            Factory.Register(typeof(BlockerEffect), "stun", "taunt", "frost", "invisibility", "ice_block", "polymorph", "werebear");

            // SkillRequirementBase is itself the type for "none". Key files it under the
            // requirement kind, like any type that is neither a skill action nor an effect.
            Factory.Register(typeof(SkillRequirementBase), "none");
            Factory.Register(typeof(TargetRequirement), "target");
        }

        /// <summary>
        /// One id may name a skill action, an effect and a requirement at once: the kind asked
        /// for tells them apart.
        /// </summary>
        private void Register(Type type, params string[] ids)
        {
            // The indexer is used, so a later registration of the same kind and id overwrites the
            // earlier one instead of throwing.
            foreach (var id in ids)
                _types[Key(type, id)] = type;
        }

        private static string Key(Type type, string id)
        {
            // Skill actions are tested first, then effects, and everything else falls to the
            // requirement kind. The same test runs on Build's T, so T may be the base class or a
            // subclass of it and still look up under that base's name.
            var kind = typeof(SkillActionBase).IsAssignableFrom(type) ? typeof(SkillActionBase)
                : typeof(EffectModelBase).IsAssignableFrom(type) ? typeof(EffectModelBase) : typeof(SkillRequirementBase);
            return kind.Name + "/" + id;
        }

        public T Build<T>(string id)
        {
            // An id not registered for T's kind throws KeyNotFoundException. A mapped type that
            // isn't assignable to T, for example Build<HealSkillAction>("bless"), fails at the
            // cast.
            return (T)Activator.CreateInstance(_types[Key(typeof(T), id)]);
        }
    }
}
