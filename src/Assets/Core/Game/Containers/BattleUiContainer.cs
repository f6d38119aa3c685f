/*
 * Holds the battle HUD's scene references for controllers to read: the start counter, the skill
 * prefab and placers, the stance buttons and animator, the target and health bar prefabs with
 * their root, and the leaver notice.
 */
using System.Collections.Generic;
using Assets.Core.Game.Battle;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Core.Game.Containers
{
    public class BattleUiContainer : MonoBehaviour
    {
        public CounterController CounterController;
        public GameObject SkillViewPrefab;
        public List<Transform> SkillPlacers;
        public Button StanceAttackButton;
        public Button StanceDefenceButton;
        public Animator StanceAnimator;
        public GameObject StanceGo;
        public GameObject BadConnectionGo;
        public GameObject EnemyTargetPrefab;
        public GameObject TargetLinePrefab;
        public GameObject SelfTargetPrefab;
        public GameObject HealthBarPrefab;
        public Transform HealthRoot;
        public Text LeaverNotifLabel;
        public Animation LeaverNotifAnimation;
    }
}
