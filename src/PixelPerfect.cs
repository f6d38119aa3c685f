/*
 * Turns on pixel-perfect rendering for the Canvas on this object at start.
 */
using UnityEngine;

public class PixelPerfect : MonoBehaviour
{
    void Start()
    {
        this.GetComponent<Canvas>().pixelPerfect = true;
    }
}
