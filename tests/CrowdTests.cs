/*
 * Builds a CrowdController with one row of 10 positions, 3 crowd objects and four textures. The
 * tests check how it splits the crowd into mesh groups, steps each group's sprite frames on its
 * material and blends _happyToIdle. Crowd seeds Random with 3 so the split and the start frames
 * repeat, and it takes the frame rate as a parameter.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class CrowdTests : EngineTest
    {
        private static CrowdController Crowd(int fps)
        {
            Random.InitState(3);
            CrowdController crowd = null;
            Host.Build(() =>
            {
                crowd = new GameObject("crowd").AddComponent<CrowdController>();
                var row = new GameObject("row").AddComponent<CrowdPositions>();
                row.amount = 10;
                row.distance = 20;
                row.angle = 90;
                crowd.PositionObjects = new List<CrowdPositions> { row };
                crowd.CrowdObjAmount = 3;
                crowd.MeshSize = new Vector2(1, 2);
                crowd.Textures = new List<Texture2D> { new Texture2D(), new Texture2D(), new Texture2D(), new Texture2D() };
                crowd.Masks = crowd.Textures;
                crowd.TileX = new List<int> { 4, 8 };
                crowd.TileY = new List<int> { 4, 8 };
                // These give two frame windows, 0..7 and 8..15, and the tests read one window on
                // each of the two tile ints.
                crowd.StartFrame = new List<int> { 0, 8, 0, 8 };
                crowd.EndFrame = new List<int> { 7, 15, 7, 15 };
                crowd.Fps = fps;
            });
            return crowd;
        }

        [Fact]
        public void CrowdIsSplitIntoCombinedGroupsWhoseFrameClocksAndStateAdvance()
        {
            var crowd = Crowd(10);
            Host.Frame(0.05f);
            var groups = crowd.transform.Cast<Transform>().ToList();
            var materials = groups.Select(g => g.GetComponent<MeshRenderer>().sharedMaterial).ToList();
            var idle = Shader.PropertyToID("_TileHappy");
            var happy = Shader.PropertyToID("_TileIdle");
            var before = materials.Select(m => (m.GetInt(idle), m.GetInt(happy))).ToList();
            Host.Frame(0.1f);

            // 40 vertices for 10 positions is four per position, so the groups hold 3, 3 and 4
            // positions.
            Assert.Equal(new[] { 12, 12, 16 }, groups.Select(g => g.GetComponent<MeshFilter>().mesh.vertices.Length).OrderBy(n => n));
            Assert.Equal(3, materials.Distinct().Count());
            // At 10 fps the 0.1 s frame moves each group on by one. After the first 0.05 s frame
            // the start frames lie in 0..6 and 8..14, so that step cannot wrap.
            for (var i = 0; i < 3; i++)
            {
                Assert.InRange(before[i].Item1, 0, 6);
                Assert.InRange(before[i].Item2, 8, 14);
                Assert.Equal((before[i].Item1 + 1, before[i].Item2 + 1), (materials[i].GetInt(idle), materials[i].GetInt(happy)));
            }

            // A state change moves _happyToIdle by 0.08 per default frame and passes 1 within 21
            // frames. A second change runs it back, to 0.92 after one frame.
            crowd.ChangeCrowdState();
            Host.Frame();
            Assert.Equal(0.08f, materials[0].GetFloat("_happyToIdle"), 4);
            Host.Frames(20);
            Assert.InRange(materials[2].GetFloat("_happyToIdle"), 1f, 1.08f);
            crowd.ChangeCrowdState();
            Host.Frame();
            Assert.Equal(0.92f, materials[1].GetFloat("_happyToIdle"), 4);
        }

        [Fact]
        public void FramesOneSpriteFrameLongAdvanceByOneAcrossTheWindowRestartAndWrapPastTheEnd()
        {
            // At 4 fps each 0.25 s frame is exactly one sprite frame.
            var crowd = Crowd(4);
            Host.Frame(0.25f);
            var material = crowd.transform.Cast<Transform>().First().GetComponent<MeshRenderer>().sharedMaterial;
            var (idle, happy) = (Shader.PropertyToID("_TileHappy"), Shader.PropertyToID("_TileIdle"));
            for (var i = 0; i < 12; i++)
            {
                var (idleFrame, happyFrame) = (material.GetInt(idle), material.GetInt(happy));
                Host.Frame(0.25f);
                // Each step adds one, wrapping 7 to 0 and 15 to 8.
                Assert.Equal((idleFrame == 7 ? 0 : idleFrame + 1, happyFrame == 15 ? 8 : happyFrame + 1), (material.GetInt(idle), material.GetInt(happy)));
            }
        }
    }
}
