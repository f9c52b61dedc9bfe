/*
 * Drives a player info popup: it finds widgets under the shared menu object, fills them from one
 * player's data and wires four prop buttons that send an item-use request to a target. A call to
 * show enables the props and adds click handlers, a click calls Sendpackage, and a mouse press
 * outside bg clears the handlers and hides the menu. Global.iscanprop is shared state, and sending
 * a prop clears it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class UserInfoView : MonoBehaviour
{

	 /// <summary>
	 /// Found by name in Start; show calls Start itself while these are still null.
	 /// </summary>
	 private GameObject m_pIcon;
	 private GameObject m_pName;
	 private GameObject m_pIp;
	 private GameObject m_pSex1;
	 private GameObject m_pSex2;
	 private GameObject m_pId;

     /// <summary>
     /// Each prop button has a disable overlay at child 0 and a caption Text at child 2.
     /// </summary>
     private GameObject m_bomb;
     private GameObject m_ring;
     private GameObject m_flower;
     private GameObject m_egg;

     enum PropChild
     {
         PROPCHILD_DISABLE = 0,
         PROPCHILD_IMAGE = 1,
         PROPCHILD_TEXT = 2
     }

     /// <summary>
     /// Searches Global.pUserInfoMenuView, not this object's own transform; a missing child name
     /// throws on .gameObject.
     /// </summary>
     void Start()
      {
          m_pIcon = Global.pUserInfoMenuView.transform.Find("icon").gameObject;
          m_pName = Global.pUserInfoMenuView.transform.Find("name").gameObject;
          m_pIp = Global.pUserInfoMenuView.transform.Find("ip").gameObject;
          m_pSex1 = Global.pUserInfoMenuView.transform.Find("sex1").gameObject;
          m_pSex2 = Global.pUserInfoMenuView.transform.Find("sex2").gameObject;
          m_pId = Global.pUserInfoMenuView.transform.Find("id").gameObject;

          m_bomb = Global.pUserInfoMenuView.transform.Find("bomb").gameObject;
          m_flower = Global.pUserInfoMenuView.transform.Find("flower").gameObject;
          m_egg = Global.pUserInfoMenuView.transform.Find("egg").gameObject;
          m_ring = Global.pUserInfoMenuView.transform.Find("ring").gameObject;
     }

      /// <summary>
      /// The target is read from the seventh character of to when the button is clicked, so
      /// "abcdef4" sends target 4. A shorter or non-digit value throws inside the handler. Each
      /// call adds handlers, so RemoveEvent must run before the next call or one click sends
      /// several requests.
      /// </summary>
      private void AddEvent(string to)
     {
          m_bomb.GetComponent<Button>().onClick.AddListener(delegate ()
          {
              Sendpackage(0, int.Parse(to.Substring(6, 1)));
          });
          m_flower.GetComponent<Button>().onClick.AddListener(delegate ()
          {
              Sendpackage(1, int.Parse(to.Substring(6, 1)));
          });
          m_egg.GetComponent<Button>().onClick.AddListener(delegate ()
          {
              // The egg button sends item 3 and the ring button sends item 2.
              Sendpackage(3, int.Parse(to.Substring(6, 1)));
          });
          m_ring.GetComponent<Button>().onClick.AddListener(delegate ()
          {
              Sendpackage(2, int.Parse(to.Substring(6, 1)));
          });
      }

      /// <summary>
      /// Clears every listener on all four buttons, and does nothing until Start has found them.
      /// </summary>
      public void RemoveEvent()
      {
          if (m_bomb != null && m_flower != null && m_egg != null && m_ring != null)
          {
                m_bomb.GetComponent<Button>().onClick.RemoveAllListeners();
                m_flower.GetComponent<Button>().onClick.RemoveAllListeners();
                m_egg.GetComponent<Button>().onClick.RemoveAllListeners();
                m_ring.GetComponent<Button>().onClick.RemoveAllListeners();
          }
      }

     public void show(int iPlayer, IWeixinData pIWeixinData,string sRoot)
     {
          if (m_pIcon == null)
          {
               Start();
          }

          // Seat 0 or a cleared Global.iscanprop disables every prop and adds no handlers.
          if (iPlayer == 0 || !Global.iscanprop)
          {
              m_bomb.transform.GetChild((int)PropChild.PROPCHILD_DISABLE).gameObject.SetActive(true);
              m_bomb.transform.GetChild((int)PropChild.PROPCHILD_TEXT).gameObject.GetComponent<Text>().text = "不可用";
              m_flower.transform.GetChild((int)PropChild.PROPCHILD_DISABLE).gameObject.SetActive(true);
              m_flower.transform.GetChild((int)PropChild.PROPCHILD_TEXT).gameObject.GetComponent<Text>().text = "不可用";
              m_egg.transform.GetChild((int)PropChild.PROPCHILD_DISABLE).gameObject.SetActive(true);
              m_egg.transform.GetChild((int)PropChild.PROPCHILD_TEXT).gameObject.GetComponent<Text>().text = "不可用";
              m_ring.transform.GetChild((int)PropChild.PROPCHILD_DISABLE).gameObject.SetActive(true);
              m_ring.transform.GetChild((int)PropChild.PROPCHILD_TEXT).gameObject.GetComponent<Text>().text = "不可用";
          }
          else
          {
              m_bomb.transform.GetChild((int)PropChild.PROPCHILD_DISABLE).gameObject.SetActive(false);
              m_bomb.transform.GetChild((int)PropChild.PROPCHILD_TEXT).gameObject.GetComponent<Text>().text = "免费";
              m_flower.transform.GetChild((int)PropChild.PROPCHILD_DISABLE).gameObject.SetActive(false);
              m_flower.transform.GetChild((int)PropChild.PROPCHILD_TEXT).gameObject.GetComponent<Text>().text = "免费";
              m_egg.transform.GetChild((int)PropChild.PROPCHILD_DISABLE).gameObject.SetActive(false);
              m_egg.transform.GetChild((int)PropChild.PROPCHILD_TEXT).gameObject.GetComponent<Text>().text = "免费";
              m_ring.transform.GetChild((int)PropChild.PROPCHILD_DISABLE).gameObject.SetActive(false);
              m_ring.transform.GetChild((int)PropChild.PROPCHILD_TEXT).gameObject.GetComponent<Text>().text = "免费";

              AddEvent(sRoot);

          }

          // Props are set up before this lookup, so they stay configured even when no data comes
          // back.
          WeixinData pWeixinData = pIWeixinData.GetData(iPlayer);
          if (pWeixinData == null)
          {
               // Only the icon is cleared, and the name, IP, ID and sex markers keep what the
               // previous show wrote.
               m_pIcon.GetComponent<Image>().sprite = null;
               return;
          }

          m_pIcon.GetComponent<Image>().sprite = pWeixinData.icon;
          m_pName.GetComponent<Text>().text = pWeixinData.sName;
          m_pIp.GetComponent<Text>().text = "IP: " + pWeixinData.sIp;
          m_pId.GetComponent<Text>().text = "ID: " + pWeixinData.uid;
          // Exactly one sex marker is active: sex1 when bSex is true, sex2 otherwise.
          m_pSex1.SetActive(pWeixinData.bSex);
          m_pSex2.SetActive(!pWeixinData.bSex);
     }
    
	void Update()
     {
          if(Input.GetMouseButtonDown(0))
          {
               // Presses inside bg, which hold the prop buttons, keep the popup open.
               if(!RectTransformUtility.RectangleContainsScreenPoint(gameObject.transform.FindChild("bg").GetComponent<RectTransform>(), Input.mousePosition, Camera.main))
               {
                   RemoveEvent();
                   Global.pUserInfoMenuView.SetActive(false);
               }
          }
    }

    void  Sendpackage(int ItemId, int to)
    {
        // Cleared before the request, so later shows mark props unavailable until other code sets
        // it again.
        Global.iscanprop = false;
        Global.pGlobal.getNetOpt().UseItem(1, ItemId, to);  //ItemId: 0 碰蛋， 1 投花， 2 套戒指， 3 扔鸡蛋
    }
}
