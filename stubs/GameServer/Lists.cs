// Stand-in game server: the lobby's lists and rewards. Binding an inviter, daily tasks, activities
// and the score shop (kOptGameRoom), the lottery (kOptActivity) and mail (kOptEmailMsg). Each user
// has a few mails, tasks, draws, won prizes and exchanges, kept in a side table by user id; the
// answers change that state.
using System;
using System.Collections.Generic;

namespace GameServer
{
    public sealed class Mail
    {
        public int Id;
        internal EmailTypeEnum Type;
        internal EmailOptEnum Opt;
        public string Title;
        public string Text = string.Empty;
        public int Count;
        public long Created;
        public bool Read;
    }

    public sealed class DayTask
    {
        public int Id;
        public DayTaskEnum Type;
        public int Reward;
        public int Cur;
        public int Max;
        public string Title;
        public string Text;
        public bool Claimed;
    }

    public sealed class ShopItem
    {
        public byte Index;
        public byte Level = 1;
        public string Name;
        public byte IconType;
        public byte Type;
        public string Timer = "长期有效";
        public int Points;
        public string Desc = string.Empty;
    }

    /// <summary>What one user has in the lists.</summary>
    public sealed class UserLists
    {
        public readonly List<Mail> Mails = new List<Mail>();
        public readonly List<DayTask> Tasks = new List<DayTask>();
        public int Draws = 1;
        public readonly List<KeyValuePair<DateTime, PrizeEnum>> Prizes = new List<KeyValuePair<DateTime, PrizeEnum>>();
        /// <summary>Exchanges made: when, the item's name and the points it cost.</summary>
        public readonly List<Tuple<DateTime, string, int>> Exchanges = new List<Tuple<DateTime, string, int>>();
        public DateTime SignedIn = DateTime.MinValue;
        public DateTime Shared = DateTime.MinValue;
        public int NextMail = 1;
    }

    public sealed partial class Server
    {
        /// <summary>The activity rows (the operation type ActivityScroll switches on, and the row's text).</summary>
        public const int ActivityInvite = 1, ActivityShare = 2, ActivitySignIn = 3;
        public int BindReward = 3;
        public int ShareReward = 1;
        public int SignInDraws = 1;

        public readonly List<ShopItem> Shop = new List<ShopItem>
        {
            new ShopItem { Index = 0, Name = "10颗钻石", IconType = 1, Type = 0, Points = 100 },
            new ShopItem { Index = 1, Name = "20颗钻石", IconType = 2, Type = 1, Points = 180 },
            new ShopItem { Index = 2, Name = "50颗钻石", IconType = 3, Type = 2, Points = 400 },
            new ShopItem { Index = 3, Name = "100颗钻石", IconType = 4, Type = 3, Points = 750 },
        };

        /// <summary>The prizes a draw picks from (the wheel's diamonds and phone-credit cards).</summary>
        public readonly List<PrizeEnum> Wheel = new List<PrizeEnum>
        {
            PrizeEnum.kCard1, PrizeEnum.kCard3, PrizeEnum.kCard5, PrizeEnum.kCard10, PrizeEnum.kMobileCard10,
        };

        private static readonly Dictionary<PrizeEnum, string> s_PrizeNames = new Dictionary<PrizeEnum, string>
        {
            { PrizeEnum.kCard1, "1颗钻石" }, { PrizeEnum.kCard3, "3颗钻石" }, { PrizeEnum.kCard5, "5颗钻石" },
            { PrizeEnum.kCard10, "10颗钻石" }, { PrizeEnum.kMobileCard10, "10元话费" }, { PrizeEnum.kMobileCard20, "20元话费" },
            { PrizeEnum.kMobileCard50, "50元话费" }, { PrizeEnum.kMobileCard100, "100元话费" },
        };
        public static string PrizeName(PrizeEnum p) { return s_PrizeNames[p]; }

        private readonly Dictionary<int, UserLists> m_Lists = new Dictionary<int, UserLists>();

