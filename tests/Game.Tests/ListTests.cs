using System.Collections;
using System.Linq;
using GameServer;
using Xunit;

public class ListTests
{
    /// <summary>Waits for the message dialog to show the text, then closes it.</summary>
    private static void Message(Client c, string text)
    {
        c.WaitFor("text \"" + text + "\"", path: "ErrorView");
        c.Click("ErrorView/ok");
    }

    [Fact]
    public void BindInviterRefusesEmptyOwnUnknownAndRepeatedIds()
    {
        using (var stand = new Stand(guestMode: false))
        {
            // The inviter is made on the server before the client logs in, so the client's own
            // user is the only other entry in Users.
            User inviter = stand.Server.NewUser("邀请人", false);
            Client c = Client.Weixin();
            User u = stand.Server.Users.Values.Single(x => x != inviter);
            // Each call opens the bind panel from the main room, types the ID into its input and
            // presses ok.
            System.Action<string> bind = id =>
            {
                c.Click("MainRoomView/mainRoominvite");
                c.WaitFor("input", path: "BindView(Clone)");
                c.Do("type BindView(Clone)/newplayerdata/input " + id);
                c.Click("BindView(Clone)/newplayerdata/ok");
            };
            // An empty ID: int.Parse throws before the panel closes, nothing is sent.
            bind("");
            c.Wait(0.2);
            // One client error, the exception from the empty ID, is expected; the same count at
            // the end shows no other error followed.
            Assert.Equal(1, c.Errors);
            Assert.Contains("BindView(Clone)", c.Show());
            Assert.False(stand.Received(PackageType.kOptGameRoom));
            // OptGameRoom checks in this order: already bound, own ID, ID not in Users. So 999,
            // which no user has, gets the not-a-player refusal.
            bind(u.Id.ToString());
            Message(c, "不能绑定自己的游戏ID");
            bind("999");
            Message(c, "输入的ID不存在，请重新输入");
            // A double tap sends the inviter's ID twice: bound, then refused as a repeat.
            bind(inviter.Id.ToString());
            c.Click("BindView(Clone)/newplayerdata/ok");
            // The first request sets Inviter and adds an unread mail carrying BindReward diamonds.
            // The second finds Inviter already set and gets ERRORCODE_BINDING_NOT_REPEAT.
            Message(c, "绑定游戏ID成功\\n请从游戏大厅【消息】中领取奖励");
            Message(c, "不允许重复绑定");
            Assert.Equal(inviter.Id, u.Inviter);
            Assert.Contains(stand.Server.ListsOf(u).Mails, m => m.Title == "绑定邀请人奖励" && !m.Read);
            Assert.True(stand.Received(PackageType.kOptEmailMsg));
            c.Click("MainRoomView/mainRoominvite");
            // Once bound, the panel opens in its oldplayerdata layout with no input row.
            string bound = c.WaitFor("oldplayerdata", path: "BindView(Clone)");
            Assert.DoesNotContain("newplayerdata", bound);
            Assert.Equal(1, c.Errors);
        }
    }

    [Fact]
    public void MailShowsDetailsAndAClaimAddsDiamondsOnce()
    {
        using (var stand = new Stand(guestMode: false))
        {
            Client c = Client.Weixin();
            User u = stand.Server.Users.Values.Single();
            c.Click("MainRoomView/mainRoomMsg");
            // ListsOf gives a new user a welcome text mail and a 5-diamond gift mail. The first
            // btnLook is the text mail and the first btnGet is the gift.
            c.WaitFor("新手礼包", path: "EmailView(Clone)");
            c.Click("Item(Clone)/btnLook");
            Assert.Contains("content \"祝您游戏愉快，文明游戏，禁止赌博。\"", c.WaitFor("btnClose", path: "MsgDetailsViewPre(Clone)"));
            c.Click("MsgDetailsViewPre(Clone)/btnClose");
            // A double tap claims twice: the second claim is refused.
            c.Click("Item(Clone)/btnGet");
            // The second claim finds the mail already Read, and OptEmail answers
            // ERRORCODE_ITEM_NULL.
            c.Click("Item(Clone)/btnGet");
            c.WaitFor("content \"5颗钻石\"", path: "Rewar(Clone)");
            Message(c, "获取奖励失败,领取的奖励ID不存在或已经失效");
            // 20 starting diamonds + 5 from the gift = 25.
            Assert.Equal(25, u.Diamonds);
            Assert.Contains("mainRoomAmount \"25\"", c.Show("MainRoomView"));
            string rows = c.Show("EmailView(Clone)");
            Assert.Contains("btnGetted", rows);
            // The trailing space keeps this from matching btnGetted.
            Assert.DoesNotContain("btnGet ", rows);
            c.Click("Rewar(Clone)/Panel");
            c.Click("EmailView(Clone)/btnClose");
            c.Wait(0.1);
            c.Click("MainRoomView/mainRoomMsg");
            // Reopening the panel asks for the list again, and the row stays claimed because the
            // server kept Read true.
            Assert.DoesNotContain("btnGet ", c.WaitFor("btnGetted", path: "EmailView(Clone)"));
        }
    }

