/*
 * Covers the invite panel, sharing, the leaderboard and the social buttons of the play scene. The
 * static invite field holds InviteHandler.instance, taken after the level loads. Facebook requests
 * are read back from Engine.Log, and the select-all toggle moves between Checked, Partial and
 * Unchecked to follow the friend rows. A sent invite unlocks level 2 and loads the map, and a
 * cancelled final dialog unlocks nothing.
 */
using System.Linq;
using GameSparks.Core;
using ObraNor;
using UnityEngine;
using UnityEngine.UI;
using VGLib;
using Xunit;

namespace Tests
{
    public class SocialTests
    {
        static InviteHandler invite;

        /// <summary>
        /// With login set, Facebook login is done from the home scene before level 1 is played, and
        /// the leaderboard and social-button tests depend on it.
        /// </summary>
        static void Play(bool login)
        {
            Host.Open(1);
            if (login)
                Host.Find<Home>().LoginFb();
            Host.Play(1);
            invite = InviteHandler.instance;
        }

        /// <summary>
        /// Pass fresh as false to open the invite panel in a level that is already running, for
        /// example after changing the friends list. The one-second wait lets the friends list load.
        /// </summary>
        static void OpenInvite(bool fresh = true)
        {
            if (fresh)
                Play(false);
            Host.Find<Ads>().Invicmnte();
            Engine.Run(1);
        }

        static Sprite SelectAll { get { return invite.btnSlctAll.GetComponent<Image>().sprite; } }

        /// <summary>
        /// Each AppRequest log line ends with "to N: ids". The text before the first ':' is split
        /// on spaces and the last word, N, is kept, so the result holds one recipient count for
        /// each dialog.
        /// </summary>
        static string[] Dialogs()
        {
            return Engine.Log.Where(l => l.StartsWith("FB.AppRequest")).Select(l => l.Split(':')[0].Split(' ').Last()).ToArray();
        }

        [Fact]
        public void InvitingLogsInListsFriendsAndASentInviteUnlocksTheNextLevel()
        {
            // The test starts logged out, so opening the invite panel logs in, as the next
            // assertion shows.
            OpenInvite();
            Assert.True(FB.IsLoggedIn);
            Assert.Equal(Valuables.GameState.INVITE, GameController.action.gameState);
            ListItemInvite[] friends = Host.FindAll<ListItemInvite>();
            Assert.Equal(FB.Friends.Select(f => f.name), friends.Select(f => f.txtName.text));
            Assert.All(friends, f => Assert.Equal(50, f.imgPic.sprite.texture.width));
            Assert.False(invite.loadingPanel.activeSelf);
            invite.TglSelectAllClickHandler();
            Assert.Equal(InviteHandler.ToggleState.Checked, invite.tglStateSlctAll);
            // Unticking one of the ticked rows turns select-all to Partial, and its sprite is
            // named "partial".
            friends[1].tglBtn.isOn = false;
            Assert.Equal(InviteHandler.ToggleState.Partial, invite.tglStateSlctAll);
            Assert.Equal("partial", SelectAll.name);
            // Two clicks starting from Partial end at Unchecked, with every row unticked.
            invite.TglSelectAllClickHandler();
            invite.TglSelectAllClickHandler();
            Assert.Equal(InviteHandler.ToggleState.Unchecked, invite.tglStateSlctAll);
            Assert.All(friends, f => Assert.False(f.tglBtn.isOn));
            friends[0].tglBtn.isOn = true;
            invite.SendInvites();
            // Only friend 0 is ticked, so a single request goes to one recipient, 1001.
            Assert.EndsWith("\"Come and rescue birds with me!\" to 1: 1001", Engine.Log.Single(l => l.StartsWith("FB.AppRequest")));
            Assert.Equal(2, PlayerPrefs.GetInt(Valuables.KEY_LEVEL));
            Engine.Frame();
            // The unlocked level's scene, 2, loads on the next frame.
            Assert.Equal(2, Application.loadedLevel);
        }

        [Fact]
        public void ClosingTheInviteReturnsToTheGameOverPopup()
        {
            OpenInvite();
            Host.Find<Ads>().CloseInvite();
            Engine.Run(0.5f);
            Assert.Equal(Valuables.GameState.LOSE, GameController.action.gameState);
            Assert.False(Host.Find<Ads>().invitepanel.activeSelf);
            GameObject popup = GPButtonController.buttoncontroller.GameOverUI.transform.GetChild(0).gameObject;
            Assert.True(popup.activeInHierarchy);
            Assert.Equal("ShowPopup", popup.GetComponent<Animator>().played.Last());
            Assert.True(vgLib.BannerShown);
        }

        [Fact]
        public void SelectAllStateFollowsTheFriendsToggles()
        {
            Play(false);
            // Before the list is opened there are no rows, and a request for Partial leaves the
            // state Unchecked.
            invite.ChangeToggleState(InviteHandler.ToggleState.Partial);
            Assert.Equal(InviteHandler.ToggleState.Unchecked, invite.tglStateSlctAll);
            OpenInvite(false);
            ListItemInvite[] friends = Host.FindAll<ListItemInvite>();
            friends[2].tglBtn.isOn = true;
            Assert.Equal(InviteHandler.ToggleState.Partial, invite.tglStateSlctAll);
            foreach (ListItemInvite friend in friends)
                friend.tglBtn.isOn = true;
            Assert.Equal(InviteHandler.ToggleState.Checked, invite.tglStateSlctAll);
            Assert.Equal("checked", SelectAll.name);
        }

