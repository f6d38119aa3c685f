// Stand-in for the Unity engine's player services: HTTP (WWW, handed on to System.Net.Http), audio
// sources that hold what they play, input, the application and Unity Analytics, which records the
// events instead of sending them.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>A GET request; a coroutine that yields it waits until it is done.</summary>
    public class WWW : CustomYieldInstruction
    {
        private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        private volatile bool _isDone;

        public WWW(string url)
        {
            Task.Run(async () =>
            {
                try
                {
                    using (var response = await Client.GetAsync(url))
                    {
                        text = await response.Content.ReadAsStringAsync();
                        if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
                catch (Exception e)
                {
                    error = e.Message;
                }
                _isDone = true;
            });
        }

        public bool isDone => _isDone;
        public string text { get; private set; } = string.Empty;
        public string error { get; private set; }
        public override bool keepWaiting => !_isDone;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;

        public bool isPlaying { get; private set; }

        /// <summary>The clips played over the others, in order (the stand-in's own record).</summary>
        public readonly List<AudioClip> OneShots = new List<AudioClip>();

        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;

        public void PlayOneShot(AudioClip clip) => OneShots.Add(clip);
    }

    public enum KeyCode
    {
        Escape = 27
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> Released = new HashSet<KeyCode>();

        public static bool multiTouchEnabled { get; set; } = true;

        /// <summary>True in the frame after the host released the key.</summary>
        public static bool GetKeyUp(KeyCode key) => Released.Contains(key);
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;

        public static void Quit() => Host.Quit();
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok
    }

    public static class Analytics
    {
        /// <summary>The events sent, in order (the stand-in's own record).</summary>
        public static readonly List<KeyValuePair<string, IDictionary<string, object>>> Sent = new List<KeyValuePair<string, IDictionary<string, object>>>();

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Sent.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData));
            return AnalyticsResult.Ok;
        }
    }
}
