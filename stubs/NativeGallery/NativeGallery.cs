// Stand-in for the NativeGallery plug-in (the phone's photo gallery): a picture saved to the
// gallery is copied into the folder Gallery/<album>/ under Application.persistentDataPath.
using System;
using System.IO;
using UnityEngine;

public static class NativeGallery
{
    public enum Permission { Denied = 0, Granted = 1, ShouldAsk = 2 }

    /// <summary>error is null when the picture was saved.</summary>
    public delegate void MediaSaveCallback(string error);

    /// <summary>The folder an album's pictures are saved in.</summary>
    public static string AlbumPath(string album)
    {
        return Path.Combine(Application.persistentDataPath, "Gallery", album);
    }

    public static Permission SaveImageToGallery(string existingMediaPath, string album, string filename, MediaSaveCallback callback = null)
    {
        string error = null;
        try
        {
            string dir = AlbumPath(album);
            Directory.CreateDirectory(dir);
            File.Copy(existingMediaPath, Path.Combine(dir, filename), true);
        }
        catch (Exception e)
        {
            error = e.Message;
        }
        if (callback != null) callback(error);
        return Permission.Granted;
    }
}
