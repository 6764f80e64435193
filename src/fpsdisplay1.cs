/*
 * Shows a smoothed frame rate: Update blends each frame time into deltaTime, and a coroutine
 * started from Start rewrites the text every half second.
 */
using UnityEngine;
using System.Collections;
using VGLib;
using UnityEngine.UI;

public class fpsdisplay1 : MonoBehaviour {
    public Text textui;
    private float deltaTime = 0.0f;
    private float fps = 0.0f;
    private float msec = 0.0f;
    #region Unity lifecycle
    // Use this for initialization
    IEnumerator Start () {
        while(true)
        {
            msec = deltaTime * 1000.0f;
            fps = 1.0f / deltaTime;
            
            textui.text = "FPS: " + string.Format("{1:0.} fps ({0:0.0} ms)", msec, fps);
            yield return new WaitForSeconds(0.5f);
        }
	}
	
	// Update is called once per frame
	void Update () {
        // Each frame moves deltaTime 10% of the way toward the latest frame time.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
    }
    #endregion
}
