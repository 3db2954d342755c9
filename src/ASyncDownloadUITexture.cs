/*
 * Downloads the picture at imageURL as soon as the component starts. When the request finishes, it
 * sets that picture as the main texture of the UITexture on the same object.
 */
using UnityEngine;
using System.Collections;

public class ASyncDownloadUITexture : MonoBehaviour {

	public static string imageURL = "http://203.0.113.10/Resources/xuanchuanhua.png";
	UITexture texture;
	private bool downloading;
	// Use this for initialization
	void Start () 
	{
		texture = GetComponent<UITexture>();
		StartCoroutine(startDownload());
	}

	// Update is called once per frame
	void Update () 
	{

	}

	IEnumerator startDownload ()
	{
		downloading = true;
		
		string url = imageURL;
		WWW www = new WWW(url);
		yield return www;

		// This runs only after the yield on the WWW request has resumed.
		texture.mainTexture = www.texture;
	}
}
