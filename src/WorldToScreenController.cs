/*
 * Keeps a UI element over a world object. Each frame, the target's screen position is shifted so
 * the screen centre is zero, Offset is added, and the result becomes anchoredPosition. At
 * 1920×1080, a target at pixel (960, 540) yields just Offset.
 */
using UnityEngine;

public class WorldToScreenController : MonoBehaviour {
    public Camera Camera;
    public Transform TargetTransform;
    private RectTransform _rectTransform;
    [Space]
    public Vector3 Offset;
    [Space]
    public float DistanceScale = 50f;
    public Vector2 ScaleLimits = new Vector2(0, 5);

    public void Awake() {
        _rectTransform = GetComponent<RectTransform>();
    }

    public void Update() {
        Vector3 screenPosition = Camera.WorldToScreenPoint(TargetTransform.position);
        _rectTransform.anchoredPosition = screenPosition - new Vector3(Screen.width / 2f, Screen.height / 2f) + Offset;
    }
}
