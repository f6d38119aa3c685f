/*
 * Drives a shader effect on the listed objects through the "_Color" and "_Amount" material
 * properties. Awake hides them and tints them with EffectColor. When StartEffect turns true,
 * Update starts one FadeIn, with isFadeIn guarding against restarts, and each frame activates the
 * objects and writes the current fade alpha. When StartEffect turns false after a fade-in, FadeOut
 * runs and deactivates the objects at its end. Every frame, "_Amount" oscillates just above
 * DistanceAmount. The protected fields are shared with subclasses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShaderEffectController : MonoBehaviour
{
    public bool StartEffect;

    protected float transparenty;
    /// <summary>
    /// Records that a fade-in has been started, so FadeIn begins once per activation and FadeOut
    /// runs only after a fade-in.
    /// </summary>
    protected bool isFadeIn;

    protected float fadeAmount;
    protected Coroutine coroutine;

    public Color EffectColor = Color.green ;  
    public List<GameObject> objects = new List<GameObject>();
    public float DistanceAmount = 0.02f;
    public float Speed = 0.02f;

    void Awake()
    {
        foreach (var e in this.objects)
        {
            e.SetActive(false);
            var material = e.GetComponent<Renderer>().material;
            material.SetColor("_Color", this.EffectColor);
        
        }

    }

    void Start()
    {

 
    }
    void Update()
    {

        if(this.StartEffect )
		{
            if (!this.isFadeIn)
            {
                if (this.coroutine != null)
                {
                    this.StopCoroutine(this.coroutine);

                }
                this.isFadeIn = true;
                this.coroutine = this.StartCoroutine(this.FadeIn());
             }

            foreach (var e in this.objects)
            {
                var material = e.GetComponent<Renderer>().material;
                material.SetFloat("_Amount", this.DistanceAmount);
                // Reuses the coroutine's latest fadeAmount, so the alpha rises in 0.15 steps
                // rather than jumping to 1.
                this.EffectColor.a = this.fadeAmount; 
                material.SetColor("_Color",this.EffectColor );
                e.SetActive(true);
            }
        }

        if (!this.StartEffect && this.isFadeIn)
        {
            this.isFadeIn = false;
            if (this.coroutine != null)
            {
                this.StopCoroutine(this.coroutine);
            }

         
          // The fade-out starts from the current fadeAmount, so an interrupted fade-in fades back
          // down from its partial alpha.
          this.coroutine = this.StartCoroutine(this.FadeOut());
        }


        foreach (var e in this.objects)
        {

            var material = e.GetComponent<Renderer>().material;
            // PingPong runs between 0 and 0.005 at 0.012 per second, taking about 0.42s each way.
            // The property therefore swings between DistanceAmount and DistanceAmount + 0.005,
            // which overrides the plain DistanceAmount set above.
            float amount = Mathf.PingPong(Time.time * 0.012f, 0.005f) + this.DistanceAmount;
            material.SetFloat("_Amount", amount);
        }

    }

    private IEnumerator FadeIn()
    {
        for (var f = this.fadeAmount; f <= 1f; f += 0.150f)
        {
            this.fadeAmount = f;

            foreach (var e in this.objects)
            {
                var material = e.GetComponent<Renderer>().material;
                this.EffectColor.a = f;
                material.SetColor("_Color",this.EffectColor);
            }

            yield return new WaitForEndOfFrame();
        }

    }

    private IEnumerator FadeOut()
    {
        for (var f = this.fadeAmount; f >= 0f; f -= 0.150f)
        {
            this.fadeAmount = f;

            foreach (var e in this.objects)
            {
                var material = e.GetComponent<Renderer>().material;
                this.EffectColor.a = f;
                material.SetColor("_Color",this.EffectColor);
             }

            yield return new WaitForEndOfFrame();
        }

        // Objects are deactivated only after the alpha loop ends, so the fade remains visible.
        foreach (var e in this.objects)
        {
            e.SetActive(false);
        }

 
    }
}
