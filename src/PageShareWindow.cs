/*
 * Builds a share card for a winning hand, captures it as a JPG and hands the file to the share
 * context. Awake runs Init, which caches the child UI parts, the meld and tile prefabs and the
 * button handlers. RefreshUI then fills the card from a PageShareData: background, slogan and QR
 * images, special tiles, the winner's avatar and name, the win type, and the melds and hand
 * through RefreshCard. The single-share button sets the share index, measures the info panel in
 * screen pixels and starts a coroutine. That coroutine reads those pixels at the end of a frame,
 * writes the file, destroys the window and shares the image.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class PageShareWindow : MonoBehaviour {
	private Canvas m_Canvas;
	private Image m_InfoBg;
	private Image m_PlayIcon;
	private Text m_PlayName;
	private GameObject m_Card;
	private GameObject m_Cards;
	private Text m_CardText;
	private Image m_QRcode;
	private Button m_SingleBtn;
	private Button m_CancelBtn;
	private Image m_Slogan;
	private Text SpecialCardType;
	private Image SpecialCard;
	private Image SpecialCard1;

	private GameObject ChiPrefab;
	private GameObject GangPrefab;
	private GameObject AnGangPrefab;
	private GameObject CardPrefab;
	

	/// <summary>
	/// Every lookup is a fixed child path, so renaming any of these children in the prefab breaks
	/// Init.
	/// </summary>
	void Init()
	{
		m_Canvas = transform.GetComponent<Canvas>();
		m_InfoBg = transform.Find("InfoImg").GetComponent<Image>();
		m_PlayIcon = m_InfoBg.transform.Find("winningIcon").GetComponent<Image>();
		m_PlayName = m_InfoBg.transform.Find("winningId").GetComponent<Text>();
		m_Card = m_InfoBg.transform.Find("CardBg/cards").gameObject;
		m_Cards = m_InfoBg.transform.Find("CardBg/cards/cards").gameObject;
		m_CardText = m_InfoBg.transform.Find("CardBg/TextWinningType").GetComponent<Text>();
		m_QRcode = m_InfoBg.transform.Find("QRcode").GetComponent<Image>();
		m_SingleBtn = transform.Find("SingleBtn").GetComponent<Button>();
		m_CancelBtn = transform.Find("CancelBtn").GetComponent<Button>();
		m_Slogan = m_InfoBg.transform.Find("ImageSlogan").GetComponent<Image>();
		
		// These template objects stay inactive in the hierarchy; Clone copies them and the copies
		// are switched on.
		ChiPrefab = m_Card.transform.Find("et").gameObject;
		GangPrefab = m_Card.transform.Find("bar1").gameObject;
		AnGangPrefab = m_Card.transform.Find("bar2").gameObject;
		CardPrefab = m_Cards.transform.Find("card").gameObject;

		SpecialCardType = m_InfoBg.transform.Find("SpecialCard/SpecialCardType").GetComponent<Text>();
		SpecialCard = m_InfoBg.transform.Find("SpecialCard/Card").GetComponent<Image>();
		SpecialCard1 = m_InfoBg.transform.Find("SpecialCard/Card1").GetComponent<Image>();
		// Each child of the concealed-bar template starts with the same image, CardPath plus 35;
		// AddAnGang later replaces only child 3 with the real tile.
		for(int i = 0; i < AnGangPrefab.transform.childCount; i++)
			ImageUtils.ChangeImageFromFile(AnGangPrefab.transform.GetChild(i).gameObject,GlobalVariable.CardPath + 35);

		// Without a camera the canvas cannot be converted to screen space, so Screenshot's
		// position maths would have nothing to work from.
		if (m_Canvas.worldCamera == null)
			m_Canvas.worldCamera = Camera.main;

		m_SingleBtn.onClick.AddListener(()=>{
			Global.pSoundManager.PlaySound("Sound/btn-click");
			OnSingleBtnClick();
		});
		// Cancel closes the window without sharing.
		m_CancelBtn.onClick.AddListener(()=>{
			Global.pSoundManager.PlaySound("Sound/btn-click");
			Destroy(gameObject);
		});
	}
	
	/// <summary>
	/// Background, slogan and QR code are replaced only when the data supplies them; otherwise the
	/// prefab's own sprites stay.
	/// </summary>
	public void RefreshUI(PageShareData data)
	{
		if (data.BgImage != null)
			m_InfoBg.sprite = data.BgImage;
		
		if (data.SloganImage != null)
			m_Slogan.sprite = data.SloganImage;
		
		if (data.QRCode != null)
			m_QRcode.sprite = data.QRCode;

		// Type 0 or an unlisted value leaves the label as it is in the prefab.
		switch (data.SpecialCardType) {
		default:
			break;
		case 1: // 上精;
			SpecialCardType.text = "上精 ";
			break;
		case 2: // 宝
			SpecialCardType.text = "宝 ";
			break;
		case 3: // 鬼
			SpecialCardType.text = "鬼 ";
			break;
		}

		// With SpecialCardCount 1 only the first special tile's parent is shown; with 2 or more
		// both are.
		if (data.SpecialCardType != 0) {
			string resPath = GlobalVariable.CardPath;
			if (data.SpecialCardCount != 0) {
				// The sprite number is the card index divided by 4, plus 1, so card 13 loads
				// CardPath + "4" and indices 12 to 15 share one sprite.
				Sprite sprite = Resources.Load (resPath + ((data.SpecialCard [0] >> 2) + 1).ToString(),typeof(Sprite)) as Sprite;
				SpecialCard.sprite = sprite;
				SpecialCard.transform.parent.gameObject.SetActive (true);
			}
			if (data.SpecialCardCount > 1) {
				Sprite sprite = Resources.Load (resPath + ((data.SpecialCard [1] >> 2) + 1).ToString(),typeof(Sprite)) as Sprite;
				SpecialCard1.sprite = sprite;
				SpecialCard1.transform.parent.gameObject.SetActive (true);
			}
		}

		// The avatar and name come from the ShareTools component on the object tagged MainCamera,
		// looked up by the local player's converted seat.
		GameObject go = GameObject.FindWithTag ("MainCamera");
		ShareTools st = go.GetComponent<ShareTools>();
		IWeixinData wx = st.getWx ();
		WeixinData wd = wx.GetData(PlayerDirection.ConverPlayer(GlobalVariable.m_iPlayer));
		if (wd != null) 
		{
			if (wd.icon != null)
			{
				m_PlayIcon.sprite = wd.icon;
			}
			if (!string.IsNullOrEmpty(wd.sName))
			{
				m_PlayName.text = wd.sName;
			}
		} 
		// The win-type label shows WinType's ToString text.
		m_CardText.text = data.WinType.ToString();

		RefreshCard (data.CardList,data.Cards);
	}

	/// <summary>
	/// Melds are cloned first, each as a child of m_Card, followed by the hand tiles inside
	/// m_Cards.
	/// </summary>
	private void RefreshCard(List<KeyValuePair<SingleWinning.CardTypeEnum, int[]>> cardList, List<byte> cards)
	{
		for (int i = 0; i < cardList.Count; i++) {
			KeyValuePair<SingleWinning.CardTypeEnum, int[]>	card = cardList[i];
			switch (card.Key) {
			case SingleWinning.CardTypeEnum.kCTEat:
			// Chows and pungs share one template, filled tile by tile.
			case SingleWinning.CardTypeEnum.kCTTouch:
				AddChiPeng(card.Value);
				break;
			case SingleWinning.CardTypeEnum.kCTBar1:
				AddGang(card.Value);
				break;
			case SingleWinning.CardTypeEnum.kCTBar2:
				AddAnGang(card.Value);
				break;
			default:
				break;
			}
		}

		foreach (byte b in cards) 
		{
			AddCard(b);
		}

		// m_Cards is a child of m_Card, so moving it last puts the hand after all the meld copies
		// that were added beside it.
		m_Cards.transform.SetAsLastSibling();
	}

	private void AddChiPeng(int[] card)
	{
		// The clone's children are filled in order, so the template needs at least as many child
		// Images as the array has cards.
		GameObject card_go = Clone(ChiPrefab, m_Card.transform);
		string resPath = GlobalVariable.CardPath;
		for (int i = 0; i < card.Length; i++) {
			Sprite sprite = Resources.Load (resPath + ((card [i] >> 2) + 1).ToString(),typeof(Sprite)) as Sprite;
			card_go.transform.GetChild(i).GetComponent<Image>().sprite = sprite;
		}
		card_go.SetActive (true);
	}
	
	private void AddGang(int[] card) {
		// A bar array whose length is not a multiple of 4 adds nothing; a 3-card array, for
		// example, is skipped.
		if (card.Length % 4 != 0)
			return;

		GameObject card_go = Clone(GangPrefab, m_Card.transform);
		string resPath = GlobalVariable.CardPath;
		for (int i = 0; i < card.Length; i++) {
			Sprite sprite = Resources.Load (resPath + ((card [i] >> 2) + 1).ToString(),typeof(Sprite)) as Sprite;
			card_go.transform.GetChild(i).GetComponent<Image>().sprite = sprite;
		}
		card_go.SetActive (true);
	}
	
	private void AddAnGang(int[] card) {
		if (card.Length % 4 != 0)
			return;
		GameObject card_go = Clone(AnGangPrefab, m_Card.transform);
		string resPath = GlobalVariable.CardPath;
		// Only card[0] is read, and only child 3 gets its face.
		Sprite sprite = Resources.Load (resPath + ((card [0] >> 2) + 1).ToString(),typeof(Sprite)) as Sprite;
		card_go.transform.GetChild(3).GetComponent<Image>().sprite = sprite;
		card_go.SetActive (true);
	}

	private void AddCard(int iCardIndex)
	{
        GameObject card_go = Clone(CardPrefab, m_Cards.transform);
		// An index of -1 keeps the template's own sprite.
		if(iCardIndex != -1)
		{
			// Unlike the melds, hand tiles take their sprite from the MjManager.g_mahjongDatas
			// entry rather than from Resources.
			MahjongData md = (MahjongData)(MjManager.g_mahjongDatas[iCardIndex]);
			Image img = card_go.GetComponent<Image>();
			img.sprite = md.pImage;
		}
		card_go.SetActive (true);

	}

	private GameObject Clone(GameObject go, Transform to)
	{
		GameObject copy = Instantiate (go);
		Transform pTransform = copy.transform;
		// Setting transform.parent keeps the world scale, so the local scale is reset to one to
		// match the new parent.
		pTransform.parent = to;
		pTransform.localScale = Vector3.one;
		
		return copy;
	}
	
	private Sprite GetCardSprite(int iCardIndex)
	{
		int iTempId = (iCardIndex >> 2) + 1;
		string resPath = GlobalVariable.CardPath;
		return Resources.Load (resPath + iTempId.ToString(),typeof(Sprite)) as Sprite;
	}

	/// <summary>
	/// Every Image in the copy keeps its aspect ratio, and any with a LayoutElement asks for a
	/// preferred size of 47.6 by 72.1.
	/// </summary>
	void Copy(Transform copy, Transform to) 
	{
		GameObject go = CreateUtils.Copy (copy.gameObject, to);
		Image[] images = go.GetComponentsInChildren<Image>();
		for (int k = 0; k < images.Length; k++) {
			images [k].preserveAspect = true;
			LayoutElement le = images[k].GetComponent<LayoutElement>();
			if( null != le )
			{
				le.preferredWidth = 47.6f;
				le.preferredHeight = 72.1f;
			}
		}
	}

	Rect rect = new Rect();
	/// <summary>
	/// Converts the panel's reference-resolution size to pixels by the canvas's one scale; for
	/// example a 600-wide panel scaled 1.5 (reference width 1280 on a 1920 screen) captures 900.
	/// </summary>
	private void Screenshot(Transform tf) 
	{
		RectTransform rtf = tf as RectTransform;
		Camera cam = m_Canvas.worldCamera;
		if(cam == null)
			cam = Camera.main;
		
		// The panel's world position becomes its centre on screen; the rect below is built around
		// that point, so it matches the panel only when the pivot is centred.
		Vector2 position = RectTransformUtility.WorldToScreenPoint (cam, tf.position);
		float width = m_Canvas.scaleFactor * rtf.sizeDelta.x;
		float height = m_Canvas.scaleFactor * rtf.sizeDelta.y;
		rect = new Rect (position.x - width / 2, position.y - height / 2, width, height);

		StartCoroutine (CreateTexture (rect));
	}

	IEnumerator CreateTexture(Rect rect) 
	{
		// Waiting one frame and then to the end of the next lets the card finish drawing before
		// ReadPixels reads the screen.
		yield return 1;
		yield return new WaitForEndOfFrame ();
		// The rect size is truncated to whole pixels; ReadPixels copies from the current render
		// target into the texture's corner at 0, 0.
		Texture2D tex = new Texture2D ((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
		tex.ReadPixels (rect, 0, 0);
		tex.Apply ();
		byte[] bytes = tex.EncodeToJPG ();
		// The texture is freed once the JPG bytes exist.
		Destroy (tex);
		// The file name comes from Time.time, so captures made at different times get different
		// files under persistentDataPath.
		string filename = Application.persistentDataPath + "/" + Time.time + ".jpg";
		System.IO.File.WriteAllBytes (filename, bytes);

		WXShare (filename);
	}

	private void WXShare(string filename)
	{
		// Destroy takes effect at the end of the frame, so shareImage below still runs.
		Destroy (gameObject);
		Global.pShareContext.shareImage(filename, true);
	}

	private void OnSingleBtnClick() 
	{
		GameObject go = GameObject.FindWithTag ("MainCamera");
		ShareTools st = go.GetComponent<ShareTools>();
		// The share index is set before the capture starts, so the share that follows uses it.
		st.setShareIndex (ShareTools.ShareIndex_SingResultShare);
		Screenshot (m_InfoBg.transform);
	}

	/// <summary>
	/// Init runs in Awake, before any Start, so RefreshUI can use the cached parts right after the
	/// window is created.
	/// </summary>
	void Awake()
	{
		Init ();
	}
}
