/*
 * Base for the msui wrappers. The constructor builds a named GameObject with a RectTransform under
 * the given parent. Subclasses add their component to m_pObj, which the setters then move, pivot
 * and resize.
 */
using UnityEngine;
using UnityEngine.UI;
namespace com.msui
{
	/// <summary>
	/// 触控事件的控件基础类，需要能被EventSystem触控到都从这个基础类中继承
	/// </summary>
	public class MsUIBase
	{
		public MsUIBase(string sName, Transform pTransform)
		{
			m_pObj = createGameObject(sName, pTransform); 
		}

		/// <summary>
		/// 创建实体控件，并且设置相关位置属性
		/// </summary>
		/// <returns>The game object.</returns>
		/// <param name="sName">控件名称</param>
		/// <param name="pTransform">父类控件，切换物体绑定的变换类</param>
		private GameObject createGameObject(string sName, Transform pTransform)
		{
			GameObject pObj = new GameObject();
			pObj.AddComponent<RectTransform>();
			pObj.name = sName;

			pObj.transform.SetParent(pTransform);  
			// SetParent keeps the world transform, so scale and position are reset here to place
			// the object at the parent's origin at unit scale.
			pObj.transform.localScale = new Vector3(1f, 1f, 1f);
			pObj.transform.localPosition = new Vector3(0, 0, 0);
			return pObj;
		}

		public GameObject GetObject()
		{
			return m_pObj;
		}

		public void SetPos(float x, float y)
		{
			// Each position setter writes z as 0.
			m_pObj.transform.localPosition = new Vector3(x, y, 0);
		}

		public void SetPivot(float fX, float fY)
		{
			m_pObj.GetComponent<RectTransform>().pivot = new Vector2(fX, fY);
		}

		public void SetPosX(float x)
		{
			m_pObj.transform.localPosition = new Vector3(x, m_pObj.transform.localPosition.y, 0);
		}

		public void SetPosY(float y)
		{
			m_pObj.transform.localPosition = new Vector3(m_pObj.transform.localPosition.x, y, 0);
		}

		public virtual void ChangSize(float fSizeW, float fSizeH)
		{
			// A new RectTransform has both anchors at its centre, so sizeDelta is then the actual
			// width and height.
			m_pObj.GetComponent<RectTransform>().sizeDelta = new Vector2(fSizeW, fSizeH);
		}
		protected GameObject m_pObj;
	}


}