        [Fact]
        public void InvitesGoOutInDialogsOfFifty()
        {
            Play(false);
            // Sixty friends are more than one dialog takes. The first opening lists 50 rows, and
            // the two later loads add more rows.
            FB.Friends = Enumerable.Range(0, 60).Select(i => new FB.Person { id = (2000 + i).ToString(), name = "Friend" + i, pictureUrl = Example.SampleData.Picture("friend") }).ToList();
            OpenInvite(false);
            Assert.Equal(50, Host.FindAll<ListItemInvite>().Length);
            invite.LoadInvitableFriends();
            invite.LoadInvitableFriends();
            invite.TglSelectAllClickHandler();
            // Every row after the 120th is unticked, leaving 120 selected. At 50 per dialog they
            // go out as 50, 50 and 20.
            foreach (ListItemInvite friend in Host.FindAll<ListItemInvite>().Skip(120))
                friend.tglBtn.isOn = false;
            invite.SendInvites();
            Assert.Equal(new[] { "50", "50", "20" }, Dialogs());
            Assert.Equal(2, PlayerPrefs.GetInt(Valuables.KEY_LEVEL));
        }

        [Fact]
        public void AFailedFriendsRequestClosesTheLoadingPanelAndTheNextOpeningAsksAgain()
        {
            Play(false);
            // Logged out, the friends request fails.
            invite.LoadInvitableFriends();
            Assert.False(invite.loadingPanel.activeSelf);
            Assert.False(InviteHandler.inviteLoaded);
            OpenInvite(false);
            // The next opening asks again and lists one row for every friend.
            Assert.Equal(FB.Friends.Count, Host.FindAll<ListItemInvite>().Length);
        }

        [Fact]
        public void ACancelledLastDialogUnlocksNothing()
        {
            OpenInvite();
            invite.TglSelectAllClickHandler();
            // The last dialog is cancelled, so no request is logged and KEY_LEVEL stays 0.
            FB.CancelNextDialog = true;
            invite.SendInvites();
            Assert.Empty(Dialogs());
            Assert.Equal(0, PlayerPrefs.GetInt(Valuables.KEY_LEVEL));
        }

        [Fact]
        public void SharingPostsTheConfiguredLinkOrTweetsTheMessage()
        {
            Play(false);
            Ads ads = Host.Find<Ads>();
            // The first share logs in, then posts; each share posts and is counted once.
            for (int i = 0; i < 3; i++)
                ads.ShareFacebook();
            string[] posts = Engine.Log.Where(l => l.StartsWith("Facebook post")).ToArray();
            Assert.Equal(3, posts.Length);
            // Each post carries the configured title, link and picture, and its author is user
            // 1000.
            Assert.All(posts, post => Assert.StartsWith("Facebook post by 1000: Rescue Birds https://example.com/rescue-birds picture https://example.com/share", post));
            Assert.Equal(3, vgLib.SentEvents.Count(e => e == "Social: facebook-share-successfull"));
            // Logging in again on its own adds no post; the count stays 3.
            FB.Logout();
            SA_Singleton<SPFacebook>.instance.Login();
            Assert.Equal(3, Engine.Log.Count(l => l.StartsWith("Facebook post")));
            ads.ShareTwitter();
            Assert.True(Host.Logged("Twitter share: " + vgLib.dataInfo.twiter_share.message));
            // With no configured Twitter share, the tweet falls back to the fixed message.
            vgLib.dataInfo.twiter_share = null;
            ads.ShareTwitter();
            Assert.True(Host.Logged("Twitter share: Let's play Bubble Dragon"));
        }

        [Fact]
        public void LeaderboardShowsTheTopThreeAndPostsOnlyANonZeroScore()
        {
            Play(true);
            LeaderBoardManager board = Host.Find<LeaderBoardManager>();
            // Before any post the board shows the top two names and an empty third row, and a null
            // name counts as "".
            Assert.Equal(new[] { "Anna", "Ben", "" }, board.listLeaderboard.Select(r => r.txtName.text ?? ""));
            // A score of 0 is refused with a log line and adds no entry for the user to the
            // server's score list.
            board.PostScore(0);
            Assert.True(Host.Logged("score not available !!"));
            Assert.DoesNotContain(InMemoryServer.Scores[1], e => e.facebookId == FB.UserId);
            board.PostScore(1200);
            Engine.Run(1);
            // 1200 falls between 1500 and 900, so the user's row is second. Rows keep their
            // Facebook ids and 50-pixel-wide pictures.
            Assert.Equal(new[] { "Anna", "You", "Ben" }, board.listLeaderboard.Select(r => r.txtName.text));
            Assert.Equal(new[] { "1500", "1200", "900" }, board.listLeaderboard.Select(r => r.txtScore.text));
            Assert.Equal(new[] { "1001", "1000", "1002" }, board.listLeaderboard.Select(r => r.fId));
            Assert.All(board.listLeaderboard, r => Assert.Equal(50, r.imgPic.sprite.texture.width));
        }

        [Fact]
        public void SocialButtonsSendTheirEventAndAct()
        {
            Play(true);
            SocialHandler social = Host.Find<SocialHandler>();
            social.Button_ShareFB();
            social.Button_ShareTwitter();
            social.Button_Rate();
            // The Facebook success event comes before the share button's own event. One post, one
            // tweet and one opened rate link follow.
            Assert.Equal(new[] { "Social: facebook-share-successfull", "Social: facebook-share", "Social: twiter-share", "Social: popup-rating" }, vgLib.SentEvents);
            Assert.Single(Engine.Log, l => l.StartsWith("Facebook post"));
            Assert.Single(Engine.Log, l => l.StartsWith("Twitter share"));
            Assert.Equal(vgLib.RateURL, Engine.OpenedUrls.Single());
        }
    }
}
