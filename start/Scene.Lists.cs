// Unity's part for the lobby's list views (bind inviter, mail, activities, tasks, lottery, score
// mall): the scripts their prefabs carry, the children they hold hidden until the code shows them,
// and the slogan counts the share cards of the activeshare_ab bundle hold in their hidden texts.
using EngineHost;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene
{
    static partial void ListPrefabs()
    {
        PrefabTable.Register("Prefab/hall/BindView", typeof(BindView));
        PrefabTable.Register("Prefab/EmailView", typeof(EmailView));
        PrefabTable.Register("Prefab/ActivityView", typeof(ActivityView));
        PrefabTable.Register("Prefab/TaskView", typeof(TaskView));
        PrefabTable.Hide("Prefab/PrizeView/PrizeRule");
        // The score mall opens on its exchange list; its tab button leads to the records.
        PrefabTable.Hide("Prefab/ScoreMall/ScoreMallView/Record");
        PrefabTable.Hide("Prefab/ScoreMall/ScoreMallView/bg/btnNccgRay");
        // Activityshare picks slogan sN / iN (1..count) by the count in these texts; three each.
        foreach (string card in new[] { "ActivityShare", "ActivityInvite" })
        {
            GameObject view = AssetBundles.AssetBundleManager.LoadAssetAsync("activeshare_ab", card, typeof(GameObject)).GetAsset<GameObject>();
            view.transform.Find("sharedata").GetComponent<Text>().text = "3";
            view.transform.Find("invitedata").GetComponent<Text>().text = "3";
        }
    }
}
