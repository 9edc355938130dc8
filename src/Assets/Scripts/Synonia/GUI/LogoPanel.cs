/*
 * Pops and slides logo images on a UI panel with DOTween. Start calls StartShowing, which
 * activates the panel, collapses and centres both images, then runs two sequences on the first
 * image at once: a scale pop from zero, and a delayed slide to x = -108 that calls TwoKeyAnimation
 * when it completes.
 */
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.Synonia.GUI
{
    public class LogoPanel : MonoBehaviour
    {
        [SerializeField] private GameObject _2KImageGameObject;
        [SerializeField] private GameObject _tallerelGamesGameObject;
        // Use this for initialization
        void Start()
        {
            StartShowing();
        }
        public void StartShowing()
        {
            gameObject.SetActive(true);
            _2KImageGameObject.GetComponent<RectTransform>().localScale = Vector3.zero;
            // The two-argument Vector3 leaves z at 0, so this image starts at full width but zero
            // height.
            _tallerelGamesGameObject.GetComponent<RectTransform>().localScale = new Vector3(1,0 );
            _2KImageGameObject.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            _tallerelGamesGameObject.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            

            DOTween.Sequence()
                .Append(_2KImageGameObject.GetComponent<RectTransform>().DOAnchorPosX(0f, 0f))
                    .Append(_2KImageGameObject.GetComponent<RectTransform>().DOAnchorPosX(-108, 0.3f)).PrependInterval(0.3f)
                .OnComplete(TwoKeyAnimation);
            DOTween.Sequence()
                .Append(_2KImageGameObject.GetComponent<RectTransform>().DOScale(1.1f, 0.3f))
                    .Append(_2KImageGameObject.GetComponent<RectTransform>().DOScale(1f, 0.1f));

            
        }

        private void TwoKeyAnimation()
        {
        }
        private void TallerelGamesAnimation()
        {
            // Both sequences wait 0.3 s. The image then drops to y = -80 over 0.3 s while its
            // height overshoots to 1.1 and settles back to 1.
            DOTween.Sequence()
              .PrependInterval(0.3f)
              .Append(_tallerelGamesGameObject.GetComponent<RectTransform>().DOAnchorPosY(0f, 0f))
              .Append(_tallerelGamesGameObject.GetComponent<RectTransform>().DOAnchorPosY(-80, 0.3f));
            DOTween.Sequence()
                .PrependInterval(0.3f)
                .Append(_tallerelGamesGameObject.GetComponent<RectTransform>().DOScaleY(1.1f, 0.3f))
                .Append(_tallerelGamesGameObject.GetComponent<RectTransform>().DOScaleY(1, 0.1f));
        }
        public void Hide()
        {
            
        }
    }
}