    [Fact]
    public void ActivitiesInviteShareForADiamondAndSignInOnceADay()
    {
        using (var stand = new Stand(guestMode: false))
        {
            Client c = Client.Weixin();
            User u = stand.Server.Users.Values.Single();
            // The WeChat plugin's static Shares list counts the shares made, so each share can be
            // awaited.
            var shares = (IList)c.Static("com.solrevan.MsWeChat", "Shares");
            c.Click("MainRoomView/Activety");
            c.WaitFor("每日签到", path: "ActivityView(Clone)");
            // Invite: the share picker, then the invite card shared as a picture.
            c.Click("btnFriend");
            c.WaitFor("shareFriend", path: "ShareView(Clone)");
            c.Click("ShareView(Clone)/shareFriend");
            c.WaitGone("ShareView(Clone)");
            Assert.True(WaitUntil(c, () => shares.Count == 1, 6));
            // Share for a diamond: the share card, the WeChat share, the server's reward.
            c.Click("btnShared");
            // kSharedFriend stamps Shared with today and adds ShareReward (1), so 20 + 1 = 21. A
            // second share the same day would be refused.
            Message(c, "分享成功，恭喜您获得一颗钻石！");
            c.WaitFor("btnOverShared", path: "ActivityView(Clone)");
            Assert.Equal(2, shares.Count);
            Assert.Equal(21, u.Diamonds);
            Assert.Contains("mainRoomAmount \"21\"", c.Show("MainRoomView"));
            // Sign-in, tapped twice: one draw won, the second refused for the day.
            c.Click("btnLottery");
            // The first sign-in stamps SignedIn and adds SignInDraws to the starting single draw,
            // giving 2. The second finds SignedIn equal to today and gets ERRORCODE_TASK_SIGNIN.
            c.Click("btnLottery");
            Message(c, "签到成功,恭喜获得1个抽奖机会");
            Message(c, "你今天已经签到过了，不能重复签到");
            Assert.Contains("btnOverLottery", c.Show("ActivityView(Clone)"));
            Assert.Equal(2, stand.Server.ListsOf(u).Draws);
            Assert.Equal(0, c.Errors);
        }
    }

