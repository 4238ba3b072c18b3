/*
 * Whether the game is online, and file downloads: each request runs in a coroutine and hands the
 * finished request to its callback, or null when the request failed.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using UnityEngine;

/// <summary>
/// Kept as one object across scene loads. GetInstance returns null until some scene's object has
/// run Awake, so any GetFile call before then has no instance to call on.
/// </summary>
public class ConnectionManager : MonoBehaviour
{
    public delegate void FileCallback(WWW webRequest);

    public delegate void FileCallbackWithCallback(WWW webRequest, Util.GenericCallback callback);

    private static ConnectionManager instance;

    public static ConnectionManager GetInstance()
    {
        return instance;
    }

    void Awake()
    {
        // A second copy, such as one from loading the first scene again, removes its own component
        // at once. The first instance stays the one that GetInstance returns.
        if (instance != null)
        {
            DestroyImmediate(this);
            return;
        }

        instance = this;
        DontDestroyOnLoad(this);
    }

    public static bool HasConnection()
    {
        // This only tells whether a network is available, not whether a server answers. Both
        // carrier data and local area networks count as connected.
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    public static bool CheckConnectionWithPopup()
    {
        if (HasConnection())
            return true;

        PopupManager.Show("TXT_TITLE_NO_CONNECTION", "TXT_POPUP_NO_CONNECTION", "OK", null);
        return false;
    }

    public void GetFile(string url, FileCallback callback)
    {
        // The wrapper allows a null callback: the download still runs and its result is dropped,
        // which is how the publish calls elsewhere use it.
        StartCoroutine(Download(url, delegate(WWW webRequest)
        {
            if (callback != null)
                callback(webRequest);
        }));
    }

    public void GetFile(string url, FileCallbackWithCallback callback, Util.GenericCallback userCallback)
    {
        // Unlike the overload above, callback is called without a null check. userCallback is
        // passed through unchanged, for callback to call when it has finished.
        StartCoroutine(Download(url, delegate(WWW webRequest) { callback(webRequest, userCallback); }));
    }

    public void GetTexturesFromZip(string url, Dictionary<string, Texture2D> textures, Util.GenericCallback callback)
    {
        StartCoroutine(Download(url, delegate(WWW webRequest)
        {
            // A failed download skips the archive but still calls callback, so the caller hears of
            // the end either way, and textures is left as it was.
            if (webRequest != null)
            {
                using (ZipArchive archive = new ZipArchive(new MemoryStream(webRequest.bytes)))
                {
                    foreach (ZipArchiveEntry entry in archive.Entries)
                    {
                        MemoryStream data = new MemoryStream();
                        using (Stream stream = entry.Open())
                            stream.CopyTo(data);

                        // The 2x2 size is only a start, because LoadImage resizes the texture to
                        // the image data. Keys are entry.Name, the file name with its extension
                        // and without its folder, so a later entry with the same name replaces an
                        // earlier one.
                        Texture2D texture = new Texture2D(2, 2);
                        texture.LoadImage(data.ToArray());
                        texture.name = entry.Name;
                        textures[entry.Name] = texture;
                    }
                }
            }

            callback();
        }));
    }

    private IEnumerator Download(string url, FileCallback done)
    {
        WWW webRequest = new WWW(url);
        yield return webRequest;

        // Any non-null error becomes null for the callback. A success hands over the request
        // itself, so the callback can read its bytes or text.
        done(webRequest.error == null ? webRequest : null);
    }
}
