/*
 * Drives the lobby through a scripted client against an in-process server stand. It checks what
 * each panel renders, which packets reach the server and what is saved to the client's
 * PlayerPrefs.json. Each test opens a Stand with guest mode off and logs in through Client.Weixin,
 * so the server holds exactly one user. It then clicks widget paths, waits for text in the dumped
 * view tree and ends by asserting the client counted no errors. Views are addressed by
 * slash-separated hierarchy paths. Show output lists each node indented, with text in quotes,
 * [button], [on] or [off] markers, slider values in brackets and sprite names in angle brackets.
 */
using System.Collections;
using System.IO;
using GameServer;
using Xunit;

public class LobbyTests
{
    /// <summary>
    /// Path prefix of the settings panel; it ends in a slash so widget names can be appended
    /// directly.
    /// </summary>
    private const string Config = "ConfigViewEX(Clone)/";

    /// <summary>
    /// Reads the whole prefs file from this client's own data folder, so tests can match saved keys
    /// as raw JSON text such as "DesktopBg":2.
    /// </summary>
    private static string Prefs(Client c) { return File.ReadAllText(Path.Combine(c.DataFolder, "PlayerPrefs.json")); }

    [Fact]
    public void LobbyShowsThePlayerAndRotatesTheNotesAndItsBuyButtonsOpenTheBuyMenu()
    {
        using (var stand = new Stand(guestMode: false))
        {
            Client c = Client.Weixin();
            // Assert.Single both fetches the user and proves the login created exactly one account
            // on the server.
            User u = Assert.Single(stand.Server.Users.Values);
            string lobby = c.Show("MainRoomView");
            Assert.Contains("mainRoomUserName \"" + u.Name + "\"", lobby);
            Assert.Contains("mainRoomUserID \"ID: " + u.Id + "\"", lobby);
            Assert.Contains("mainRoomUserInfo [button]", lobby);
            Assert.Contains("mainRoomAmount \"" + u.Diamonds + "\"", lobby);
            // The notice area shows the server's notes in two text lines: Text holds the note at
            // index 0 and Text1 the note at index 1.
            Assert.Contains("Text \"" + stand.Server.Notes[0] + "\"", lobby);
            Assert.Contains("Text1 \"" + stand.Server.Notes[1] + "\"", lobby);
            // After 4 s the first line slides out and comes back with the third note.
            lobby = c.WaitFor("Text \"" + stand.Server.Notes[2] + "\"", path: "MainRoomView/mainRoomNotice");
            // Only the first line rotates, so the second line still holds the index-1 note after
            // the swap.
            Assert.Contains("Text1 \"" + stand.Server.Notes[1] + "\"", lobby);

            // Two entry points open the same buy menu: mainRoombuy and the add button under
            // mainRoomNumber. The menu is closed in between, so the second WaitFor proves the
            // second button opened it again.
            c.Click("MainRoomView/mainRoombuy");
            c.WaitFor("btnClose", path: "BuyMenuView(Clone)");
            c.Click("BuyMenuView(Clone)/btnClose");
            Assert.DoesNotContain("BuyMenuView(Clone)", c.Show());
            c.Click("MainRoomView/mainRoomNumber/mainRoomAdd");
            c.WaitFor("BuyMenuView(Clone)");
            // A non-zero Errors count fails the test even when every expected view appeared.
            Assert.Equal(0, c.Errors);
        }
    }

