using System.Collections.Generic;
using System.Linq;
using GameServer;
using Xunit;

public class RoundTests
{
    /// <summary>A wall: the seat's 13 among the 52 dealt (the other seats take the lowest tiles left), then the draws.</summary>
    private static List<int> Wall(int seat, int[] hand, params int[] draws)
    {
        List<int> rest = Enumerable.Range(0, 136).Except(hand).Except(draws).ToList();
        var wall = new List<int>();
        for (int s = 0; s < 4; s++)
        {
            wall.AddRange(s == seat ? hand : rest.Take(13));
            if (s != seat) rest.RemoveRange(0, 13);
        }
        return wall.Concat(draws).Concat(rest).ToList();
    }

    // 1-9条, 1-3万 and a 5万: waits on 5万 (53), which the banker (seat 0) draws and discards.
    private static readonly int[] Waiting = { 0, 4, 8, 12, 16, 20, 24, 28, 32, 36, 40, 44, 52 };

    /// <summary>A bot's room of a game and play choice, in its last round if asked; the player joins
    /// by number (seat 1) and the hand is dealt; for a draw the banker's draw is a 东 and the wall is emptied.</summary>
    private static Client Joined(Stand stand, int game, int play, out Room room, bool last = false, bool draw = false)
    {
        stand.Server.WallOrder = Wall(1, Waiting, draw ? 108 : 53);
        lock (stand.Server.Lock)
        {
            room = stand.Server.BotRoom(game, play);
            if (last) room.CurCount = room.MaxCount - 1;
        }
        Client c = Client.Weixin();
        c.JoinRoom(room.Number);
        for (bool dealt = false; draw && !dealt; c.Wait(0.05))
            lock (stand.Server.Lock)
                if (dealt = stand.Server.Hands.TryGetValue(room, out Hand h)) h.Wall.Clear();
        c.WaitFor("Clock \"", 20, "DeskTopView");
        return c;
    }

    /// <summary>The player wins on the banker's discard.</summary>
    private static void Hu(Client c)
    {
        c.WaitFor("optHu", 10, "CardDeal");
        c.Click("CardDeal/optHu");
    }

    [Fact]
    public void AWinShowsTheHandsAndTheResultAndReadyDealsTheNextRound()
    {
        using (var stand = new Stand(guestMode: false))
        {
            Client c = Joined(stand, 0, 0, out Room room);
            Hu(c);
            // Every hand is shown, the winner's with its 5万; the jing animation ends in the result.
            c.WaitFor("<12>\n  item0(Clone)[12] <14>\n  item0(Clone)[13] <14>", 5, "Player0/cardsEx");
            string result = c.WaitFor("name \"机器人3\"", 30, "SingleResult(Clone)");
            Assert.Contains("reStartGame", result);
            Assert.Contains("bg0\n    shengli", result);
            // By server seat: the banker (seat 0) discarded, the player (seat 1) won 3 from it.
            Assert.Contains("Player0\n    head\n      dianpao\n      name \"机器人1\"\n      Banker", result);
            Assert.Contains("Player1\n    head\n      result\n      name \"微信玩家\"", result);
            Assert.Contains("winning\n      result \"3\"", result.Substring(result.IndexOf("Player1")));
            Assert.Contains("card(Clone)[12] <14>\n      card(Clone)[13] <14>", result);
            Assert.Contains("user0fenshu \"3\"", c.Show("DeskTopView/Player0"));
            Assert.Contains("user0fenshu \"-3\"", c.Show("DeskTopView/Player1"));
            Assert.Equal(new[] { -3, 3, 0, 0 }, room.Seats.Select(s => s.Score));
            Assert.Equal(1, stand.Server.ListsOf(room.Seats[1].User).Tasks[1].Cur);

            c.Click("SingleResult(Clone)/reStartGame");
            c.WaitFor("MaxCount \"第2/8局\"", 20, "DeskTopView");
            Assert.Equal(1, room.Banker);
            Assert.Equal(0, c.Errors);
        }
    }

