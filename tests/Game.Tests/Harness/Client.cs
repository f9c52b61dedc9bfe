using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The program as a player runs it: the start's scene on the engine stand-in, in a load context of
/// its own so that every test starts the game afresh, driven through the console screen.
/// </summary>
public sealed class Client
{
    private sealed class Context : AssemblyLoadContext
    {
        private readonly string m_Dir;
        public Context(string dir) { m_Dir = dir; }
        protected override Assembly Load(AssemblyName name)
        {
            string path = Path.Combine(m_Dir, name.Name + ".dll");
            bool own = name.Name == "Engine" || name.Name == "Game" || name.Name == "Start" || name.Name == "LitJson";
            return own && File.Exists(path) ? LoadFromAssemblyPath(path) : null;
        }
    }

    private readonly Assembly m_Engine, m_Game;
    private readonly MethodInfo m_Execute;
    private readonly StringWriter m_Log = new StringWriter();
    public readonly string DataFolder;

    public Client(string dataFolder = null)
    {
        DataFolder = dataFolder ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        var context = new Context(AppContext.BaseDirectory);
        m_Engine = context.LoadFromAssemblyName(new AssemblyName("Engine"));
        m_Game = context.LoadFromAssemblyName(new AssemblyName("Game"));
        Assembly start = context.LoadFromAssemblyName(new AssemblyName("Start"));
        m_Engine.GetType("UnityEngine.Debug").GetField("Out").SetValue(null, TextWriter.Synchronized(m_Log));
        start.GetType("Scene").GetMethod("Build").Invoke(null, new object[] { "127.0.0.1", DataFolder });
        m_Execute = m_Engine.GetType("EngineHost.ConsoleScreen").GetMethod("Execute");
    }

    public string Log { get { return m_Log.ToString(); } }

    /// <summary>A WeChat login from the start (terms toggle on, login button), up to the lobby.</summary>
    public static Client Weixin(string dataFolder = null)
    {
        var c = new Client(dataFolder);
        c.WaitFor("login-check");
        c.Click("LoginView(Clone)/buttons/login-check");
        c.Click("LoginView(Clone)/buttons/login-btn");
        c.WaitFor("mainRoomAmount", path: "MainRoomView");
        c.Wait(0.5);
        return c;
    }

    /// <summary>From the lobby, joins the room by its number on the keypad.</summary>
    public void JoinRoom(int room)
    {
        Click("MainRoomView/mainRoomJoin");
        WaitFor("Close", path: "JoinRoomView");
        foreach (char k in room.ToString()) Click("JoinRoomView/" + k);
    }

    /// <summary>From the lobby, creates the default room of the list (the bots fill it).</summary>
    public void CreateRoom()
    {
        Click("MainRoomView/mainRoomCreateRoom");
        WaitFor("CreateRoomView0", path: "CR(Clone)");
        Click("CR(Clone)/CeatRoomBtnCreat");
    }

    /// <summary>A WeChat login, then the default room created and its first hand dealt (the turn clock runs).</summary>
    public static Client Seated()
    {
        Client c = Weixin();
        c.CreateRoom();
        c.WaitFor("Clock \"", 15, "DeskTopView");
        return c;
    }

    /// <summary>A guest login from the start (the server must offer guest mode), up to the lobby.</summary>
    public static Client Guest()
    {
        var c = new Client();
        c.WaitFor("guest-btn");
        c.Click("LoginView(Clone)/buttons/guest-btn");
        c.WaitFor("mainRoomUserName", path: "MainRoomView");
        c.Wait(0.5);
        return c;
    }

    public string Do(string line) { return (string)m_Execute.Invoke(null, new object[] { line }); }
    public string Show(string path = "") { return Do("show " + path); }
    public void Click(string path) { Assert.Equal(string.Empty, Do("click " + path)); }
    public void Wait(double seconds) { Do("wait " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture)); }

    /// <summary>Lets frames run until the screen shows the text; fails with the screen and the log.</summary>
    public string WaitFor(string text, double seconds = 10, string path = "")
    {
        return WaitUntil(screen => screen.Contains(text), "no \"" + text + "\"", seconds, path);
    }

    /// <summary>Lets frames run until the text is gone from the screen.</summary>
    public string WaitGone(string text, double seconds = 10, string path = "")
    {
        return WaitUntil(screen => !screen.Contains(text), "still \"" + text + "\"", seconds, path);
    }

    private string WaitUntil(Func<string, bool> done, string failure, double seconds, string path)
    {
        var clock = Stopwatch.StartNew();
        string screen;
        while (!done(screen = Show(path)))
        {
            if (clock.Elapsed.TotalSeconds > seconds) Assert.Fail(failure + " at " + path + ", on the screen:\n" + Show() + "\nlog:\n" + Log);
            Wait(0.1);
        }
        return screen;
    }

    /// <summary>A static field or property of the engine or the game, e.g. ("GlobalVariable", "m_iPlayer").</summary>
    public object Static(string type, string member)
    {
        Type t = m_Game.GetType(type) ?? m_Engine.GetType(type);
        const BindingFlags all = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        FieldInfo f = t.GetField(member, all);
        return f != null ? f.GetValue(null) : t.GetProperty(member, all).GetValue(null);
    }

    /// <summary>Exceptions the game's scripts threw so far.</summary>
    public int Errors { get { return ((System.Collections.ICollection)Static("EngineHost.Loop", "Errors")).Count; } }
}