    [Fact]
    public void ProfileShowsTheServersPointsAndLevelAndOpensItsViews()
    {
        using (var stand = new Stand(guestMode: false))
        {
            Client c = Client.Weixin();
            User u = Assert.Single(stand.Server.Users.Values);
            // Points and level are changed under the server lock after login, so the profile can
            // only show 150 and 3 if it reads them from the server when it opens.
            lock (stand.Server.Lock) { u.Points = 150; u.Level = 3; }
            c.Click("MainRoomView/mainRoomUserInfo");
            string view = c.WaitFor("jifen \"积分: 150\"", path: "UserMoreInfoView(Clone)");
            // The profile text appears only after the kPlayerInfo request, so the server must
            // already have received that packet.
            Assert.True(stand.Received(PackageType.kPlayerInfo));
            Assert.Contains("level \"等级: 3\"", view);
            Assert.Contains("name \"昵称:" + u.Name + "\"", view);
            Assert.Contains("id \"ID: " + u.Id + "\"", view);
            Assert.Contains("diamond \"钻石: " + u.Diamonds + "\"", view);

            // Each profile button opens its own view: score, buy menu, then the complaint form.
            // The score view is closed before moving on, but the buy menu is left open.
            c.Click("UserMoreInfoView(Clone)/btnjifen");
            c.WaitFor("ScoreView(Clone)");
            c.Click("ScoreView(Clone)/btnClose");
            c.Click("UserMoreInfoView(Clone)/btnCard");
            c.WaitFor("BuyMenuView(Clone)");
            c.Click("UserMoreInfoView(Clone)/btnVerfiy");
            c.WaitFor("ExPlayView(Clone)");
            // The complaint form: refused while a field is empty, then the four fields joined in Base64.
            c.Do("type ExPlayView(Clone)/name/0 张三");
            // Only the name field is filled here, so submitting must bring up the error view
            // instead of sending.
            c.Click("ExPlayView(Clone)/btnOk");
            c.WaitFor("选项不能为空", path: "ErrorView");
            c.Click("ErrorView/ok");
            c.Do("type ExPlayView(Clone)/cardID/0 1");
            c.Do("type ExPlayView(Clone)/mobel/0 2");
            c.Do("type ExPlayView(Clone)/address/0 南昌");
            c.Click("ExPlayView(Clone)/btnOk");
            // Once all four fields are filled, the log must hold the values in field order name,
            // cardID, mobel, address, each Base64-encoded and separated by commas.
            Assert.Contains("5byg5LiJ,MQ==,Mg==,5Y2X5piM", c.Log);
            c.Click("ExPlayView(Clone)/btnClose");
            c.Click("UserMoreInfoView(Clone)/btnClose");
            // Closing is not immediate, so the test waits briefly before checking that both panels
            // are gone from the tree.
            c.Wait(0.1);
            Assert.DoesNotContain("UserMoreInfoView(Clone)", c.Show());
            Assert.DoesNotContain("ExPlayView(Clone)", c.Show());
            Assert.Equal(0, c.Errors);
        }
    }

    [Fact]
    public void SettingsAreKeptAcrossARestartAndExitQuits()
    {
        using (var stand = new Stand(guestMode: false))
        {
            Client c = Client.Weixin();
            c.Click("MainRoomView/mainRoomConfig");
            // On a fresh data folder the dialect toggle is on and green tiles are selected, which
            // sets CardPath to the green set.
            string view = c.WaitFor("SliderYY", path: Config);
            Assert.Contains("Togglefangyan [on]", view);
            Assert.Contains("green [on]", view);
            Assert.Equal("PlayerGreen/p0/", c.Static("GlobalVariable", "CardPath"));
            // An empty return from drag means the command was accepted. The first slider is
            // dragged by 0,0 and the second by -20,0, and after the restart these read back as 0.5
            // and 0.3.
            Assert.Equal(string.Empty, c.Do("drag " + Config + "SliderYY 0 0"));
            Assert.Equal(string.Empty, c.Do("drag " + Config + "SliderYX -20 0"));
            // Switching to Putonghua and unchecking green are applied only when the panel closes,
            // which the CardPath check after setBtnClose relies on.
            c.Click(Config + "Languages_toggle_group/TogglePutonghua");
            c.Click(Config + "ChangeCardColor/green");
            c.Click(Config + "setBtnClose");
            c.Wait(0.1);
            Assert.DoesNotContain("ConfigViewEX(Clone)", c.Show());
            // The blue tiles take over on close.
            Assert.Equal("Player/p0/", c.Static("GlobalVariable", "CardPath"));

            c.Click("MainRoomView/mainRoomConfig");
            c.WaitFor("exit", path: Config);
            // Exit asks for confirmation in NoticeView first. Only the OK button sets the static
            // QuitRequested flag on UnityEngine.Application.
            c.Click(Config + "exit");
            Assert.Contains("NoticeCardText \"确定要退出游戏吗?\"", c.WaitFor("NoticeButtonOk", path: "NoticeView"));
            c.Click("NoticeView/NoticeButtonOk");
            Assert.True((bool)c.Static("UnityEngine.Application", "QuitRequested"));

            // A second client on the same data folder acts as a restart. CardPath is already the
            // blue set before the panel opens, so the saved choice is applied at startup, not when
            // settings are shown.
            Client again = Client.Weixin(c.DataFolder);
            Assert.Equal("Player/p0/", again.Static("GlobalVariable", "CardPath"));
            again.Click("MainRoomView/mainRoomConfig");
            view = again.WaitFor("SliderYY", path: Config);
            Assert.Contains("SliderYY [0.5]", view);
            Assert.Contains("SliderYX [0.3]", view);
            Assert.Contains("TogglePutonghua [on]", view);
            Assert.Contains("Togglefangyan [off]", view);
            Assert.Contains("green [off]", view);
            // Both clients' error counts are summed, so a failure in either fails the test.
            Assert.Equal(0, c.Errors + again.Errors);
        }
    }