    [Theory]
    [InlineData(0, 1, "SingleResultHTYX", true)]
    [InlineData(0, 2, "SingleResultTYSG", false)]
    [InlineData(1, 1, "SingleResultGZ", false)]
    [InlineData(2, 1, "SingleResultJABJ", false)]
    public void EachPlayTypeEndsInItsAnimationAndResultView(int game, int play, string view, bool draw)
    {
        using (var stand = new Stand(guestMode: false))
        {
            Client c = Joined(stand, game, play, out Room room, draw: draw);
            if (!draw) Hu(c);
            string result = c.WaitFor("reStartGame", 40, view + "(Clone)");
            Assert.Contains(draw ? "bg0\n    liuju" : "bg0\n    shengli", result);
            Assert.Equal(0, c.Errors);
        }
    }

    [Fact]
    public void JabjPlayType9WithoutItsLayoutFlagEndsInThePlainResultView()
    {
        using (var stand = new Stand(guestMode: false))
        {
            stand.Server.JabjLayout = 0;
            Client c = Joined(stand, 2, 3, out Room room);
            Hu(c);
            Assert.Contains("bg0\n    shengli", c.WaitFor("reStartGame", 40, "SingleResult(Clone)"));
            Assert.Equal(0, c.Errors);
        }
    }

    [Theory]
    [InlineData(3, 0, false)]
    [InlineData(5, 0, true)]
    public void TheNewerPathShowsZZSingleWinAfterTheBirdsOrTheDraw(int game, int play, bool draw)
    {
        using (var stand = new Stand(guestMode: false))
        {
            Client c = Joined(stand, game, play, out Room room, draw: draw);
            if (!draw)
            {
                Hu(c);
                // 郑州 抓2鸟: the birds after the win are 4万 and 5万; the 5 hits.
                Assert.Contains("2 \"鸟牌:2\"\n      1 \"中鸟X1\"\n      0 \"玩家微信玩家抓鸟\"", c.WaitFor("中鸟X1", 10, "WinCartoon(Clone)"));
            }
            string result = c.WaitFor("name \"机器人3\"", 30, "SingleResult1(Clone)");
            Assert.Contains("reStartGame", result);
            Assert.Contains(draw ? "bg0\n    liuju" : "bg0\n    shengli", result);
            if (!draw)
            {
                // By server seat: total, win and bird scores; the winner's hand with its 5万.
                Assert.Contains("name \"微信玩家\"\n      result\n    all\n      result \"4\"\n    winning\n      result \"3\"\n    bird\n      result \"1\"", result);
                Assert.Contains("card(Clone)[12] <14>\n      card(Clone)[13] <14>", result);
                Assert.Contains("user0fenshu \"4\"", c.Show("DeskTopView/Player0"));
            }
            Assert.Equal(0, c.Errors);
        }
    }

    [Fact]
    public void TheLastRoundEndsInTheFinalResultSharedAndClosedToTheLobby()
    {
        using (var stand = new Stand(guestMode: false))
        {
            Client c = Joined(stand, 0, 0, out Room room, last: true);
            Assert.Contains("第8/8局", c.Show("DeskTopView/MaxCount"));
            Hu(c);
            // The final result waits behind the round's, whose game over opens it.
            c.WaitFor("gameOver", 30, "SingleResult(Clone)");
            Assert.DoesNotContain("ResultView2", c.Show());
            Assert.Empty(stand.Server.Rooms);
            c.Click("SingleResult(Clone)/gameOver");
            // By server seat: the totals and round scores; the owner, the big winner, who gave the win away.
            string final = c.WaitFor("name \"微信玩家\"", 5, "ResultView2(Clone)");
            Assert.Contains("Player0\n    scroll\n      Viewport\n        Content\n          1\n            Text_1 \"-3分\"\n    icon\n    name \"机器人1\"", final);
            Assert.Contains("home\n    all_score_number \"-3\"\n    all_score_title <zongchengji2>\n    achievement", final);
            Assert.Contains("Text_1 \"3分\"\n    icon\n    name \"微信玩家\"\n    ID \"ID:100001\"\n    all_score_number \"3\"\n    all_score_title\n    win", final);
            c.Click("ResultView2(Clone)/btnShare");
            for (int i = 0; i < 30 && !c.Log.Contains("Shot4Share.jpg -> 1"); i++) c.Wait(0.1);
            Assert.Contains("WeChat share Image", c.Log);
            c.Click("ResultView2(Clone)/back");
            c.WaitGone("ResultView2(Clone)");
            Assert.Contains("mainRoomJoin", c.Show("MainRoomView"));
            Assert.Equal(0, c.Errors);
        }
    }

