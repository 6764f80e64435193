/*
 * Shows one install offer and fetches its icon, caching the sprite in pelneVia.IconInstallAppList
 * by item id so later items reuse it. InstallNow marks the offer installed, which disables its
 * button and drops it from lists built later.
 */
using UnityEngine;
using System.Collections;
using PelneVia;
using UnityEngine.UI;

public class InstallAppItem : MonoBehaviour
{
	public InstallItem iteminfo;
	public Image icon;
	public Text description;
	public Text coin;
	public Text appname;
	public GameObject Loading;
	public Button GetButton;

	bool isLoaded;
	WWW www;

	void OnEnable()
	{
		// Restarts the icon load when one was begun but no sprite is cached yet, as after a
		// deactivation stopped the coroutine.
		if(isLoaded && pelneVia.IconInstallAppList[iteminfo.id]==null)
		{
			StopCoroutine("LoadImage");
			StartCoroutine(LoadImage());
		}
	}

	public void SetInfo()
	{
		appname.text = iteminfo.name;
		description.text = iteminfo.description;
		coin.text = iteminfo.coin.ToString();

		if(pelneVia.IconInstallAppList[iteminfo.id] == null)
		{
			StopCoroutine("LoadImage");
			StartCoroutine(LoadImage());
			isLoaded=true;
		}else
		{
			icon.sprite = pelneVia.IconInstallAppList[iteminfo.id];
			Destroy(Loading);
		}

		GetButton.interactable=false;
		if(PlayerPrefs.GetInt("installed-"+iteminfo.installUrl,0) == 0)
			GetButton.interactable=true;
	}

	IEnumerator LoadImage()
	{
		string URL = iteminfo.iconUrl;
		URL = URL.Replace(" ","%20");

		// A dot before index 3, or no dot at all (-1), ends the load; e.g. "a.png" has its dot at
		// 1.
		if(URL.LastIndexOf('.')<3)
			yield break;

		www = new WWW(URL);
		yield return www;
		
		if(www.error == null)
		{
			Texture2D text2d = new Texture2D(1, 1, TextureFormat.ATC_RGB4, false);
			// LoadImage resizes the 1x1 texture to the decoded image.
			text2d.LoadImage(www.bytes);

			yield return new WaitForSeconds(.5f);
			
			icon.sprite = Sprite.Create(text2d , new Rect(0 , 0 , text2d.width , text2d.height),new Vector2(.5f , .5f));
			pelneVia.IconInstallAppList[iteminfo.id]=icon.sprite;
			Destroy(Loading);
		}
		// Disposed whether or not the download failed; on failure the Loading object stays.
		www.Dispose();
	}

	public void InstallNow()
	{
		Application.OpenURL(iteminfo.installUrl);
		// SetInfo and InstallAppController both check this key.
		PlayerPrefs.SetInt("installed-"+iteminfo.installUrl,1);
		GetButton.interactable=false;
		pelneVia.VideoAds.AddCoin(iteminfo.coin);
		pelneVia.SendEvent("Get Free coin - tên app "+iteminfo.name, "get-free-coin-event");
	}
}
