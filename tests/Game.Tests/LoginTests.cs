/*
 * Tests the login screen against a Stand server. Guest mode decides which login button appears,
 * guest and Weixin logins both reach the lobby, and a token stored in PlayerPrefs.json logs the
 * same account back in. Clients that share a DataFolder reuse that token, so a second
 * Client.Weixin on the same folder behaves like a relaunch.
 */
using GameServer;
using Xunit;

public class LoginTests
{
    /// <summary>
    /// Prefix of the login button row; button names are appended to it.
    /// </summary>
    private const string Login = "LoginView(Clone)/buttons/";

    [Fact]
    public void GuestModeDecidesWhichButtonShows()
    {
        using (new Stand(guestMode: false))
        {
            // With guest mode off the screen settles with login-btn and no guest-btn. With it on,
            // the client first asks the server for its status with kTouristStatus.
            string screen = new Client().WaitFor("login-check");
            Assert.Contains("login-btn", screen);
            Assert.DoesNotContain("guest-btn", screen);
        }
        using (var stand = new Stand(guestMode: true))
        {
            string screen = new Client().WaitFor("guest-btn");
            Assert.DoesNotContain("login-btn", screen);
            Assert.True(stand.Received((int)PackageLoginType.kTouristStatus));
        }
    }

    [Fact]
    public void GuestLoginOpensTheLobbyAndTheGateway()
    {
        // The parameterless Stand must allow guests, since the guest button is awaited below.
        using (var stand = new Stand())
        {
            var c = new Client();
            c.WaitFor("guest-btn");
            c.Click(Login + "guest-btn");
            string lobby = c.WaitFor("mainRoomUserName", path: "MainRoomView");
            User u = Assert.Single(stand.Server.Users.Values);
            // A guest's display name is a fixed prefix followed by the user's ID.
            Assert.Contains("mainRoomUserName \"游客" + u.Id + "\"", lobby);
            Assert.Contains("mainRoomUserID \"ID: " + u.Id + "\"", lobby);
            Assert.DoesNotContain("LoginView(Clone)", c.Show());
            c.Wait(0.5);
            Assert.True(stand.Received(PackageType.kReLink));
            Assert.True(stand.Received(PackageType.kLoginGame));
            // The guest link stays open: the status request sent after the login is answered, which
            // clears the client's 15 s network timer.
            var received = stand.Server.Received.ConvertAll(r => r.Value);
            // Comparing positions in the receive log requires a status request after the guest
            // login, not just the one sent at startup.
            Assert.True(received.LastIndexOf((int)PackageLoginType.kTouristStatus) > received.IndexOf((int)PackageLoginType.kTouristLogin));
            // The answer reaches the login view that the lobby already destroyed (GuestLogin.cs line 74).
            var error = Assert.IsType<System.NullReferenceException>(Assert.Single((System.Collections.Generic.List<System.Exception>)c.Static("EngineHost.Loop", "Errors")));
            Assert.Contains("GuestLogin.UpdateGuest", error.StackTrace);
        }
    }

    [Fact]
    public void WeixinLoginShowsTheLobbyAndStoresTheToken()
    {
        using (var stand = new Stand(guestMode: false))
        {
            Client c = Client.Weixin();
            User u = Assert.Single(stand.Server.Users.Values);
            string lobby = c.Show("MainRoomView");
            Assert.Contains("mainRoomUserName \"微信玩家\"", lobby);
            Assert.Contains("\"ID: " + u.Id + "\"", lobby);
            Assert.Contains("欢迎来到欢乐麻将", lobby);
            string prefs = System.IO.File.ReadAllText(System.IO.Path.Combine(c.DataFolder, "PlayerPrefs.json"));
            // The login saves the user ID under key u and the token under key l.
            Assert.Contains("\"u\":" + u.Id, prefs);
            Assert.Contains("\"l\":\"" + u.Token + "\"", prefs);
        }
    }

    [Fact]
    public void StoredTokenLogsInAgainAndAnUnknownOneFallsBackToWeixin()
    {
        using (var stand = new Stand(guestMode: false))
        {
            Client first = Client.Weixin();
            User u = Assert.Single(stand.Server.Users.Values);
            Client again = Client.Weixin(first.DataFolder);
            // Still one user after the relaunch and kTokenLogin received, so the stored token
            // reused the account instead of creating one.
            Assert.Single(stand.Server.Users.Values);
            Assert.True(stand.Received((int)PackageLoginType.kTokenLogin));
            Assert.Contains("\"ID: " + u.Id + "\"", again.Show("MainRoomView"));

            // Changing the server-side token makes the stored one unknown. The client then falls
            // back to a fresh Weixin login, which gives a second user and a second kWeixinLogin
            // packet.
            u.Token = "revoked";
            Client third = Client.Weixin(first.DataFolder);
            Assert.Equal(2, stand.Server.Users.Count);
            Assert.Equal(2, stand.Server.Received.FindAll(r => r.Value == (int)PackageLoginType.kWeixinLogin).Count);
        }
    }

    [Fact]
    public void StoredTokenLoginKeepsTheTokenOffTheScreen()
    {
        using (var stand = new Stand(guestMode: false))
        {
            Client first = Client.Weixin();
            User u = Assert.Single(stand.Server.Users.Values);
            // A plain Client on the stored folder stops at the login screen, so the status text
            // can be inspected while the token is being checked.
            var c = new Client(first.DataFolder);
            c.WaitFor("login-check");
            c.Click(Login + "login-check");
            c.Click(Login + "login-btn");
            string screen = c.Show("LoginView(Clone)");
            Assert.DoesNotContain(u.Token, screen);
            Assert.Contains("status \"正在验证授权，请稍后  ...\"", screen);
        }
    }
}
