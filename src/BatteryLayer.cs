/*
 * Shows the battery level as a horizontal bar and refreshes it about once a second. Start finds
 * the SolrevanApp component on the main camera and the two bar images, then draws once. Update
 * then counts down c_fTime and redraws from getBatteryLevel each time the countdown runs out.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class BatteryLayer : MonoBehaviour {

   
    com.solrevan.SolrevanApp sTools;
    const float c_fTime = 1;
    GameObject lvImage;
    GameObject redImage;


    float m_fTime = c_fTime;
    void OnEnable()
    {
    }

	void Start () {
        init();
	}

    void init ()
    {
        GameObject go = GameObject.FindWithTag("MainCamera");
        sTools = go.GetComponent<com.solrevan.SolrevanApp>();

       
        lvImage = gameObject.transform.Find("lv_battery").gameObject;
        redImage = gameObject.transform.Find("red_battery").gameObject;
        float scalef = sTools.getBatteryLevel();
        showBattery(scalef);

        m_fTime = c_fTime;
    }

    void showBattery(float scalef)
    {
        // Below 0.2 only the red image is visible, and otherwise only the normal one. The level
        // becomes the x scale, so 0.15 shows the red bar at 15% width and 0.6 shows the normal bar
        // at 60%.
        if (scalef < 0.2f)
        {
            lvImage.GetComponent<Image>().enabled = false;
            redImage.GetComponent<Image>().enabled = true;
            redImage.transform.localScale = new Vector3(scalef, 1, 1);
        }
        else
        {
            lvImage.GetComponent<Image>().enabled = true;
            redImage.GetComponent<Image>().enabled = false;
            lvImage.transform.localScale = new Vector3(scalef, 1, 1);
        }
    }

    void Update()
    {
        m_fTime -= Time.deltaTime;
        if (m_fTime <= 0)
        {
            m_fTime = c_fTime;
            showBattery(sTools.getBatteryLevel());
        }
    }
}
