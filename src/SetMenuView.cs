/*
 * Settings panel. Start wires the desk-background button, the exit, leave-room and close buttons,
 * the music and effect sliders, the language toggles and the card-colour toggle. It then shows
 * either the leave-room button or the exit button, depending on whether a game is in progress.
 * Slider changes go straight to the sound manager's volumes, and each slider's handle image
 * switches only when its value crosses 0.1. Language and card colour are saved through UserData as
 * they change, but the card colour reaches the game only when the panel closes, by comparing
 * isgreen with the global value.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Script.Common;

public class SetMenuView : MonoBehaviour {

	private GameObject exit;
	private GameObject removeRoom;
    public static UnityEngine.UI.Slider pSlider;
    private GameObject pChangeDeskBgImage;
    /// <summary>
    /// These hold the last value each slider's listener saw, used to detect a crossing of the 0.1
    /// threshold.
    /// </summary>
    private float iOldSound;
    private float iOldMusic;
    /// <summary>
    /// Card colour chosen in this panel (0 for green, 1 otherwise). It is compared with the global
    /// value on close.
    /// </summary>
    private int isgreen;

    /// <summary>
    /// Handle images: index 0 is used for a value below 0.1, and index 1 otherwise.
    /// </summary>
    private string[] sliderHanderFileName = new string[] { "setMenu/slider", "setMenu/Handle_open" };

    // Use this for initialization
    void Start() {

        pChangeDeskBgImage = gameObject.transform.Find("ChangeDeskBgImage").gameObject;

        GameObject obj_change_desk = pChangeDeskBgImage.transform.Find("Button").gameObject;
        Button change_desk_Button = obj_change_desk.GetComponent<Button>();
        change_desk_Button.onClick.AddListener(() => {
            GameObject pView = Global.LoadView("ChangeDeskBgView");
            pView.SetActive(true);
            ChangeDeskBgView pDeskCompent = pView.GetComponent<ChangeDeskBgView>();
            // The background view calls updateDeskTopBg back, so this panel's preview and any open
            // table or waiting view get refreshed.
            pDeskCompent.pEveUpdateDesktop = updateDeskTopBg;
        });


        // The buttons are set up before the choice below, because that choice uses exit and
        // removeRoom.
        this.initButton();
        this.initSoundSlider();
        this.initLanagueButton();




        // When the table view is shown or iCurCount is above zero, only leaving the room is
        // offered; otherwise only exiting is.
        if (Global.pDeskTopView.activeSelf || GlobalVariable.iCurCount > 0)
        {
            SetExit(false);
            //退桌
            this.removeRoom.SetActive(true);
        }
        else
        {
            SetExit(true);
            //离开游戏
            this.removeRoom.SetActive(false);
        }

        updateDeskTopBg();

        initCardColor();

    }

    public void initCardColor()
    {
        GameObject obj_color_green = gameObject.transform.Find("ChangeCardColor/green").gameObject;
        Toggle isgreenToggle = obj_color_green.GetComponent<Toggle>();
        // Every toggle change saves the colour at once through UserData and keeps isgreen in step,
        // 0 when on and 1 when off.
        isgreenToggle.onValueChanged.AddListener((a) =>
        {
            if (isgreenToggle.isOn)
            {
                UserData.setCardColor(0);
                isgreen = 0;
            }
            else
            {
                UserData.setCardColor(1);
                isgreen = 1;
            }
        });

        // Setting isOn fires the listener above, which stores colour 0 again and sets isgreen;
        // otherwise isgreen starts from the saved colour.
        isgreen = PlayerPrefs.GetInt("IsGreen");
        if (PlayerPrefs.GetInt("IsGreen") == 0)
        {
            isgreenToggle.isOn = true;
        }
    }

    public void updateDeskTopBg()
    {
        // The background number defaults to 0 and selects the preview image
        // setMenu/set_ChangeDeskImage{n}; for example, 2 gives set_ChangeDeskImage2.
        int iDeskBgNumber = PlayerPrefs.GetInt("DesktopBg", 0);
        ImageUtils.ChangeImageFromFile(pChangeDeskBgImage, string.Format("setMenu/set_ChangeDeskImage{0}", iDeskBgNumber));
        DesktopView pView = Global.m_PlayerMgr.getDekstop();
        if (pView != null)
        {
            pView.updateDekstopBg();
        }

        // The waiting view is found by its clone name and is refreshed only when present.
        GameObject obj = GameObject.Find("WaitView(Clone)");
        if (obj != null)
        {
            WaitView pWait = obj.GetComponent<WaitView>();
            pWait.updateDekstopBg();
        }
    }

    private void SetExit(bool bShow)
    {
        // Guest sessions never change the exit button here; initButton has already hidden it for
        // them.
        if (GlobalVariable.m_bGuestStatus)
        {
            return;
        }
        exit.SetActive(bShow);
    }

	/// <summary>
	/// Shows exactly one of the exit and leave-room buttons, except that a guest's exit button is
	/// left as it is.
	/// </summary>
	public void InitSet(bool bIsExit){
        SetExit(bIsExit);
		removeRoom.SetActive (!bIsExit);
	}

	private void initButton(){
		GameObject exit = gameObject.transform.Find ("exit").gameObject;
		Button btn = exit.GetComponent<Button> ();
		btn.onClick.AddListener(()=>{
			this.OnClick(btn.gameObject);
		});
		this.exit = exit;

		removeRoom = gameObject.transform.Find ("removeRoom").gameObject;
        Button removeBtn = removeRoom.GetComponent<Button>();
        removeBtn.onClick.AddListener(()=>{
			this.OnClick(removeBtn.gameObject);
		});


		// 关闭按钮
		GameObject close = gameObject.transform.Find ("setBtnClose").gameObject;
        Button closeBtn = close.GetComponent<Button>();
        closeBtn.onClick.AddListener(()=>{
            Global.pSoundManager.PlaySound("Sound/btn-click");
            // The card colour is applied only here. If the toggle changed it, the global value is
            // updated and ChangeCardColor runs before the panel is destroyed.
            if (isgreen != GlobalVariable.CardColorIsGreen)
            {
                GlobalVariable.CardColorIsGreen = isgreen;
                Global.pGlobal.ChangeCardColor();
            }
            Destroy(this.gameObject);
        });

        if (GlobalVariable.m_bGuestStatus)
        {
            exit.SetActive(false);
        }

	}

	// 声音按钮
	private void initSoundButton(){
        // 背景音乐
        {
            GameObject pVol = gameObject.transform.Find("SliderYY").gameObject;

            GameObject obj_max = gameObject.transform.Find("setbtnBig_YY").gameObject;
            Button btnYY_max = obj_max.GetComponent<Button>();
            // Full volume also turns the music back on, and zero volume turns it off.
            btnYY_max.onClick.AddListener(() => {
                pVol.GetComponent<UnityEngine.UI.Slider>().value = 1f;
                SetBgMusic(false);
            });

            GameObject obj_min = gameObject.transform.Find("setbtnSmall_YY").gameObject;
            Button btnYY_min = obj_min.GetComponent<Button>();
            btnYY_min.onClick.AddListener(() => {
                pVol.GetComponent<UnityEngine.UI.Slider>().value = 0f;
                SetBgMusic(true);
            });
        }

        // 音效
        {
            GameObject pVol = gameObject.transform.Find("SliderYX").gameObject;

            GameObject obj_max = gameObject.transform.Find("setbtnBig_YX").gameObject;
            Button btnYY_max = obj_max.GetComponent<Button>();
            btnYY_max.onClick.AddListener(() => {
                pVol.GetComponent<UnityEngine.UI.Slider>().value = 1f;
                SetSoundEffect(false);
            });

            GameObject obj_min = gameObject.transform.Find("setbtnSmall_YX").gameObject;
            Button btnYY_min = obj_min.GetComponent<Button>();
            btnYY_min.onClick.AddListener(() => {
                pVol.GetComponent<UnityEngine.UI.Slider>().value = 0f;
                SetSoundEffect(true);
            });
        }

	}




	private void initSoundSlider()
	{
		GameObject pMusicSliderObj = gameObject.transform.Find("SliderYY").gameObject;
		pSlider = pMusicSliderObj.GetComponent<UnityEngine.UI.Slider>();
		// Every change sets the music volume, but the handle image changes only on a crossing of
		// 0.1. For example, going from 0.5 to 0.05 shows index 0, and from 0.05 to 0.3 shows index
		// 1. A value of exactly 0.1 counts as neither side and, if it differs from the old value,
		// picks index 1.
		pSlider.onValueChanged.AddListener(a=>{
			Global.pSoundManager.GlobalBgVolume = pSlider.value;
            if (pSlider.value > 0.1f && iOldMusic > 0.1f)
            {
            }
            else if (pSlider.value == iOldMusic)
            {

            }
            else if (pSlider.value < 0.1f && iOldMusic < 0.1f)
            {

            }
            else
            {
                int iState = pSlider.value < 0.1f ? 0 : 1;
                GameObject pObj = pMusicSliderObj.transform.Find("HandleSlideArea/Handle").gameObject;
                ImageUtils.ChangeImageFromFile(pObj, sliderHanderFileName[iState]);
            }

            iOldMusic = pSlider.value;

        });

        GameObject pSoundSliderObj = gameObject.transform.Find("SliderYX").gameObject;
        UnityEngine.UI.Slider pSlider2 = pSoundSliderObj.GetComponent<UnityEngine.UI.Slider>();
        pSlider2.onValueChanged.AddListener(a =>
        {
            Global.pSoundManager.GlobalVolume = pSlider2.value;

            if (pSlider2.value > 0.1f && iOldSound > 0.1f)
            {
            }
            else if (pSlider2.value == iOldSound)
            {
            }
            else if (pSlider2.value < 0.1f && iOldSound < 0.1f)
            {
            }
            else
            {
                int iState = pSlider2.value < 0.1f ? 0 : 1;
                GameObject pObj = pSoundSliderObj.transform.Find("HandleSlideArea/Handle").gameObject;
                ImageUtils.ChangeImageFromFile(pObj, sliderHanderFileName[iState]);
            }
            iOldSound = pSlider2.value;
        });

        // Setting value fires a listener only when the value actually changes; that listener also
        // updates iOldMusic or iOldSound.
        pSlider.value = Global.pSoundManager.GlobalBgVolume;
        pSlider2.value = Global.pSoundManager.GlobalVolume;
        // A disabled channel shows its slider at 0, and through the listener its stored volume
        // becomes 0 as well.
        if (Global.pSoundManager.GetBgSound())
        {
            pSlider.value = 0;
        }
        if (Global.pSoundManager.GetSound())
        {
            pSlider2.value = 0;
        }

        // Repeats the threshold check for the case where no change event fired. iOldMusic then
        // still holds 0, so a starting value above 0.1 sets the open handle image.
        if (pSlider.value > 0.1f && iOldMusic > 0.1f)
        {
        }
        else if (pSlider.value == iOldMusic)
        {

        }
        else if (pSlider.value < 0.1f && iOldMusic < 0.1f)
        {
        }
        else
        {
            int iState = pSlider.value < 0.1f ? 0 : 1;
            GameObject pObj = pMusicSliderObj.transform.Find("HandleSlideArea/Handle").gameObject;
            ImageUtils.ChangeImageFromFile(pObj, sliderHanderFileName[iState]);
        }
        iOldMusic = pSlider.value;

        if (pSlider2.value > 0.1f && iOldSound > 0.1f)
        {
        }
        else if (pSlider2.value == iOldSound)
        {
        }
        else if (pSlider2.value < 0.1f && iOldSound < 0.1f)
        {
        }
        else
        {
            int iState = pSlider2.value < 0.1f ? 0 : 1;
            GameObject pObj = pSoundSliderObj.transform.Find("HandleSlideArea/Handle").gameObject;
            ImageUtils.ChangeImageFromFile(pObj, sliderHanderFileName[iState]);
        }
        iOldSound = pSlider2.value;

    }


    private void initLanagueButton()
    {
        // 普通话单选按钮
        GameObject obj_putonghua = gameObject.transform.Find("Languages_toggle_group/TogglePutonghua").gameObject;
        Toggle putonghuatoggle = obj_putonghua.GetComponent<Toggle>();
        // Each language listener acts only when its own toggle is turned on. It then saves the
        // language, 0 for Putonghua and 1 for dialect, and turns the other toggle off.
        putonghuatoggle.onValueChanged.AddListener((a) =>
        {
            SetTogglePutonghua();
        });

        // 方言单选按钮
        GameObject obj_dialect = gameObject.transform.Find("Languages_toggle_group/Togglefangyan").gameObject;
        Toggle dialecttoggle = obj_dialect.GetComponent<Toggle>();
        dialecttoggle.onValueChanged.AddListener((a) =>
        {
            SetToggleFangyan();
        });

        // Setting the saved choice fires that toggle's listener, which plays the click sound and
        // saves the same language again.
        if (UserData.getLauage() == 0)
        {
            putonghuatoggle.isOn = true;
        }
        else
        {
            dialecttoggle.isOn = true;
        }
    }

    public void SetToggleFangyan()
    {
        Global.pSoundManager.PlaySound("Sound/btn-click");
        GameObject obj_dialect = gameObject.transform.Find("Languages_toggle_group/Togglefangyan").gameObject;
        GameObject obj_putonghua = gameObject.transform.Find("Languages_toggle_group/TogglePutonghua").gameObject;

        if (obj_dialect != null && obj_putonghua != null)
        {
            Toggle dialecttoggle = obj_dialect.GetComponent<Toggle>();
            Toggle putonghuatoggle = obj_putonghua.GetComponent<Toggle>();
            if (dialecttoggle.isOn)
            {
                UserData.setLauage(1);
                SoundManager.g_IsLanguagesOfChinese = false;
                // If the other toggle is still on, turning it off here fires its listener, which
                // then only plays the click sound.
                putonghuatoggle.isOn = false;
            }
        }
    }

    public void SetTogglePutonghua()
    {
        Global.pSoundManager.PlaySound("Sound/btn-click");
        GameObject obj_dialect = gameObject.transform.Find("Languages_toggle_group/Togglefangyan").gameObject;
        GameObject obj_putonghua = gameObject.transform.Find("Languages_toggle_group/TogglePutonghua").gameObject;

        if (obj_dialect != null && obj_putonghua != null)
        {
            Toggle dialecttoggle = obj_dialect.GetComponent<Toggle>();
            Toggle putonghuatoggle = obj_putonghua.GetComponent<Toggle>();
            if (putonghuatoggle.isOn)
            {
                UserData.setLauage(0);
                SoundManager.g_IsLanguagesOfChinese = true;
                dialecttoggle.isOn = false;
            }
        }
    }

    // 关闭背景音乐
    public void SetBgMusic(bool bDisable)
    {
        Global.pSoundManager.PlaySound("Sound/btn-click");
        // Passing true disables the music and false enables it; the click sound plays before the
        // change.
        Global.pSoundManager.SetBgSound(bDisable);
    }
    // 关闭音效
    public void SetSoundEffect(bool bDisable)
    {
        Global.pSoundManager.PlaySound("Sound/btn-click");
        Global.pSoundManager.SetSound(bDisable);
    }


    public void OnClick(GameObject obj){
        Global.pSoundManager.PlaySound("Sound/btn-click");
        // The exit button asks the notice view for option 3 and keeps this panel open. The
        // leave-room button asks for option 1 and closes the panel.
        if (obj == this.exit){
            //框提示是否离开游戏
            Global.pNoticeView.SetActive (true);
			// SendMessage calls the notice view's Opt method with an object array holding the
			// option number.
			Global.pNoticeView.SendMessage ("Opt",new object[]{3});
		} else {
			//框提示是否退出当前房间
			Global.pNoticeView.SetActive (true);
			Global.pNoticeView.SendMessage ("Opt",new object[]{1});
			Destroy (this.gameObject);
		}
	}

}
