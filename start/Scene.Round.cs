// Unity's part for the end of a round and of a room: the result views' set templates with the
// tiles the code reaches by index, the final result's scripts and its scroll lists' content (the
// inspector's reference), the table's settings panel, the end animations' scripts, the share pages
// of the pageshare_ab bundle, and on the desk the shown hands' tile with its wild mark (child 0).
using EngineHost;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene
{
    static partial void RoundPrefabs()
    {
        // Chi/peng templates hold three tiles, gang templates four; each is cloned per set.
        foreach (string view in new[] { "SingleResult", "SingleResultGZ", "SingleResultHTYX", "SingleResultTYSG", "SingleResultJABJ", "View/SingleResult1" })
        {
            foreach (string n in new[] { "0", "1", "2" }) PrefabTable.Register("Prefab/" + view + "/cards/et/" + n);
            foreach (string n in new[] { "0", "1", "2", "3" })
            {
                PrefabTable.Register("Prefab/" + view + "/cards/bar1/" + n);
                PrefabTable.Register("Prefab/" + view + "/cards/bar2/" + n);
            }
        }
        PrefabTable.Register("Prefab/ConfigView", typeof(SetMenuView));
        PrefabTable.Register("Prefab/Anime/WinCartoon", typeof(BirdWinCartoon));
        PrefabTable.Register("Prefab/Anime/Down_pickBao", typeof(DownPickAnimation));
        PrefabTable.Register("Prefab/ResultView2", typeof(ResultCountView));
        GameObject result = Resources.Load<GameObject>("Prefab/ResultView2");
        for (int i = 0; i < 4; i++)
        {
            Transform scroll = result.transform.Find("Player" + i + "/scroll");
            scroll.gameObject.AddComponent<ScrollRect>().content = (RectTransform)scroll.Find("Viewport/Content");
        }

        PrefabTable.Register("pageshare_ab/AllResultWindow", typeof(AllResultWindow));
        PrefabTable.Register("pageshare_ab/PageShareWindow", typeof(PageShareWindow));
        const string cards = "pageshare_ab/PageShareWindow/InfoImg/CardBg/cards/";
        foreach (string n in new[] { "0", "1", "2" }) PrefabTable.Register(cards + "et/" + n);
        foreach (string n in new[] { "0", "1", "2", "3" })
        {
            PrefabTable.Register(cards + "bar1/" + n);
            PrefabTable.Register(cards + "bar2/" + n);
        }
        foreach (string n in new[] { "et", "bar1", "bar2", "cards/card" }) PrefabTable.Hide(cards + n);
    }

    static partial void RoundScene(GameObject desk)
    {
        for (int i = 0; i < 4; i++)
        {
            desk.transform.Find("Player" + i + "/cardsEx/item0/pick");
            desk.transform.Find("Player" + i + "/cardsEx/item0").gameObject.SetActive(false);
            desk.transform.Find("Player" + i + "/cardsEx").gameObject.SetActive(false);
        }
    }
}
