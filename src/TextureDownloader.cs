using System.Collections;
using UnityEngine;

/// <summary>
/// Downloads textures with WWW on a runner object of its own, kept across loads.
/// </summary>
public class TextureDownloader : MonoBehaviour
{
	static TextureDownloader Local;

	public static void GetTexture(string url, System.Action<Texture> callback)
	{
		if (Local == null)
		{
			GameObject runner = new GameObject("TextureDownloader");
			DontDestroyOnLoad(runner);
			Local = runner.AddComponent<TextureDownloader>();
		}
		Local.StartCoroutine(Download(url, callback));
	}

	static IEnumerator Download(string url, System.Action<Texture> callback)
	{
		WWW www = new WWW(url);
		while (!www.isDone)
			yield return null;
		if (!string.IsNullOrEmpty(www.error))
			yield break;
		Texture texture = www.texture;
		texture.name = url;
		callback(texture);
	}
}
