/*
 * Base for popups built from an "Image" child that holds a "close" child. Start makes the image
 * call OnClick, makes close destroy the popup, then calls Init. Update calls Logic every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;



public class DynPopLayer : MonoBehaviour
{

    protected Image m_pImage;

    protected GameObject pObjClose;

    protected string s_UrlImage = string.Empty;

    // Use this for initialization
    void Start()
    {
        GameObject pBg = gameObject.transform.Find("Image").gameObject;
        m_pImage = pBg.GetComponent<Image>();

        Button pBgButton = pBg.AddComponent<Button>();
        pBgButton.onClick.AddListener(() =>
        {
            OnClick();
        });

        pObjClose = pBg.transform.Find("close").gameObject;
        Button pButton = pObjClose.AddComponent<Button>();
        pButton.onClick.AddListener(() =>
        {
            Destroy(gameObject);
        });

        // Runs last, so subclasses can already use m_pImage and pObjClose.
        Init();
    }

    // Update is called once per frame
    void Update()
    {
        Logic();
    }

    

    protected virtual void Init()
    {
    }

    protected virtual void OnClick()
    {
    }

    protected virtual void Logic()
    {
    }

}
