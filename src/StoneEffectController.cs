/*
 * Shows the effect without fading. While StartEffect is set, every frame forces full alpha on the
 * objects and activates them along with NeedToEnable. Otherwise alpha is set to 0 and everything
 * is deactivated every frame. Its own Awake and Update take the place of the base class ones, so
 * the base's tinting, fade coroutines and "_Amount" oscillation do not run.
 */
using UnityEngine;

public class StoneEffectController : ShaderEffectController
{
    public GameObject NeedToEnable;

    void Awake()
    {
        if (NeedToEnable != null)
        {
            NeedToEnable.SetActive(false);
        }

    }
    void Update()
    {
        if (StartEffect)
        {
            if (NeedToEnable != null)
            {
                NeedToEnable.SetActive(true);
            }

            foreach (var e in objects)
            {
                var material = e.GetComponent<Renderer>().material;
                material.SetFloat("_Amount", DistanceAmount);
                // EffectColor is the shared base field, so this alpha also persists in the
                // inspector value.
                EffectColor.a = 1;
                material.SetColor("_Color", EffectColor);
                e.SetActive(true);
            }
        }

        if (!StartEffect)
        {
            if (NeedToEnable != null)
            {
                NeedToEnable.SetActive(false);
            }

            foreach (var e in objects)
            {

                // Alpha is cleared before the objects are deactivated, so they show at alpha 0
                // when next enabled, until Update raises it again.
                var material = e.GetComponent<Renderer>().material;
                EffectColor.a = 0;
                material.SetColor("_Color", EffectColor);
            }

            foreach (var e in objects)
            {
                e.SetActive(false);
            }
        }


    }

}
