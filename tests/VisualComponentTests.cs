/*
 * Drives visual effect components frame by frame on the EngineTest host and asserts the active
 * flags, renderer states, material values and transforms they change. WithRenderers gives a parent
 * child objects with a MeshRenderer on a shaderless material, so colours and floats can be read
 * back without real shaders. Host.Frames(n, dt) advances n frames of dt seconds, and the fade and
 * scroll numbers below follow from those steps.
 */
using System.Collections.Generic;
using System.Linq;
using Assets;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class VisualComponentTests : EngineTest
    {
        private static List<GameObject> WithRenderers(GameObject parent, int count)
        {
            return Enumerable.Range(0, count).Select(i =>
            {
                var child = Child(parent, "part" + i);
                // Each child gets its own new material, so parts never share colour state.
                child.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
                return child;
            }).ToList();
        }

        /// <summary>
        /// Reading .material gives the renderer its own material instance in Unity; the alpha of
        /// its "_Color" is returned.
        /// </summary>
        private static float Alpha(GameObject go) => go.GetComponent<Renderer>().material.GetColor("_Color").a;

        [Fact]
        public void ChestEffectControllerStartsHiddenAndShowsOneEffectAtATime()
        {
            ChestEffectController chest = null;
            Host.Build(() =>
            {
                chest = new GameObject("chest").AddComponent<ChestEffectController>();
                chest.TapEffect = Child(chest.gameObject, "tap");
                chest.OpenEffect = Child(chest.gameObject, "open");
            });
            Assert.False(chest.TapEffect.activeSelf || chest.OpenEffect.activeSelf);

            chest.PlayTapEffect();
            Assert.True(chest.TapEffect.activeSelf && !chest.OpenEffect.activeSelf);
            chest.PlayOpenEffect();
            Assert.True(chest.OpenEffect.activeSelf);
            chest.HideEffects();
            Assert.False(chest.TapEffect.activeSelf || chest.OpenEffect.activeSelf);
        }

        [Fact]
        public void DissolveFollowsAutoDestructWhichDestroysItsObjectOrStopsItsVisual()
        {
            GameObject dying = null;
            SkinnedMeshRenderer skin = null;
            AutoDestruct looping = null;
            Host.Build(() =>
            {
                dying = new GameObject("dying");
                var autoDestruct = dying.AddComponent<AutoDestruct>();
                autoDestruct.DeadTime = 2;
                var dissolve = dying.AddComponent<DissolveController>();
                dissolve.AutoDestruct = autoDestruct;
                skin = dying.AddComponent<SkinnedMeshRenderer>();
                skin.sharedMaterial = new Material((Shader)null);
                dissolve.SkinnedMeshRenderers = new List<SkinnedMeshRenderer> { skin };
                looping = new GameObject("loop").AddComponent<AutoDestruct>();
                looping.DeadTime = 100;
                Child(looping.gameObject, "sparks").AddComponent<ParticleSystem>();
            });

            // Five 0.1 s frames are 0.5 s of the 2 s DeadTime, and _Dissolve is expected at 0.25,
            // that same fraction.
            Host.Frames(5, 0.1f);
            Assert.Equal(0.25f, skin.sharedMaterial.GetFloat("_Dissolve"), 3);
            var sparks = looping.GetComponentInChildren<ParticleSystem>();
            // Stop halts the particles at once, and the object is gone one frame later although
            // its DeadTime of 100 is far off; the == null checks rely on Unity's overloaded
            // equality for destroyed objects.
            looping.Stop();
            Assert.False(sparks.isPlaying);
            Host.Frame(0.1f);
            Assert.True(looping == null);
            Assert.False(dying == null);
            // At 0.6 s the dying object still exists; 16 more frames reach 2.2 s, past its 2 s
            // DeadTime.
            Host.Frames(16, 0.1f);
            Assert.True(dying == null);
        }

        [Fact]
        public void MaterialColorFaderFadesItsChildrenInAndOut()
        {
            MaterialColorFader fader = null;
            List<GameObject> parts = null;
            Host.Build(() =>
            {
                fader = new GameObject("fader").AddComponent<MaterialColorFader>();
                parts = WithRenderers(fader.gameObject, 2);
            });
            // The renderers start disabled before any fade.
            Assert.All(parts, p => Assert.False(p.GetComponent<Renderer>().enabled));

            fader.ShowTrue();
            Host.Frames(3);
            // Three frames give 0.45 and seven give 0.9, consistent with 0.15 per frame capped at
            // 0.9 (7 × 0.15 = 1.05).
            Assert.All(parts, p => Assert.Equal(0.45f, Alpha(p), 3));
            Host.Frames(4);
            Assert.All(parts, p => Assert.Equal(0.9f, Alpha(p), 3));
            Assert.All(parts, p => Assert.True(p.GetComponent<Renderer>().enabled));

            fader.ShowFalse();
            // Fading out reaches 0 within eight frames (0.9 is six steps of 0.15) and disables the
            // renderers again.
            Host.Frames(8);
            Assert.All(parts, p => Assert.Equal(0f, Alpha(p), 3));
            Assert.All(parts, p => Assert.False(p.GetComponent<Renderer>().enabled));
        }

        [Fact]
        public void ShaderEffectControllerFadesItsObjectsWhileStartEffectIsSet()
        {
            ShaderEffectController effect = null;
            Host.Build(() =>
            {
                effect = new GameObject("effect").AddComponent<ShaderEffectController>();
                effect.objects = WithRenderers(effect.gameObject, 2);
            });
            Assert.All(effect.objects, o => Assert.False(o.activeSelf));

            effect.StartEffect = true;
            Host.Frames(3);
            Assert.All(effect.objects, o => Assert.True(o.activeSelf));
            Assert.Equal(0.45f, Alpha(effect.objects[0]), 3);
            Host.Frames(5);
            Assert.Equal(0.9f, Alpha(effect.objects[1]), 3);
            // The shader's "_Amount" float is driven as well and must lie between 0.02 and 0.025
            // after eight frames.
            Assert.InRange(effect.objects[0].GetComponent<Renderer>().material.GetFloat("_Amount"), 0.02f, 0.025f);

            effect.StartEffect = false;
            Host.Frames(8);
            // Clearing StartEffect fades back to alpha 0 and deactivates the objects.
            Assert.All(effect.objects, o => Assert.False(o.activeSelf));
            Assert.Equal(0f, Alpha(effect.objects[0]), 3);
        }

        [Fact]
        public void StoneEffectControllerShowsItsObjectsOpaqueOnlyWhileStartEffectIsSet()
        {
            StoneEffectController stone = null;
            Host.Build(() =>
            {
                stone = new GameObject("stone").AddComponent<StoneEffectController>();
                stone.objects = WithRenderers(stone.gameObject, 1);
                stone.NeedToEnable = Child(stone.gameObject, "cracks");
            });
            Assert.False(stone.NeedToEnable.activeSelf);

            stone.StartEffect = true;
            Host.Frame();
            // Unlike the faders, the stone effect switches within one frame, straight to alpha 1
            // and back to 0, and it toggles NeedToEnable together with the objects.
            Assert.True(stone.NeedToEnable.activeSelf && stone.objects[0].activeSelf);
            Assert.Equal(1f, Alpha(stone.objects[0]));

            stone.StartEffect = false;
            Host.Frame();
            Assert.False(stone.NeedToEnable.activeSelf || stone.objects[0].activeSelf);
            Assert.Equal(0f, Alpha(stone.objects[0]));
        }

        [Fact]
        public void ShatteredObjectControllerMakesShardsThatShrinkAtTheEndOfTheirLife()
        {
            ShatteredObjectController shattered = null;
            Host.Build(() =>
            {
                shattered = new GameObject("rock").AddComponent<ShatteredObjectController>();
                // "Water" is Unity's built-in layer 4, which the asserts below check by number.
                shattered.PhysicsLayer = "Water";
                shattered.StartVelocity = new Vector3(0, 1, 0);
                shattered.LifeTime = 1;
                shattered.ScaleTime = 0.5f;
                Child(shattered.gameObject, "shard1").transform.localPosition = new Vector3(1, 0, 0);
                Child(shattered.gameObject, "shard2");
            });

            // After the first frame each shard has a Rigidbody, a convex MeshCollider and layer 4,
            // and that layer ignores collisions with itself.
            Host.Frame(0.1f);
            var shards = shattered.transform.Cast<Transform>().ToList();
            Assert.All(shards, s => Assert.NotNull(s.GetComponent<Rigidbody>()));
            Assert.All(shards, s => Assert.True(s.GetComponent<MeshCollider>().convex));
            Assert.All(shards, s => Assert.Equal(4, s.gameObject.layer));
            Assert.True(Physics.GetIgnoreLayerCollision(4, 4));
            Assert.Equal(Vector3.one, shards[0].localScale);

            // Seven frames in all reach 0.7 s; if shrinking starts at LifeTime minus ScaleTime,
            // 0.5 s, then 0.2 s of the 0.5 s has passed, giving 1 - 0.2/0.5 = 0.6.
            Host.Frames(6, 0.1f);
            Assert.Equal(0.6f, shards[1].localScale.x, 3);
        }

        [Fact]
        public void TextureScrollerShiftsOrPulsesItsTexturesAndResetsThemWhenDisabled()
        {
            TextureScroller scroller = null;
            Material material = null;
            Host.Build(() =>
            {
                var image = new GameObject("sky").AddComponent<Image>();
                material = image.material = new Material((Shader)null);
                material.SetTexture(Shader.PropertyToID("_MainTex"), new Texture2D());
                material.SetTexture(Shader.PropertyToID("_Mask"), new Texture2D());
                scroller = image.gameObject.AddComponent<TextureScroller>();
                scroller.FirstTextureName = "_MainTex";
                scroller.FirstTextureOffset = new Vector2(0.5f, 0);
                scroller.FirstTextureShift = new Vector2(1, 0);
                scroller.SecondTextureName = "_Mask";
                scroller.SecondTextureOffset = new Vector2(1, 1);
                scroller.SecondTextureShift = new Vector2(12.5f, 0);
                scroller.SecondUseTiling = true;
                scroller.SecondPingPong = true;
            });

            Host.Frames(2);
            // Two default frames move the first offset from 0.5 to 0.54 under a shift of 1.
            Assert.Equal(0.54f, material.GetTextureOffset("_MainTex").x, 4);
            // The ping-pong mask scale is 1 after two frames and 0 after the third.
            Assert.Equal(1f, material.GetTextureScale("_Mask").x, 4);
            Host.Frame();
            Assert.Equal(0f, material.GetTextureScale("_Mask").x, 4);

            // Disabling restores the starting offset and scale at once, with no frame in between.
            scroller.enabled = false;
            Assert.Equal(0.5f, material.GetTextureOffset("_MainTex").x);
            Assert.Equal(1f, material.GetTextureScale("_Mask").x);
        }
    }
}
