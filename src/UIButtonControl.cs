/*
 * Forwards NGUI click and press events on its object to uiRootControl, passing the object's name
 * as the button name. After an accepted click, further clicks go to ButtonClickCheck for 0.33
 * seconds until Timer re-enables normal clicks.
 */
using UnityEngine;

	[AddComponentMenu("NGUI/Interaction/Button Controller")]
	public class UIButtonControl : MonoBehaviour
	{
		public UIRootControl uiRootControl;
		public bool bSendObject;

		private bool bOnClickAble;
		private GameObject containerObj = null;

		public void SetContainerObj(GameObject obj)
		{
			containerObj = obj;
		}

		public void Awake()
		{
			bOnClickAble = true;
		}

		public void OnDestroy()
		{
			bOnClickAble = true;
		}

		void OnClick(){ 
			if(uiRootControl == null)
			{
				Debug.LogWarning("no uiRootControl!");
				return;
			}

			if (bOnClickAble) {
				bOnClickAble = false;

				Invoke ("Timer", 0.33f);
				
				if(bSendObject)
				{
					// With bSendObject set, the receiver gets containerObj if one was set,
					// otherwise this button's own object.
					uiRootControl.ButtonClick(transform.name,containerObj==null ? gameObject : containerObj);
				}
				else
				{
					uiRootControl.ButtonClick(transform.name);
				}
			} else {
				if(bSendObject)
				{
					uiRootControl.ButtonClickCheck(transform.name,containerObj==null ? gameObject : containerObj);
				}
				else
				{
					uiRootControl.ButtonClickCheck(transform.name);
				}
			}
		}

		public void Timer()
		{
			bOnClickAble = true;
		}

		/// <summary>
		/// Notification of the press event.
		/// </summary>

		void OnPress (bool pressed) {
			if(uiRootControl == null)
			{
				Debug.LogWarning("no uiRootControl!");
				return;
			}

			// Press events pass containerObj as it is, which stays null unless SetContainerObj was
			// called.
			uiRootControl.ButtonPressEvent(transform.name, pressed, containerObj);
		}

		void OnDrag()
		{
		}
	}
