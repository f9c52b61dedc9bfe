using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using GameServer;
using Xunit;

public class TableTests
{
    /// <summary>A wall: the given hands from seat 0 on, other tiles for the remaining seats, then the draws in order.</summary>
    private static List<int> Wall(int[][] hands, params int[] draws)
    {
        List<int> rest = Enumerable.Range(0, 136).Except(hands.SelectMany(h => h)).Except(draws).ToList();
        return hands.SelectMany(h => h).Concat(rest.Take(52 - 13 * hands.Length)).Concat(draws).ToList();
    }

    /// <summary>The lobby's owner creates the default room (南昌麻将 原上漂); the bots fill it and the hand is dealt.</summary>
    private static Client Seated(Stand stand, int[] player, params int[] draws)
    {
        stand.Server.WallOrder = Wall(new[] { player }, draws);
        // The start animation ends with the turn clock.
        return Client.Seated();
    }

    /// <summary>Waits for the player's turn: the client lets its tiles be moved.</summary>
    private static void MyTurn(Client c)
    {
        for (int i = 0; i < 50 && !(bool)c.Static("GlobalVariable", "bCanDragCard"); i++) c.Wait(0.1);
    }

    /// <summary>On the player's turn, drags the drawn tile up onto the table.</summary>
    private static void DragDrawn(Client c)
    {
        MyTurn(c);
        Assert.Equal(string.Empty, c.Do("drag Player0/cardIn 640 400"));
    }

    /// <summary>On the player's turn, taps the hand's first (lowest) tile twice.</summary>
    private static void DoubleTapFirst(Client c)
    {
        MyTurn(c);
        c.Click("Player0/cards/item0(Clone)(Clone)");
        c.Click("Player0/cards/item0(Clone)(Clone)");
    }

    private static int[] HandShown(Client c)
    {
        return Regex.Matches(c.Show("Player0/cards"), "index \"(\\d+)\"").Select(m => int.Parse(m.Groups[1].Value)).ToArray();
    }

    [Fact]
    public void DealDrawAndDiscardByDragAndByDoubleTap()
    {
        using (var stand = new Stand(guestMode: false))
        {
            // The wall's last tile (白) turns up 中 and 发 as the jing; the hand holds a 中.
            int[] hand = { 124, 0, 8, 16, 24, 32, 40, 48, 56, 76, 84, 92, 108 };
            stand.Server.BotPlayMs = 1000;
            Client c = Seated(stand, hand, 112, 116, 120, 132, 113);
            Hand h = stand.Server.Hands.Values.Single();
            Assert.Equal(new[] { 124, 128, 124, 128 }, h.Picks.Take(4));
            Assert.Equal(hand.OrderBy(t => t), HandShown(c));
            Assert.Matches("index \"108\"\n *item0\\(Clone\\)\\(Clone\\)\\[12\\] <0>\n *face <32>\n *pick <jing>\n *index \"124\"", c.Show("Player0/cards"));
            string desk = c.Show("DeskTopView");
            Assert.Contains("pick\n    pick1 <32>\n      Image\n    pick2 <33>", desk);
            Assert.Contains("MaxCount \"第1/8局\"", desk);
            Assert.Contains("cardCount \"剩余83张\"", desk);
            Assert.Contains("icon1\n  headIconEffect", c.Show("Player0"));
            Assert.Contains("index \"112\"", c.Show("Player0/cardIn"));
            c.WaitFor("Clock \"14\"", 3, "DeskTopView");

            // The drawn tile dragged up onto the table: it lies in the pile; the bots discard what they draw.
            DragDrawn(c);
            // Seat 1 (to the right, Player3) draws: its drawn tile shows, the turn mark moves to it.
            c.WaitFor("cardIn", 3, "Player3");
            Assert.Contains("headIconEffect", c.Show("Player3"));
            c.WaitFor("item(Clone) <34>\n    pointer", 5, "Player1/carout1");
            Assert.True(stand.Received(PackageType.kCardOutAction));
            Assert.Equal(new[] { 112 }, h.Discards[0]);
            Assert.Contains("item(Clone) <29>", c.Show("Player0/carout1"));
            Assert.Contains("item(Clone) <30>", c.Show("Player3/carout1"));
            Assert.Contains("item(Clone) <31>", c.Show("Player2/carout1"));
            c.WaitFor("index \"113\"", 3, "Player0/cardIn");
            Assert.Contains("cardCount \"剩余79张\"", c.Show("DeskTopView"));

            // A double tap discards a hand tile; the drawn tile joins the hand.
            DoubleTapFirst(c);
            c.WaitFor("item(Clone)[1] <1>", 3, "Player0/carout1");
            Assert.Equal(new[] { 112, 0 }, h.Discards[0].Take(2));
            Assert.Equal(hand.Except(new[] { 0 }).Append(113).OrderBy(t => t), HandShown(c));
            Assert.Equal(0, c.Errors);
        }
    }

