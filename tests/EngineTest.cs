/*
 * Each constructor gives the process a new temp PlayerPrefs folder and resets the static Host. The
 * assembly attribute runs tests one at a time, so no two tests share that state.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Each test starts a fresh player with its own PlayerPrefs folder.</summary>
    public abstract class EngineTest
    {
        protected EngineTest()
        {
            Environment.SetEnvironmentVariable("PLAYERPREFS_DIR", Directory.CreateTempSubdirectory().FullName);
            Host.Reset();
        }

        /// <summary>
        /// Parents with worldPositionStays false, so the child keeps its local transform.
        /// </summary>
        protected static GameObject Child(GameObject parent, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            return child;
        }
    }
}
