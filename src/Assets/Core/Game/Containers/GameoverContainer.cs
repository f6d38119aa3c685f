/*
 * Holds the result dialog's background button and the chest animator, reward prefab and reward
 * placer.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Core.Game.Containers
{
    public class GameoverContainer : MonoBehaviour
    {
        public Button BackgroundButton;
        public Animator ChestItemAnimator;
        public GameObject RewardItemPrefab;
        public Transform RewardPlacer;
    }
}
