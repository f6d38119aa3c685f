/*
 * Fades the "_Color" alpha of the Renderers on this object's direct children in or out. ShowTrue
 * and ShowFalse only set flags, with ShowTrue also turning the renderers on. While a fade is
 * unfinished, Update stops and restarts the matching coroutine every frame. Progress is carried in
 * fadeAmount, so each restart resumes from the last alpha. FadeOut turns the renderers off when it
 * ends. Every direct child is expected to have a Renderer.
 */
using System.Collections;
using UnityEngine;

public class MaterialColorFader : MonoBehaviour
{
    private bool _show;
    /// <summary>
    /// True when no fade is running. Update only acts while this is false, and the coroutines set
    /// it back when they reach their limit.
    /// </summary>
    private bool _isFinish;

    /// <summary>
    /// Current alpha, shared by both coroutines so a fade reversed mid-way starts from where the
    /// other one stopped.
    /// </summary>
    private float fadeAmount;
    private Coroutine coroutine;

    void Awake()
    {
        foreach (Transform e in this.transform)
        {
            e.GetComponent<Renderer>().enabled = false;
        }

        this._isFinish = true;
        this.fadeAmount = 0f;
    }


    void Update()
    {

        if (this._show && !this._isFinish)
        {
            if (this.coroutine != null)
            {
                this.StopCoroutine(this.coroutine);

            }

            this.coroutine = this.StartCoroutine(this.FadeIn());
        }

        if (!this._show && !this._isFinish)
        {
            if (this.coroutine != null)
            {
                this.StopCoroutine(this.coroutine);

            }

            this.coroutine = this.StartCoroutine(this.FadeOut());
        }
    }

    public void ShowFalse()
    {
        this._show = false;
        this._isFinish = false;
    }

    public void ShowTrue()
    {
        foreach (Transform e in this.transform)
        {
            e.GetComponent<Renderer>().enabled = true;
        }

        this._show = true;
        this._isFinish = false;
    }

    private IEnumerator FadeIn()
    {
        // Steps of 0.15 from 0 give 0, 0.15, … 0.9. The next step, 1.05, ends the loop, so the
        // highest alpha written is about 0.9.
        for (var f = this.fadeAmount; f <= 1f; f += 0.150f)
        {
            this.fadeAmount = f;

            foreach (Transform e in this.transform)
            {
                // Renderer.material returns a per-renderer instance, so each child fades on its
                // own material copy.
                var material = e.GetComponent<Renderer>().material;
                var color = material.GetColor("_Color");
                color.a = f;
                material.SetColor("_Color", color);
            }

            yield return new WaitForEndOfFrame();
        }

        this._isFinish = true;
    }

    private IEnumerator FadeOut()
    {
        for (var f = this.fadeAmount; f >= 0f; f -= 0.150f)
        {
            this.fadeAmount = f;

            foreach (Transform e in this.transform)
            {
                var material = e.GetComponent<Renderer>().material;
                var color = material.GetColor("_Color");
                color.a = f;
                material.SetColor("_Color", color);
            }

            yield return new WaitForEndOfFrame();
        }

        // Renderers are hidden only after the alpha has reached its low end, so the fade stays
        // visible.
        foreach (Transform e in this.transform)
        {
            e.GetComponent<Renderer>().enabled = false;
        }

        this._isFinish = true;
    }
}