    [Fact]
    public void ClaimsGangsPassPengChiWithAChooserAndHu()
    {
        using (var stand = new Stand(guestMode: false))
        {
            // Three 1条, a pair of 2条 and of 1万, 4筒 5筒 7筒, three 北.
            int[] hand = { 0, 1, 2, 4, 5, 36, 37, 84, 88, 96, 120, 121, 122 };
            Client c = Seated(stand, hand, 3, 132, 6, 38, 123, 39, 133, 112, 116, 92, 97);
            Hand h = stand.Server.Hands.Values.Single();
            // The fourth 1条 drawn: a concealed gang, then the replacement draw is discarded.
            c.Click("CardDeal/optGang");
            c.WaitFor("index \"132\"", 5, "Player0/cardIn");
            Assert.Contains("bar2(Clone)\n    0 <35>\n    1 <35>\n    2 <35>\n    3 <1>", c.Show("Player0/cardsOut"));
            DragDrawn(c);

            // Seat 1 discards a 2条: peng is offered, the player passes.
            c.WaitFor("optPeng", 5, "CardDeal");
            c.Click("CardDeal/optGuo");
            // Seat 2 discards a 1万: peng; the set lies beside the hand, the tile leaves seat 2's pile.
            c.WaitFor("<10>", 5, "Player2/carout1");
            c.WaitFor("optPeng", 5, "CardDeal");
            c.Click("CardDeal/optPeng");
            c.WaitFor("et(Clone)\n    0 <10>", 5, "Player0/cardsOut");
            c.WaitGone("<10>", 5, "Player2/carout1");
            DoubleTapFirst(c);

            // Seat 1 discards a 北: gang (peng offered too); the replacement, the last 1万, goes onto the peng.
            c.WaitFor("optGang", 5, "CardDeal");
            Assert.Contains("optPeng", c.Show("CardDeal"));
            c.Click("CardDeal/optGang");
            c.WaitFor("index \"39\"", 5, "Player0/cardIn");
            c.WaitFor("optGang", 5, "CardDeal");
            c.Click("CardDeal/optGang");
            c.WaitFor("index \"133\"", 5, "Player0/cardIn");
            Assert.Equal(new[] { 35, 31, 10 }, Regex.Matches(c.Show("Player0/cardsOut"), "bar.\\(Clone\\)\\S*\n    0 <(\\d+)>").Select(m => int.Parse(m.Groups[1].Value)));
            Assert.DoesNotContain("et(Clone)", c.Show("Player0/cardsOut"));
            DragDrawn(c);

            // Seat 3 discards a 6筒: two runs fit, the chooser shows both; the first is taken.
            c.WaitFor("optChi", 5, "CardDeal");
            c.Click("CardDeal/optChi");
            Assert.Equal(2, Regex.Matches(c.Show("optTip"), "et\\(Clone\\)\\S* \\[button\\]").Count);
            c.Click("optTip/et(Clone)");
            c.WaitFor("et(Clone)\n    0 <22>\n      index \"-1\"\n    1 <23>\n      index \"-1\"\n    2 <24>", 5, "Player0/cardsOut");
            Assert.Equal(new[] { 5, 96 }, HandShown(c));
            Assert.Equal(new[] { "Bar2", "Repair", "Bar1", "Eat" }, h.Melds[0].Select(m => ((OptTypeEnum)m.Type).ToString().Substring(5)));

            // Four sets and a 7筒: seat 1's 7筒 completes the hand; hu ends it (the round's end follows).
            DoubleTapFirst(c);
            c.WaitFor("optHu", 5, "CardDeal");
            Assert.Equal(0, c.Errors);
            c.Click("CardDeal/optHu");
            c.WaitFor("Effect <hu>", 5, "Player0");
            Assert.True(h.Over);
            Assert.Equal(new[] { 96, 97 }, h.Tiles[0]);
            Assert.Equal(new[] { 132, 4, 133, 5 }, h.Discards[0]);
        }
    }

