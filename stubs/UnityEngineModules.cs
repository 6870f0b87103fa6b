// Stand-in for Unity's modules (UnityEngine.Events, .UI, .EventSystems, .Networking, .Video,
// .SceneManagement and TextMesh Pro), not the modules themselves: only the members that this
// program's scripts call. Layout is the renderer's and is not done; the video player decodes
// nothing; a scene load is printed, as no scene is written.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    // Persistent calls (set in the prefab) run first, then the listeners added at run time.
    public class UnityEvent
    {
        internal readonly List<(Component target, MethodInfo method, object[] args)> calls = new List<(Component, MethodInfo, object[])>();
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            calls.ForEach(c => c.method.Invoke(c.target, c.args));
            listeners.ToList().ForEach(l => l());
        }

        internal UnityEvent Copy(Dictionary<object, object> map)
        {
            UnityEvent copy = new UnityEvent();
            copy.calls.AddRange(calls.Select(c => ((Component)map[c.target], c.method, c.args)));
            return copy;
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour { public UnityEvent onClick = new UnityEvent(); }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        internal override string Describe() => sprite == null ? null : "[" + sprite.name + "]";
    }

    public class RawImage : MonoBehaviour { public Texture texture; }

    public class Text : MonoBehaviour
    {
        public string text;
        internal override string Describe() => "\"" + text + "\"";
    }

    public class Slider : MonoBehaviour
    {
        public float value;
        internal override string Describe() => "value " + value;
    }

    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text;
        public bool enableAutoSizing;
        public float fontSizeMax;
        internal override string Describe() => "\"" + text + "\"";
    }
}

namespace UnityEngine.EventSystems
{
    public class EventTrigger : MonoBehaviour
    {
        public UnityEvent pointerEnter = new UnityEvent();
        public UnityEvent pointerExit = new UnityEvent();
    }
}

namespace UnityEngine.Video
{
    public class VideoPlayer : MonoBehaviour
    {
        public string url;
        public bool isPlaying;
        float volume = 1;
        int preparedAfterFrame = -1;

        public event Action<VideoPlayer> prepareCompleted;

        // Preparing completes on a later frame.
        public void Prepare() => preparedAfterFrame = Time.frameCount;
        public void Play() => isPlaying = true;
        public void Pause() => isPlaying = false;
        /// <summary>
        /// trackIndex is ignored, so one volume stands for every track; Unity sets the volume of
        /// the given track only.
        /// </summary>
        public void SetDirectAudioVolume(ushort trackIndex, float volume) => this.volume = volume;

        void Update()
        {
            if (preparedAfterFrame >= 0 && Time.frameCount > preparedAfterFrame)
            {
                preparedAfterFrame = -1;
                prepareCompleted?.Invoke(this);
            }
        }

        internal override string Describe() => (isPlaying ? "playing " : "paused ") + url + " volume " + volume;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Console.WriteLine("LoadScene " + sceneName + " " + mode);
    }
}

namespace UnityEngine.Networking
{
    // file:// is read at once; http(s) goes through HttpClient and is done on a later frame.
    public class UnityWebRequest : IDisposable
    {
        /// <summary>
        /// HTTP requests give up after five seconds, while a Unity request has no timeout by
        /// default.
        /// </summary>
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
        readonly string url;
        internal byte[] data;
        public bool isNetworkError;
        public string error;

        UnityWebRequest(string url) => this.url = url;

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri);

        public AsyncOperation SendWebRequest() => new AsyncOperation { task = Fetch() };

        async Task Fetch()
        {
            try { data = url.StartsWith("file://") ? File.ReadAllBytes(url.Substring(7)) : await (await http.GetAsync(url)).Content.ReadAsByteArrayAsync(); }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e.Message;
            }
        }

        /// <summary>
        /// Nothing is released here; Unity's Dispose frees the request's native resources.
        /// </summary>
        public void Dispose() { }
    }

    public static class UnityWebRequestMultimedia
    {
        /// <summary>
        /// audioType is ignored; in Unity it chooses how the clip is decoded, while here GetContent
        /// accepts only WAV.
        /// </summary>
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType) => UnityWebRequest.Get(uri);
    }

    public static class DownloadHandlerAudioClip
    {
        // Decodes a 16-bit PCM WAV; anything else gives null.
        public static AudioClip GetContent(UnityWebRequest www)
        {
            BinaryReader r = new BinaryReader(new MemoryStream(www.data));
            string Id() => Encoding.ASCII.GetString(r.ReadBytes(4));
            if (Id() != "RIFF") { return null; }
            r.ReadBytes(8);
            int channels = 0, frequency = 0, bits = 0;
            while (r.BaseStream.Length - r.BaseStream.Position >= 8)
            {
                string id = Id();
                int size = r.ReadInt32();
                if (id == "fmt ")
                {
                    r.ReadInt16();
                    channels = r.ReadInt16();
                    frequency = r.ReadInt32();
                    r.ReadBytes(6);
                    bits = r.ReadInt16();
                    r.ReadBytes(size - 16);
                }
                else if (id == "data" && bits == 16)
                {
                    float[] samples = new float[size / 2];
                    for (int i = 0; i < samples.Length; i++) { samples[i] = r.ReadInt16() / 32768f; }
                    AudioClip clip = AudioClip.Create("", samples.Length / channels, channels, frequency, false);
                    clip.SetData(samples, 0);
                    return clip;
                }
                else { r.ReadBytes(size); }
            }
            return null;
        }
    }
}
