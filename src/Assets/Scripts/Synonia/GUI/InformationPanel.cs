/*
 * Shows timed pop-up text messages inside this panel. Each Show call spawns a block with TrashMan
 * under this panel and scales the block and its first child in with DOTween. After the given delay
 * it scales the block out and despawns it. Each call starts its own coroutines, so several
 * messages can be on screen at once.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Synonia.GUI
{
    public class InformationPanel : MonoBehaviour
    {
        [SerializeField]
        private GameObject _infromationBlockGameObject;

        public InformationPanel()
        {

        }
        // Method that show panel 
        public void Show(float delay, string text)
        {
            GameObject infBlock = TrashMan.spawn(_infromationBlockGameObject);
            infBlock.GetComponent<RectTransform>().SetParent(GetComponent<RectTransform>());
            infBlock.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            // The message text must sit on the block's first child, which zooms in after the block
            // itself.
            GameObject infBlockPanel = infBlock.transform.GetChild(0).gameObject;
            // Both scales start at zero so the zoom-in animation grows them from nothing.
            infBlock.GetComponent<RectTransform>().localScale = Vector3.zero;
            infBlockPanel.GetComponent<RectTransform>().localScale = Vector3.zero;
            infBlockPanel.GetComponent<Text>().text = text;
            
            ZoomPlusAnimation(infBlock.GetComponent<RectTransform>());
            // Starting the child 0.1 s later makes its 0.4 s zoom end at 0.5 s, just after the
            // block's own zoom ends.
            StartCoroutine(ZoomPlusAfterDelay(infBlockPanel.GetComponent<RectTransform>(), 0.1f));
            // The delay counts from the Show call and includes the zoom-in, so a delay of 2 leaves
            // the message fully shown from 0.5 s to 2 s.
            StartCoroutine(HideAdterDelay(infBlock, delay));
        }

        #region Coroutines and animation methods

        //Start zoom animation of image after delay time
        private IEnumerator ZoomPlusAfterDelay(RectTransform rectTransform, float delay) {
            yield return new WaitForSeconds(delay);
            ZoomPlusAnimation(rectTransform);
        }

        //Make scale animation
        private void ZoomPlusAnimation(RectTransform rectTransform)
        {
            Sequence seq = DOTween.Sequence();
            // Overshoots to 1.1 over 0.3 s, then settles at 1.0 over 0.1 s, 0.4 s in total.
            seq.Append(rectTransform.DOScale(1.1f, 0.3f));
            seq.Append(rectTransform.DOScale(1.0f, 0.1f));
        }

        private IEnumerator DisableAfterDelay(GameObject infGameObject, float delay)
        {
            yield return new WaitForSeconds(delay);
        }

        private IEnumerator HideAdterDelay(GameObject infGameObject, float delay)
        {
            yield return new WaitForSeconds(delay);
            //Hide and kill gmaeObject
            Hide(infGameObject);
            // The 0.5 s matches the hide sequence length (0.1 + 0.1 + 0.3), so the block is
            // despawned once it has shrunk to zero.
            TrashMan.despawnAfterDelay(infGameObject, 0.5f);
        }

        private void Hide(GameObject infGameObject)
        {
            Sequence seq = DOTween.Sequence();
            seq.Append(infGameObject.GetComponent<RectTransform>().DOScale(1.1f, 0.1f));
            seq.Append(infGameObject.GetComponent<RectTransform>().DOScale(1f, 0.1f));
            seq.Append(infGameObject.GetComponent<RectTransform>().DOScale(0f, 0.3f));
        }
        #endregion
    }
}
