/*
 * Fills one list entry from a MoreVo record. SetItem writes the shortened title and description
 * and clones the Star object to show the rating. It then starts a coroutine that downloads the
 * thumbnail into a texture and sprite. Those are kept in fields so DestroyItem can free them along
 * with the object, and ItemClick opens the record's appUrl. SetItem must run first, since every
 * other member reads the stored record.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using VGLib;

public class Item : MonoBehaviour
{
    private const int TITLE_CHAR_LIMIT = 15;
    private const int DES_CHAR_LIMIT = 60;
    private MoreVo item;
    public Text Description;
    public Text Title;
    public Image image;
    public GameObject Star;
    private Sprite sprite;
    private Texture2D text2d;
    private WWW www;

    /// <summary>
    /// Set Information on Item
    /// </summary>
    /// <param name="_item"></param>
    public void SetItem(MoreVo _item)
    {
        item = _item;
        Description.text = getLimit(item.description, DES_CHAR_LIMIT);
        Title.text = getLimit(item.title, TITLE_CHAR_LIMIT);
        // int.Parse throws on a non-numeric star value, which stops SetItem before the download
        // coroutine starts.
        setStar(int.Parse(item.star));

        StartCoroutine(LoadImage());
    }

    /// <summary>
    /// Print Stars of Item
    /// </summary>
    /// <param name="stars"></param>
    private void setStar(int stars)
    {
        // clone the star count-1 times beside the first one
        GameObject star;
        RectTransform rect;
        if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft
            || Input.deviceOrientation == DeviceOrientation.LandscapeRight)
        {
            // Clone i is moved 15 units (TITLE_CHAR_LIMIT) times i from the prefab's position,
            // upward here and rightward in portrait. With 3 stars the clones land at +15 and +30,
            // and 0 or 1 star adds none.
            for (int i = 1; i < stars; i++)
            {
                star = (GameObject)Instantiate(Star);
                star.transform.SetParent(transform, false);
                rect = star.GetComponent<RectTransform>();
                rect.anchoredPosition = new Vector2(rect.anchoredPosition.x,
                    rect.anchoredPosition.y + TITLE_CHAR_LIMIT * i);
            }
        }
        else
        {
            for (int i = 1; i < stars; i++)
            {
                star = (GameObject)Instantiate(Star);
                star.transform.SetParent(transform, false);
                rect = star.GetComponent<RectTransform>();
                rect.anchoredPosition = new Vector2(rect.anchoredPosition.x +
                    TITLE_CHAR_LIMIT * i, rect.anchoredPosition.y);

            }
        }
    }

    /// <summary>
    /// Download and show Image
    /// </summary>
    /// <returns></returns>
    IEnumerator LoadImage()
    {
        
        string URL = item.thumbnailUrl;
        URL = URL.Replace(" ", "%20");
        // When the last dot sits at index 4, the address is cleared before the request is made.
        if (URL.LastIndexOf('.') == 4)
            URL = string.Empty;
        www = new WWW(URL);
        yield return www;
        if (www.error == null)
        {
            text2d = new Texture2D(1, 1, TextureFormat.ATC_RGB4, false);
            text2d.LoadImage(www.bytes);

            yield return new WaitForSeconds(0.5f);
            sprite = Sprite.Create(text2d, new Rect(0, 0, text2d.width, text2d.height), new Vector2(0.5f, 0.5f));
            sprite.name = item.title;
            image.sprite = sprite;
            // The second child is removed and the new sprite shown only on a successful download;
            // the request is disposed either way.
            Destroy(transform.GetChild(1).gameObject);
        }
        www.Dispose();

    }

    /// <summary>
    /// Get Substring of Input
    /// </summary>
    /// <param name="input"></param>
    /// <param name="limit"></param>
    /// <returns></returns>
    string getLimit(string input, int limit)
    {
        // A string exactly at the limit still gains the suffix: a 20-character title with limit 15
        // becomes 15 characters plus "...", 18 in all.
        if (input.Length >= limit)
        {
            return input.Substring(0, limit) + "...";
        }
        return input;
    }

    /// <summary>
    /// Destroy this Item
    /// </summary>
    public void DestroyItem()
    {
        Destroy(sprite);
        Destroy(text2d);
        Destroy(gameObject);
    }

    /// <summary>
    /// when Item is clicked, open website
    /// </summary>
    public void ItemClick()
    {
        Application.OpenURL(item.appUrl);
    }
}
