// Unity's part for the table: the desk (a scene view) with the children its code reaches by index
// (a hand tile's face, wild mark and index text; a discard's pointer; the tiles of a set and of a
// claim choice), the templates it holds hidden, and DragCard on the player's own tiles.
using EngineHost;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene
{
    static partial void TablePrefabs()
    {
        // The gui start animation's tiles and caption fade through their CanvasGroups.
        foreach (string n in new[] { "up_left", "up_right", "show_text" })
            PrefabTable.Register("Prefab/Anime/ghostAnime/" + n, typeof(CanvasGroup));
    }

    private static void Children(GameObject desk, string path, params string[] names)
    {
        foreach (string n in names) desk.transform.Find(path + "/" + n);
    }

    static partial void TableScene(GameObject desk)
    {
        // The player's hand tile and drawn tile: child 0 the face, 1 the wild mark, 2 the tile's index.
        Children(desk, "Player0/cards/item0", "face", "pick", "index");
        Children(desk, "Player0/cardIn", "face", "pick", "index");
        desk.transform.Find("Player0/cards/item0").gameObject.AddComponent<DragCard>();
        desk.transform.Find("Player0/cardIn").gameObject.AddComponent<DragCard>();
        for (int i = 0; i < 4; i++)
        {
            string p = "Player" + i;
            // A discard: child 0 the pointer, child 1 a mark kept hidden.
            Children(desk, p + "/carout1/item", "pointer", "mark");
            desk.transform.Find(p + "/carout1/item").gameObject.SetActive(false);
            // The set templates: chi/peng, each tile holding its index text (a chi set keeps the template's
            // -1, no tile: a gang added onto a peng finds the peng by these texts), exposed and concealed gang.
            foreach (string n in new[] { "0", "1", "2" }) desk.transform.Find(p + "/cardsOut/et/" + n + "/index").GetComponent<Text>().text = "-1";
            Children(desk, p + "/cardsOut/bar1", "0", "1", "2", "3");
            Children(desk, p + "/cardsOut/bar2", "0", "1", "2", "3");
            foreach (string n in new[] { "et", "bar1", "bar2" }) desk.transform.Find(p + "/cardsOut/" + n).gameObject.SetActive(false);
            // The claim effect and the chat bubble show when the code shows them.
            desk.transform.Find(p + "/Effect").gameObject.SetActive(false);
            desk.transform.Find(p + "/sound").gameObject.SetActive(false);
        }
        // The rows of the chi chooser and the gang chooser: three and four tiles.
        Children(desk, "optTip/et", "0", "1", "2");
        Children(desk, "optTip/bar", "0", "1", "2", "3");
        desk.transform.Find("optTip/et").gameObject.SetActive(false);
        desk.transform.Find("optTip/bar").gameObject.SetActive(false);
        // The dice and the start animations' tiles and captions (they fade through CanvasGroups).
        desk.transform.Find("shaizi").gameObject.SetActive(false);
        foreach (string anim in new[] { "up_pick", "up_pickTYSG" })
        {
            foreach (string n in new[] { "up_left", "up_right", "down_left", "show_text", "show_down_text" })
                desk.transform.Find(anim + "/" + n).gameObject.AddComponent<CanvasGroup>();
            desk.transform.Find(anim).gameObject.SetActive(false);
        }
    }
}
