/*
 * Builds an announcement list. For each entry in Datas it clones a template list row and a
 * template background picture, names both clones by the entry's iType, and loads the picture's
 * sprite from the hotview_ab asset bundle in a coroutine. Clicking a row selects it through
 * SetCurrentView, which hides the old entry's picture and shows the new one. Clicking the shown
 * picture opens that entry's iActiveurl. Both click paths turn a clone's name back into an index
 * into Datas, so each iType must equal its entry's position in the list.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/*     公告              */
public class AnnouncementScroll : MonoBehaviour
{
    /// <summary>
    /// Index into Datas of the entry now shown. It starts at 0, so the first SetCurrentView call
    /// deselects entry 0 before selecting.
    /// </summary>
    private int CurrentItem;
    public List<AnnouncementData> Datas = new List<AnnouncementData>();
    private GameObject pItem;
    private GameObject pImage;

    void Awake()
    {
        // The templates are found before InstantiateItem runs, because every clone copies them.
        // Datas must already be filled by then and must not be empty, since SetCurrentView(0)
        // indexes Datas[0].
        pItem = transform.Find("Viewport/Content/Item").gameObject;
        pImage = transform.parent.Find("bg/hotbg").gameObject;
        InstantiateItem();
    }
    public void InstantiateItem()
    {
        for (int i = 0; i < Datas.Count; i++)
        {
            Datas[i].item = Instantiate(pItem);
            Datas[i].item.transform.Find("Text").GetComponent<Text>().text = Datas[i].sData;
            Datas[i].item.transform.parent = transform.Find("Viewport/Content");
            Datas[i].item.transform.localScale = new Vector3(1, 1, 1);
            Datas[i].item.name = Datas[i].iType.ToString();
            Datas[i].item.SetActive(true);

            Datas[i].image = Instantiate(pImage);

            SetImageByAb(Datas[i]);
            
            // All pictures share the bg parent, sit at its origin and start hidden; only the
            // selected one is later shown.
            Datas[i].image.transform.parent = transform.parent.Find("bg");
            Datas[i].image.transform.localScale = new Vector3(1, 1, 1);
            Datas[i].image.transform.localPosition = new Vector3(0, 0, 0);
            Datas[i].image.name = Datas[i].iType.ToString();
            Datas[i].image.SetActive(false);
        }
        DatasAddListener();
        SetCurrentView(0);
    }

    private void SetImageByAb(AnnouncementData data)
    {
        StartCoroutine(LoadAndSet(data));
    }

    IEnumerator LoadAndSet(AnnouncementData data)
    {
        AssetBundles.AssetBundleLoadAssetOperation request = AssetBundles.AssetBundleManager.LoadAssetAsync("hotview_ab", data.iImage, typeof(Sprite));
        // With a null bundle request the coroutine ends early, and the picture keeps the
        // template's sprite.
        if (request == null)
            yield break;
        yield return StartCoroutine(request);
        data.image.GetComponent<Image>().overrideSprite = request.GetAsset<Sprite>();
    }
    private void DatasAddListener()
    {
        foreach (AnnouncementData data in Datas)
        {
            GameObject objItem = data.item;
			Button btnItem = objItem.GetComponent<Button> ();
			btnItem.onClick.AddListener(()=>{
				ItemOnclick (objItem);
			});

			GameObject objImage = data.image;
			Button btnImage = objImage.GetComponent<Button> ();
			btnImage.onClick.AddListener(()=>{
				ImageOnclick (objImage);
			});
        }
    }
    private void SetCurrentView(int index)
    {
        // SetDataActive first greys the old row, and the next line then overwrites that colour
        // with orange (234, 83, 0). The new row likewise ends up white rather than the black
        // SetDataActive sets.
        SetDataActive(Datas[CurrentItem], false);

        Datas[CurrentItem].item.transform.Find("Text").GetComponent<Text>().color = new Color32(234, 83, 0, 255);
        SetDataActive(Datas[index], true);

        Datas[index].item.transform.Find("Text").GetComponent<Text>().color = Color.white;

        CurrentItem = index;
    }

    private void ItemOnclick(GameObject data)
    {
        // The row's name is its iType, parsed back as the index; for example, a row named "2"
        // selects Datas[2].
        SetCurrentView(int.Parse(data.name));
    }

    private void ImageOnclick(GameObject data)
    {
        Application.OpenURL(Datas[int.Parse(data.name)].iActiveurl);
    }

    private void SetDataActive(AnnouncementData data, bool isActive)
    {
        Transform pTransform = data.item.transform;

        pTransform.Find("Image").gameObject.SetActive(isActive);

        pTransform.Find("Text").GetComponent<Text>().color = isActive ? Color.black : Color.gray;

        data.image.SetActive(isActive);
    }
}

public class Announcementview:MonoBehaviour{
	void Start(){
		GameObject obj_btnClose = gameObject.transform.Find ("btnClose").gameObject;
		Button btnClose = obj_btnClose.GetComponent<Button> ();
        // The close button destroys the whole announcement view object, not just the button.
        btnClose.onClick.AddListener(() => {
            Destroy(gameObject);
        });
	}
}
