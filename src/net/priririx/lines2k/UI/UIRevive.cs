/*
 * Runs a five-second countdown on the revive window while the center icon wobbles in a loop. If
 * time runs out, the window is hidden and the game manager is told there are no more moves. The
 * revive and close buttons stop the countdown first. The coroutine is started by its name string,
 * so it must also be stopped by that string.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Synonia;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace net.priririx.lines2k.UI
{
    public class UIRevive : UIWindow
    {
        [SerializeField] private GameManager gameManager;
        [SerializeField] private UIController uiController;
        [SerializeField] private Image centerIcon;
        [SerializeField] private Text timerText;
        
        private Sequence sq;
        
        private void OnEnable()
        {
            StartCoroutine("Timer");

            // Kills the old loop and resets the rotation, so reopening the window does not stack a
            // second endless tween.
            if (sq != null)
            {
                sq.Kill();
                centerIcon.rectTransform.eulerAngles = Vector3.zero;
            }
            
            // Rotates to 6°, then -6°, then 0 over one second, repeating forever.
            sq = DOTween.Sequence()
                .Append(centerIcon.rectTransform.DORotate(new Vector3(0, 0, 6), 0.25f))
                .Append(centerIcon.rectTransform.DORotate(new Vector3(0, 0, -6), 0.5f))
                .Append(centerIcon.rectTransform.DORotate(new Vector3(0, 0, 0), 0.25f))
                .SetEase(Ease.InOutSine)
                .SetDelay(0.5f)
                .SetLoops(-1, LoopType.Restart);
        }

        private void OnDisable()
        {
            StopCoroutine("Timer");
        }

        /// <summary>
        /// After each whole second the text drops by one (4, 3, 2, 1, 0); after the fifth tick the
        /// window closes.
        /// </summary>
        private IEnumerator Timer()
        {
            int timer = 0;
            timerText.text = "5";
            timerText.gameObject.SetActive(true);
            
            while (timer < 5)
            {
                yield return new WaitForSeconds(1);
                timer++;
                
                if (timer == 0)
                {
                    timerText.gameObject.SetActive(false);
                }
                else
                {
                    timerText.text = (5 - timer).ToString();
                }
            }
            
            uiController.HideReviveWindow();
            gameManager.SetNoMoreMoves();
        }

        public void OnReviveButtonClicked()
        {
            StopCoroutine("Timer");
            
            uiController.ReviveGame();
        }

        public void OnCloseButtonClicked()
        {
            StopCoroutine("Timer");
            
            // Unlike the timeout path, this does not call HideReviveWindow.
            gameManager.SetNoMoreMoves();
        }
    }
}
