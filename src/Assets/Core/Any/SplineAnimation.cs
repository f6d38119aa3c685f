/*
 * Moves this transform along a quadratic Bézier curve. The curve runs from From through the
 * control point Point to To over Duration seconds, with progress eased by Curve. Play copies the
 * public endpoints, so edits during a run do not take effect until the next Play, and starts a
 * coroutine that waits Delay before Update begins stepping. With PinPong set, the first leg ends
 * by swapping the endpoints and running back once. After the last leg, Update snaps to the end
 * point, stops and raises OnAnimated.
 */
namespace Assets.Core.Any
{
    using System;
    using System.Collections;
    using UnityEngine;

    public class SplineAnimation : MonoBehaviour
    {
        public Action<SplineAnimation> OnAnimated;

        public Vector3 From;
        public Vector3 Point;
        public Vector3 To;

        private Vector3 _from;
        private Vector3 _point;
        private Vector3 _to;

        public AnimationCurve Curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));

        public float Duration;
        public float Delay;

        public bool PinPong;

        /// <summary>
        /// Working copy of PinPong. It is cleared after the first swap, so the return trip happens
        /// only once per Play.
        /// </summary>
        private bool _pinPong;
        private bool _animate;
        private float _counter;

        [ContextMenu("Play")]
        public void Play()
        {
            this._from = this.From;
            this._point = this.Point;
            this._to = this.To;
            this._pinPong = this.PinPong;

            this.StartCoroutine(this.Animation());
        }

        public void Stop()
        {
            this._animate = false;
        }

        private IEnumerator Animation()
        {
            // A zero or negative Duration never sets _animate, so the object does not move and
            // OnAnimated is never raised.
            if (this.Duration <= 0)
            {
                yield break;
            }
            yield return new WaitForSeconds(this.Delay);
            this._counter = 0;
            this._animate = true;
        }

        private void Update()
        {
            if (!this._animate)
            {
                return;
            }

            if (this._counter < this.Duration)
            {
                this._counter += Time.deltaTime;

                // The time fraction goes through Curve before reaching the Bézier. With the
                // default linear curve, 1.5s into a 3s run gives t = 0.5.
                this.transform.position = this.SquareSplineDraw3D(this._from, this._point, this._to, this.Curve.Evaluate(this._counter / this.Duration));
            }
            else
            {
                // Snaps exactly to the end point, since the last step of the counter can stop
                // short of or overshoot t = 1.
                this.transform.position = this._to;
                if (this._pinPong)
                {
                    this._pinPong = false;

                    // Swaps the endpoints but keeps the same control point, so the return leg
                    // follows the same arc backwards.
                    var cache = this._from;
                    this._from = this._to;
                    this._to = cache;
                    this._counter = 0;
                }
                else
                {
                    this._animate = false;

                    if (this.OnAnimated != null)
                    {
                        this.OnAnimated(this);
                    }
                }
            }
        }

        /// <summary>
        /// Quadratic Bézier: (1-t)²·start + 2t(1-t)·first + t²·finish. For example, start (0,0,0),
        /// first (0,2,0), finish (2,0,0) at t = 0.5 give 0.25·start + 0.5·first + 0.25·finish =
        /// (0.5,1,0).
        /// </summary>
        public Vector3 SquareSplineDraw3D(Vector3 start, Vector3 first, Vector3 finish, float time)
        {
            var T = 1 - time;
            var p = T * T * start + 2 * time * T * first + time * time * finish;
            return p;
        }

        public static Vector3 LineMiddle(Vector3 start, Vector3 finish)
        {
            return (start + finish) / 2;
        }

        private void OnDestroy()
        {
            // Clears listeners and stops a pending delay coroutine so neither runs against a
            // destroyed object.
            this.OnAnimated = null;
            this.StopAllCoroutines();
        }
    }
}
