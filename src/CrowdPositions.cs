/*
 * Lays amount points on a horizontal arc of radius distance around the world origin. The arc
 * starts at offset degrees and spreads evenly over angle degrees, and each point takes this
 * object's height and refers back to it.
 */
using UnityEngine;
using System.Collections.Generic;

public class CrowdPositions : MonoBehaviour
{
    public float offset;
    public float angle;
    public float distance;
    public bool isBackRow;
    public int Level;

    public int amount = 3;

    public List<CrowdCurrentPosition> createPositions()
    {
        List<CrowdCurrentPosition> _positions = new List<CrowdCurrentPosition>();
        int steps = amount - 1;

        float a = offset * Mathf.Deg2Rad;
        Vector3 o = new Vector3(Mathf.Cos(a), 0, Mathf.Sin(a)) * distance;
        o.y = transform.position.y;
        _positions.Add(new CrowdCurrentPosition(o, this));
        // With amount 1 the loop never runs, so steps is never a zero divisor.
        for (int q = 1; q <= steps; q++)
        {
            // Step q sits at offset + angle*q/steps degrees: amount 3, offset 0 and angle 90 give
            // 0, 45 and 90.
            a = (offset + ((angle / steps) * q)) * Mathf.Deg2Rad;
            o = new Vector3(Mathf.Cos(a), 0, Mathf.Sin(a)) * distance;
            o.y = transform.position.y;

            _positions.Add(new CrowdCurrentPosition(o, this));
        }
        return _positions;
    }
}
