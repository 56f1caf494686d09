// Stand-in for the Unity engine: audio. Nothing is heard; a source plays its clip for the clip's
// length of game time.
using UnityEngine.Networking;

namespace UnityEngine
{
    public enum AudioType { UNKNOWN = 0, WAV = 20, MPEG = 13 }

    public sealed class AudioSource : Behaviour
    {
        float startedAt = -1;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;

        public bool isPlaying
        {
            get { return startedAt >= 0 && clip != null && (loop || Time.time - startedAt < clip.length); }
        }

        public float time
        {
            get { return isPlaying ? (Time.time - startedAt) % (clip.length > 0 ? clip.length : 1) : 0f; }
            set { if (startedAt >= 0) startedAt = Time.time - value; }
        }

        public void Play() { startedAt = Time.time; }
        public void Stop() { startedAt = -1; }
    }
}

namespace UnityEngine.Networking
{
    public sealed class DownloadHandlerAudioClip : DownloadHandler
    {
        internal AudioType type;

        public DownloadHandlerAudioClip(string url, AudioType audioType) { type = audioType; }

        /// <summary>A WAV file gives a clip as long as its data; the sound itself is not kept.</summary>
        public static AudioClip GetContent(UnityWebRequest www)
        {
            byte[] data = www.downloadHandler.data;
            if (data == null || data.Length < 44) return null;
            int rate = System.BitConverter.ToInt32(data, 28);
            return new AudioClip { length = rate > 0 ? (data.Length - 44) / (float)rate : 0f };
        }
    }

    public static class UnityWebRequestMultimedia
    {
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType)
        {
            return new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerAudioClip(uri, audioType), null);
        }
    }
}
