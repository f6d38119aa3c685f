using System.Collections.Generic;
using UnityEngine;

namespace Assets.Core.Game.Battle.Players
{
    /// <summary>
    /// A fighter's model: its animator and the renderers of its body and weapon.
    /// </summary>
    public class CustomCharacterController : MonoBehaviour
    {
        public Animator Animator;
        public List<Renderer> BodyRenderers;
        public List<Renderer> WeaponRenderers;
    }
}