    [Fact]
    public void DeskBackgroundChoiceIsSavedAndAppliedToTheDeskAndTheWaitingRoom()
    {
        using (var stand = new Stand(guestMode: false))
        {
            Room room;
            // BotsPerRoom is set before BotRoom is created under the lock, so the room the client
            // joins later starts with one bot.
            stand.Server.BotsPerRoom = 1;
            lock (stand.Server.Lock) room = stand.Server.BotRoom();
            Client c = Client.Weixin();
            c.Click("MainRoomView/mainRoomConfig");
            c.WaitFor("ChangeDeskBgImage", path: Config);
            c.Click(Config + "ChangeDeskBgImage/Button");
            c.WaitFor("changeDeskBgItem", path: "ChangeDeskBgView(Clone)");
            // Choosing item 2 updates the picker, the settings thumbnail, the prefs file and the
            // live desk at once, before any view is closed.
            c.Click("ChangeDeskBgView(Clone)/changeDeskBgItem/2/clickUseBtn");
            string view = c.Show("ChangeDeskBgView(Clone)");
            Assert.Contains("bg <bg2>", view);
            // Item 2 now shows the checked mark and in-use button, and item 1 gets its clickable
            // use button back. The exact newline-and-indent strings pin the nesting in the dumped
            // tree.
            Assert.Contains("    2\n      checkedMark\n      OnuseBtn\n", view);
            Assert.Contains("    1\n      clickUseBtn [button]\n", view);
            Assert.Contains("ChangeDeskBgImage <set_ChangeDeskImage2>", c.Show(Config));
            Assert.Contains("\"DesktopBg\":2", Prefs(c));
            // The desk view is reached through the static Global.pDeskTopView and inspected
            // dynamically, so the test checks the sprite on the live bg Image, not a saved value.
            dynamic desk = c.Static("Global", "pDeskTopView");
            Assert.Equal("bg2", (string)desk.transform.Find("bg").gameObject.GetComponent("Image").sprite.name);
            c.Click("ChangeDeskBgView(Clone)/closeBtn");
            c.Click(Config + "setBtnClose");
            c.Wait(0.1);
            Assert.DoesNotContain("ChangeDeskBgView(Clone)", c.Show());

            // Joining a room later must carry the saved choice into the waiting view's deskBg.
            c.JoinRoom(room.Number);
            Assert.Contains("deskBg <bg2>", c.WaitFor("exitRoom", path: "WaitView(Clone)"));
            Assert.Equal(0, c.Errors);
        }
    }