    [Fact]
    public void DailyTasksShowProgressAndPayFinishedOnesInDiamondsOrPoints()
    {
        using (var stand = new Stand(guestMode: false))
        {
            Client c = Client.Weixin();
            User u = stand.Server.Users.Values.Single();
            // Tasks[1] is the three-round task; setting Cur to Max makes it claimable. Task 4 is a
            // shared-diamond task, already finished.
            stand.Server.ListsOf(u).Tasks[1].Cur = 3;
            stand.Server.ListsOf(u).Tasks.Add(new DayTask { Id = 4, Type = DayTaskEnum.kSharedTask, Reward = 1, Cur = 1, Max = 1, Title = "分享达人", Text = "分享1次" });
            c.Click("MainRoomView/task");
            string list = c.WaitFor("对局达人", path: "TaskView(Clone)");
            // 1/1 is the login task, which starts finished; 0/1 is the create-a-room task.
            Assert.Contains("Text \"1/1\"", list);
            Assert.Contains("Text \"0/1\"", list);
            // The first claim takes the login task's 2 diamonds (20 + 2 = 22). The next btnGet
            // then claims the round task's 10 points, added to u.Points.
            c.Click("Item(Clone)/btnGet");
            c.WaitFor("content \"2颗钻石\"", path: "Rewar(Clone)");
            c.Click("Rewar(Clone)/Panel");
            c.Click("Item(Clone)/btnGet");
            c.WaitFor("content \"获得10积分\"", path: "Rewar(Clone)");
            c.Click("Rewar(Clone)/Panel");
            Assert.Equal(22, u.Diamonds);
            Assert.Equal(10, u.Points);
            Assert.Equal(10, c.Static("GlobalVariable", "m_iPlayerIntegral"));
            Assert.Contains("mainRoomAmount \"22\"", c.Show("MainRoomView"));
            // The third task is unfinished: the view refuses it without asking the server.
            int sent = stand.Server.Received.Count;
            c.Click("Item(Clone)/btnGet");
            Message(c, "任务尚未完成，无法领取奖励，加油噢！");
            Assert.Equal(sent, stand.Server.Received.Count);
            Assert.Equal(2, c.Show("TaskView(Clone)").Split("btngeted").Length - 1);
            // A shared task pays its diamond with no reward popup.
            c.Click("Item(Clone)[3]/btnGet");
            c.WaitFor("mainRoomAmount \"23\"", path: "MainRoomView");
            c.Wait(0.2);
            Assert.DoesNotContain("Rewar(Clone)", c.Show());
        }
    }

    [Fact]
    public void LotteryWheelStopsOnTheServersPrizeUntilNoDrawsAreLeft()
    {
        using (var stand = new Stand(guestMode: false))
        {
            Client c = Client.Weixin();
            User u = stand.Server.Users.Values.Single();
            var shares = (IList)c.Static("com.solrevan.MsWeChat", "Shares");
            c.Click("MainRoomView/lottery");
            // A new user's UserLists starts with Draws = 1.
            c.WaitFor("txtCount \"剩余1次抽奖机会\"", path: "PrizeView(Clone)");
            c.Click("PrizeView(Clone)/btnLottery");
            c.WaitFor("Rewar(Clone)", seconds: 30);
            PrizeEnum prize = stand.Server.ListsOf(u).Prizes.Single().Value;
            string name = Server.PrizeName(prize);
            Assert.Contains("content \"" + name + "\"", c.Show("Rewar(Clone)"));
            Assert.Contains("txtCount \"剩余0次抽奖机会\"", c.Show("PrizeView(Clone)"));
            // Prizes up to kCard10 add the number before 颗 in their name, e.g. kCard5 gives 20 + 5
            // = 25. Phone-credit prizes add no diamonds.
            Assert.Equal(20 + (prize <= PrizeEnum.kCard10 ? int.Parse(name.Split('颗')[0]) : 0), u.Diamonds);
            c.Click("Rewar(Clone)/Panel");
            c.Click("PrizeView(Clone)/btnLottery");
            Message(c, "暂无抽奖机会，请参加日常任务，赢取更多抽奖机会哦~");
            // With no draws left, no second prize is recorded. If the request reached the server,
            // kPrize would answer ERRORCODE_ACTIVITY_NULL before drawing.
            Assert.Single(stand.Server.ListsOf(u).Prizes);
            c.Click("PrizeView(Clone)/btnMyPrize");
            c.WaitFor(name, path: "PrizeView(Clone)/PrizeInfo");
            c.Click("PrizeView(Clone)/PrizeInfo/btnClose");
            c.Click("PrizeView(Clone)/btnRule");
            c.WaitFor("PrizeRule", path: "PrizeView(Clone)");
            c.Click("PrizeView(Clone)/PrizeRule/btnClose");
            c.Click("PrizeView(Clone)/btnShare");
            Assert.True(WaitUntil(c, () => shares.Count == 1, 6));
            Assert.Equal(0, c.Errors);
        }
    }