        /// <summary>The user's lists, made with the first mails and tasks on first use.</summary>
        public UserLists ListsOf(User u)
        {
            if (m_Lists.TryGetValue(u.Id, out UserLists l)) return l;
            l = new UserLists();
            AddMail(l, EmailTypeEnum.kEmailText, EmailOptEnum.kLook, "欢迎来到欢乐麻将", "祝您游戏愉快，文明游戏，禁止赌博。", 0);
            AddMail(l, EmailTypeEnum.kDiamond, EmailOptEnum.kGet, "新手礼包", string.Empty, 5);
            l.Tasks.Add(new DayTask { Id = 1, Type = DayTaskEnum.kDiamondTask, Reward = 2, Cur = 1, Max = 1, Title = "每日登录", Text = "今日登录游戏，奖励2颗钻石" });
            l.Tasks.Add(new DayTask { Id = 2, Type = DayTaskEnum.kIngetral, Reward = 10, Cur = 0, Max = 3, Title = "对局达人", Text = "今日完成3局游戏，奖励10积分" });
            l.Tasks.Add(new DayTask { Id = 3, Type = DayTaskEnum.kPrizeTask, Reward = 1, Cur = 0, Max = 1, Title = "开房达人", Text = "今日创建1个房间，奖励1次抽奖机会" });
            m_Lists[u.Id] = l;
            return l;
        }

        /// <summary>One more step of the user's daily task of this kind, up to its goal: a finished
        /// round (kIngetral, "完成3局") or a created room (kPrizeTask, "创建1个房间").</summary>
        public void Advance(User u, DayTaskEnum type)
        {
            foreach (DayTask t in ListsOf(u).Tasks) if (t.Type == type && t.Cur < t.Max) t.Cur++;
        }

        private static Mail AddMail(UserLists l, EmailTypeEnum type, EmailOptEnum opt, string title, string text, int count)
        {
            var m = new Mail { Id = l.NextMail++, Type = type, Opt = opt, Title = title, Text = text, Count = count, Created = DateTimeOffset.UtcNow.ToUnixTimeSeconds() };
            l.Mails.Add(m);
            return m;
        }

        partial void ListHandlers()
        {
            m_Handlers[(int)PackageType.kOptGameRoom] = OptGameRoom;
            m_Handlers[(int)PackageType.kOptActivity] = OptActivity;
            m_Handlers[(int)PackageType.kOptEmailMsg] = OptEmail;
        }

        /// <summary>The requests' common head: the user by id and rand number, then the nested packet.</summary>
        private UnSerialize Child(Link link, UnSerialize ar, out User u)
        {
            u = Find(ar.getInt(), ar.getInt());
            var child = new UnSerialize();
            if (u == null || !child.unpackage(ar.getByteString()))
            {
                Error(link, GlobalVariable.ERRORCODE_DATA_NULL);
                return null;
            }
            return child;
        }

        /// <summary>A reply of the given kind carrying the nested packet.</summary>
        private static void Reply(Link link, ClientType kind, Serialize child)
        {
            Serialize s = Packet(kind);
            s.setBytes(child.package());
            link.Send(s);
        }

