/*
 * Drives the leaderboard, friend-invite and in-game Facebook features end to end through the
 * engine host. Each test resets with Scenes.Start and, where the flow needs them, seeds the
 * backend store and a Facebook user with a given number of friends. It then boots the game,
 * presses UI buttons and checks the active scene, the UI state, the backend records and the log.
 * Click, SignIn and WinLevel are internal so other test classes can reuse them. Click pumps frames
 * after each press so handlers that start coroutines or load scenes have finished before anything
 * is asserted.
 */
using System.Collections.Generic;
using System.Linq;
using BackendStandIn;
using EngineHost;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class FacebookTests
    {
        /// <summary>
        /// Presses a button found by object name by invoking its onClick directly, then runs three
        /// frames. GameObject.Find only returns active objects, so a hidden or misspelled button
        /// makes GetComponent throw instead of failing quietly.
        /// </summary>
        internal static void Click(string name)
        {
            GameObject.Find(name).GetComponent<Button>().onClick.Invoke();
            Host.RunFrames(3);
        }

        // The player opens the leaderboard (which signs in) and goes back to the start menu.
        internal static void SignIn()
        {
            Click("ButtonLeaderboard");
            Click("ButtonBack");
            // Confirms the back button really left the leaderboard, so callers continue from a
            // known scene.
            Assert.Equal("MenuStart", Host.ActiveScene);
        }

        // Starts the ball, then the pause menu's test button clears the level; runs until the game is over.
        internal static void WinLevel()
        {
            Host.Tap(new Vector3(320, 100, 0));
            Scenes.Find<MenuPause>().buttonTestEndLevel.onClick.Invoke();
            // Resume follows the test button so the paused game runs again and can reach its
            // game-over panel.
            Click("ButtonResume");
            // RunUntil reports through its result whether the condition was met, so a panel that
            // never appears fails the assertion rather than passing.
            Assert.True(Host.RunUntil(() => GameController.instance.mGameOver.gameObject.activeSelf));
        }

        /// <summary>
        /// Reads one leaderboard row's place, user and score texts in that order, matching the
        /// string arrays the tests compare against. A missing child makes FindChild return null and
        /// this line throw.
        /// </summary>
        static string[] Row(Transform row)
        {
            return new[] { "TextPlace", "TextUser", "TextScore" }.Select(n => row.FindChild(n).GetComponent<Text>().text).ToArray();
        }

        [Fact]
        public void LeaderboardSignsInListsBackendScoresByRankAndLogsOut()
        {
            Scenes.Start();
            BackendStore store = Scenes.Backend();
            // The first argument is the score and the third the user id, as the row checks show:
            // 500 under id 201 ranks first and 300 under id 100 second.
            store.SubmitScore(new ScoreEntry(300, "b", "100", "i1", "1.0", "Android", "English"));
            store.SubmitScore(new ScoreEntry(500, "b", "201", "i2", "1.0", "Android", "English"));
            // With two friends configured, the test expects id 100 to be the signed-in player and
            // id 201 to be shown as Friend 1.
            Scenes.FacebookUser(2);
            Scenes.Boot();
            Click("ButtonLeaderboard");

            FacebookManager fb = Scenes.Find<FacebookManager>();
            Transform list = fb.Leaderboard.transform;
            // Only the two seeded scores are listed, sorted highest first.
            Assert.Equal(2, list.childCount);
            Assert.Equal(new[] { "1", "Friend 1", "500" }, Row(list.GetChild(0)));
            Assert.Equal(new[] { "2", "Ann", "300" }, Row(list.GetChild(1)));
            // The player's own row, in second place, is marked by its user text colour. The cast
            // to Color32 lets the exact byte values be compared.
            Assert.Equal(new Color32(255, 215, 0, 255), (Color32)list.GetChild(1).FindChild("TextUser").GetComponent<Text>().color);
            // Being signed in swaps the connect button for the logout button.
            Assert.False(fb.BtnConnectWithFB.gameObject.activeSelf);
            Assert.True(fb.BtnLogoutFB.gameObject.activeSelf);

            fb.BtnLogoutFB.onClick.Invoke();
            // Two frames let the logout callback reset the buttons.
            Host.RunFrames(2);
            Assert.False(FB.IsLoggedIn);
            Assert.True(fb.BtnConnectWithFB.gameObject.activeSelf);
            Assert.False(fb.BtnLogoutFB.gameObject.activeSelf);
            // Every test ends by asserting that nothing was logged as an error during the run.
            Scenes.NoErrors();
        }

        [Fact]
        public void LoginCancelledWithoutFacebookUserKeepsConnectButton()
        {
            // No Facebook user is configured, so the connect attempt below is expected to end
            // without a login.
            Scenes.Start();
            Scenes.Backend();
            Scenes.Boot();
            Click("ButtonLeaderboard");
            FacebookManager fb = Scenes.Find<FacebookManager>();
            fb.BtnConnectWithFB.onClick.Invoke();
            Host.RunFrames(2);
            Assert.False(FB.IsLoggedIn);
            Assert.True(fb.BtnConnectWithFB.gameObject.activeSelf);
            Assert.False(fb.BtnLogoutFB.gameObject.activeSelf);
            // Without a login the leaderboard stays empty.
            Assert.Equal(0, fb.Leaderboard.transform.childCount);

            // Adding a user with one friend and setting ReadPermissions makes the second attempt
            // succeed, which hides the connect button.
            Scenes.FacebookUser(1);
            fb.ReadPermissions = true;
            fb.BtnConnectWithFB.onClick.Invoke();
            Host.RunFrames(2);
            Assert.False(fb.BtnConnectWithFB.gameObject.activeSelf);
            Scenes.NoErrors();
        }

        /// <summary>
        /// Signs in a user with the given number of friends, boots and selects the card whose
        /// worldNum is 2. The tests expect this world to need invites, so the invite panel appears
        /// instead of the level menu. Single throws unless exactly one card has worldNum 2.
        /// </summary>
        static MenuInviteFriends OpenIceInvite(int friends)
        {
            Scenes.FacebookUser(friends);
            Scenes.Boot();
            Scenes.Open("MenuWorld");
            Object.FindObjectsOfType<MenuSelectWorld>().Single(c => c.worldNum == 2).SelectWorld();
            Host.Frame();
            return Scenes.Find<MenuInviteFriends>();
        }

        /// <summary>
        /// Ticks the first n friend toggles in list order, then presses the check button. Toggling
        /// only sets state; nothing is sent until the button is pressed.
        /// </summary>
        static void Check(MenuInviteFriends mif, int n)
        {
            for (int i = 0; i < n; i++) mif.Invites.transform.GetChild(i).GetComponent<Toggle>().isOn = true;
            Click("ButtonCheck");
        }

        [Fact]
        public void InviteWorldListsFriendsSendsRequestAndUnlocks()
        {
            Scenes.Start();
            BackendStore store = Scenes.Backend();
            MenuInviteFriends mif = OpenIceInvite(6);
            // Six friends give six list items, labelled Friend 1 to Friend 6 in order.
            Assert.Equal(6, mif.Invites.transform.childCount);
            Assert.Equal("Friend 6", mif.Invites.transform.GetChild(5).FindChild("TextUser").GetComponent<Text>().text);

            Check(mif, 6);
            // Checking all six creates exactly one invitation record, from the player id 100 to
            // friend ids 201 through 206 in list order.
            InvitationEntry inv = store.Invitations.Single();
            Assert.Equal("100", inv.From);
            Assert.Equal(new[] { "201", "202", "203", "204", "205", "206" }, inv.To);
            Assert.Equal("MenuSelectLevel", Host.ActiveScene);
            Assert.Equal(2, GameController.worldNum);
            // The unlock is kept in PlayerPrefs under the Ice.Invite key, where the test expects
            // the value 2.
            Assert.Equal(2, PlayerPrefs.GetInt("Ice.Invite"));
            Scenes.NoErrors();
        }

        [Fact]
        public void AFailedFriendsRequestStopsTheLoading()
        {
            Scenes.Start();
            // Neither a backend nor a Facebook user is set up, so FBInvitableFriends is expected
            // to fail. The loading text must still be hidden afterwards.
            Scenes.Boot();
            Scenes.Open("MenuWorld");
            Object.FindObjectsOfType<MenuSelectWorld>().Single(c => c.worldNum == 2).SelectWorld();
            MenuInviteFriends mif = Scenes.Find<MenuInviteFriends>();
            mif.FBInvitableFriends();
            Assert.False(mif.TextLoading.gameObject.activeSelf);
            Scenes.NoErrors();
        }

        [Fact]
        public void FewerThanMinFriendsGivesMessageElseInvitationGoesOut()
        {
            Scenes.Start();
            BackendStore store = Scenes.Backend();
            MenuInviteFriends mif = OpenIceInvite(6);
            // Four of six friends is below the minimum of five, so a message appears and nothing
            // is stored or unlocked.
            Check(mif, 4);
            MenuMessage mm = Scenes.Find<MenuMessage>();
            Assert.True(mm.Content.activeSelf);
            Assert.Equal("Please select at least 5 friends :(", mm.TextMessage.text);
            Assert.Empty(store.Invitations);
            Assert.Equal(0, PlayerPrefs.GetInt("Ice.Invite"));

            // Button3 dismisses the message. The invite list stays usable, and checking exactly
            // five, the boundary, sends an invitation with five recipients.
            mm.Button3.onClick.Invoke();
            Assert.False(mm.Content.activeSelf);
            Check(mif, 5);
            Assert.Equal(5, store.Invitations.Single().To.Count);
            Assert.Equal("MenuSelectLevel", Host.ActiveScene);
            Scenes.NoErrors();
        }

        [Fact]
        public void FacebookManagerInvitePanelPostsCheckedFriendsAndCloses()
        {
            Scenes.Start();
            BackendStore store = Scenes.Backend();
            Scenes.FacebookUser(5);
            Scenes.Boot();
            FacebookManager fb = null;
            // The manager is attached to a new child of the canvas. Its invite list and item
            // prefab are assigned in the same build step, so they are set before any of its frames
            // run.
            Host.Build(() =>
            {
                fb = Scenes.Child(GameObject.Find("Canvas"), "FacebookInvite").AddComponent<FacebookManager>();
                fb.Invites = Scenes.Child(fb.gameObject, "Invites");
                fb.PrefabFBItemInvite = Scenes.ItemPrefab;
            });
            // Two frames let the manager fill the list with the five friends.
            Host.RunFrames(2);
            Transform list = fb.Invites.transform;
            Assert.Equal(5, list.childCount);
            foreach (Transform item in list) item.GetComponent<Toggle>().isOn = true;
            // ButtonCheck is called directly. With all five checked, the invitation goes out and
            // the panel deactivates itself.
            fb.ButtonCheck();
            Assert.Equal(new[] { "201", "202", "203", "204", "205" }, store.Invitations.Single().To);
            Assert.False(fb.gameObject.activeSelf);
            Scenes.NoErrors();
        }

        [Fact]
        public void FacebookButtonsGiftInviteForLifeAndTestPanelReadsScores()
        {
            Scenes.Start();
            Scenes.Backend();
            Scenes.FacebookUser(2);
            GameController gc = Scenes.Play(0, 0);
            FB_test test = null;
            Button gift = null, share = null;
            // FB_test gets a Button whose click calls its Button method. One ButtonFacebook keeps
            // its default action and has its FBInvite wired to the gift button; the other is
            // switched to the share action.
            Host.Build(() =>
            {
                GameObject canvas = GameObject.Find("Canvas");
                GameObject t = Scenes.Child(canvas, "FBTest");
                test = t.AddComponent<FB_test>();
                t.AddComponent<Button>().onClick.AddListener(test.Button);
                GameObject b = Scenes.Child(canvas, "ButtonFacebook");
                gift = b.AddComponent<Button>();
                ButtonFacebook bf = b.AddComponent<ButtonFacebook>();
                bf.FBAppUrl = "https://apps.example/brickbreaker";
                gift.onClick.AddListener(bf.FBInvite);
                GameObject s = Scenes.Child(canvas, "ButtonShare");
                share = s.AddComponent<Button>();
                bf = s.AddComponent<ButtonFacebook>();
                bf.FbAction = ButtonFacebook.ButtonFacebookActionType.FBShare;
                bf.AppUrlAndroid = "https://store.example/brickbreaker";
            });
            Host.Frame();

            gift.onClick.Invoke();
            // After the first gift click the test expects four lives.
            Assert.Equal(4, gc.Life);
            Click("FBTest");
            // The test panel is expected to log a request for the publish_actions permission.
            Assert.Contains("[Log] FB: prem- publish_actions", Host.Log);
            gift.onClick.Invoke();
            Assert.Contains("[Log] FB: to: 201", Host.Log);
            Assert.Contains("[Log] FB: to: 202", Host.Log);
            // The second gift sends to both friends, ids 201 and 202, and the life count rises to
            // five.
            Assert.Equal(5, gc.Life);
            share.onClick.Invoke();
            Assert.Contains(Host.Log, l => l.StartsWith("[Log] 100_"));
            // Sharing logs an entry that starts with the player id and an underscore. Single
            // confirms that sharing did not send another request to friend 201.
            Assert.Single(Host.Log, l => l == "[Log] FB: to: 201");

            WinLevel();
            Click("FBTest");
            // After a won level, the test panel is expected to log the high score held in
            // GlobalHelper.HI_SCORE.
            Assert.Contains("[Log] FB: score " + GlobalHelper.HI_SCORE, Host.Log);

            FacebookController.Instance.FBLogout();
            // Two frames let the controller's logout take effect before FB.IsLoggedIn is read.
            Host.RunFrames(2);
            Assert.False(FB.IsLoggedIn);
            Scenes.NoErrors();
        }
    }
}
