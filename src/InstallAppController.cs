/*
 * Fills a list, the first time this object is enabled, with one prefab item per entry in
 * pelneVia.InstallApp whose installed- key is still 0. isLoaded is set inside the loop, so an
 * empty list is scanned again on the next enable.
 */
using UnityEngine;
using PelneVia;

public class InstallAppController : MonoBehaviour
{
	public GameObject ItemPrefab;
	public Transform ListParent;

	GameObject ItemTmp;
	InstallAppItem ScriptTmp;

	bool isLoaded;

	void OnEnable()
	{
		if(!isLoaded)
			AppItemToList();
	}

	void AppItemToList()
	{
		for(int i=0;i<pelneVia.InstallApp.Count;i++)
		{
			if(PlayerPrefs.GetInt("installed-"+pelneVia.InstallApp[i].installUrl,0) == 0)
			{
				ItemTmp = (GameObject)Instantiate(ItemPrefab);
				// Passing false keeps the prefab's local layout under the parent.
				ItemTmp.transform.SetParent(ListParent.transform,false);

				ScriptTmp = ItemTmp.GetComponent<InstallAppItem>();
				// iteminfo must be assigned before SetInfo reads it.
				ScriptTmp.iteminfo = pelneVia.InstallApp[i];
				ScriptTmp.SetInfo();
			}

			isLoaded = true;
		}
		RectTransform sizeDelta = ListParent.GetComponent<RectTransform>();
		sizeDelta.anchoredPosition=new Vector2(sizeDelta.anchoredPosition.x,-500.0f);
	}

}
