/*
 * Fetches scene asset bundles named sceneName.unity3d from a remote folder, stores them under
 * Application.persistentDataPath, and loads them back from that local copy. DownloadScenes writes
 * the file and then reports to the caller's delegate: a null error means the save went ahead.
 * LoadAssetBundle reads the saved file and answers through SendMessage("Loaded", bool), so the
 * receiving object must handle a Loaded method.
 */
using UnityEngine;
using System.Collections;

public class AssetBundleManager : MonoBehaviour {

	/// <summary>
	/// Static, so every instance shares the record of which bundle is currently loaded.
	/// </summary>
	static string LoadedAssetBundleName = string.Empty;

	private string url = "http://www.game-studio.example/RP3D/RP3DCappuccino/";
	private WWW download;
	private bool isDownloading = false;
	private AssetBundle bundle;
	private delegateDownLoaded function;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public float GetDownloadRatio()
	{
		if(isDownloading)
			return download.progress;
		else
			return -1f;
	}	

	public void Delete(string name)
	{
		string localPath = GetDataPath();
		string path = localPath + "/" + name + ".unity3d";
		
		System.IO.File.Delete(path);
	}

	/// <summary>
	/// Unlike Delete, this does not append .unity3d, so the caller passes the full file name.
	/// </summary>
	public bool ExistFile(string name)
	{
		string localPath = GetDataPath();
		string path = localPath + "/" + name;
		
		return System.IO.File.Exists(path);
	}

	public  IEnumerator LoadAssetBundle(string sceneName)
	{		
		print("LoadAssetBundle : sceneName = " + sceneName);
		print("LoadAssetBundle : LoadedAssetBundleName = " + LoadedAssetBundleName);
		
		// If the same name is asked for again, it reports false and keeps the bundle already
		// loaded.
		if(LoadedAssetBundleName.CompareTo(sceneName) == 0){
			SendMessage("Loaded", false);
			yield break;
		}
		
		string filename = sceneName + ".unity3d";
		string url = "file://" + GetDataPath() + "/" + filename;
		
		WWW download = new WWW(url);
		yield return download;
		
		if (download.error != null)
		{
			Debug.LogError(download.error);
			SendMessage("Loaded", false);
			yield break;
		}			
		
		print("LoadAssetBundle : url " + url);
		
		// Unload(false) frees the previous bundle but keeps objects already created from it.
		if(bundle != null)
			bundle.Unload(false);
		bundle = download.assetBundle;
		SendMessage("Loaded", true);
		Debug.Log("LoadAssetBundle bundle: " + bundle);
		
		LoadedAssetBundleName = sceneName;
		
		print("LoadAssetBundle : sceneName " + sceneName);
	}

	public  IEnumerator DownloadScenes(string sceneName, delegateDownLoaded function)
	{		
		// A call made while another download is running returns without ever invoking its
		// callback.
		if(isDownloading){
			print("DownloadScenes : isDownloading...");			
			yield break;
		}		

		string filename = sceneName + ".unity3d";
		download = new WWW(url + filename);	
		
		print("DownloadScenes(" + url + filename + ")");
		
		isDownloading = true;
		yield return download;		
		isDownloading = false;
		
		if(download.error == null)
			SaveAssetBundle(download.bytes, filename);
		
		function(download.error);
	}	

	public string GetDataPath()
	{
		return Application.persistentDataPath;
	}
	
	void SaveAssetBundle(byte[] byteData, string filename)
	{
		string localPath = GetDataPath();
		string path = localPath + "/" + filename;
		
		System.IO.FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.Create);
		
		fs.Seek(0, System.IO.SeekOrigin.Begin);
		fs.Write(byteData, 0, byteData.Length);
		fs.Close();
	}


	public delegate void delegateDownLoaded(string error);
}