        private void OptGameRoom(Link link, UnSerialize ar)
        {
            UnSerialize c = Child(link, ar, out User u);
            if (c == null) return;
            UserLists l = ListsOf(u);
            var sub = (OperateChildEnum)c.getInt();
            var r = new Serialize();
            r.setInt((int)sub);
            switch (sub)
            {
                case OperateChildEnum.kBindInviter:
                {
                    int inviter = c.getInt();
                    int refused = u.Inviter != 0 ? GlobalVariable.ERRORCODE_BINDING_NOT_REPEAT
                        : inviter == u.Id ? GlobalVariable.ERRORCODE_BINGDING_SAME
                        : !Users.ContainsKey(inviter) ? GlobalVariable.ERRORCODE_BINDING_NOT_PLAYER : 0;
                    if (refused != 0) { Error(link, refused); return; }
                    u.Inviter = inviter;
                    AddMail(l, EmailTypeEnum.kDiamond, EmailOptEnum.kGet, "绑定邀请人奖励", string.Empty, BindReward);
                    r.setInt(inviter);
                    break;
                }
                case OperateChildEnum.kDayTask:
                    if (!DayTaskReply(link, u, l, (OperateTaskEnum)c.getInt(), c.getInt(), r)) return;
                    break;
                case OperateChildEnum.kGetFreeTaskList:
                    r.setInt(3);
                    ActivityRow(r, ActivityInvite, "邀请好友一起游戏，好友绑定您的ID后双方都有奖励", false);
                    ActivityRow(r, ActivityShare, "分享到朋友圈，每天可获得" + ShareReward + "颗钻石", l.Shared == DateTime.Today);
                    ActivityRow(r, ActivitySignIn, "每日签到，赢取" + SignInDraws + "次抽奖机会", l.SignedIn == DateTime.Today);
                    break;
                case OperateChildEnum.kGetDayTaskList:
                    r.setInt(l.Tasks.Count);
                    foreach (DayTask t in l.Tasks)
                    {
                        r.setInt((int)t.Type);
                        r.setInt(t.Reward);
                        r.setInt(t.Cur);
                        r.setInt(t.Max);
                        r.setString(t.Title);
                        r.setString(t.Text);
                        r.setBool(t.Claimed);
                        r.setInt(t.Id);
                    }
                    break;
                case OperateChildEnum.kGetShopList:
                {
                    var items = new Serialize();
                    items.setInt(Shop.Count);
                    foreach (ShopItem i in Shop)
                    {
                        items.setUChar(i.Index);
                        items.setUChar(i.Level);
                        items.setString(i.Name);
                        items.setUChar(i.IconType);
                        items.setUChar(i.Type);
                        items.setString(i.Timer);
                        items.setInt(i.Points);
                        items.setString(i.Desc);
                    }
                    r.setBytes(items.package());
                    r.setInt(u.Points);
                    break;
                }
                case OperateChildEnum.kGetShopRecordList:
                    r.setInt(l.Exchanges.Count);
                    foreach (var e in l.Exchanges)
                    {
                        r.setLong(new DateTimeOffset(e.Item1).ToUnixTimeSeconds());
                        r.setString(e.Item2);
                        r.setInt(e.Item3);
                    }
                    break;
                case OperateChildEnum.kShop:
                {
                    byte index = c.getUChar();
                    ShopItem item = Shop.Find(i => i.Index == index);
                    if (item == null) { Error(link, GlobalVariable.ERRORCODE_SHOP_ID_NULL); return; }
                    if (u.Points < item.Points) { Error(link, GlobalVariable.ERRORCODE_SHOP_SCORE_LACK); return; }
                    u.Points -= item.Points;
                    l.Exchanges.Add(Tuple.Create(DateTime.Now, item.Name, item.Points));
                    r.setInt(u.Points);
                    r.setString(item.Name);
                    break;
                }
                default:
                    Error(link, GlobalVariable.ERRORCODE_DATA_NULL);
                    return;
            }
            Reply(link, ClientType.kROptGameRoom, r);
        }

        private static void ActivityRow(Serialize r, int opt, string text, bool done)
        {
            r.setInt(opt);
            r.setString(text);
            r.setInt(opt);
            r.setBool(done);
        }

        /// <summary>
        /// A task claim is answered in TaskView.GetItem's layout (kind, task id, amount, new total);
        /// the activities' sign-in and share in ActivityView.GetItem's (kind, row, draws, diamonds, row).
        /// </summary>
        private bool DayTaskReply(Link link, User u, UserLists l, OperateTaskEnum kind, int id, Serialize r)
        {
            switch (kind)
            {
                case OperateTaskEnum.kDayTaskItem:
                {
                    DayTask t = l.Tasks.Find(x => x.Id == id);
                    if (t == null || t.Claimed || t.Cur < t.Max) { Error(link, GlobalVariable.ERRORCODE_ITEM_NULL); return false; }
                    t.Claimed = true;
                    int total = 0;
                    switch (t.Type)
                    {
                        case DayTaskEnum.kDiamondTask:
                        case DayTaskEnum.kSharedTask: total = u.Diamonds += t.Reward; break;
                        case DayTaskEnum.kIngetral: total = u.Points += t.Reward; break;
                        case DayTaskEnum.kPrizeTask: total = l.Draws += t.Reward; break;
                    }
                    r.setInt((int)t.Type);
                    r.setInt(t.Id);
                    r.setInt(t.Reward);
                    r.setInt(total);
                    return true;
                }
                case OperateTaskEnum.kDayTaskSign:
                    if (l.SignedIn == DateTime.Today) { Error(link, GlobalVariable.ERRORCODE_TASK_SIGNIN); return false; }
                    l.SignedIn = DateTime.Today;
                    l.Draws += SignInDraws;
                    r.setInt((int)DayTaskEnum.kPrizeTask);
                    r.setInt(ActivitySignIn);
                    r.setInt(SignInDraws);
                    r.setInt(u.Diamonds);
                    r.setInt(ActivitySignIn);
                    return true;
                case OperateTaskEnum.kSharedFriend:
                    if (l.Shared == DateTime.Today) { Error(link, GlobalVariable.ERRORCODE_ACTIVITY_NULL); return false; }
                    l.Shared = DateTime.Today;
                    u.Diamonds += ShareReward;
                    r.setInt((int)DayTaskEnum.kSharedTask);
                    r.setInt(ActivityShare);
                    r.setInt(0);
                    r.setInt(u.Diamonds);
                    r.setInt(ActivityShare);
                    return true;
            }
            Error(link, GlobalVariable.ERRORCODE_DATA_NULL);
            return false;
        }

