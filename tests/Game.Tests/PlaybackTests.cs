using System.Linq;
using System.Text.RegularExpressions;
using GameServer;
using Xunit;

public class PlaybackTests
{
    private const string View = "DesktopPlaybackView(Clone)";

    private static int Tiles(Client c, int seat) { return Regex.Matches(c.Show(View + "/Player" + seat + "/cards"), "index \"").Count; }

    [Fact]
    public void ARoundPlayedIsListedAndReplayedToItsEndWithSpeedAndPause()
    {
        using (var stand = new Stand(guestMode: false))
        {
            // Seat 1, in a bot's room's last round: four 1条 and a hand waiting on 5万. The banker draws
            // and discards 白; the player draws a 5万, gangs the 1条 and wins on the replacement 5万.
            int[] hand = { 0, 1, 2, 3, 4, 8, 12, 16, 20, 24, 36, 40, 44 };
            int[] draws = { 135, 52, 53 };
            var rest = Enumerable.Range(0, 136).Except(hand).Except(draws).ToList();
            stand.Server.WallOrder = rest.Take(13).Concat(hand).Concat(rest.Skip(13).Take(26)).Concat(draws).ToList();
            Room room;
            lock (stand.Server.Lock)
            {
                room = stand.Server.BotRoom();
                room.CurCount = room.MaxCount - 1;
            }
            Client c = Client.Weixin();
            c.JoinRoom(room.Number);
            c.WaitFor("Clock \"", 20, "DeskTopView");
            c.WaitFor("optGang", 10, "CardDeal");
            c.Click("CardDeal/optGang");
            c.WaitFor("optHu", 10, "CardDeal");
            c.Click("CardDeal/optHu");
            c.WaitFor("gameOver", 40, "SingleResult(Clone)");
            c.Click("SingleResult(Clone)/gameOver");
            c.Click("ResultView2(Clone)/back");

            // The room played, with its seats' totals and rounds; then its round.
            c.Click("MainRoomView/play");
            string rooms = c.WaitFor("count \"1局\"", 5, "PlaybackList(Clone)");
            Assert.Contains("roomNo \"" + room.Number + "\"\n          score0 \"-2\"\n          score1 \"6\"", rooms);
            c.Click("PlaybackList(Clone)/recordScroll1/Viewport/Content/item0(Clone)/replaybtn");
            Assert.Contains("play1 \"6\"", c.WaitFor("returnBtn2", 5, "PlaybackList(Clone)"));
            c.Click("PlaybackList(Clone)/recordScroll2/Viewport/Content/item0(Clone)/replaybtn");

            // Every hand is dealt face up; the banker (on the right) draws and discards 白.
            c.WaitFor("speed \"X1\"", 20, View + "/PlayerBg");
            Assert.All(new[] { 0, 1, 2, 3 }, seat => Assert.Equal(13, Tiles(c, seat)));
            c.WaitFor("item(Clone) <34>", 10, View + "/Player1/carout1");
            // The gang leaves the hand, the drawn 5万 joins it; paused, the replacement draw waits.
            c.WaitFor("bar2(Clone)", 10, View + "/Player0/cardsOut");
            c.Click(View + "/PlayerBg/buttons/pauseBtn");
            Assert.Equal(10, Tiles(c, 0));
            Assert.Contains("index \"52\"", c.Show(View + "/Player0/cards"));
            Assert.Contains("playBtn", c.Show(View + "/PlayerBg"));
            c.Wait(2);
            Assert.DoesNotContain("cardIn", c.Show(View + "/Player0"));
            c.Click(View + "/PlayerBg/buttons/speedBtn");
            Assert.Contains("speed \"X2\"", c.Show(View + "/PlayerBg"));
            c.Click(View + "/PlayerBg/buttons/speedBtn");
            Assert.Contains("speed \"X4\"", c.Show(View + "/PlayerBg"));
            c.Click(View + "/PlayerBg/buttons/playBtn");

            // The hu ends the replay in the round's result with its return button: back to the lobby.
            c.WaitFor("returnBtn", 10, "SingleResult(Clone)");
            Assert.Contains("user0fenshu \"6\"", c.Show(View + "/Player0"));
            c.Click("SingleResult(Clone)/returnBtn");
            c.WaitGone(View, 5);
            Assert.Contains("mainRoomUserName \"微信玩家\"", c.Show("MainRoomView"));
            Assert.Equal(0, c.Errors);
        }
    }

    [Fact]
    public void NoRoundPlayedShowsTheEmptyList()
    {
        using (var stand = new Stand(guestMode: false))
        {
            Client c = Client.Weixin();
            c.Click("MainRoomView/play");
            c.WaitFor("暂无回放记录", 5, "ErrorView");
            Assert.True(stand.Received(PackageType.kPlaybackRoom));
        }
    }
}
