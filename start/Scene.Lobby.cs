// Unity's part for the lobby's own views: the scripts their prefabs carry, the children the code
// counts (help tabs), the complaint form's fields, and the hot-update bundle's announcement panel
// with its entries.
using EngineHost;

public static partial class Scene
{
    static partial void LobbyPrefabs()
    {
        PrefabTable.Register("Prefab/ConfigViewEX", typeof(SetMenuView));
        PrefabTable.Register("Prefab/hall/BuyMenuView", typeof(CloseFunc));
        PrefabTable.Register("Prefab/hall/HelpView", typeof(HelpMenuView));
        // The five tabs HelpMenuView takes by index, each with its highlight (child 0) and label (child 1).
        foreach (string tab in new[] { "SCBJ", "GZCG", "NCCG", "SCCG", "SCDP" })
        {
            PrefabTable.Register("Prefab/hall/HelpView/ScrollRect/Viewport/Grid/" + tab + "/select");
            PrefabTable.Register("Prefab/hall/HelpView/ScrollRect/Viewport/Grid/" + tab + "/Text");
        }
        // The complaint form's four input fields, there before its OK looks them up.
        foreach (string field in new[] { "name", "cardID", "mobel", "address" })
            PrefabTable.Register("Prefab/PopView/ExPlayView/" + field + "/0", typeof(UnityEngine.UI.InputField));
        PrefabTable.Register("hotview_ab/Announcement", typeof(HotView), typeof(Announcementview));
        PrefabTable.Register("hotview_ab/Announcement/AnnouncementScroll", typeof(AnnouncementScroll));
        PrefabTable.Hide("hotview_ab/Announcement/AnnouncementScroll/Viewport/Content/Item");
        PrefabTable.Hide("hotview_ab/Announcement/bg/hotbg");
        // The entries the panel's inspector holds: one tab each, iType being its place in the list.
        UnityEngine.GameObject announcement = AssetBundles.AssetBundleManager.LoadAssetAsync("hotview_ab", "Announcement", typeof(UnityEngine.GameObject)).GetAsset<UnityEngine.GameObject>();
        announcement.transform.Find("AnnouncementScroll").GetComponent<AnnouncementScroll>().Datas.AddRange(new[]
        {
            new AnnouncementData { iType = 0, sData = "福利活动", iImage = "fuli", iActiveurl = "http://" + GlobalVariable.WEB_URL },
            new AnnouncementData { iType = 1, sData = "游戏公告", iImage = "notice", iActiveurl = "http://" + GlobalVariable.WEB_URL },
        });
    }
}
