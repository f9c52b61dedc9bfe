using System.Linq;
using GameServer;
using Xunit;

public class ReconnectTests
{
    /// <summary>A WeChat player creates the default room (南昌麻将) holding the hand; bots take the other
    /// seats; the hand is dealt; then the draws in order.</summary>
    private static Client Seated(Stand stand, int[] hand, params int[] draws)
    {
        var rest = Enumerable.Range(0, 136).Except(hand).Except(draws);
        stand.Server.WallOrder = hand.Concat(rest.Take(39)).Concat(draws).ToList();
        return Client.Seated();
    }

    private static void MyTurn(Client c)
    {
        for (int i = 0; i < 50 && !(bool)c.Static("GlobalVariable", "bCanDragCard"); i++) c.Wait(0.1);
    }

    /// <summary>On the player's turn, taps the hand's first (lowest) tile twice.</summary>
    private static void DiscardFirst(Client c)
    {
        MyTurn(c);
        c.Click("Player0/cards/item0(Clone)(Clone)");
        c.Click("Player0/cards/item0(Clone)(Clone)");
    }

    /// <summary>Every seat's sets and discards as the desk shows them.</summary>
    private static string[] Table(Client c)
    {
        return Enumerable.Range(0, 4).SelectMany(i => new[] { c.Show("Player" + i + "/cardsOut"), c.Show("Player" + i + "/carout1") }).ToArray();
    }

    [Fact]
    public void ALostLinkRelinksAndTheTableIsRestored()
    {
        using (var stand = new Stand(guestMode: false))
        {
            // Three 1条 and the fourth drawn: a concealed gang; the pair of 2条 pengs seat 1's discard.
            int[] hand = { 0, 1, 2, 4, 5, 36, 44, 52, 60, 72, 80, 88, 96 };
            Client c = Seated(stand, hand, 3, 108, 6, 112, 116, 120, 100);
            c.Click("CardDeal/optGang");
            c.WaitFor("index \"108\"", 5, "Player0/cardIn");
            MyTurn(c);
            Assert.Equal(string.Empty, c.Do("drag Player0/cardIn 640 400"));
            c.WaitFor("optPeng", 5, "CardDeal");
            c.Click("CardDeal/optPeng");
            DiscardFirst(c);
            c.WaitFor("index \"100\"", 10, "Player0/cardIn");
            c.WaitFor("item(Clone) <31>", 5, "Player1/carout1");
            string[] before = Table(c);
            int links = stand.Server.Received.Count(r => r.Value == (int)PackageType.kReLink);
            Assert.Contains("bar2(Clone)\n    0 <35>\n    1 <35>\n    2 <35>\n    3 <1>", before[0]);

            // The server closes the link: the client relinks to the room and the table comes back,
            // the drawn tile now in the hand.
            lock (stand.Server.Lock) Assert.True(stand.Server.Drop(stand.Server.Users.Keys.Single()));
            c.WaitFor("index \"100\"", 15, "Player0/cards");
            Assert.Equal(links + 1, stand.Server.Received.Count(r => r.Value == (int)PackageType.kReLink));
            Assert.Equal(before, Table(c));
            Assert.DoesNotContain("LoadingView", c.Show());

            // Play goes on.
            DiscardFirst(c);
            c.WaitFor("item(Clone)[2] <12>", 5, "Player0/carout1");
            Assert.Equal(new[] { 108, 36, 44 }, stand.Server.Hands.Values.Single().Discards[0]);
            Assert.Equal(0, c.Errors);
        }
    }

    [Fact]
    public void WithNothingListeningTheRelinkGivesUpAndReturnsToLogin()
    {
        Client c;
        using (var stand = new Stand(guestMode: false))
        {
            c = Client.Weixin();
            c.Click("MainRoomView/mainRoomCreateRoom");
            c.WaitFor("CreateRoomView0", path: "CR(Clone)");
            c.Click("CR(Clone)/CeatRoomBtnCreat");
            c.WaitFor("房间号", path: "WaitView(Clone)");
        }
        // A try each second, the countdown shown; after 30 the "1." message, whose OK goes to login.
        c.WaitFor("StatusText \"连接中...28\"", 10, "LoadingView");
        c.WaitFor("网络不给力", 35, "ErrorView");
        c.Click("ErrorView/ok");
        c.WaitFor("login-btn", 5, "LoginView(Clone)");
        Assert.DoesNotContain("WaitView", c.Show());
    }

    [Fact]
    public void ARequestAfterTheRelinkFailsOnEveryServerWaitsForTheCountdown()
    {
        Client c;
        using (var stand = new Stand(guestMode: false)) c = Client.Weixin();
        c.WaitFor("连接中...", 15, "LoadingView");
        // The replay list request relinks at once and fails on every listed server; the countdown goes on.
        c.Click("MainRoomView/play");
        c.WaitFor("连接中...", 5, "LoadingView");
        Assert.Equal(0, c.Errors);
    }

    [Fact]
    public void AJoinAnsweredBeforeTheServerWentKeepsTheRoomAddress()
    {
        Client c;
        using (var stand = new Stand(guestMode: false))
        {
            Room room;
            lock (stand.Server.Lock) room = stand.Server.BotRoom();
            c = Client.Weixin();
            c.JoinRoom(room.Number);
            for (int i = 0; i < 50 && !stand.Received(PackageType.kJoinRoomAddr); i++) System.Threading.Thread.Sleep(100);
            System.Threading.Thread.Sleep(500);
        }
        // The answer names the room host, now gone like every listed server.
        c.WaitFor("连接中...", 5, "LoadingView");
        Assert.Equal("127.0.0.1", c.Static("Global", "m_sLinkIp"));
        Assert.Equal(0, c.Errors);
    }
}
