/*
 * Checks SocialConnect, which keeps per-network ids and names plus a local profile in one node,
 * and two Facebook example menus that are driven through their labelled buttons. Nodes are string
 * dictionaries built by Node, and local profile values are read back from Serialize under "local_"
 * keys.
 */
using System.Collections.Generic;
using Assets.Core.SocialAuth;
using Assets.framework.models.social_connect;
using Facebook.Unity.Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SocialTests : EngineTest
    {
        private static Dictionary<string, object> Node(params string[] pairs)
        {
            var node = new Dictionary<string, object>();
            // Arguments alternate key, value; a repeated key keeps its last value.
            for (var i = 0; i < pairs.Length; i += 2) node[pairs[i]] = pairs[i + 1];
            return node;
        }

        private static object Local(SocialConnect connect, string key)
        {
            return connect.Serialize()["local_" + key];
        }

        [Fact]
        public void SocialConnectTellsWhichNetworksAreLinkedAndTheirIds()
        {
            var connect = new SocialConnect(Node("fb_uid", "f1", "vk_uid", "v1"));

            Assert.True(connect.IsSocialConnected(TypeSocial.Facebook) && connect.IsSocialConnected(TypeSocial.Vk));
            // Networks with no id in the node count as unlinked.
            Assert.False(connect.IsSocialConnected(TypeSocial.GameCenter) || connect.IsSocialConnected(TypeSocial.GPGS));
            Assert.True(connect.IsValidId(TypeSocial.Facebook, "f1"));
            // An id matches only its own network, and an unlinked network rejects even an empty
            // id.
            Assert.False(connect.IsValidId(TypeSocial.Facebook, "v1") || connect.IsValidId(TypeSocial.GPGS, ""));
            Assert.Equal("v1", connect.GetId(TypeSocial.Vk));
            // An unlinked network's id reads as an empty string rather than null.
            Assert.Equal("", connect.GetId(TypeSocial.GameCenter));
        }

        [Fact]
        public void NetworkUpdatesAndClearsRaiseOnChangeAndPassNamesAndPhotosToTheLocalProfile()
        {
            var connect = new SocialConnect(Node("local_name", "Me"));
            var changes = 0;
            connect.OnChange += () => changes++;

            connect.UpdateSocialData(TypeSocial.Facebook, Node("uid", "f1", "name", "Fb", "photo_url", "fb.png"));
            Assert.True(connect.IsValidId(TypeSocial.Facebook, "f1"));
            Assert.Equal(new object[] { "Fb", "fb.png" }, new[] { Local(connect, "name"), Local(connect, "photo_url") });
            // A later update overwrites the local name and photo: Vk replaces the pair that came
            // from Facebook.
            connect.UpdateSocialData(TypeSocial.Vk, Node("name", "Vk", "photo_url", "vk.png"));
            Assert.Equal(new object[] { "Vk", "vk.png" }, new[] { Local(connect, "name"), Local(connect, "photo_url") });
            connect.UpdateSocialData(TypeSocial.GameCenter, Node("name", "Gc", "photo_url", "gc.png"));
            // Game Center changes the local name but leaves the photo at vk.png.
            Assert.Equal(new object[] { "Gc", "vk.png" }, new[] { Local(connect, "name"), Local(connect, "photo_url") });
            connect.UpdateSocialData(TypeSocial.GPGS, Node("name", "Gp"));
            Assert.Equal("Gp", Local(connect, "name"));

            changes = 0;
            // Emptying Vk's name and clearing Facebook must raise OnChange without changing the
            // local name taken from GPGS; the Vk name serializes as an empty string.
            connect.UpdateSocialData(TypeSocial.Vk, Node("name", ""));
            connect.ClearSocialData(TypeSocial.Facebook);
            Assert.True(changes > 0);
            Assert.Equal("Gp", Local(connect, "name"));
            Assert.False(connect.IsSocialConnected(TypeSocial.Facebook));
            Assert.Equal("", connect.Serialize()["vk_name"]);
        }

        [Fact]
        public void LocalSettersChangeTheProfileAndSerializeGivesANodeThatReadsTheSame()
        {
            var connect = new SocialConnect(Node("gc_uid", "g1", "gc_name", "Gc", "local_photo_url", "me.png"));
            connect.SetName("Me");
            connect.SetCountry("NZ");
            connect.SetDevice("phone");
            Assert.Equal(new object[] { "Me", "NZ", "phone" }, new[] { Local(connect, "name"), Local(connect, "country"), Local(connect, "device") });

            // Rebuilding from Serialize must round-trip every field, including the Game Center id.
            var copy = new SocialConnect(connect.Serialize());

            Assert.Equal(connect.Serialize(), copy.Serialize());
            Assert.Equal("g1", copy.GetId(TypeSocial.GameCenter));
        }

        [Fact]
        public void AccessTokenMenuHandsTheRefreshResultToHandleResult()
        {
            var menu = new GameObject("menu").AddComponent<AccessTokenMenu>();
            // Host.Click presses the menu button with this label; the following frame lets the
            // menu record the response.
            Host.Click("Refresh Access Token");
            Host.Frame();

            Assert.Contains("Not logged in", menu.LastResponse);
        }

        [Fact]
        public void AppLinksGetsTheAppLinkAndFetchesTheDeferredOneOnlyOnMobile()
        {
            var menu = new GameObject("menu").AddComponent<AppLinks>();
            try
            {
                Host.Click("Fetch Deferred App Link");
                Host.Frame();
                // Off mobile, the deferred fetch leaves no response at all.
                Assert.Null(menu.LastResponse);
                // IsMobile is static and shared by every test, so finally restores it.
                Constants.IsMobile = true;
                Host.Click("Fetch Deferred App Link");
                Host.Frame();
                Assert.Contains("No deferred app link", menu.LastResponse);
                Host.Click("Get App Link");
                Host.Frame();
                Assert.Contains("No app link", menu.LastResponse);
            }
            finally
            {
                Constants.IsMobile = false;
            }
        }
    }
}
