using System.Linq;
using GameServer;
using Xunit;

public class RoomTests
{
    /// <summary>Opens the keypad from the lobby and presses the keys.</summary>
    private static void Keypad(Client c, string keys)
    {
        // When an earlier call or an error left the keypad open, the lobby button is skipped. The
        // keys then go into the open view.
        if (!c.Show().Contains("JoinRoomView"))
        {
            c.Click("MainRoomView/mainRoomJoin");
            c.WaitFor("Close", path: "JoinRoomView");
        }
        // Each character is the name of a key button, so digits and letter keys both work.
        foreach (char k in keys) c.Click("JoinRoomView/" + k);
    }

    [Fact]
    public void CreateRoomOpensTheWaitingRoomWhereTheOwnerDissolvesIt()
    {
        using (var stand = new Stand(guestMode: false))
        {
            // Two bots: the room keeps waiting for a fourth player.
            stand.Server.BotsPerRoom = 2;
            Client c = Client.Weixin();
            c.Click("MainRoomView/mainRoomCreateRoom");
            // The first create screen shown is the first game's, and its content must name that
            // game.
            Assert.Contains("广东麻将", c.WaitFor("CreateRoomView0", path: "CR(Clone)"));
            // The second game, its second play and its first round choice (4 rounds, one diamond), picked by index.
            c.Click("CR(Clone)/ScrollView/Viewport/Content/Item(Clone)[1]/btn");
            c.Click("CreateRoomView1/Layout/PlayTouggleGroup/toggle[1]");
            c.Click("CreateRoomView1/Layout/RoundTouggleGroup/toggle[0]");
            c.Click("CR(Clone)/CeatRoomBtnCreat");
            // The round label must show the four rounds and base score picked above before the
            // server's room is read.
            string wait = c.WaitFor("jushu \"4局\t\t底分1分\"", path: "WaitView(Clone)");
            Room room = stand.Server.Rooms.Values.Single();
            Assert.Contains("房间号:" + room.Number, wait);
            Assert.Contains("赣州麻将\\n4局\\n关中不开尾\\n可吃牌", wait);
            Assert.Equal(19, room.Owner.Diamonds);
            // Creating the room advances the owner's task at index 2 to a count of 1.
            Assert.Equal(1, stand.Server.ListsOf(room.Owner).Tasks[2].Cur);
            // The bots take seats 1 and 2 one by one (shown as Player3 and Player2), ready at once.
            wait = c.WaitFor("Player2", path: "WaitView(Clone)");
            // Splitting on the bot name gives one more piece than there are bots, so two bots give
            // 3 pieces and a result of 2.
            Assert.Equal(2, wait.Split("机器人").Length - 1);
            Assert.True(room.Seats[1].Ready && room.Seats[2].Ready && !room.Seats[3].Taken);

            c.Click("WaitView(Clone)/ButtonWechat");
            // The share page does not answer here: the built-in text goes out after 3 s.
            for (int i = 0; i < 100 && !c.Log.Contains("WeChat share Web [赣州冲关]"); i++) c.Wait(0.1);
            Assert.Contains("WeChat share Web [赣州冲关]", c.Log);
            c.Click("WaitView(Clone)/return");
            c.WaitFor("NoticeButtonOk", path: "NoticeView");
            c.Click("NoticeView/NoticeButtonOk");
            c.Click("MainRoomView/returnButton");
            // Leaving through the return dialog and the lobby's return button brings the waiting
            // room back, since the lobby must be gone.
            Assert.DoesNotContain("MainRoomView", c.Show());

            c.Click("WaitView(Clone)/removeRoom");
            c.Click("NoticeView/NoticeButtonOk");
            c.WaitFor("解散了房间", path: "ErrorView");
            c.Click("ErrorView/ok");
            c.WaitGone("WaitView(Clone)");
            // The owner's dissolve removes the room on the server as well as closing the view.
            Assert.Empty(stand.Server.Rooms);
            // The next create screen comes back with the saved choice.
            c.Click("MainRoomView/mainRoomCreateRoom");
            c.WaitFor("CreateRoomView1", path: "CR(Clone)");
            // The second game's screen comes back with the round choice made before, stored on the
            // client.
            Assert.StartsWith("RoundTouggleGroup\n  toggle[0] [on]", c.Show("CreateRoomView1/Layout/RoundTouggleGroup"));
            Assert.Equal(0, c.Errors);
        }
    }