    [Fact]
    public void ResultSharePagesShowTheScoresAndAShareEarnsADiamond()
    {
        using (var stand = new Stand(guestMode: false))
        {
            Client c = Joined(stand, 4, 0, out Room room, last: true);
            Hu(c);
            // The winning hand's page, then the scores' page: the player (seat 1) first, then seats 0, 2, 3.
            c.WaitFor("TextWinningType \"平胡 接炮 \"", 10, "PageShareWindow(Clone)");
            Assert.Contains("winningId \"微信玩家\"", c.Show("PageShareWindow(Clone)"));
            string scores = c.WaitFor("player3", 10, "AllResultWindow(Clone)");
            Assert.Contains("player0\n      Icon\n      Id \"微信玩家\"\n      score \"3分\"\n    player1\n      Icon\n      Id \"机器人1\"\n      score \"-3分\"", scores);
            User u = stand.Server.Users.Values.Single();
            c.Click("AllResultWindow(Clone)/SingleBtn");
            c.WaitGone("AllResultWindow(Clone)");
            for (int i = 0; i < 30 && u.Diamonds < 21; i++) c.Wait(0.1);
            c.Click("PageShareWindow(Clone)/SingleBtn");
            c.WaitGone("PageShareWindow(Clone)");
            for (int i = 0; i < 30 && u.Diamonds < 22; i++) c.Wait(0.1);
            Assert.True(stand.Received(PackageType.kShareSuccess));
            Assert.Equal(22, u.Diamonds);
            Assert.Equal(0, c.Errors);
        }
    }

    [Fact]
    public void ADissolveVoteRefusedPlaysOnAndOneAllAgreeToEndsInTheFinalResult()
    {
        using (var stand = new Stand(guestMode: false))
        {
            Client c = Joined(stand, 0, 0, out Room room);
            // The banker (a bot) asks; the other bots agree, the player refuses: play goes on.
            lock (stand.Server.Lock) stand.Server.AskToDissolve(room, 0);
            string vote = c.WaitFor("玩家【机器人3】同意解散房间", 5, "JiesanRoom");
            Assert.Contains("玩家【机器人1】申请解散房间", vote);
            Assert.Contains("玩家【机器人2】同意解散房间", vote);
            c.Click("JiesanRoom/cancel");
            c.WaitGone("JiesanRoom");
            Assert.True(stand.Received(PackageType.kResponseRemoveRoomAction));
            Assert.Contains(room, stand.Server.Rooms.Values);

            // The player asks from the table's settings: no buttons for the asker; the bots agree.
            c.Click("DeskTopView/tip/config");
            c.WaitFor("removeRoom", path: "ConfigView(Clone)");
            c.Click("ConfigView(Clone)/removeRoom");
            c.WaitFor("NoticeButtonOk", path: "NoticeView");
            c.Click("NoticeView/NoticeButtonOk");
            c.WaitFor("同意解散,解散房间成功", 5, "ErrorView");
            c.WaitFor("name \"微信玩家\"", 5, "ResultView2(Clone)");
            Assert.Empty(stand.Server.Rooms);
            c.Click("ErrorView/ok");
            Assert.Contains("mainRoomJoin", c.Show("MainRoomView"));
            Assert.Equal(0, c.Errors);
        }
    }
}
