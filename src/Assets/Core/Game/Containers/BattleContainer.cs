using System.Collections.Generic;
using UnityEngine;

namespace Assets.Core.Game.Containers
{
    /// <summary>
    /// The battle scene's places: one fighter and one health bar placer per team slot.
    /// </summary>
    public class BattleContainer : MonoBehaviour
    {
        public List<Transform> FirstTeamPlacer;
        public List<Transform> FirstTeamHealthPlacer;
        public List<Transform> SecondTeamPlacer;
        public List<Transform> SecondTeamHealthPlacer;
        public Transform EnemyesRootTransform;
        public CrowdController CrowdController;
    }
}