    [Fact]
    public void LotterySpinsThatTheServerDoesNotAnswerGiveUpEachTime()
    {
        using (var stand = new Stand(guestMode: false))
        {
            Client c = Client.Weixin();
            User u = stand.Server.Users.Values.Single();
            // Two draws, so the loop below can run with i = 1 then 0, the draws expected to be
            // left after each spin.
            stand.Server.ListsOf(u).Draws = 2;
            c.Click("MainRoomView/lottery");
            c.WaitFor("txtCount \"剩余2次抽奖机会\"", path: "PrizeView(Clone)");
            // The server holds its answers: each spin gives up after 5 s, the second one too,
            // though the first one's prize came late and it starts at full speed.
            for (int i = 1; i >= 0; i--)
            {
                lock (stand.Server.Lock)
                {
                    c.Click("PrizeView(Clone)/btnLottery");
                    Message(c, "抽奖活动火爆,请重新再试");
                }
                c.WaitFor("txtCount \"剩余" + i + "次抽奖机会\"", path: "PrizeView(Clone)");
            }
            Assert.DoesNotContain("Rewar(Clone)", c.Show());
            // Both requests were served once the lock was released, so two prizes are recorded
            // although no reward view appeared.
            Assert.Equal(2, stand.Server.ListsOf(u).Prizes.Count);
            Assert.Equal(0, c.Errors);
        }
    }

    [Fact]
    public void ScoreMallExchangesForPointsRefusesWhenTooFewAndListsRecords()
    {
        using (var stand = new Stand(guestMode: false))
        {
            Client c = Client.Weixin();
            User u = stand.Server.Users.Values.Single();
            // Item 0 costs 100. The first exchange leaves 150 - 100 = 50, and the second fails the
            // u.Points < item.Points check with ERRORCODE_SHOP_SCORE_LACK.
            u.Points = 150;
            c.Click("MainRoomView/mall_btn");
            c.WaitFor("10颗钻石", path: "ScoreMallView(Clone)");
            Assert.Contains("1 \"150\"", c.Show("ScoreMallView(Clone)/jifen"));
            c.Click("Item(Clone)/button");
            c.WaitFor("兑换商品:10颗钻石", path: "ExInfoview(Clone)");
            // A double tap exchanges twice: the server refuses the second for lack of points.
            c.Click("ExInfoview(Clone)/btnEx");
            c.Click("ExInfoview(Clone)/btnEx");
            Message(c, "兑换【10颗钻石】成功，剩余50积分。\\n请联系微信客服:" + GlobalVariable.sWeixinNumber2 + "领取兑换");
            Message(c, "积分不足不能兑换此商品");
            Assert.Equal(50, u.Points);
            Assert.Contains("1 \"50\"", c.Show("ScoreMallView(Clone)/jifen"));
            c.Click("ExInfoview(Clone)/btnClose");
            // Now the view itself refuses: no confirmation opens.
            c.Click("Item(Clone)/button");
            // With 50 points against a cost of 100, the view refuses before any confirmation or
            // request.
            Message(c, "积分不足,玩游戏可获得更多积分,加油哦～");
            Assert.DoesNotContain("ExInfoview", c.Show());
            c.Click("ScoreMallView(Clone)/bg/btnNccg");
            string records = c.WaitFor("operate \"兑换10颗钻石\"", path: "ScoreMallView(Clone)/Record");
            // The record row is built from the Exchanges tuple: the item's name and the 100 points
            // it cost.
            Assert.Contains("count \"消耗100积分\"", records);
            Assert.DoesNotContain("ExGiftScroll", c.Show("ScoreMallView(Clone)"));
            Assert.Equal(0, c.Errors);
        }
    }

    /// <summary>
    /// Polls every 0.1 s until done or the time runs out. It returns a last call of done(), so a
    /// condition met right at the deadline still counts.
    /// </summary>
    private static bool WaitUntil(Client c, System.Func<bool> done, double seconds = 3)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        while (!done() && clock.Elapsed.TotalSeconds < seconds) c.Wait(0.1);
        return done();
    }
}
