/*
 * Shows the top entries of a per-level GameSparks leaderboard in list items already in the scene
 * and posts the player's score for the current level. Start loads the board once; PostScore sends
 * a "highscore" event with the score and level, and on success loads the board again. Loading asks
 * for numberOfLeaderBoard entries from the board named "highscorebylevel.level." plus the level,
 * fills listLeaderboard items in order, and fetches each player's Facebook picture through a Graph
 * call and then a download coroutine. The static leaderboardLoaded is set once any response
 * arrives.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

using GameSparks.Api.Requests;
using GameSparks.Core;
using GameSparks.Api.Responses;
using Facebook.MiniJSON;

namespace ObraNor
{
public class LeaderBoardManager : MonoBehaviour
{
	
	public Text DebugText;
	public GameObject loadingPanel;
	public GameObject listLeaderboardContainer;
	public ListItemLeaderboard itemLeaderPref;
	public static bool leaderboardLoaded;
	/// <summary>
	/// How many entries LoadLeaderboard asks the server for.
	/// </summary>
	public int numberOfLeaderBoard = 3;
	/// <summary>
	/// Rows are reused in place, so it must already hold an item for each entry filled, which is at
	/// most three.
	/// </summary>
	public List<ListItemLeaderboard> listLeaderboard = new List<ListItemLeaderboard>();
	public string currentOfLevel = "1";
	const string STR_LEVEL = "level";
	const string STR_SCORE = "score";
	const string STR_FB = "FB";
	const string STR_HSWL = "highscore";
	/// <summary>
	/// The level number is appended: level 4 gives "highscorebylevel.level.4".
	/// </summary>
	const string STR_HSBL_LEVEL = "highscorebylevel.level.";

	/// <summary>
	/// Holds the last score passed to PostScore, as text.
	/// </summary>
	public static string score = string.Empty;
	static int count = 0;
	void Start ()
	{
		LoadLeaderboard();
	}

	public void LogoutFB()
	{
		Application.LoadLevel(0);
		FB.Logout();
	}

	public void PostScore(int scores)
	{
		score = scores.ToString ();
		int convertedScore = ConvertStringToInt(score);
		// A zero score is not posted; 0 is also what ConvertStringToInt returns for text that does
		// not parse.
		if(convertedScore != 0)
		{
			if(listLeaderboard.Count < numberOfLeaderBoard)
			{
				postScoreToServer(score,PLayerInfo.MapPlayer.Level.ToString());
			}
			else
			{
				int lastScore = ConvertStringToInt(listLeaderboard[numberOfLeaderBoard-1].txtScore.text);
				Debug.Log(lastScore);
				int yourScore = 0;
				foreach(ListItemLeaderboard item in listLeaderboard)
				{
					if(item.fId == FB.UserId)
					{
						yourScore = ConvertStringToInt(item.txtScore.text.ToString());
						break;
					}
				}
				postScoreToServer(score,PLayerInfo.MapPlayer.Level.ToString());
			}
		}
		else
		{
			Debug.Log("score not available !!");
		}
	}

	/// <summary>
	/// Logs the "highscore" event with "score" and "level" attributes; only a response without
	/// errors reloads the board.
	/// </summary>
	void postScoreToServer(string score,string level)
	{
		
		new LogEventRequest().SetEventKey(STR_HSWL)
			.SetEventAttribute(STR_SCORE, score)
				.SetEventAttribute(STR_LEVEL, level).Send((LogEventResponse response) => {
				
				if (response.HasErrors) {
					Debug.Log("Failed");
				} else {
					Debug.Log("Successful");
					LoadLeaderboard();
				}
				
			});
	}

	/// <summary>
	/// Any parse failure, such as empty text, letters or a value beyond int range, gives 0.
	/// </summary>
	int ConvertStringToInt(string stringNumber)
	{
		int num = 0;
		try{
			num = int.Parse(stringNumber);
		}
		catch{
			num = 0;
		}
		return num;
	}

	public void LoadLeaderboard()
	{
		if (listLeaderboard == null) {
			return;		
		}

		count++;

		for(int i=0;i<listLeaderboard.Count;i++)
		{
		}
		
		foreach (Transform child in listLeaderboardContainer.transform) {
		}
		
		Debug.Log(STR_HSBL_LEVEL+PLayerInfo.MapPlayer.Level);
		// The entry count is numberOfLeaderBoard and the board is chosen by the current level, so
		// each level has its own board.
		new LeaderboardDataRequest().SetEntryCount (numberOfLeaderBoard).SetLeaderboardShortCode (STR_HSBL_LEVEL+PLayerInfo.MapPlayer.Level).Send ((leadResponse) => {
			
			if (leadResponse.HasErrors) {
				Debug.Log ("Leaderboard data retrieval failed ...");
			} else {
				Debug.Log ("Leaderboard data retrieval succeeded ..." + leadResponse);
				
				// i is the row index; after the third entry ++i makes it 3, the test 3 > 2 holds
				// and the loop stops.
				int i =0;
				foreach (LeaderboardDataResponse._LeaderboardData data in leadResponse.Data) {
					
					string fName = data.UserName;
					string score = data.GetNumberValue (STR_SCORE).ToString ();
					// The "FB" external id is used as the Graph id for the picture request.
					string id = data.ExternalIds.GetString(STR_FB);

					UpdateListItemLeaderboard(listLeaderboard[i],id.ToString(),fName,score);

					if(++i > 2)
						break;
				}
				
			}
			
			// Set after failed responses too, so it means a reply arrived, not that rows were
			// filled.
			leaderboardLoaded = true;
		});
		
	}

	/// <summary>
	/// Name and score show at once; the picture comes later through a Graph call for its URL and
	/// then a download. A failed Graph call leaves the old picture.
	/// </summary>
	void UpdateListItemLeaderboard(ListItemLeaderboard item,string id, string fName,string fScore = "")
	{
		item.fId = id;

		FB.API(Util.GetPictureURL(id), Facebook.HttpMethod.GET, (FBResult result) =>
		{
			if (result.Error != null)
			{
				return;
			}
			item.picUrl = Util.DeserializePictureURLString(result.Text);
			StartCoroutine(LoadFPicRoutineLeaderboard(item.picUrl,new loadPictureLeaderBoard(PicCallBackLeaderBoard),item.imgPic));
		});

		item.txtName.text = fName;
		item.txtScore.text = fScore;

		item.gameObject.SetActive(true);
	}

	/// <summary>
	/// Fills a fresh prefab copy the same way as UpdateListItemLeaderboard; here it is not parented
	/// or added to listLeaderboard.
	/// </summary>
	void CreateListItemLeaderboard(string id, string fName,string fScore = "")
	{
		ListItemLeaderboard tempItem = Instantiate(itemLeaderPref) as ListItemLeaderboard;

		tempItem.fId = id;
		
		FB.API(Util.GetPictureURL(id), Facebook.HttpMethod.GET, (FBResult result) =>
		{
			if (result.Error != null)
			{
				return;
			}
			tempItem.picUrl = Util.DeserializePictureURLString(result.Text);
			StartCoroutine(LoadFPicRoutineLeaderboard(tempItem.picUrl,new loadPictureLeaderBoard(PicCallBackLeaderBoard),tempItem.imgPic));
		});

		tempItem.txtName.text = fName;
		tempItem.txtScore.text = fScore;
		
		tempItem.gameObject.SetActive(true);
	}

	/// <summary>
	/// The URL travels with the callback so a retry can request it again.
	/// </summary>
	private delegate void loadPictureLeaderBoard(string url,Texture2D texture,Image image);

	private IEnumerator LoadFPicRoutineLeaderboard(string url,loadPictureLeaderBoard Callback,Image image)
	{
		WWW www = new WWW(url);
		yield return www;
		Callback (url,www.texture,image);
	}

	private void PicCallBackLeaderBoard(string url,Texture2D texture,Image image)
	{
		if(texture == null)
		{
			// With no texture, the same URL is downloaded again for the same Image.
			StartCoroutine(LoadFPicRoutineLeaderboard(url,new loadPictureLeaderBoard(PicCallBackLeaderBoard),image));
		}
		else
		{
			image.sprite = Sprite.Create(texture,new Rect(
				0,
				0,
				texture.width,
				texture.height),
				new Vector2(0.5f,0.5f));
		}
	}

	public void BackMain()
	{
		Application.LoadLevel(0);
	}
}
}
