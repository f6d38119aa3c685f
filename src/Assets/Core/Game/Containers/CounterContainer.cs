/*
 * Holds the start counter's root object and the sprites, image and transform used to show its
 * number.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Core.Game.Containers
{
    public class CounterContainer : MonoBehaviour
    {
        public GameObject Root;
        public List<Sprite> NumberSprites;
        public Image NemberImage;
        public Transform NemberTransform;
    }
}
