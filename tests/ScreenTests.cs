/*
 * Checks small screen and UI helpers one at a time on the shared EngineTest host: objects are
 * built in Host.Build, Host.Frame drives their updates, and transform, renderer or material state
 * is then asserted. AudioView and the JSON formatter need no frames.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets;
using Assets.Core.Models.Audio;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ScreenTests : EngineTest
    {
        [Fact]
        public void OrientTurnsAwayFromTheMoveAndShowsItsArrow()
        {
            Orient orient = null;
            Renderer arrow = null;
            Host.Build(() =>
            {
                orient = new GameObject("unit").AddComponent<Orient>();
                arrow = Child(orient.gameObject, "Arrow").AddComponent<MeshRenderer>();
            });
            Host.Frame();
            Assert.False(arrow.enabled);

            // Moving along +x; turning away from that move faces -x, which is a yaw of 270 degrees
            // in Unity.
            orient.transform.position = new Vector3(3, 0, 0);
            Host.Frame();

            Assert.True(arrow.enabled);
            Assert.Equal(270f, orient.transform.eulerAngles.y, 3);
        }

        [Fact]
        public void PixelPerfectTurnsOnPixelSnapping()
        {
            var canvas = new GameObject("canvas").AddComponent<Canvas>();
            canvas.gameObject.AddComponent<PixelPerfect>();
            Host.Frame();
            Assert.True(canvas.pixelPerfect);
        }

        [Fact]
        public void WorldToScreenControllerPlacesItsLabelOverTheTarget()
        {
            WorldToScreenController label = null;
            Host.Build(() =>
            {
                label = new GameObject("label", typeof(RectTransform)).AddComponent<WorldToScreenController>();
                label.Camera = new GameObject("camera").AddComponent<Camera>();
                label.TargetTransform = new GameObject("target").transform;
                // The target is straight ahead of the camera at the origin, so it projects to the
                // screen centre and the label should sit at Offset alone, (10, 20).
                label.TargetTransform.position = new Vector3(0, 0, 10);
                label.Offset = new Vector3(10, 20, 0);
            });
            var rect = (RectTransform)label.transform;

            Host.Frame();
            Assert.Equal(10f, rect.anchoredPosition.x, 3);
            Assert.Equal(20f, rect.anchoredPosition.y, 3);
            // Moving the target right and down should move the label right of and below (10, 20).
            label.TargetTransform.position = new Vector3(1, -1, 10);
            Host.Frame();
            Assert.True(rect.anchoredPosition.x > 10 && rect.anchoredPosition.y < 20);
        }

        [Fact]
        public void SpritesLoaderLoadsEveryUiSpriteByName()
        {
            var loader = new GameObject("sprites").AddComponent<SpritesLoader>();
            Host.Frame();

            // The expected names come from the UI sprite files beside the test binary; an unknown
            // name must throw KeyNotFoundException.
            var names = Directory.GetFiles(Path.Combine(System.AppContext.BaseDirectory, "Assets", "Resources", "UI")).Select(Path.GetFileNameWithoutExtension).ToList();
            Assert.NotEmpty(names);
            Assert.All(names, n => Assert.Equal(n, loader.Get(n).name));
            Assert.Throws<KeyNotFoundException>(() => loader.Get("missing"));
        }

        [Fact]
        public void AudioViewReadsItsPathOrAnEmptyOne()
        {
            Assert.Equal("Sounds/click", new AudioView("click", new Dictionary<string, object> { { "path", "Sounds/click" } }).Path);
            // A node without a "path" key gives an empty string, not null.
            Assert.Equal(string.Empty, new AudioView("none", new Dictionary<string, object>()).Path);
        }

        [Fact]
        public void FormatterReindentsJsonAndKeepsStringsVerbatim()
        {
            var pretty = fastJSON.Formatter.PrettyPrint("{\"a\": [1,2], \"b\":\"x, \\\"y\\\"\"}");
            // The expected text has a three-space indent, " : " after keys, one array item per
            // line, and the comma and escaped quotes inside the string kept; CRLF is normalised
            // first.
            Assert.Equal("{\n   \"a\" : [\n      1,\n      2\n   ],\n   \"b\" : \"x, \\\"y\\\"\"\n}", pretty.Replace("\r\n", "\n"));
        }
    }
}
