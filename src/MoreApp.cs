/*
 * Builds the "MoreApp" list inside Container from the entries in VGLib.vgLib.MoreApp, two per
 * column in landscape or two per row in portrait. ShowMoreApp starts the Spawner coroutine, which
 * sizes and positions Container for the orientation. Spawner then creates one item per frame
 * through InsItemHorizontal or InsItemVertical, and these record each object in MoreAppItem so
 * HideMoreApp can call DestroyItem on it. The mrect field is shared: Spawner uses it for
 * Container, then each spawn reuses it for the new item.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using VGLib;

public class MoreApp : MonoBehaviour
{
    public List<GameObject> MoreAppItem;
    public GameObject[] ItemPrefab;
    public GameObject Container;
    private GameObject tmp;
    private RectTransform mrect;
    private float dtsize;

    /// <summary>
    /// Spawn item in "MoreApp"
    /// </summary>
    /// <returns></returns>
    IEnumerator Spawner()
    {
        //container is sized for at least 8 items
        int count = 8;
        if (count < VGLib.vgLib.MoreApp.Count)
            count = VGLib.vgLib.MoreApp.Count;

        //calculate container size
        dtsize = ((count / 2) + (count % 2)) * 295;
        mrect = Container.GetComponent<RectTransform>();

        int d = 0;//distance to left cord
        // check orientation
        if (Input.deviceOrientation == DeviceOrientation.LandscapeRight
            || Input.deviceOrientation == DeviceOrientation.LandscapeLeft)
        {
            // In landscape the width is the size minus 140 and the anchor moves right by half the
            // size, so 1180 gives width 1040 at x = 590.
            mrect.sizeDelta = new Vector2((dtsize) - 2 * 70, mrect.sizeDelta.y);
            mrect.anchoredPosition = new Vector2((dtsize) / 2, mrect.anchoredPosition.y);


            //Spawn item
            for (int i = 0; i < VGLib.vgLib.MoreApp.Count; i++)
            {
                // Even indices use the first prefab with hs = 1 and odd ones the second with hs =
                // -1. d increments after each odd index, so entries 0 and 1 share slot 0, and 2
                // and 3 share slot 1.
                if (i % 2 == 0)
                {
                    InsItemHorizontal(i, d, ItemPrefab[0], true, 1);
                }
                else
                {
                    InsItemHorizontal(i, d, ItemPrefab[1], true, -1);
                    d++;
                }
                // Waiting for the end of frame spreads the spawns out, one item per frame.
                yield return new WaitForEndOfFrame();
            }

        }
        else
        {
            mrect.sizeDelta = new Vector2(mrect.sizeDelta.x, (dtsize) + 10);
            // In portrait the height is the size plus 10, and the anchor moves down by half the
            // size plus 140.
            mrect.anchoredPosition = new Vector2(mrect.anchoredPosition.x, (-1) * (dtsize / 2 + 2 * 70));
        
            //Spawn item
            for (int i = 0; i < VGLib.vgLib.MoreApp.Count; i++)
            {
                if (i % 2 == 0)
                {
                    InsItemVertical(i, d, ItemPrefab[0], true, 1);
                }
                else
                {
                    InsItemVertical(i, d, ItemPrefab[1], true, -1);
                    d++;
                }
                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// Spawn Item Horizontal
    /// </summary>
    /// <param name="index"></param>
    /// <param name="d"></param>
    /// <param name="prefab"></param>
    /// <param name="b"></param>
    /// <param name="hs"></param>
    void InsItemHorizontal(int index, int d, GameObject prefab, bool b, int hs)
    {
        tmp = (GameObject)Instantiate(prefab);
        mrect = tmp.GetComponent<RectTransform>();
        mrect.SetParent(Container.transform, false);
        // Slot d sets x at d * 295, while hs keeps or mirrors the prefab's own y offset.
        mrect.anchoredPosition = new Vector2(d * 295, hs * mrect.anchoredPosition.y);
        
        // if hs <0 change mrect offsetmin and offsetmax
        if(hs<0)
        {
            mrect.offsetMax = new Vector2(mrect.offsetMax.x, -20);
            mrect.offsetMin = new Vector2(mrect.offsetMin.x, 10);
        }
        if (b)
        {
            tmp.GetComponent<Item>().SetItem(VGLib.vgLib.MoreApp[index]);
        }
        MoreAppItem.Add(tmp);
    }

    /// <summary>
    /// Spawn Item Vertical
    /// </summary>
    /// <param name="index"></param>
    /// <param name="d"></param>
    /// <param name="prefab"></param>
    /// <param name="b"></param>
    /// <param name="hs"></param>
    void InsItemVertical(int index, int d, GameObject prefab, bool b, int hs)
    {
        tmp = (GameObject)Instantiate(prefab);
        mrect = tmp.GetComponent<RectTransform>();
        mrect.SetParent(Container.transform, false);
        mrect.anchoredPosition = new Vector2(hs * mrect.anchoredPosition.x, -d * 295);

        // if hs <0 change mrect offsetmin and offsetmax
        if (hs < 0)
        {
            mrect.offsetMax = new Vector2(- 20, mrect.offsetMax.y);
            mrect.offsetMin = new Vector2(10, mrect.offsetMin.y);
        }
        if (b)
        {
            tmp.GetComponent<Item>().SetItem(VGLib.vgLib.MoreApp[index]);
        }
        MoreAppItem.Add(tmp);
    }

    /// <summary>
    /// Destroy all item in "MoreApp" list
    /// </summary>
    public void HideMoreApp()
    {
        for (int i = 0; i < MoreAppItem.Count; i++)
        {
            MoreAppItem[i].GetComponent<Item>().DestroyItem();
        }
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Spawn "MoreApp" list
    /// </summary>
    public void ShowMoreApp()
    {
        // Nothing is spawned when vgLib.MoreApp is null; otherwise a fresh list is made before
        // spawning starts.
        if (VGLib.vgLib.MoreApp != null)
        {
            MoreAppItem = new List<GameObject>();
            StartCoroutine(Spawner());
        }
    }
}
