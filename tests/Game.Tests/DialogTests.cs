using System.Collections.Generic;
using Xunit;

public class DialogTests
{
    [Fact]
    public void TooOldClientGetsTheUpdateMessageWhoseOkOpensTheUpdatePage()
    {
        using (var stand = new Stand(guestMode: false))
        {
            // With MinVersion above the client's version, VersionOk sends kRGatewayError with
            // UpdateUrl and returns false before NewUser, so no user is made and Users stays
            // empty.
            stand.Server.MinVersion = GlobalVariable.Version + 1;
            var c = new Client();
            c.WaitFor("login-check");
            c.Click("LoginView(Clone)/buttons/login-check");
            c.Click("LoginView(Clone)/buttons/login-btn");
            c.WaitFor("text \"发现新版本，请更新后再进入游戏\"", path: "ErrorView");
            c.Click("ErrorView/ok");
            c.Wait(0.2);
            Assert.Contains(stand.Server.UpdateUrl, (List<string>)c.Static("UnityEngine.Application", "OpenedUrls"));
            Assert.DoesNotContain("ErrorView", c.Show());
            Assert.Contains("LoginView(Clone)", c.Show());
            Assert.Empty(stand.Server.Users);
        }
    }

    [Fact]
    public void RefusedGuestLoginGoesBackToTheLoginView()
    {
        using (var stand = new Stand(guestMode: true))
        {
            var c = new Client();
            c.WaitFor("guest-btn");
            // The probe has already reported guest mode on, so the guest button shows. GuestLogin
            // now finds GuestMode false and answers with Refuse.
            stand.Server.GuestMode = false;
            c.Click("LoginView(Clone)/buttons/guest-btn");
            c.WaitFor("text \"微信认证失败,请重新登录\"", path: "ErrorView");
            c.Click("ErrorView/ok");
            c.WaitFor("login-btn", path: "LoginView(Clone)");
            Assert.DoesNotContain("MainRoomView", c.Show());
        }
    }

    [Fact]
    public void UpdateNoticeComesBackUntilDeclinedForTheDay()
    {
        using (var stand = new Stand(guestMode: false))
        {
            stand.Server.LatestVersion = GlobalVariable.Version + 1;
            Client c = Client.Weixin();
            c.WaitFor("NoticeCardText \"有新版本可以更新\"", path: "NoticeView");
            c.Click("NoticeView/NoticeButtonOk");
            c.Wait(0.2);
            Assert.DoesNotContain("NoticeView", c.Show());

            // Each later client reuses the first one's data folder, so anything the first client
            // saved carries over to the next login.
            Client again = Client.Weixin(c.DataFolder);
            again.WaitFor("有新版本可以更新", path: "NoticeView");
            again.Click("NoticeView/NoticeButtonquxiao");

            Client third = Client.Weixin(c.DataFolder);
            third.Wait(0.5);
            Assert.DoesNotContain("NoticeView", third.Show());
        }
    }
}
