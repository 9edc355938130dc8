/*
 * Base component for UI windows that caches its RectTransform on first access and wraps activation
 * of its GameObject. Subclasses can override the empty OnShowPopup and OnHidePopup hooks.
 */
using UnityEngine;

namespace net.priririx.lines2k.UI
{
    public class UIWindow : MonoBehaviour
    {
        #region Unity API

		#endregion	
		
		#region Private variables
		
		private RectTransform rectTr;
		
		#endregion
		
		#region Public API

        public RectTransform RectTr
        {
            get
            {
                // GetComponent runs only while the cached reference is null, so repeated reads
                // after the first reuse the same RectTransform.
                if (rectTr == null)
                {
                    rectTr = GetComponent<RectTransform>();
                }
                return rectTr;
            }
        }

        public GameObject GO
        {
            get
            {
                return gameObject;
            }
        }
        
        public bool ActiveSelf
        {
            get
            {
                // activeSelf reflects only this object's own flag, so it can be true while a
                // parent object is inactive.
                return GO.activeSelf;
            }    
        }
        
        #endregion

        #region Private methods

		#endregion

		#region MonoBehaviour methods
        
        public void SetActive(bool isActive)
        {
            GO.SetActive(isActive);
        }

        public virtual void OnShowPopup() { }

        public virtual void OnHidePopup() { }

        #endregion
    }
}
