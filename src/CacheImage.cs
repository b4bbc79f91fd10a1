using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Loads an image from the local cache, or downloads it and keeps it there for next time.
/// </summary>
public class CacheImage
{
    private MonoBehaviour owner;
    private Action<Texture2D> callback;

    private CacheImage(MonoBehaviour owner, Action<Texture2D> callback)
    {
        this.owner = owner;
        this.callback = callback;
    }

    /// <summary>
    /// Lowercase hex MD5 of the UTF-8 text, used as the cache file name.
    /// </summary>
    public static string GetMD5WithString(string text)
    {
        using (MD5 md5 = MD5.Create())
        {
            byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty));
            var builder = new StringBuilder(hash.Length * 2);
            foreach (byte b in hash)
            {
                builder.Append(b.ToString("x2"));
            }
            return builder.ToString();
        }
    }

    /// <summary>
    /// The download runs as a coroutine of owner; callback gets the texture.
    /// </summary>
    public static CacheImage Cache(MonoBehaviour owner, Action<Texture2D> callback)
    {
        return new CacheImage(owner, callback);
    }

    public void DownLoad(string url, string key)
    {
        string path = Path.Combine(Application.persistentDataPath, key);
        if (File.Exists(path))
        {
            Hand(File.ReadAllBytes(path));
            return;
        }
        owner.StartCoroutine(DownLoadImage(url, path));
    }

    private IEnumerator DownLoadImage(string url, string path)
    {
        UnityWebRequest www = UnityWebRequest.Get(url);
        yield return www.SendWebRequest();
        // A failed download is only logged; the callback gets nothing.
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.LogError("图片下载失败:" + url + " " + www.error);
            yield break;
        }
        byte[] data = www.downloadHandler.data;
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, data);
        Hand(data);
    }

    private void Hand(byte[] data)
    {
        var texture = new Texture2D(2, 2);
        texture.LoadImage(data);
        if (callback != null)
        {
            callback(texture);
        }
    }
}
