// The rooms' prefabs: the create-room screen (its script, and the children of a game-list item
// that CreateRoomScroll reaches by index) and the waiting room's rules-panel open button, hidden
// until the panel is closed.
using EngineHost;

public static partial class Scene
{
    static partial void RoomPrefabs()
    {
        PrefabTable.Register("Prefab/hall/CR", typeof(CreateRoom));
        const string item = "Prefab/hall/CR/ScrollView/Viewport/Content/Item/";
        // CreateRoomScroll: child 2 the selected mark, 3 the name, 4 the button, 6 and 7 the free tags.
        foreach (string child in new[] { "bg", "frame", "select", "name", "btn", "icon", "free", "timefree" })
            PrefabTable.Register(item + child);
        PrefabTable.Hide(item + "select");
        PrefabTable.Hide(item + "free");
        PrefabTable.Hide(item + "timefree");
        PrefabTable.Hide("Prefab/WaitView/PlayTypeOpenBtn");
    }
}
