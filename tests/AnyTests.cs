/*
 * Runs three components through frames of the test host and checks their effect on other
 * components and on transforms: a speed change reaching an object's particle, animator and
 * auto-destruct parts, a spline animation's delay, its out-and-back pass and its end event, and a
 * line placed, turned and scaled between two selector transforms.
 */
using System.Collections.Generic;
using Assets;
using Assets.Core.Any;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class AnyTests : EngineTest
    {
        [Fact]
        public void SfxSpeedControllerPushesAChangedSpeedToItsParts()
        {
            SfxSpeedController sfx = null;
            ParticleSystem particles = null;
            Animator animator = null;
            AutoDestruct autoDestruct = null;
            Host.Build(() =>
            {
                var root = new GameObject("sfx");
                sfx = root.AddComponent<SfxSpeedController>();
                animator = root.AddComponent<Animator>();
                var child = Child(root, "child");
                particles = child.AddComponent<ParticleSystem>();
                autoDestruct = child.AddComponent<AutoDestruct>();
                autoDestruct.DeadTime = 100;
            });
            Host.Frame();
            sfx.ChangeSpeed(2.5f);
            // Right after ChangeSpeed the animator still reads 1, so the new speed reaches the
            // parts only on a later frame.
            Assert.Equal(1f, animator.speed);

            Host.Frame(0.1f);

            Assert.Equal(2.5f, particles.playbackSpeed);
            Assert.Equal(2.5f, animator.speed);
            Assert.Equal(2.5f, autoDestruct.SpeedControl);
        }

        [Fact]
        public void SplineAnimationWaitsItsDelayMakesOneReturnPassThenRaisesOnAnimated()
        {
            var spline = new GameObject("spline").AddComponent<SplineAnimation>();
            spline.Point = new Vector3(2, 4, 0);
            spline.To = new Vector3(4, 0, 0);
            spline.Duration = 1;
            spline.Delay = 0.5f;
            spline.PinPong = true;
            var animated = 0;
            spline.OnAnimated += s => animated++;

            spline.Play();
            var positions = new List<Vector3>();
            for (var i = 0; i < 40; i++)
            {
                Host.Frame(0.1f);
                positions.Add(spline.transform.position);
            }

            // Frames are 0.1 s, so the first four end at 0.1 to 0.4 s, inside the 0.5 s delay, and
            // nothing has moved yet.
            Assert.All(positions.GetRange(0, 4), p => Assert.Equal(Vector3.zero, p));
            // To has y 0, so a y above 1 can only come from the path bending toward Point at y 4.
            Assert.Contains(positions, p => p.y > 1);
            Assert.Contains(spline.To, positions);
            // With PinPong the object comes back: after 40 frames, 4 s, it is at the origin again,
            // and OnAnimated was raised once.
            Assert.Equal(Vector3.zero, positions[39]);
            Assert.Equal(1, animated);
        }

        [Fact]
        public void TargetLineControllerPlacesTurnsAndScalesTheLineBetweenTheSelectors()
        {
            TargetLineController controller = null;
            Host.Build(() =>
            {
                controller = new GameObject("line").AddComponent<TargetLineController>();
                controller.SelectorFriend = new GameObject("friend").transform;
                controller.SelectorEnemy = new GameObject("enemy").transform;
                controller.SelectorEnemy.position = new Vector3(5, 0, 0);
                controller.TargetLine = Child(controller.gameObject, "mesh").transform;
                controller.LineWidth = 0.5f;
            });

            Host.Frame();

            // The enemy stands 5 units along x from the friend at the origin, so the line sits
            // halfway, at x 2.5, raised to y 0.15, turned 90 degrees about y to point along x, and
            // not tilted.
            Assert.Equal(new Vector3(2.5f, 0.15f, 0), controller.TargetLine.position);
            Assert.Equal(90f, controller.TargetLine.eulerAngles.y, 3);
            Assert.Equal(0f, controller.TargetLine.eulerAngles.x, 3);
            // Scale x takes LineWidth 0.5; z is 3 for this 5-unit gap.
            Assert.Equal(new Vector3(0.5f, 1, 3), controller.TargetLine.localScale);
        }
    }
}
