/*
 * Shows the player's star total in a text label and pulses the label whenever ResourceManager
 * reports a change. OnEnable subscribes and immediately runs the handler with the current total,
 * so the label is correct as soon as the panel appears. OnDisable unsubscribes only while the
 * ResourceManager singleton still exists.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace net.priririx.lines2k.UI
{
    public class UITopStarsPanel : MonoBehaviour
    {
        #region Unity API

        [SerializeField] private Assets.Scripts.Synonia.Grid.Grid grid;
        [SerializeField] private Text starsCountText;

        #endregion

        #region Private methods

        #endregion

        #region MonoBehaviour methods

        private void OnEnable()
        {
            ResourceManager.Instance.OnChangeStars += ResourceManager_OnChangeStars;

            ResourceManager_OnChangeStars(ResourceManager.Instance.Stars);
        }
        private void OnDisable()
        {
            if (!ResourceManager.IsNull)
            {
                ResourceManager.Instance.OnChangeStars -= ResourceManager_OnChangeStars;
            }
        }

        /// <summary>
        /// The passed value is not used; AnimCollectStars reads Stars from the manager again.
        /// </summary>
        private void ResourceManager_OnChangeStars(int value)
        {
            AnimCollectStars();
        }

        private void AnimCollectStars()
        {
            starsCountText.text = ResourceManager.Instance.Stars.ToString();

            // Scales the label up to 1.1 over 0.3 seconds, then back to 1 over 0.1 seconds.
            DOTween.Sequence()
                .Append(starsCountText.GetComponent<RectTransform>().DOScale(1.1f, 0.3f))
                .Append(starsCountText.GetComponent<RectTransform>().DOScale(1f, 0.1f));
        }

        #endregion
    }
}
