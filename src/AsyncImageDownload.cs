// 异步加载图片(头像, 活动图): 网络图片下载后缓存在 Application.persistentDataPath/ImageCache, 下次从缓存读取.
// 回调 (地址, 贴图, value): 贴图为 null 表示失败; value 为调用者传入的值, 原样带回.
using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

public class AsyncImageDownload
{
    public static AsyncImageDownload Instance = new AsyncImageDownload();

    const string CACHE_FOLDER = "ImageCache";

    public IEnumerator downloadImage(string url, Action<string, Texture, object> callback, int width = 128, int height = 128, object value = null, int timeoutSecond = 5)
    {
        if (string.IsNullOrEmpty(url))
        {
            finish(url, null, value, callback);
            yield break;
        }
        string cachePath = getCachePath(url);
        if (File.Exists(cachePath))
        {
            finish(url, createTexture(File.ReadAllBytes(cachePath), width, height), value, callback);
            yield break;
        }
        UnityWebRequest uwr = UnityWebRequest.Get(url);
        uwr.timeout = timeoutSecond;
        yield return uwr.Send();
        Texture2D tex = null;
        if (!uwr.isError && uwr.responseCode == 200L)
        {
            byte[] data = uwr.downloadHandler.data;
            tex = createTexture(data, width, height);
            if (tex != null)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(cachePath));
                File.WriteAllBytes(cachePath, data);
            }
        }
        else
        {
            ULog.LogError("AsyncImageDownload failed, url: " + url + ", code: " + uwr.responseCode);
        }
        uwr.Dispose();
        finish(url, tex, value, callback);
    }

    //本机的图片文件, 相对路径从 persistentDataPath 算起
    public IEnumerator loadLocalImage(string url, Action<string, Texture, object> callback, int width = 128, int height = 128, object value = null, int timeoutSecond = 5)
    {
        yield return null;
        Texture2D tex = null;
        if (!string.IsNullOrEmpty(url))
        {
            string path = Path.IsPathRooted(url) ? url : Path.Combine(Application.persistentDataPath, url);
            if (File.Exists(path))
            {
                tex = createTexture(File.ReadAllBytes(path), width, height);
            }
        }
        finish(url, tex, value, callback);
    }

    private Texture2D createTexture(byte[] data, int width, int height)
    {
        Texture2D tex = new Texture2D(width, height);
        if (data == null || !tex.LoadImage(data))
        {
            return null;
        }
        return tex;
    }

    private void finish(string url, Texture tex, object value, Action<string, Texture, object> callback)
    {
        if (callback != null)
        {
            callback(url, tex, value);
        }
    }

    private string getCachePath(string url)
    {
        StringBuilder sb = new StringBuilder();
        using (MD5 md5 = MD5.Create())
        {
            foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(url)))
            {
                sb.Append(b.ToString("x2"));
            }
        }
        return Path.Combine(Application.persistentDataPath, CACHE_FOLDER, sb.ToString());
    }
}
