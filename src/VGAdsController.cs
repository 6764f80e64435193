using UnityEngine;
using UnityEngine.UI;
using VGLib;

/// <summary>
/// Home-screen controller. State decides what the Escape key closes next.
/// </summary>
public class VGAdsController : MonoBehaviour
{
    public enum HomeState { NOTHING, FULLSCREEN, MOREAPP };
    public GameObject FullScreen, MoreApp;
    /// <summary>
    /// Whether the full screen Ads has already been shown
    /// </summary>
    public static bool isFirstTime;
    public HomeState State;
    public HomeState LastState;
    #region private
    private Sprite sprite;
    #endregion

    #region Unity lifecycle
    // Use this for initialization
    void Start()
    {
        ShowFullScreen();
        VGLib.vgLib.HideBanner();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {

            BackPress();
        }
    }
    #endregion

    #region Back press
    /// <summary>
    /// Process backpress event
    /// </summary>
    void BackPress()
    {

        // Escape closes the topmost layer, and only quits from NOTHING.
        switch (State)
        {
            case HomeState.FULLSCREEN:
                CloseFullScreen();
                break;
            case HomeState.MOREAPP:
                MoreAppHide();
                break;
            case HomeState.NOTHING:
                Application.Quit();
                break;
        }
    }
    #endregion

    #region FullScreen
    /// <summary>
    /// Show full screen Ads
    /// </summary>
    void ShowFullScreen()
    {
        // The static flag survives scene reloads, so the promotion shows at most once per run. If
        // the image is still null, the flag stays false and a later visit can show it.
        if (!isFirstTime && VGLib.vgLib.FullSceenImage != null)
        {
            isFirstTime = true;
            State = HomeState.FULLSCREEN;
            sprite = Sprite.Create(VGLib.vgLib.FullSceenImage,
                    new Rect(0, 0, VGLib.vgLib.FullSceenImage.width, VGLib.vgLib.FullSceenImage.height),
                    new Vector2(0.5f, 0.5f));
            // The full-screen image must sit on FullScreen's first child.
            FullScreen.transform.GetChild(0).GetComponent<Image>().sprite = sprite;
            FullScreen.SetActive(true);
        }
    }

    /// <summary>
    /// When FullScreen Ads clicked, redirect to website
    /// </summary>
    public void ClickImageFull()
    {
        Application.OpenURL(VGLib.vgLib.dataInfo.appUrl);
        CloseFullScreen();
    }

    /// <summary>
    /// destroy full screen Ads
    /// </summary>
    public void CloseFullScreen()
    {
        // The shared texture and the FullScreen object are destroyed, not hidden, so the promotion
        // cannot be shown again this run.
        Destroy(VGLib.vgLib.FullSceenImage);
        Destroy(sprite);
        Destroy(FullScreen);
        State = HomeState.NOTHING;
    }
    #endregion

    #region MoreApp
    /// <summary>
    /// Show "MoreApp" list
    /// </summary>
    public void MoreAppShow()
    {
        // LastState lets Escape return to the earlier layer. Opened over the full screen, closing
        // the list goes back to FULLSCREEN.
        LastState = State;
        State = HomeState.MOREAPP;
        MoreApp.SetActive(true);
        MoreApp.GetComponent<MoreApp>().ShowMoreApp();
    }

    /// <summary>
    /// Hide "MoreApp" list
    /// </summary>
    public void MoreAppHide()
    {
        State = LastState;
        MoreApp.GetComponent<MoreApp>().HideMoreApp();
    }
    #endregion

    #region Exit game

    /// <summary>
    /// Quit game
    /// </summary>
    public void ExitOK()
    {
        Application.Quit();
    }
    #endregion
}
