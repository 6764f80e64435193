/*
 * Drives the in-game popup buttons: pause, resume, restart, home, next level and the shop. Each
 * button plays a show or hide animation on a popup and switches the game state to DELAY while it
 * waits. It then either loads a scene or runs a follow-up coroutine that sets the final state.
 * Game state is shared through GameController.action, so each button only acts in the states it
 * checks.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class GPButtonController : MonoBehaviour {
    /// <summary>
    /// Set in Awake, so it holds the instance whose Awake ran last.
    /// </summary>
    public static GPButtonController buttoncontroller;

    public GameObject PauseUI;
    public GameObject GameOverUI;
    public GameObject WinTitle;
    public GameObject WinUI;
    public GameObject RateUI;
    public GameObject StoreUI;

    void Awake() {
        buttoncontroller = this;
    }
    //=====================================================================
    //PUBLIC FUNCTION
    //=====================================================================
    public void Pause() {
        if(GameController.action.gameState == Valuables.GameState.PLAYING) {
            if(Help.help != null) {
                Help.help.DiableHelp(true);
                Supporter.sp.DisableSP();
            }
            PauseUI.gameObject.SetActive(true);
            // The state is DELAY during the show animation and becomes PAUSE only when WaitToPause
            // runs after the delay, so Resume is ignored until then.
            WaitToChangeScene(null, PauseUI.transform.GetChild(0).gameObject, "ShowPopup", Valuables.POPUP_DELAY_TIME, WaitToPause());
        }
        
    }

    IEnumerator WaitToPause() {
        GameController.action.gameState = Valuables.GameState.PAUSE;
        yield break;
    }

    public void Restart() {
        switch(GameController.action.gameState) {
            case Valuables.GameState.PAUSE:
                // Only PAUSE, WIN and LOSE are handled; in any other state, including DELAY,
                // Restart does nothing.
                WaitToChangeScene(Valuables.SCENE_PLAY, PauseUI.transform.GetChild(0).gameObject, Valuables.POPUP_HIDE_ANIMATION, Valuables.POPUP_DELAY_TIME);
                break;
            case Valuables.GameState.WIN:
                WaitToChangeScene(Valuables.SCENE_PLAY, WinUI.transform.GetChild(1).gameObject, Valuables.POPUP_HIDE_ANIMATION, Valuables.POPUP_DELAY_TIME);
                // On the win screen, child 1 animates out while child 0 is switched off at once.
                WinUI.transform.GetChild(0).gameObject.SetActive(false);
                break;
            case Valuables.GameState.LOSE:
                WaitToChangeScene(Valuables.SCENE_PLAY, GameOverUI.transform.GetChild(0).gameObject, Valuables.POPUP_HIDE_ANIMATION, Valuables.POPUP_DELAY_TIME);
                break;
        }
    }

    /// <summary>
    /// Every popup transition goes through one coroutine; a non-empty SceneName takes priority, and
    /// NextStep runs only when no scene is given.
    /// </summary>
    public void WaitToChangeScene(string SceneName, GameObject popup, string AnimationName, float wait, IEnumerator NextStep = null) {
        StopCoroutine("IEWaitToChangeScene");
        StartCoroutine(IEWaitToChangeScene(SceneName, popup, AnimationName, wait, NextStep));
    }

    IEnumerator IEWaitToChangeScene(string SceneName, GameObject popup, string AnimationName, float wait, IEnumerator NextStep = null) {
        // Setting DELAY here makes the state checks in Pause, Resume, NextLevel and the
        // switch-based buttons reject input until a follow-up sets a new state or the scene loads.
        GameController.action.gameState = Valuables.GameState.DELAY;
        Animator animator = popup.GetComponent<Animator>();
        // Uses an Animator on the popup if there is one, otherwise the legacy Animation component.
        if(animator != null) {
            animator.Play(AnimationName);
        }else {
            popup.animation.Play(AnimationName);
        }
        yield return new WaitForSeconds(wait);
        if(!string.IsNullOrEmpty(SceneName)) {
            Application.LoadLevel(SceneName);
        } else if(NextStep != null) {
            StartCoroutine(NextStep);
        }
        
    }

    public void Resume() {
        if(GameController.action.gameState == Valuables.GameState.PAUSE) {
            WaitToChangeScene(null, PauseUI.transform.GetChild(0).gameObject, Valuables.POPUP_HIDE_ANIMATION, Valuables.POPUP_DELAY_TIME, WaitToResume());
        }        
    }

    IEnumerator WaitToResume() {
        // The pause overlay is hidden only after the hide animation's delay, and then help
        // restarts and the state returns to PLAYING.
        PauseUI.SetActive(false);
        if(Help.help != null ) {
            Help.help.HelpStart();
        }
        GameController.action.gameState = Valuables.GameState.PLAYING;
        yield break;
    }

    public void Home() {
        // Reset to -1 here, whereas NextLevel stores the player's level in the same field before
        // loading the map scene.
        CameraMovement.StarPointMoveIndex = -1;
        switch(GameController.action.gameState) {
            case Valuables.GameState.PAUSE:
                WaitToChangeScene(Valuables.SCENE_SELECTMAP, PauseUI.transform.GetChild(0).gameObject, Valuables.POPUP_HIDE_ANIMATION, Valuables.POPUP_DELAY_TIME);
                break;
            case Valuables.GameState.WIN:
                WaitToChangeScene(Valuables.SCENE_SELECTMAP, WinUI.transform.GetChild(1).gameObject, Valuables.POPUP_HIDE_ANIMATION, Valuables.POPUP_DELAY_TIME);
                WinUI.transform.GetChild(0).gameObject.SetActive(false);
                break;
            case Valuables.GameState.LOSE:
                WaitToChangeScene(Valuables.SCENE_SELECTMAP, GameOverUI.transform.GetChild(0).gameObject, Valuables.POPUP_HIDE_ANIMATION, Valuables.POPUP_DELAY_TIME);
                break;
        }
        
    }

    public void NextLevel() {
        CameraMovement.StarPointMoveIndex = PLayerInfo.MapPlayer.Level ;
        if(GameController.action.gameState == Valuables.GameState.WIN) {
            WaitToChangeScene(Valuables.SCENE_SELECTMAP, WinUI.transform.GetChild(1).gameObject, Valuables.POPUP_HIDE_ANIMATION, Valuables.POPUP_DELAY_TIME);
            WinUI.transform.GetChild(0).gameObject.SetActive(false);
        } else {
            // Outside the WIN state the map scene loads at once, with no popup animation or delay.
            Application.LoadLevel(Valuables.SCENE_SELECTMAP);
        }
    }

    /// <summary>
    /// Writes the grid's jewel types to staticmap.txt on the desktop in serpentine order: row 0
    /// left to right, row 1 right to left, and so on. With mapSizeX 3, row 0 visits i=0,1,2 and
    /// exits at i=3; step then becomes -1 and i=2, so row 1 visits 2,1,0. Null cells are skipped,
    /// and each written type is followed by ", ".
    /// </summary>
    public void WriteMaptoFile() {
        StreamWriter sw = File.CreateText(Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory), "staticmap.txt"));
        string s = string.Empty;

        int i = 0;
        int step = 1;
        for(int j = 0; j < GribManager.manager.mapSizeY; j++) {
            while(i >= 0 && i < GribManager.manager.mapSizeX) {
                if(GribManager.manager.Jewels[i, j] != null) {
                    s += (GribManager.manager.Jewels[i, j].JewelType + ", ");
                }
                i += step;
            }
            step = -step;
            if(step > 0) {
                i = 0;
            } else {
                i = GribManager.manager.mapSizeX - 1;
            }
        }
        sw.Write(s);
        sw.Close();
    }

    //=====================================================================
    //SHOPPING FUNCTION
    //=====================================================================
    public void OpenShop() {
        StartCoroutine(IEOpenShop());
    }

    /// <summary>
    /// Shows the store at once but holds DELAY for POPUP_DELAY_TIME before switching to SHOPPING.
    /// </summary>
    IEnumerator IEOpenShop() {
        GameController.action.gameState = Valuables.GameState.DELAY;
        StoreUI.SetActive(true);
        StoreUI.transform.GetChild(0).gameObject.SetActive(true);
        yield return new WaitForSeconds(Valuables.POPUP_DELAY_TIME);
        GameController.action.gameState = Valuables.GameState.SHOPPING;
    }
  

}
