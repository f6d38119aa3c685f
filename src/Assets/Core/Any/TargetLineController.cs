/*
 * Stretches a line object between two selector transforms every late frame. The line sits at their
 * midpoint, raised by LineHeight, and turns about the vertical axis to face the enemy selector.
 * Its Z scale makes its length cover the gap minus one SelectorRadius at each end.
 */
namespace Assets.Core.Any
{
    using System.Collections.Generic;
    using Assets.Core.Game;
    using UnityEngine;

    public class TargetLineController : ControllerBase
    {
        [HideInInspector]
        public Transform SelectorFriend;
        [HideInInspector]
        public Transform SelectorEnemy;

        public List<Renderer> TargetRenderers;

        [Space]
        public Transform TargetLine;

        public float SelectorRadius = 1f;
        public float LineLength = 1f;
        public float LineWidth = 1f;
        public float LineHeight = 0.15f;

        public void LateUpdate()
        {
            if (this.SelectorFriend == null || this.SelectorEnemy == null || this.TargetLine == null)
            {
                return;
            }

            // For example, selectors 5 apart with SelectorRadius 1 give 5 - 2 = 3. The value is
            // clamped at 0 when the selector circles overlap.
            var len = Vector3.Distance(this.SelectorFriend.position, this.SelectorEnemy.position) - this.SelectorRadius * 2f;
            if (len < 0)
            {
                len = 0;
            }

            Vector3 lineMiddlePoint = (this.SelectorFriend.position + this.SelectorEnemy.position) / 2 + Vector3.up * this.LineHeight;

            this.TargetLine.position = lineMiddlePoint;
            this.TargetLine.LookAt(this.SelectorEnemy);
            // LookAt pitches the line when the selectors sit at different heights. Keeping only
            // the yaw leaves it flat.
            this.TargetLine.eulerAngles = new Vector3(0f, this.TargetLine.eulerAngles.y, 0f);
            // LineLength is the mesh's length at scale 1. With len 3 and LineLength 1, the Z scale
            // is 3.
            this.TargetLine.localScale = new Vector3(this.LineWidth, 1f, len / this.LineLength);
        }

        public override void Dispose()
        {
        }
    }
}
