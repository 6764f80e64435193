/*
 * Runs the coin shop and free-coin popups: it shows the stored coin balance and item counts, sells
 * four items against the balance kept in PlayerPrefs, and grants coins for a fully watched video
 * ad or for rating the app. Popup changes run as coroutines that set the owning screen's state to
 * DELAY, play a hide animation, wait, swap panels and then set the next state. Scene index 1
 * reports to Home.home and scene index 3 reports to GameController.action. Ad events are
 * subscribed only while this object is enabled, and the static field exposes the latest instance.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using PelneVia;

public class CartController : MonoBehaviour
{
	/// <summary>
	/// Set in Awake; if several instances exist, the last one awakened wins.
	/// </summary>
	public static CartController cartController;

	public Button rateApp;
	public Button watchVideo;
	public Button installApp;

	public GameObject ShopPanel;
	public GameObject PopUp;
	public GameObject GetFreeCoinPopup;
	public GameObject NotEnoughPopup;

	/// <summary>
	/// Indexed boom 0, rocket 1, hammer 2, spiral 3, which is not the order of Valuables.KEYITEM
	/// (hammer 0, boom 1, spiral 2, rocket 3).
	/// </summary>
	public Text[] AmountItem;
    /// <summary>
    /// Only the first label is ever written, by SetcoinNumber.
    /// </summary>
    public Text[] coinNumbers;

	/// <summary>
	/// Shown counts, loaded from PlayerPrefs in SetTextItem and then incremented on each purchase
	/// instead of being re-read.
	/// </summary>
	private int boomCount, rocketCount, hammerCount, spiralCount;
	/// <summary>
	/// Set by videoViewed when the whole video played and consumed by adFinished, so a reward needs
	/// both events in that order.
	/// </summary>
	private bool isAddCoin;
    /// <summary>
    /// Records which popup opened the free-coin popup; the home close path uses it to choose where
    /// to return.
    /// </summary>
    private int popupidx;

	void Awake()
	{
		cartController = this;
	}

	void Start()
	{
        // With no saved balance GetInt returns 0.
        int coins = PlayerPrefs.GetInt(Valuables.KEY_COIN);
        SetcoinNumber(coins);

		SetTextItem();
		SetEnableButton();
	}

	void OnEnable()
	{
		// These handlers are removed in OnDisable, so while this object is inactive, ad events,
		// including a finished video, are not seen here.
		Vungle.adStartedEvent += adStarted;
		Vungle.videoViewedEvent += videoViewed;
		Vungle.adFinishedEvent += adFinished;
		Vungle.cachedAdAvailableEvent += onCachedAdAvailable;
	}

	void OnDisable()
	{
		Vungle.adStartedEvent -= adStarted;
		Vungle.videoViewedEvent -= videoViewed;
		Vungle.adFinishedEvent -= adFinished;
		Vungle.cachedAdAvailableEvent -= onCachedAdAvailable;
	}

    void SetcoinNumber(int coins)
    {
        coinNumbers[0].text = coins.ToString();
    }

	void SetEnableButton()
	{
		// The video button starts disabled when no ad is cached; onCachedAdAvailable enables it
		// later.
		if(Vungle.isAdvertAvailable())
		{
			watchVideo.interactable = true;
		}else
		{
			watchVideo.interactable = false;
		}

		// KEY_RATE stays 0 until GetRewardRateApp stores 10, after which the next Start hides the
		// rate button's parent row.
		if(PlayerPrefs.GetInt(Valuables.KEY_RATE, 0) == 0)
		{
			rateApp.transform.parent.gameObject.SetActive(true);
			rateApp.interactable = true;
		}else
		{
			rateApp.transform.parent.gameObject.SetActive(false);
		}
	}

	public void PlayVideo()
	{
		pelneVia.VideoAds.StartVideo();
	}

	public void videoViewed(double timeWatched, double totalDuration)
	{
		// Exact equality is required, so a partly watched video leaves the flag as it was.
		if(timeWatched == totalDuration)
		{
			isAddCoin = true;
		}
	}

	public void onCachedAdAvailable()
	{
		watchVideo.interactable = true;
	}

	public void adStarted()
	{
	}

	public void adFinished()
	{
		if(isAddCoin)
		{
			// The amount comes from pelneVia.rewardInfo; clearing the flag stops a second
			// adFinished from paying again.
			pelneVia.VideoAds.AddCoin(pelneVia.rewardInfo.video_reward.coin);
			isAddCoin = false;
		}
	}

	public void MinusCoin(int coin)
	{
		int coins = PlayerPrefs.GetInt(Valuables.KEY_COIN, 0);
		// No balance check is made here, e.g. 50 stored and coin 20 leaves 30.
		coins -= coin;
		PlayerPrefs.SetInt(Valuables.KEY_COIN, coins);
        SetcoinNumber(coins);
	}

	public void ClosePopup()
	{
		// Only acts in scene index 3; in any other scene the call does nothing.
		if(Application.loadedLevel == 3)
		{
			GameController.action.gameState = Valuables.GameState.DELAY;
			StartCoroutine(IEClosePopup());
		}
	}

	IEnumerator IEClosePopup()
	{
		ShopPanel.GetComponent<Animator>().Play(Valuables.POPUP_HIDE_ANIMATION);
		yield return new WaitForSeconds(Valuables.POPUP_DELAY_TIME);
		// Hides this whole object, which also removes the ad handlers through OnDisable, before
		// the state returns to PLAYING.
		gameObject.SetActive(false);
		GameController.action.gameState = Valuables.GameState.PLAYING;
	}

	public void BuyBoom()
	{
		BuyItem(Valuables.Item.BOOM);
	}

	public void BuyHammer()
	{
		BuyItem(Valuables.Item.HAMMER);
	}

	public void BuyRocket()
	{
		BuyItem(Valuables.Item.ROCKET);
	}

	public void BuySpiral()
	{
		BuyItem(Valuables.Item.SPIRAL);
	}

	void BuyItem(Valuables.Item item)
	{
		// Each case buys through BuyChecker with its own cost and KEYITEM slot, then bumps the
		// shown counter and sends an event only on success; a failed purchase changes nothing and
		// shows no warning here.
		switch(item)
		{
		case Valuables.Item.HAMMER:
			if(BuyChecker(Valuables.COST_HAMMER, Valuables.KEYITEM[0]))
			{
				hammerCount++;
				AmountItem[2].text = hammerCount.ToString();
				pelneVia.SendEvent("Buy HAMMER item successfull", "shop-event");
			}
			break;
		case Valuables.Item.BOOM:
			if(BuyChecker(Valuables.COST_BOOM, Valuables.KEYITEM[1]))
			{
				boomCount++;
				AmountItem[0].text = boomCount.ToString();
				pelneVia.SendEvent("Buy BOOM item successfull", "shop-event");
			}
			break;
		case Valuables.Item.SPIRAL:
			// SPIRAL is charged COST_MAGIC.
			if(BuyChecker(Valuables.COST_MAGIC, Valuables.KEYITEM[2]))
			{
				spiralCount++;
				AmountItem[3].text = spiralCount.ToString();
				pelneVia.SendEvent("Buy SPIRAL item successfull", "shop-event");
			}
			break;
		case Valuables.Item.ROCKET:
			if(BuyChecker(Valuables.COST_ROCKET, Valuables.KEYITEM[3]))
			{
				rocketCount++;
				AmountItem[1].text = rocketCount.ToString();
				pelneVia.SendEvent("Buy ROCKET item successfull", "shop-event");
			}
			break;
		}
	}

	void SetTextItem()
	{
		// Each count defaults to 0 when no value is stored.
		hammerCount = PlayerPrefs.GetInt(Valuables.KEYITEM[0], 0);
		boomCount = PlayerPrefs.GetInt(Valuables.KEYITEM[1], 0);
		spiralCount = PlayerPrefs.GetInt(Valuables.KEYITEM[2], 0);
		rocketCount = PlayerPrefs.GetInt(Valuables.KEYITEM[3], 0);

		AmountItem[2].text = hammerCount.ToString();
		AmountItem[0].text = boomCount.ToString();
		AmountItem[3].text = spiralCount.ToString();
		AmountItem[1].text = rocketCount.ToString();
	}

	/// <summary>
	/// Returns false and writes nothing when the balance is below the cost; an exactly equal
	/// balance is allowed and ends at 0. Otherwise it spends and stores both keys, e.g. 100 coins,
	/// cost 30 and 2 owned become 70 coins and 3 owned, then refreshes the coin label.
	/// </summary>
	bool BuyChecker(int itemCost, string keyItem)
	{
		int coins = PlayerPrefs.GetInt(Valuables.KEY_COIN, 0);
		int itemAmount = PlayerPrefs.GetInt(keyItem, 0);
		
		if(coins < itemCost)
		{
			return false;
		}

		coins -= itemCost;

		itemAmount += 1;

		PlayerPrefs.SetInt(keyItem, itemAmount);
		PlayerPrefs.SetInt(Valuables.KEY_COIN, coins);
        SetcoinNumber(coins);

		// In scene index 3 the game controller re-reads the player's items after the stored counts
		// change.
		if(Application.loadedLevel == 3)
		{
			GameController.action.GetPlayerItem();
		}

		return true;
	}

	public void Warning()
	{
		// Switches from the shop to the not-enough popup; scenes other than 1 and 3 get no change.
		if(Application.loadedLevel == 1)
		{
			StartCoroutine(IEWarning());
		}else if(Application.loadedLevel == 3)
		{
			StartCoroutine(IEPlayWarning());
		}
	}

	IEnumerator IEWarning()
	{
		// Home stays in DELAY through both waits and enters WARNINGPOPUP only after the popup has
		// had one delay period to appear.
		Home.home.State = Home.HomeState.DELAY;

		ShopPanel.GetComponent<Animator>().Play(Valuables.POPUP_HIDE_ANIMATION);
		yield return new WaitForSeconds(Valuables.POPUP_DELAY_TIME);
		ShopPanel.SetActive(false);
		NotEnoughPopup.SetActive(true);
		yield return new WaitForSeconds(Valuables.POPUP_DELAY_TIME);
		Home.home.State = Home.HomeState.WARNINGPOPUP;
	}

	IEnumerator IEPlayWarning()
	{
		// Same sequence as IEWarning but driving GameController.action.gameState, ending in
		// WARNING.
		GameController.action.gameState = Valuables.GameState.DELAY;

		ShopPanel.GetComponent<Animator>().Play(Valuables.POPUP_HIDE_ANIMATION);
		yield return new WaitForSeconds(Valuables.POPUP_DELAY_TIME);
		ShopPanel.SetActive(false);
		NotEnoughPopup.SetActive(true);
		yield return new WaitForSeconds(Valuables.POPUP_DELAY_TIME);
		GameController.action.gameState = Valuables.GameState.WARNING;
	}

	public void CloseWarning()
	{
		if(Application.loadedLevel == 1)
		{
			StartCoroutine(IECloseWarning());
		}else if(Application.loadedLevel == 3)
		{
			StartCoroutine(IEPlayCloseWarning());
		}
	}

	IEnumerator IECloseWarning()
	{
		// Reverse of IEWarning: hides the popup, reopens the shop and ends in SHOPPING.
		Home.home.State = Home.HomeState.DELAY;

		NotEnoughPopup.GetComponent<Animator>().Play(Valuables.POPUP_HIDE_ANIMATION);
		yield return new WaitForSeconds(Valuables.POPUP_DELAY_TIME);
		NotEnoughPopup.SetActive(false);
		ShopPanel.SetActive(true);
		yield return new WaitForSeconds(Valuables.POPUP_DELAY_TIME);
		Home.home.State = Home.HomeState.SHOPPING;
	}

	IEnumerator IEPlayCloseWarning()
	{
		GameController.action.gameState = Valuables.GameState.DELAY;

		NotEnoughPopup.GetComponent<Animator>().Play(Valuables.POPUP_HIDE_ANIMATION);
		yield return new WaitForSeconds(Valuables.POPUP_DELAY_TIME);
		NotEnoughPopup.SetActive(false);
		ShopPanel.SetActive(true);
		yield return new WaitForSeconds(Valuables.POPUP_DELAY_TIME);
		GameController.action.gameState = Valuables.GameState.SHOPPING;
	}

	public void GetFreeCoinOpen(int popupindex)
	{
		// Saved for the close path; at home 1 means the not-enough popup is showing, 2 the shop,
		// and 3 or more means nothing is hidden first. The click event below is sent even when the
		// scene is neither 1 nor 3.
		popupidx = popupindex;
		if(Application.loadedLevel == 1)
		{
			StartCoroutine(home_GetFreeCoinOpen(popupindex));
		}else if(Application.loadedLevel == 3)
		{
			StartCoroutine(Play_GetFreeCoinOpen(popupindex));
		}

		pelneVia.SendEvent("Get Free coin click", "get-free-coin-event");
	}

	IEnumerator home_GetFreeCoinOpen(int popupindex)
	{
		Home.home.State = Home.HomeState.DELAY;

		// Below 3 a delay is always waited, even for 0 when no animation plays; from 3 up the
		// free-coin popup opens at once.
		if(popupindex < 3)
		{
			if(popupindex == 1)
			{
				NotEnoughPopup.GetComponent<Animator>().Play(Valuables.POPUP_HIDE_ANIMATION);
			}else if(popupindex == 2)
			{
				ShopPanel.GetComponent<Animator>().Play(Valuables.POPUP_HIDE_ANIMATION);
			}

			yield return new WaitForSeconds(Valuables.POPUP_DELAY_TIME);
		}

		if(popupindex == 1)
		{
			NotEnoughPopup.SetActive(false);
		}else if(popupindex == 2)
		{
			ShopPanel.SetActive(false);
		}

		GetFreeCoinPopup.SetActive(true);
		
		yield return new WaitForSeconds(Valuables.POPUP_DELAY_TIME);
		Home.home.State = Home.HomeState.GETPREECOIN;
	}

	IEnumerator Play_GetFreeCoinOpen(int popupindex)
	{
		GameController.action.gameState = Valuables.GameState.DELAY;

		// In play any index other than 1 hides the shop panel.
		if(popupindex == 1)
		{
			NotEnoughPopup.GetComponent<Animator>().Play(Valuables.POPUP_HIDE_ANIMATION);
		}else
		{
			ShopPanel.GetComponent<Animator>().Play(Valuables.POPUP_HIDE_ANIMATION);
		}

		yield return new WaitForSeconds(Valuables.POPUP_DELAY_TIME);

		if(popupindex == 1)
		{
			NotEnoughPopup.SetActive(false);
		}else
		{
			ShopPanel.SetActive(false);
		}

		GetFreeCoinPopup.SetActive(true);
		
		yield return new WaitForSeconds(Valuables.POPUP_DELAY_TIME);
		GameController.action.gameState = Valuables.GameState.GETFREECOIN;
	}

	public void GetFreeCoinClose()
	{
		if(Application.loadedLevel == 1)
		{
			StartCoroutine(home_GetFreeCoinClose());
		}else if(Application.loadedLevel == 3)
		{
			StartCoroutine(Play_GetFreeCoinClose());
		}

		// Forces a garbage collection right after the close coroutine is started.
		System.GC.Collect();
	}

	IEnumerator home_GetFreeCoinClose()
	{
		Home.home.State = Home.HomeState.DELAY;

		GetFreeCoinPopup.GetComponent<Animator>().Play(Valuables.POPUP_HIDE_ANIMATION);
		yield return new WaitForSeconds(Valuables.POPUP_DELAY_TIME);
        // Below 3 the shop reopens; otherwise home goes to NOTHING and this whole object is
        // deactivated, which also removes the ad handlers.
        if(popupidx < 3)
        {
            GetFreeCoinPopup.SetActive(false);
            ShopPanel.SetActive(true);
            
            yield return new WaitForSeconds(Valuables.POPUP_DELAY_TIME);
            Home.home.State = Home.HomeState.SHOPPING;
        }else
        {
            Home.home.State = Home.HomeState.NOTHING;
            this.gameObject.SetActive(false);
        }
	}

	IEnumerator Play_GetFreeCoinClose()
	{
		GameController.action.gameState = Valuables.GameState.DELAY;

		// Unlike the home path, popupidx is not checked here: play always returns to the shop.
		GetFreeCoinPopup.GetComponent<Animator>().Play(Valuables.POPUP_HIDE_ANIMATION);
		yield return new WaitForSeconds(Valuables.POPUP_DELAY_TIME);
		GetFreeCoinPopup.SetActive(false);
		ShopPanel.SetActive(true);
		
		yield return new WaitForSeconds(Valuables.POPUP_DELAY_TIME);
		GameController.action.gameState = Valuables.GameState.SHOPPING;
	}

	public void GetRewardRateApp()
	{
		// Without LAN or carrier reachability nothing happens and the button stays usable.
		if(IsInternetConnection())
		{
			Application.OpenURL(pelneVia.rewardInfo.rate_reward.url);
			pelneVia.VideoAds.AddCoin(pelneVia.rewardInfo.rate_reward.coin);
			// Any nonzero value hides the rate row at the next Start; in this session only the
			// button is disabled.
			PlayerPrefs.SetInt(Valuables.KEY_RATE, 10);
			rateApp.interactable = false;

			pelneVia.SendEvent("Get Free coin - Rating app", "get-free-coin-event");
		}
	}

	/// <summary>
	/// True for local-area or carrier reachability, false when the network is unreachable.
	/// </summary>
	public static bool IsInternetConnection()
	{
		bool internet=false;
		if(Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
		{
			internet=true;
		}
		if(Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
		{
			internet=true;
		}
		return internet;
	}
}
