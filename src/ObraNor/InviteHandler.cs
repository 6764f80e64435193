/*
 * Builds a list of Facebook friends who can be invited, lets the player tick them with per-item
 * toggles and a three-state select-all button, and sends app requests in batches of up to 50.
 * StartInviting logs in first if needed; StartInvite then either keeps the items already built,
 * rebuilds them from the static listInvites, or queries the Graph API. listInvites and
 * inviteLoaded are static, so they outlast this component, while everythingLoaded marks that this
 * instance's container already holds items. Pictures download in coroutines that retry when no
 * texture comes back. Finishing the last dialog without cancelling calls AppRequestSuccessEvent,
 * which unlocks and opens the next level.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SocialPlatforms;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using GameSparks.Api.Requests;
using GameSparks.Core;
using GameSparks.Api.Responses;
using Facebook.MiniJSON;

namespace ObraNor
{
	public class InviteHandler : MonoBehaviour
	{
		public GameObject loadingPanel;
		public Sprite[] stateSprites;
		public ToggleState tglStateSlctAll;
		public GameObject btnInvite;
		public GameObject btnSlctAll;
		public GameObject listInviteContainer;
		public ListItemInvite itemInvitePref;
		/// <summary>
		/// Shared by all instances; picture callbacks and CallInvites reach items by their index in
		/// this list, so its order must stay the order in which items were added.
		/// </summary>
		private static List<ListItemInvite> listInvites = new List<ListItemInvite>();
		/// <summary>
		/// Set by CallBackLoadInvitableFriends after a successful response; Update polls it to
		/// close the loading panel.
		/// </summary>
		public static bool inviteLoaded = false;
		public static InviteHandler instance;
		public bool everythingLoaded = false;
		/// <summary>
		/// Only the first page of up to 50 friends is read, since the callback takes only the
		/// "data" array and follows no paging.
		/// </summary>
		private string loadInvitableFriendsString = "/v2.3/me/invitable_friends?limit=50";
		public string invMessage;
		public string invTitle;

		/// <summary>
		/// The int is the item's index in listInvites, passed through the download so the texture
		/// lands on the right row.
		/// </summary>
		private delegate void LoadPictureCallback(Texture2D texture, int index);

		public enum ToggleState
		{
			Unchecked,Partial,Checked
		}

		// Use this for initialization
		void Awake ()
		{
			// SocialHandler.Button_Invite reaches the handler through this static field, so the
			// last instance to wake is the one used.
			instance = this;
			// Three slots are needed because ChangeToggleState reads indices 0 to 2; an empty
			// array gets null sprites rather than throwing.
			if(stateSprites.Length == 0)
			{
				stateSprites = new Sprite[3];
			}
		}

		public void StartInviting()
		{
			if(!SA_Singleton<SPFacebook>.instance.IsLoggedIn)
			{
				// On completion LoginCallback runs and continues to StartInvite only on success.
				FB.Login ("public_profile,user_friends,read_friendlists,publish_actions", this.LoginCallback);
			}
			else
			{
				StartInvite();
			}
		}

		private void LoginCallback(FBResult result)
		{
			Debug.Log(result.Text);
			
			// A failed or cancelled login ends here, so the invite panel is not opened.
			if (result.Error == null && FB.IsLoggedIn)
			{
				StartInvite();
			}
		}

		private void StartInvite()
		{
			Ads.ads.OpenInvite();
			// The select-all state and icon show unchecked every time the panel opens.
			ChangeToggleState(ToggleState.Unchecked);
			// Hidden until a branch shows there is something to send; if nothing is loaded and
			// Facebook is not logged in, no branch runs and it stays hidden.
			btnInvite.SetActive(false);
			if(everythingLoaded)
			{
				btnInvite.SetActive(true);
			}
			else if(inviteLoaded)
			{
				// Friends were fetched earlier but this instance has no items yet, so LoadData
				// builds them from the static list.
				LoadData();
				btnInvite.SetActive(true);
			}
			else if(FB.IsLoggedIn)
			{
				// The invite button is shown later by the request callback, after the items exist.
				LoadInvitableFriends();
			}
		}

		// Update is called once per frame
		void Update ()
		{
			// The loading panel closes on the first frame after the friends request succeeds.
			if(inviteLoaded)
			{
				loadingPanel.SetActive(false);
			}
		}

		/// <summary>
		/// Clicking from Unchecked or Partial ticks every item; clicking from Checked clears every
		/// item. The icon follows through ChangeToggleState.
		/// </summary>
		public void TglSelectAllClickHandler()
		{
			switch(tglStateSlctAll)
			{
				case ToggleState.Unchecked:
				case ToggleState.Partial:
				{
					foreach(ListItemInvite item in listInvites)
					{
						item.tglBtn.isOn = true;
					}
					tglStateSlctAll = ToggleState.Checked;
					ChangeToggleState(ToggleState.Checked);
					break;
				}
				case ToggleState.Checked:
				{
					foreach(ListItemInvite item in listInvites)
					{
						item.tglBtn.isOn = false;
					}
					ChangeToggleState(ToggleState.Unchecked);
					break;
				}
			}
		}

		/// <summary>
		/// Sprite index 0, 1 and 2 match Unchecked, Partial and Checked.
		/// </summary>
		public void ChangeToggleState(ToggleState state)
		{
			switch(state)
			{
				case ToggleState.Unchecked:
				{
					tglStateSlctAll = state;
					btnSlctAll.GetComponent<Image>().sprite = stateSprites[0];
					break;
				}
				// Partial recomputes from the items: mixed gives Partial, all on gives Checked,
				// all off gives Unchecked. An empty list sets neither flag and leaves the state
				// unchanged.
				case ToggleState.Partial:
				{
					bool anyChecked = false;
					bool anyUnchecked = false;
					foreach(ListItemInvite item in listInvites)
					{
						if(item.tglBtn.isOn)
						{
							anyChecked = true;
						}
						else
						{
							anyUnchecked = true;
						}
					}
					if(anyChecked && anyUnchecked)
					{
						tglStateSlctAll = state;
						btnSlctAll.GetComponent<Image>().sprite = stateSprites[1];
					}
					else if(anyChecked && !anyUnchecked)
					{
						// Recursion is at most one level deep, since Checked and Unchecked do not
						// recurse.
						ChangeToggleState(ToggleState.Checked);
					}
					else if(!anyChecked && anyUnchecked)
					{
						ChangeToggleState(ToggleState.Unchecked);
					}
					break;
				}
				case ToggleState.Checked:
				{
					tglStateSlctAll = state;
					btnSlctAll.GetComponent<Image>().sprite = stateSprites[2];
					break;
				}
			}

		}

		public void LogoutFB()
		{
			Application.LoadLevel(0);
			FB.Logout();
		}

		public void LoadInvitableFriends()
		{
			FB.API(loadInvitableFriendsString,Facebook.HttpMethod.GET,CallBackLoadInvitableFriends);
		}

		private void CallBackLoadInvitableFriends(FBResult result)
		{
			Debug.Log(result.Text);
			// Each entry in "data" is expected to hold "id", "name" and a "picture" object from
			// which the URL is read.
			Dictionary<string,object> dict = (Dictionary<string,object>) Json.Deserialize(result.Text);
			// A failed request lists nothing: the loading panel closes and the next opening asks
			// again.
			if(dict == null || !dict.ContainsKey("data"))
			{
				loadingPanel.SetActive(false);
				return;
			}
			List<object> lst = (List<object>) dict ["data"];
			// Each picture goes to the item just added, the last of listInvites.
			for(int i=0;i<lst.Count;i++)
			{
				string id = Convert.ToString(((Dictionary<string,object>)lst[i])["id"]);
				string name = Convert.ToString(((Dictionary<string,object>)lst[i])["name"]);
				Dictionary<string,object> pictureDictionary = (Dictionary<string,object>)((Dictionary<string,object>) lst[i])["picture"];
				string url = Util.DeserializePictureURLObject(pictureDictionary);
				CreateListItemInvite(id,name,url);
				// Count - 1 is the index of the item just created: with three friends added so far
				// it is 2.
				StartCoroutine(LoadFPicRoutine(url,new LoadPictureCallback(PicCallBackInvitable),listInvites.Count - 1));
			}
			// Reached for an empty "data" array too, so the button shows and both flags are set
			// with no items listed.
			btnInvite.SetActive(true);
			inviteLoaded = true;
			everythingLoaded = true;
		}

		private void CreateListItemInvite(string id, string fName,string url = "")
		{
			ListItemInvite newItem = Instantiate(itemInvitePref) as ListItemInvite;
			
			newItem.fId = id;
			newItem.picUrl = url;
			newItem.txtName.text = fName;
			// Passing false makes the item keep its prefab layout under the container instead of
			// its world position.
			newItem.transform.SetParent(listInviteContainer.transform,false);
			
			listInvites.Add(newItem);
		}

		private IEnumerator LoadFPicRoutine(string url,LoadPictureCallback Callback,int index)
		{
			WWW www = new WWW(url);
			yield return www;
			Callback (www.texture,index);
		}

		private void PicCallBackInvitable(Texture2D texture,int index)
		{
			// With no texture, another download of the URL stored on the item starts for the same
			// index.
			if(texture == null)
			{
				StartCoroutine(LoadFPicRoutine(listInvites[index].picUrl,new LoadPictureCallback(PicCallBackInvitable),index));
			}
			else
			{
				// The sprite covers the whole texture with its pivot at the centre.
				listInvites[index].imgPic.sprite = Sprite.Create(texture,new Rect(
					0,
					0,
					texture.width,
					texture.height),
					new Vector2(0.5f,0.5f));
			}
		}

		/// <summary>
		/// Collects the ids of ticked items in list order and sends them in dialogs of up to 50.
		/// For example, 120 ids give ceil(2.4) = 3 dialogs of 50, 50 and 20; none ticked gives 0
		/// and CallInvites sends nothing.
		/// </summary>
		public void SendInvites()
		{
			List<string> lstIds = new List<string>();
			foreach(ListItemInvite item in listInvites)
			{
				if(item.tglBtn.isOn)
				{
					lstIds.Add(item.fId);
				}
			}

			int dialogCount = Mathf.CeilToInt((float)lstIds.Count / 50);
			// Removing before adding keeps a single subscription however many times invites are
			// sent.
			SA_Singleton<SPFacebook>.instance.OnAppRequestCompleteAction -= AppRequestCompleteCallback;
			SA_Singleton<SPFacebook>.instance.OnAppRequestCompleteAction += AppRequestCompleteCallback;
			CallInvites(lstIds,dialogCount);

			// Runs right after the first dialog is requested, not after the dialogs finish.
			Ads.ads.CloseInvite();
		}

		/// <summary>
		/// Handler for the SPFacebook app-request event; the level reward is granted only on
		/// success with at least one recipient.
		/// </summary>
		void AppRequestCompleteCallback(FBAppRequestResult result) {
			
			if( result.IsSucceeded ) {
				
				Debug.Log("App request succeeded");
				Debug.Log("ReuqetsId: " + result.ReuqestId);
				foreach(string id in result.Recipients) {
					Debug.Log( id );
				}
				
				Debug.Log("Original Facebook Responce: " + result.Result.Text);
				
				if(result.Recipients.Count > 0)
				{
					AppRequestSuccessEvent();
				}
			} else {
				
				Debug.Log("App request has failed");
			}
		}

		void AppRequestSuccessEvent()
		{
			VGLib.vgLib.SendEvent("invite-facebook-successfull","Social");
			GameController.action.UnLockNextLevel();
			GPButtonController.buttoncontroller.NextLevel ();
		}

		/// <summary>
		/// Each call takes up to 50 ids from the front of the shared list, opens one dialog, and
		/// its callback calls again with dialogCount one lower until none remain. Only the last
		/// dialog's cancelled flag decides the reward.
		/// </summary>
		private void CallInvites(List<string> lstToSend, int dialogCount)
		{
			invMessage = VGLib.vgLib.dataInfo.facebook_invite.message;

			#region SEND INVITE
			if(dialogCount > 0)
			{
				string[] sentTo;
				// The batch size is the smaller of 50 and the ids left.
				if(lstToSend.Count >= 50)
					sentTo = new string[50];
				else
					sentTo = new string[lstToSend.Count];
				
				for(int i=0;i<sentTo.Length;i++)
				{
					try{
						// A null id leaves its slot in the batch null.
						if(lstToSend[i] != null)
						{
							sentTo[i] = lstToSend[i];
						}
					}
					catch(Exception e)
					{
						Debug.Log(e.Message);
					}
				}
				// The sent ids leave the list so the next call starts at the next batch: 120 ids
				// go to 70, then 20, then 0.
				lstToSend.RemoveRange(0,sentTo.Length);

				FB.AppRequest(
					message: invMessage,
					to: sentTo,
					filters: null,
					excludeIds: null,
					maxRecipients: null,
					data: string.Empty,
					title: invTitle,
					callback: FBResult =>
				    {
						Debug.Log(FBResult.Error);
						bool cancelled = false; 
						Dictionary<string,object> dict = (Dictionary<string,object>) Json.Deserialize(FBResult.Text);
						try{
							// An error or unparsable response counts as cancelled. A missing
							// "cancelled" key throws inside the try, leaving cancelled false.
							if(FBResult.Error != null || dict == null || (dict["cancelled"] != null && Convert.ToString(dict["cancelled"]).Equals("True")))
							{
								cancelled = true;
							}
						}
						catch
						{
						}
						// dialogCount is this call's own copy: with 3, the decrement leaves 2 and
						// the next batch is sent with 2.
						if((--dialogCount) > 0)
						{
							CallInvites(lstToSend,dialogCount);
						}
						else if(!cancelled)
						{
							AppRequestSuccessEvent();
						}
					}
				);
			}
			#endregion
		}

		/// <summary>
		/// Replaces each entry with a new prefab instance under this container, copying id, picture
		/// URL, name and sprite from the old entry, so indices stay the same.
		/// </summary>
		public void LoadData()
		{
			for(int i=0;i<listInvites.Count;i++)
			{
				ListItemInvite newItem = Instantiate(itemInvitePref) as ListItemInvite;
				newItem.AssignValues(listInvites[i].fId,listInvites[i].picUrl,listInvites[i].txtName.text,listInvites[i].imgPic.sprite);
				newItem.transform.SetParent(listInviteContainer.transform,false);
				listInvites[i] = newItem;
			}
			everythingLoaded = true;
		}

		public void BackMain()
		{
		}
	}
}