    [Fact]
    public void APlayChoiceSavedPastAShortenedGroupStillLetsTheNextGroupBePicked()
    {
        using (var stand = new Stand(guestMode: false))
        {
            stand.Server.BotsPerRoom = 2;
            Client c = Client.Weixin();
            c.Click("MainRoomView/mainRoomCreateRoom");
            c.WaitFor("CreateRoomView0", path: "CR(Clone)");
            // The third play is saved as the choice before the server shortens the list to two
            // plays.
            c.Click("CreateRoomView0/Layout/PlayTouggleGroup/toggle[2]");
            // The first game's list changes on the server: two plays left in its group, and a second group.
            stand.Server.Games[0].Groups = new[] { new[] { "原上漂", "混天霸王调" }, new[] { "甲", "乙" } };
            // A new client on the same data folder reads that saved choice against the new list.
            Client again = Client.Weixin(c.DataFolder);
            again.Click("MainRoomView/mainRoomCreateRoom");
            again.WaitFor("CreateRoomView0", path: "CR(Clone)");
            again.Click("CreateRoomView0/Layout/PlayTouggleGroup[1]/toggle[1]");
            again.Click("CR(Clone)/CeatRoomBtnCreat");
            again.WaitFor("jushu", path: "WaitView(Clone)");
            // The room's play must come out as 0 and 1 after picking the second group's second
            // entry.
            Assert.Equal(new[] { 0, 1 }, stand.Server.Rooms.Values.Single().Play);
            Assert.Equal(0, c.Errors + again.Errors);
        }
    }

    [Fact]
    public void JoinByNumberRefusesAnUnknownRoomAndSeatsTheGuestWhoLeavesAgain()
    {
        using (var stand = new Stand(guestMode: false))
        {
            // Only the bot owner: the room keeps waiting.
            stand.Server.BotsPerRoom = 1;
            Room room;
            lock (stand.Server.Lock) room = stand.Server.BotRoom();
            // The bad number only has to differ from the real room number, so the two six-digit
            // numbers cover both cases.
            string bad = room.Number == 123456 ? "654321" : "123456";
            Client c = Client.Weixin();
            // A slip corrected with S (back); the sixth digit sends.
            Keypad(c, "9S" + bad);
            c.WaitFor("房间号不存在,请重新输入", path: "ErrorView");
            c.Click("ErrorView/ok");
            // The error leaves the keypad open, so no reopen happens here.
            Keypad(c, "C" + room.Number);
            string wait = c.WaitFor("房间号:" + room.Number, path: "WaitView(Clone)");
            Assert.Contains("exitRoom", wait);
            // The client's seat and the server's seat must both be 1, the first free seat after
            // the bot owner.
            Assert.Equal(1, c.Static("GlobalVariable", "m_iPlayer"));
            Assert.Equal(1, room.SeatOf(stand.Server.Users.Values.Single()));
            Assert.DoesNotContain("removeRoom", wait);

            c.Click("WaitView(Clone)/exitRoom");
            c.WaitFor("NoticeButtonOk", path: "NoticeView");
            c.Click("NoticeView/NoticeButtonOk");
            c.WaitGone("WaitView(Clone)");
            Assert.Contains("mainRoomJoin", c.Show("MainRoomView"));
            // After leaving, the user holds no seat, which SeatOf reports as -1.
            Assert.Equal(-1, room.SeatOf(stand.Server.Users.Values.Single()));
            Assert.Equal(0, c.Errors);
        }
    }

    [Fact]
    public void LoggingInAgainGoesBackToTheRoom()
    {
        using (var stand = new Stand(guestMode: false))
        {
            // Only the bot owner: the room keeps waiting.
            stand.Server.BotsPerRoom = 1;
            Room room;
            lock (stand.Server.Lock) room = stand.Server.BotRoom();
            Client first = Client.Weixin();
            Keypad(first, room.Number.ToString());
            first.WaitFor("房间号:" + room.Number, path: "WaitView(Clone)");

            // This client shares the first client's data folder, so it starts at the login screen
            // with the saved account.
            var again = new Client(first.DataFolder);
            again.WaitFor("login-check");
            again.Click("LoginView(Clone)/buttons/login-check");
            again.Click("LoginView(Clone)/buttons/login-btn");
            again.WaitFor("房间号:" + room.Number, path: "WaitView(Clone)");
            Assert.Equal(1, again.Static("GlobalVariable", "m_iPlayer"));
            Assert.Equal(0, again.Errors);
        }
    }
}
