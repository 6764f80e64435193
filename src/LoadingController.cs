using UnityEngine;
using System.Collections;

public class LoadingController : MonoBehaviour {

	#region Unity lifecycle

	// Use this for initialization
	void Start () {
        StartCoroutine(LoadLevelByFade());
	}
    #endregion

    #region Method

    /// <summary>
    /// Wait then load next scene
    /// </summary>
    /// <returns></returns>
    IEnumerator LoadLevelByFade()
    {
        yield return new WaitForSeconds(4f);
        // Waits a fixed 4 seconds whatever is loading. The scene name must be in the build's scene
        // list.
        Application.LoadLevel("HomeScene");
    }

    #endregion
}