        private void OptActivity(Link link, UnSerialize ar)
        {
            UnSerialize c = Child(link, ar, out User u);
            if (c == null) return;
            UserLists l = ListsOf(u);
            var sub = (OperateOptEnum)c.getInt();
            var r = new Serialize();
            r.setInt((int)sub);
            switch (sub)
            {
                case OperateOptEnum.kPrizeCount:
                    r.setInt(l.Draws);
                    break;
                case OperateOptEnum.kPrize:
                {
                    if (l.Draws <= 0) { Error(link, GlobalVariable.ERRORCODE_ACTIVITY_NULL); return; }
                    l.Draws--;
                    PrizeEnum p = Wheel[new Random(Seed + u.Id + l.Prizes.Count).Next(Wheel.Count)];
                    l.Prizes.Add(new KeyValuePair<DateTime, PrizeEnum>(DateTime.Now, p));
                    r.setInt((int)p);
                    r.setInt(l.Draws);
                    if (p <= PrizeEnum.kCard10)
                    {
                        u.Diamonds += int.Parse(PrizeName(p).Substring(0, PrizeName(p).IndexOf('颗')));
                        r.setInt(u.Diamonds);
                    }
                    break;
                }
                case OperateOptEnum.kPrizeListData:
                    r.setInt(l.Prizes.Count);
                    foreach (var p in l.Prizes) r.setString(p.Key.ToString("yyyy-MM-dd HH:mm") + "  " + PrizeName(p.Value));
                    break;
                default:
                    Error(link, GlobalVariable.ERRORCODE_DATA_NULL);
                    return;
            }
            Reply(link, ClientType.kROptActivity, r);
        }

        private void OptEmail(Link link, UnSerialize ar)
        {
            UnSerialize c = Child(link, ar, out User u);
            if (c == null) return;
            UserLists l = ListsOf(u);
            var sub = (OpterateEmailChildEnum)c.getInt();
            var r = new Serialize();
            r.setInt((int)sub);
            switch (sub)
            {
                case OpterateEmailChildEnum.kGetEmailList:
                    r.setInt(l.Mails.Count);
                    foreach (Mail m in l.Mails)
                    {
                        r.setInt((int)m.Type);
                        r.setString(m.Title);
                        r.setLong(m.Created);
                        r.setLong(m.Created + 7 * 24 * 3600);
                        r.setString(m.Text);
                        r.setInt(m.Count);
                        r.setInt((int)m.Opt);
                        r.setInt(m.Id);
                        r.setBool(m.Read);
                    }
                    break;
                case OpterateEmailChildEnum.kGetMailItem:
                {
                    int id = c.getInt();
                    Mail m = l.Mails.Find(x => x.Id == id);
                    if (m == null || m.Read || m.Opt != EmailOptEnum.kGet) { Error(link, GlobalVariable.ERRORCODE_ITEM_NULL); return; }
                    m.Read = true;
                    r.setInt(m.Id);
                    r.setInt((int)m.Type);
                    if (m.Type == EmailTypeEnum.kDiamond)
                    {
                        u.Diamonds += m.Count;
                        r.setInt(m.Count);
                        r.setInt(u.Diamonds);
                    }
                    break;
                }
                default:
                    Error(link, GlobalVariable.ERRORCODE_DATA_NULL);
                    return;
            }
            Reply(link, ClientType.kREmail, r);
        }
    }
}
