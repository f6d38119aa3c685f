/*
 * Turns this object each frame it moves so it faces back toward its previous position, opposite to
 * its motion. The first movement also shows its child "Arrow".
 */
using UnityEngine;

public class Orient : MonoBehaviour
{
    private Vector3 lastPosition;
    private GameObject arrow;

    void Start()
    {
        lastPosition = transform.position;
        arrow = transform.FindChild("Arrow").gameObject;
        arrow.GetComponent<Renderer>().enabled = false;
    }

    void Update()
    {
        if (transform.position != lastPosition)
        {
            // The arrow is shown on the first movement and never hidden again here.
            arrow.GetComponent<Renderer>().enabled = true;
            Vector3 moveDirection = (lastPosition - transform.position).normalized;
            Quaternion rotation = Quaternion.LookRotation(moveDirection);
            transform.rotation = rotation;
        }
        lastPosition = transform.position;
    }
}