    [Fact]
    public void AnotherPlayerRobsAnAddedGang()
    {
        using (var stand = new Stand(guestMode: false))
        {
            // The owner (seat 0) holds a pair of 1万; a second player (seat 1) holds 2万, three sets and a pair.
            int[] owner = { 36, 37, 41, 48, 56, 64, 68, 100, 104, 116, 120, 124, 128 };
            int[] second = { 1, 40, 76, 80, 84, 88, 92, 96, 108, 109, 110, 112, 113 };
            stand.Server.WallOrder = Wall(new[] { owner, second }, 133, 38, 44, 134, 117, 39);
            stand.Server.BotDelayMs = 1500;
            Client b = Client.Weixin();
            Client a = Client.Weixin();
            a.CreateRoom();
            a.WaitFor("房间号", path: "WaitView(Clone)");
            b.JoinRoom(stand.Server.Rooms.Keys.Single());
            b.WaitFor("房间号", path: "WaitView(Clone)");
            a.WaitFor("Clock \"", 15, "DeskTopView");
            b.WaitFor("Clock \"", 15, "DeskTopView");

            // The owner pengs the second player's 1万 and discards the 2万; the second player draws 3万
            // and discards 1条: it waits on 1万.
            DragDrawn(a);
            b.WaitFor("index \"38\"", 5, "Player0/cardIn");
            DragDrawn(b);
            a.WaitFor("optPeng", 5, "CardDeal");
            a.Click("CardDeal/optPeng");
            DoubleTapFirst(a);
            b.WaitFor("index \"44\"", 5, "Player0/cardIn");
            DoubleTapFirst(b);

            // The owner draws the last 1万 and adds it to the peng; the second player robs it.
            a.WaitFor("optGang", 5, "CardDeal");
            a.Click("CardDeal/optGang");
            a.WaitFor("bar1(Clone)", 5, "Player0/cardsOut");
            b.WaitFor("optHu", 5, "CardDeal");
            Assert.Equal(0, a.Errors + b.Errors);
            b.Click("CardDeal/optHu");
            b.WaitFor("Effect <hu>", 5, "Player0");
            Hand h = stand.Server.Hands.Values.Single();
            Assert.True(h.Over);
            Assert.Contains(39, h.Tiles[1]);
            Assert.Equal(new[] { 36, 37, 38 }, h.Melds[0].Single().Tiles);
        }
    }

    [Fact]
    public void EachVariantRunsItsStartAnimationAndShowsItsWildTiles()
    {
        using (var stand = new Stand(guestMode: false))
        {
            // The player joins a bot's room (seat 1) holding a 中 and a 白; the wall's last tile, 白, turns up 中 (and 发).
            stand.Server.WallOrder = Enumerable.Range(0, 13).Concat(new[] { 124, 132 }).ToList();
            const string picks = "pick1 <32>\n      Image\n    pick2 <33>";
            var variants = new (int Game, int Play, string Path, string Shown, string Mark)[]
            {
                (0, 1, "DeskTopView", picks, "32>\n    pick <jing"),                          // 混天霸王调: GameStartNCHTYX
                (0, 2, "DeskTopView", "deskxiajingTYSG", "32>\n    pick <jing"),              // 天元神鬼: GameStartTYSG
                (2, 1, "OnlyDeskUp_pick(Clone)", picks, "32>\n    pick <jing"),               // 广元麻将: OnlyUpPickAnimation
                (5, 2, "DeskTopView", "gui\n    pick <34>", "34>\n    pick <gui"),           // 白板做鬼: GhostAnime
                (5, 1, "DeskTopView", "gui\n    pick <32>", "32>\n    pick <gui"),           // 翻鬼: the gui tile at once
                (4, 0, "DeskTopView", "Clock", "32>\n    pick <lai"),                         // 翻癞子: marked in the hand only
            };
            foreach (var v in variants)
            {
                Room room;
                lock (stand.Server.Lock) room = stand.Server.BotRoom(v.Game, v.Play);
                Client c = Client.Weixin();
                c.JoinRoom(room.Number);
                c.WaitFor("Clock \"", 15, "DeskTopView");
                Assert.Contains(v.Shown, c.Show(v.Path));
                string cards = c.Show("Player0/cards");
                Assert.Contains("face <" + v.Mark + ">", cards);
                Assert.Single(Regex.Matches(cards, "pick <"));
                if (v.Game == 0 && v.Play == 1)
                {
                    // From its second hand on it first shows the last hand's jing, with how many the player held.
                    lock (stand.Server.Lock) stand.Server.StartHand(room);
                    c.WaitFor("up_up_left <32>\n    up_up_right <33>\n    up_up_left_text \"X 1\"", 10, "up_PanelHTYX");
                }
                Assert.Equal(0, c.Errors);
            }
        }
    }
}