    [Fact]
    public void HelpTabsSwitchAndTheGuideIsMarkedDone()
    {
        using (var stand = new Stand(guestMode: false))
        {
            Client c = Client.Weixin();
            c.Click("MainRoomView/mainRoomHelp");
            string view = c.WaitFor("btnClose", path: "HelpView(Clone)");
            // The top-level content node names the active tab. SCBJ is the default, and its list
            // button carries the select child.
            Assert.Contains("\n  SCBJ\n", view);
            Assert.Contains("SCBJ [button]\n          select\n", view);
            c.Click("HelpView(Clone)/ScrollRect/Viewport/Grid/NCCG");
            view = c.Show("HelpView(Clone)");
            Assert.Contains("\n  NCCG\n", view);
            // After switching, the content node is swapped rather than stacked. The old tab's
            // button shows plain Text instead of select.
            Assert.DoesNotContain("\n  SCBJ\n", view);
            Assert.Contains("NCCG [button]\n          select\n", view);
            Assert.Contains("SCBJ [button]\n          Text\n", view);
            c.Click("HelpView(Clone)/btnClose");
            c.Wait(0.1);
            Assert.DoesNotContain("HelpView(Clone)", c.Show());

            // The IsGuide key is absent until the guide is finished, so its first appearance
            // proves the gotoGame button wrote it.
            Assert.DoesNotContain("IsGuide", Prefs(c));
            c.Click("MainRoomView/mainRoomlearn");
            c.WaitFor("gotoGame", path: "GuideLayer(Clone)");
            c.Click("GuideLayer(Clone)/bg/guide4/gotoGame");
            c.Wait(0.1);
            Assert.DoesNotContain("GuideLayer(Clone)", c.Show());
            Assert.Contains("\"IsGuide\":1", Prefs(c));
            Assert.Equal(0, c.Errors);
        }
    }

    [Fact]
    public void LobbyShareFallsBackToTheBuiltInTextWhenTheSharePageFails()
    {
        using (var stand = new Stand(guestMode: false))
        {
            Client c = Client.Weixin();
            User u = Assert.Single(stand.Server.Users.Values);
            // The share list is captured before clicking, so the test can check afterwards that
            // exactly one share was recorded.
            var shares = (IList)c.Static("com.solrevan.MsWeChat", "Shares");
            c.Click("MainRoomView/share");
            c.WaitFor("shareFriend", path: "ShareView(Clone)");
            c.Click("ShareView(Clone)/shareFriend");
            // The failed page request falls back at once, before the 3 s wait runs out.
            c.Wait(2);
            Assert.DoesNotContain("ShareView(Clone)", c.Show());
            dynamic share = Assert.Single(shares);
            // The fallback share is plain text sent to scene 0, and its wording contains the
            // user's ID.
            Assert.Equal("Text", share.Kind.ToString());
            Assert.Equal(0, (int)share.Scene);
            Assert.Contains("下载输入我的ID【" + u.Id + "】", (string)share.Text);
            // shareHandler took the result and hid the loading view.
            c.Wait(0.2);
            Assert.DoesNotContain("LoadingView", c.Show());
            Assert.Equal(0, c.Errors);
        }
    }

    [Fact]
    public void WelfareButtonOpensTheAnnouncementsWithTheirTabs()
    {
        using (var stand = new Stand(guestMode: false))
        {
            Client c = Client.Weixin();
            const string Panel = "Announcement(Clone)/";
            string lobby = c.Show("MainRoomView");
            // Both the welfare button and the buttons container carry the (Clone) suffix of
            // instantiated prefabs, so their paths must include it.
            Assert.Contains("fuliBtn(Clone) [button]", lobby);
            Assert.Contains("buttons(Clone)", lobby);
            c.Click("MainRoomView/fuliBtn(Clone)");
            string view = c.WaitFor("btnClose", path: "Announcement(Clone)");
            // The selected tab has an Image child and bg shows tab 0. After clicking tab 1, the
            // Image moves to it, tab 0 is followed directly by node 1, and bg shows tab 1.
            Assert.Contains("0 [button]\n          Text \"福利活动\"\n          Image\n", view);
            Assert.Contains("1 [button]\n          Text \"游戏公告\"\n", view);
            Assert.Contains("bg\n    0 [button]", view);
            c.Click(Panel + "AnnouncementScroll/Viewport/Content/1");
            view = c.Show("Announcement(Clone)");
            Assert.Contains("0 [button]\n          Text \"福利活动\"\n        1", view);
            Assert.Contains("1 [button]\n          Text \"游戏公告\"\n          Image\n", view);
            Assert.Contains("bg\n    1 [button]", view);
            c.Click(Panel + "btnClose");
            c.Wait(0.1);
            Assert.DoesNotContain("Announcement(Clone)", c.Show());
            Assert.Equal(0, c.Errors);
        }
    }
}
