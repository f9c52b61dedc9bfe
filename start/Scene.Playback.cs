// Unity's part for playback: the replay view is the desk's layout (its start animations' scripts,
// the content the table and the round's end reach by index) where every seat's hand tile and drawn
// tile hold their face, wild mark and index; its control bar holds the speed, play, pause and close
// buttons (play hidden: the replay starts playing) before the speed text.
using EngineHost;
using UnityEngine;

public static partial class Scene
{
    static partial void PlaybackPrefabs()
    {
        const string view = "Prefab/view/DesktopPlaybackView";
        PrefabTable.Register(view, typeof(GameStart), typeof(GameStartNCHTYX), typeof(GameStartTYSG));
        foreach (string b in new[] { "speedBtn", "playBtn", "pauseBtn", "closeBtn" }) PrefabTable.Register(view + "/PlayerBg/buttons/" + b);
        PrefabTable.Register(view + "/PlayerBg/speed");
        PrefabTable.Hide(view + "/PlayerBg/buttons/playBtn");
        GameObject desk = Resources.Load<GameObject>(view);
        TableScene(desk);
        RoundScene(desk);
        for (int i = 1; i < 4; i++)
        {
            Children(desk, "Player" + i + "/cards/item0", "face", "pick", "index");
            Children(desk, "Player" + i + "/cardIn", "face", "pick", "index");
        }
    }
}
