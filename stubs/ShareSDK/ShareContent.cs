// Stand-in for the ShareSDK plug-in (cn.sharesdk.unity3d): what a share carries. It keeps what it
// is given; nothing is sent anywhere.
namespace cn.sharesdk.unity3d
{
    public class ShareContent
    {
        public int ContentType { get; private set; }
        public int ShareType { get; private set; }
        public string ImagePath { get; private set; }
        public string Text { get; private set; }

        public void SetContentType(int type) { ContentType = type; }
        public void SetShareType(int type) { ShareType = type; }
        public void SetImagePath(string path) { ImagePath = path; }
        public void SetText(string text) { Text = text; }
    }
}
