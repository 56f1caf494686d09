// Stand-in for the Unity engine: the camera (WebCamTexture) and the permission to use it. There is
// no camera here: when the setting SUDOKU_CAMERA_PICTURE names a PNG file, one camera is found and
// every frame it shows is that picture; otherwise no camera is found.
using System;
using System.IO;

namespace UnityEngine
{
    public enum UserAuthorization { WebCam = 1, Microphone = 2 }

    public struct WebCamDevice
    {
        public string name { get; internal set; }
        public bool isFrontFacing { get; internal set; }
    }

    public static partial class Application
    {
        /// <summary>A desktop player needs no permission: granted at once.</summary>
        public static AsyncOperation RequestUserAuthorization(UserAuthorization mode)
        {
            AsyncOperation op = new AsyncOperation();
            op.Finish();
            return op;
        }

        public static bool HasUserAuthorization(UserAuthorization mode) { return true; }
    }

    public sealed class WebCamTexture : Texture
    {
        /// <summary>The PNG the camera sees, from the setting SUDOKU_CAMERA_PICTURE.</summary>
        static string Picture
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("SUDOKU_CAMERA_PICTURE");
                return !string.IsNullOrEmpty(p) && File.Exists(p) ? p : null;
            }
        }

        public static WebCamDevice[] devices
        {
            get { return Picture == null ? new WebCamDevice[0] : new[] { new WebCamDevice { name = "Camera" } }; }
        }

        Color32[] frame;

        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS)
        {
            this.deviceName = deviceName;
            this.requestedWidth = requestedWidth;
            this.requestedHeight = requestedHeight;
            this.requestedFPS = requestedFPS;
            // Unity reports 16x16 until the first frame arrives
            width = height = 16;
        }

        public string deviceName { get; set; }
        public float requestedFPS { get; set; }
        public int requestedWidth { get; set; }
        public int requestedHeight { get; set; }
        public bool isPlaying { get; private set; }
        public int videoRotationAngle { get { return 0; } }
        public bool videoVerticallyMirrored { get { return false; } }

        /// <summary>Starts the camera: its frames are the picture, at the picture's size.</summary>
        public void Play()
        {
            isPlaying = true;
            string path = Picture;
            int w = 0, h = 0;
            Color32[] pixels = path == null ? null : PngDecoder.Decode(File.ReadAllBytes(path), out w, out h);
            if (pixels == null)
            {
                Debug.LogWarning("WebCamTexture: no picture to show (" + path + ")");
                w = h = 16;
                pixels = new Color32[w * h];
            }
            width = w;
            height = h;
            frame = pixels;
        }

        public void Pause() { isPlaying = false; }

        public void Stop() { isPlaying = false; }

        /// <summary>The current frame, bottom row first.</summary>
        public Color32[] GetPixels32()
        {
            return frame != null ? (Color32[])frame.Clone() : new Color32[width * height];
        }
    }
}
