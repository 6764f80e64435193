/*
 * Drives the home menu: a HomeState value records which overlay is open, and Escape in Update goes
 * through BackPress to the matching close call, or quits the app when nothing is open. Open
 * methods set the state and show their panel, and close methods reset it, so the state must stay
 * in step with the panels for Back to work. Audio choices persist in PlayerPrefs and
 * SetAudioButton reapplies them. Shop open and close delay their state change through WaitToDO.
 * LoadWaiting fills a loading bar over 120 frames, then loads the home scene.
 */
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
public class Home : MonoBehaviour {
    /// <summary>
    /// States with no case in BackPress, such as DELAY, make Escape do nothing while they are
    /// current.
    /// </summary>
    public enum HomeState {NOTHING,FULLSCREEN,MOREAPP,SETTING,REWRARD,SHOPPING,POPUPSHOPPING,GETPREECOIN,WARNINGPOPUP,DELAY};
    /// <summary>
    /// Set in Awake to the latest instance so other scripts can reach it; a second Home would
    /// replace the first.
    /// </summary>
    public static Home home;
    public GameObject FullScreen;
    public GameObject MoreApp;

    /// <summary>
    /// Static, so once ShowFullScreen sets it the fullscreen image is not shown again when the home
    /// scene reloads.
    /// </summary>
    public static bool isFirstTime;

    public HomeState State, LastState;
    /// <summary>
    /// Index 0 is the sound button and index 1 the music button; SetAudioButton uses AudioSprites 1
    /// and 0 for sound on and off, and 2 and 3 for music on and off.
    /// </summary>
    public Image[] AudioButton;
    public Sprite[] AudioSprites;
    public Sprite[] ItemRewardSprites;
    public GameObject Setting;

    public GameObject LoginFB, LogoutFB;
    public GameObject DailyReward;


    public GameObject CartUI;

    void Awake() {
        home = this;
    }

