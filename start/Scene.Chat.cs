// Unity's part for chat and props: the player card's prop buttons with the children UserInfoView
// reaches by index (0 the greyed-out overlay, 1 the picture, 2 the price), the desk's voice button
// (YayaSound, pressed and released through an EventTrigger), and the thrown props' animated child,
// which removes the prop three seconds after it appears.
using EngineHost;
using UnityEngine;
using UnityEngine.EventSystems;

public static partial class Scene
{
    static partial void ChatPrefabs()
    {
        foreach (string prop in new[] { "biaoqing_bomb", "biaoqing_flower", "biaoqing_egg", "biaoqing_ring" })
            PrefabTable.Register("SpecialEffect/prop/" + prop + "/" + prop + " 1", typeof(DestorySelf));
    }

    static partial void ChatScene(GameObject card, GameObject desk)
    {
        foreach (string prop in new[] { "bomb", "flower", "egg", "ring" })
            foreach (string child in new[] { "disable", "image", "text" }) card.transform.Find(prop + "/" + child);
        GameObject voice = desk.transform.Find("YataSoundLayerV").gameObject;
        YayaSound sound = voice.AddComponent<YayaSound>();
        EventTrigger trigger = voice.AddComponent<EventTrigger>();
        var down = new EventTrigger.Entry { eventID = EventTriggerType.PointerDown };
        down.callback.AddListener(sound.Down);
        var up = new EventTrigger.Entry { eventID = EventTriggerType.PointerUp };
        up.callback.AddListener(sound.Up);
        trigger.triggers.Add(down);
        trigger.triggers.Add(up);
    }
}
