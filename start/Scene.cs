// Unity's part: what the game's scene holds (the main camera with Global and the components the
// code fetches from it, the EventSystem, the views Global's inspector fields name) and which
// scripts sit on which prefab path, where the code needs a script before anything asks for it.
using System;
using System.IO;
using EngineHost;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scene
{
    /// <summary>The scripts each prefab path carries.</summary>
    public static void RegisterPrefabs()
    {
        PrefabTable.Register("Prefab/LoginView", typeof(loginView));
        PrefabTable.Register("Prefab/LoginView/buttons/login-check", typeof(Toggle));
        PrefabTable.Register("Prefab/LoginView/LiscenseView", typeof(LiscenseView));
        PrefabTable.Hide("Prefab/LoginView/LiscenseView");
        LobbyPrefabs();
        ListPrefabs();
        RoomPrefabs();
        TablePrefabs();
        RoundPrefabs();
        ChatPrefabs();
        PlaybackPrefabs();
    }

    // Each part of the game registers its own prefabs in a file of its own.
    static partial void LobbyPrefabs();
    static partial void ListPrefabs();
    static partial void RoomPrefabs();
    static partial void TablePrefabs();
    static partial void RoundPrefabs();
    static partial void ChatPrefabs();
    static partial void PlaybackPrefabs();
    // The desk's own content (a scene view): what the table's code reaches by index or input.
    static partial void TableScene(GameObject desk);
    // The player card's and the desk's content the chat and prop code reaches by index or presses.
    static partial void ChatScene(GameObject card, GameObject desk);
    // The desk's content the round's end reaches by index (the hands shown).
    static partial void RoundScene(GameObject desk);

    private static GameObject View(string name, params Type[] scripts)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        foreach (Type t in scripts) go.AddComponent(t);
        return go;
    }

    /// <summary>Builds the scene with the server address and data folder of this run.</summary>
    public static Global Build(string server, string dataFolder)
    {
        Application.persistentDataPath = dataFolder;
        Directory.CreateDirectory(dataFolder);
        linkGame.ServerIP = server;
        RegisterPrefabs();

        var es = new GameObject("EventSystem");
        EventSystem.current = es.AddComponent<EventSystem>();

        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.SetActive(false);
        camera.AddComponent<Camera>();
        // One WeChat component under both names: com.msnow.MsWeChat is a com.solrevan.MsWeChat.
        camera.AddComponent<com.msnow.MsWeChat>();
        camera.AddComponent<ShareTools>();
        camera.AddComponent<YayaSoundMgr>();
        camera.AddComponent<com.solrevan.SolrevanApp>();
        Global global = camera.AddComponent<Global>();
        global.MainRoomView = View("MainRoomView", typeof(MainRoom));
        global.DeskTopView = View("DeskTopView", typeof(GameDesktop), typeof(GameStart), typeof(GameStartNCHTYX),
            typeof(GameStartTYSG), typeof(GameEnd), typeof(GameEndNCHTYX), typeof(GameEndNCTYSG), typeof(GameEndGZ));
        global.JoinRoomView = View("JoinRoomView", typeof(JoinRoom));
        global.UserInfoMenuView = View("UserInfoMenuView", typeof(UserInfoView));
        global.JiesanRoom = View("JiesanRoom");
        global.ChatView = View("ChatView", typeof(ChatView));
        global.ErrorView = View("ErrorView");
        global.NoticeView = View("NoticeView", typeof(NoticeView));
        global.LoadingView = View("LoadingView", typeof(LoadingTrun), typeof(AutoHide));
        global.ToastNoticeView = View("ToastNoticeView", typeof(ToastNoticeView));
        TableScene(global.DeskTopView);
        ChatScene(global.UserInfoMenuView, global.DeskTopView);
        RoundScene(global.DeskTopView);
        camera.SetActive(true);
        return global;
    }
}