    Sprite sprite;
    void Start(){
        // May switch State to FULLSCREEN before the audio buttons are set up.
        ShowFullScreen();
        SetAudioButton();
        VGLib.vgLib.HideBanner();
        MusicController.Music.BG_menu();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            BackPress();
        }
    }

    void BackPress(){

        switch(State){
            case HomeState.FULLSCREEN :
                CloseFullScreen();
                break;
            case HomeState.MOREAPP :
                MoreAppHide();
                break;
            case HomeState.NOTHING :
                Debug.Log("quit");
                Application.Quit();
                break;
            case HomeState.SETTING :
                SettingClose();
                break;
            case HomeState.REWRARD :
                CloseReward();
                break;
            case HomeState.SHOPPING :
                CloseShop();
                break;
            case HomeState.POPUPSHOPPING :
                CartUI.GetComponent<CartController>().ClosePopup();
                break;
            case HomeState.WARNINGPOPUP :
                CartUI.GetComponent<CartController>().CloseWarning();
                break;
            case HomeState.GETPREECOIN :
                CartUI.GetComponent<CartController>().GetFreeCoinClose();
                break;
        }
  
    }

    void ShowFullScreen(){
        if ((!isFirstTime) && (VGLib.vgLib.FullSceenImage != null))
        {
            isFirstTime = true;
            State = HomeState.FULLSCREEN;
            // The sprite covers the whole texture with a centred pivot; it is kept in a field so
            // CloseFullScreen can destroy it.
            sprite = Sprite.Create(VGLib.vgLib.FullSceenImage, new Rect(0, 0, VGLib.vgLib.FullSceenImage.width, VGLib.vgLib.FullSceenImage.height), new Vector2(0.5f, 0.5f));
            FullScreen.transform.GetChild(0).GetComponent<Image>().sprite = sprite;
            FullScreen.SetActive(true);
        }
    }

    public void ClickImageFull() {
        Application.OpenURL(VGLib.vgLib.dataInfo.appUrl);
    }

    public void CloseFullScreen() {
        // Texture and sprite are destroyed to free memory, and the panel itself is destroyed
        // rather than hidden, so it cannot be shown again in this scene.
        Destroy(VGLib.vgLib.FullSceenImage);
        Destroy(sprite);
        Destroy(FullScreen);
        State = HomeState.NOTHING;
    }


    public void MoreAppShow() {
        State = HomeState.MOREAPP;
        MoreApp.SetActive(true);
        MoreApp.GetComponent<MoreApp>().ShowMoreApp();
        MusicController.Music.audiosource.Pause();
        VGLib.vgLib.SendEvent("More app coin click", "Social");
    }

    public void MoreAppHide() {
        MusicController.Music.audiosource.Play();
        // Returns to the state held in LastState rather than to NOTHING.
        State = LastState;
        MoreApp.GetComponent<MoreApp>().HideMoreApp();
    }

    public void ExitOK() {
        Application.Quit();
    }

    public void BRate() {
        Application.OpenURL("https://play.google.com/store/apps/details?id=" + VGLib.vgLib.packageName);
        PlayerPrefs.SetInt(Valuables.KEY_RATE, 10);
    }

    void SetAudioButton() {
        // A stored 0, also the default for a missing key, means sound is on; 1 means muted.
        if (PlayerPrefs.GetInt("SOUND", 0) == 0)
        {
            AudioButton[0].sprite = AudioSprites[1];
            SoundController.Sound.SoundON();
        }
        else {
            AudioButton[0].sprite = AudioSprites[0];
            SoundController.Sound.SoundMute();
        }

        if (PlayerPrefs.GetInt("MUSIC", 0) == 0)
        {
            AudioButton[1].sprite = AudioSprites[2];
            MusicController.Music.audiosource.mute = false;
        }
        else
        {
            AudioButton[1].sprite = AudioSprites[3];
            MusicController.Music.audiosource.mute = true;
        }

    }

    public void SoundClick() {
        // Flips the stored flag; the following SetAudioButton then sets the sprites and the
        // players from the new value.
        if (PlayerPrefs.GetInt("SOUND", 0) == 1)
        {
            AudioButton[0].sprite = AudioSprites[0];
            PlayerPrefs.SetInt("SOUND", 0);
        }
        else
        {
            AudioButton[0].sprite = AudioSprites[1];
            PlayerPrefs.SetInt("SOUND", 1);
        }
        SetAudioButton();
    }

    public void MusicClick() {
        if (PlayerPrefs.GetInt("MUSIC", 0) == 1)
        {
            AudioButton[0].sprite = AudioSprites[0];
            PlayerPrefs.SetInt("MUSIC", 0);
        }
        else {
            AudioButton[0].sprite = AudioSprites[1];
            PlayerPrefs.SetInt("MUSIC", 1);
        }
        SetAudioButton();
    }

    public void SettingClick() {
        State = HomeState.SETTING;
        // Cancels a hide still pending from a close less than a second ago, which would otherwise
        // deactivate the panel just reopened.
        StopCoroutine("DisableSetting");
        Setting.SetActive(true);

        Setting.transform.GetChild(0).animation.Play("settingOn");
    }

    public void SettingClose() {
        State = HomeState.NOTHING;
        Setting.transform.GetChild(0).animation.Play("settingOff");
        StopCoroutine("DisableSetting");
        // Stopping first keeps a single hide pending; the one second wait lets the settingOff
        // animation play before the panel is deactivated.
        StartCoroutine("DisableSetting");
    }

    IEnumerator DisableSetting() {
        yield return new WaitForSeconds(1f);
        Setting.SetActive(false);
    }

    // ------ Login & Logout Facebook ------//
    public void LoginFb() {
        if (!SPFacebook.instance.IsLoggedIn)
        {
            // The login is asynchronous; LoginCallback receives the result later.
            FB.Login("public_profile,user_friends,read_friendlists,publish_actions", this.LoginCallback); 
        }
        // Runs before the login result arrives, so the buttons keep the old state until
        // LoginCallback refreshes them.
        LoginChecker();
    }

    public void LogoutFb() {
        FB.Logout();
        LoginChecker();
    }

    private void LoginCallback(FBResult result) {
        Debug.Log(result.Text);
        // On an error the method returns without refreshing the buttons or contacting GameSparks.
        if (result.Error != null) {
            return;
        }
        if (FB.IsLoggedIn)
        {
            LoginChecker();
            LoginSuccess();
        }
        return;
    }

    private void LoginChecker() {
        if (!FB.IsLoggedIn)
        {
            LoginFB.SetActive(true);
            LogoutFB.SetActive(false);
        }
        else {
            LoginFB.SetActive(false);
            LogoutFB.SetActive(true);
        }
    }

    public void LoginSuccess() { 
     // Passes the Facebook access token to GameSparks; the outcome is only logged.
     new FacebookConnectRequest()
        .SetAccessToken(FB.AccessToken)
        .Send((response) => {
            if (response.HasErrors) {
                Debug.Log("Something failed when connectiong with Facebook");
            } else {
                Debug.Log("GameSparks Facebook Login Successful");       
            }
        });
    }

    //---------Daily Reward----------------//
    public void CloseReward() {
        State = HomeState.NOTHING;
        DailyReward.SetActive(false);
    }

    public void OpenReward() {
        if (VGLib.vgLib.dataInfo.daily_reward.item != null)
        {
            Debug.Log(VGLib.vgLib.dataInfo.daily_reward.item);
            State = HomeState.REWRARD;
            Debug.Log(VGLib.vgLib.dataInfo.daily_reward.item);
            Image img = DailyReward.transform.GetChild(2).GetComponent<Image>();

            // int.Parse throws on a non-numeric item, and values outside 1 to 4 show the panel
            // with its previous sprite and grant nothing. For example, item "2" shows
            // ItemRewardSprites[1] and adds one to Valuables.KEYITEM[3].
            switch (int.Parse(VGLib.vgLib.dataInfo.daily_reward.item))
            {
                case 1 :
                    img.sprite = ItemRewardSprites[0];
                    AddRewardItem(Valuables.KEYITEM[1]);
                break;
                case 2 :
                    img.sprite = ItemRewardSprites[1];
                    AddRewardItem(Valuables.KEYITEM[3]);
                break;
                case 3 :
                    img.sprite = ItemRewardSprites[2];
                    AddRewardItem(Valuables.KEYITEM[0]);
                break;
                case 4 :
                    img.sprite = ItemRewardSprites[3];
                    AddRewardItem(Valuables.KEYITEM[2]);
                break;
            }
            // The reward sprites can differ in size, so the image is resized to the chosen
            // sprite's own pixel size.
            img.SetNativeSize();
            DailyReward.SetActive(true);
        }
    }

    private void AddRewardItem(string key) {
        // A missing key reads as 0, so the first reward of a kind stores 1.
        int items = PlayerPrefs.GetInt(key);
        items++;
        PlayerPrefs.SetInt(key, items);
    }

    //------------Shopping--------------------//

    public void OpenShop() {
        // DELAY has no BackPress case, so Escape is ignored until IEOpenShop sets SHOPPING after
        // POPUP_DELAY_TIME.
        State = HomeState.DELAY;
        CartUI.SetActive(true);
        CartUI.transform.GetChild(0).gameObject.SetActive(true);
        CartUI.transform.GetChild(3).gameObject.SetActive(false);
        WaitToDO(Valuables.POPUP_DELAY_TIME,IEOpenShop());
        VGLib.vgLib.SendEvent("Store click", "shop-event");
    }

    IEnumerator IEOpenShop() {
        State = HomeState.SHOPPING;
        yield break;
    }

    public void CloseShop() {
        // State stays SHOPPING while the hide animation plays, so Escape pressed again calls this
        // again and WaitToDO restarts the delay.
        CartUI.transform.GetChild(0).GetComponent<Animator>().Play(Valuables.POPUP_HIDE_ANIMATION);
        WaitToDO(Valuables.POPUP_DELAY_TIME, IECloseShop());
    }

    IEnumerator IECloseShop() {
        State = HomeState.NOTHING;
        CartUI.SetActive(false);
        yield break;
    }

    Coroutine waiting;
    /// <summary>
    /// The next step runs as its own coroutine once the delay has passed; a new wait replaces one
    /// still pending.
    /// </summary>
    void WaitToDO(float delaytime, IEnumerator nextstep) {
        if (waiting != null) StopCoroutine(waiting);
        waiting = StartCoroutine(waitToDo(delaytime,nextstep));
    }

    IEnumerator waitToDo(float delaytime, IEnumerator nextstep)
    {
        yield return new WaitForSeconds(delaytime);
        // The next step runs separately, so stopping waiting after this point does not stop it.
        StartCoroutine(nextstep);
    }

    public void OpenGetFreeCoin() {
        CartUI.SetActive(true);
        CartUI.transform.GetChild(0).gameObject.SetActive(false);
        // Hides the same child 0 that OpenShop shows and asks the cart controller to open its free
        // coin view with the argument 3; State is not changed here.
        CartUI.GetComponent<CartController>().GetFreeCoinOpen(3);
    }


    static Action<AuthenticationResponse> ko;


}

public class LoadWaiting : MonoBehaviour
{
    public Image loadbar;
    IEnumerator Start()
    {
        // 120 steps of 1/120 add 1 to fillAmount over about 120 frames before the scene loads.
        for (int i = 0; i < 120; i++)
        {
            loadbar.fillAmount += 1f / 120f;
            yield return new WaitForEndOfFrame();
        }
        Application.LoadLevel("HomeScene");
    }
}
