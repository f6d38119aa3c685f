/*
 * Hides both effect objects at Awake. Each Play call deactivates and then reactivates its object,
 * so the components on it run OnDisable and OnEnable again even when the object is already active.
 */
using UnityEngine;

public class ChestEffectController : MonoBehaviour
{

    public GameObject TapEffect;
    public GameObject OpenEffect;
    // Use this for initialization
    public void Awake ()
	{
	    TapEffect.SetActive(false);
        OpenEffect.SetActive(false);
	}

    public void HideEffects()
    {
        TapEffect.SetActive(false);
        OpenEffect.SetActive(false);
    }

    public void PlayTapEffect()
    {
        TapEffect.SetActive(false);
        TapEffect.SetActive(true);
    }

    public void PlayOpenEffect()
    {
        OpenEffect.SetActive(false);
        OpenEffect.SetActive(true);
    }
}
