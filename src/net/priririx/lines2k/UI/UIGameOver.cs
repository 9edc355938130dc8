using System;
using Assets.Scripts.Synonia;
using Assets.Scripts.Synonia.Data;
using Assets.Scripts.Synonia.Grid;
using Assets.Scripts.Syswow.Extensions;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace net.priririx.lines2k.UI
{
    public class UIGameOver : UIWindow
    {
        [SerializeField]
        private UIController uiController;
        [SerializeField]
        private Text currentScore;
        [SerializeField]
        private Text currentStars;
        [SerializeField]
        private Image screenshotImage;
        [SerializeField]
        private Button rwdAddStarsBtn;
        [SerializeField]
        private Image rwdStarsIcon;

        [SerializeField]
        private Button storeBtn;
        [SerializeField]
        private RectTransform storeBtnRectTr;

        [SerializeField]
        private GameSkins gameSkins;

        [SerializeField]
        private Image lastCellNumImage;
        [SerializeField]
        private Text lastCellNumText;
        [SerializeField]
        private Image bestCellNumImage;
        [SerializeField]
        private Text bestCellNumText;

        [SerializeField]
        [Header("Screenshot")]
        private Image fullScreenshotRect;

        [SerializeField]
        private Image fullScreenshotImage;

        public bool IsShowFullscreenshot
        {
            get
            {
                return fullScreenshotRect.gameObject.activeSelf;
            }
        }

        Sprite screenshotSprite;

        Tweener storeBtnTweener;

        void Start()
        {

        }

        void OnEnable()
        {
            currentScore.SetText(0);
            DOVirtual.DelayedCall(0.5f, () =>
            {
                currentScore.rectTransform.DOScale(1.2f, 0.3f);
                currentScore.SetText(0, ResourceManager.Instance.CurrentScore, 60, () =>
                {

                });
            });

            if (GameManager.CurrTextureScreenshot != null)
            {
                if (screenshotSprite != null)
                    Destroy(screenshotSprite);
                screenshotSprite = Sprite.Create(GameManager.CurrTextureScreenshot, Rect.MinMaxRect(0f, 0f, GameManager.CurrTextureScreenshot.width, GameManager.CurrTextureScreenshot.height), new Vector2(0.5f, 0.5f));
                screenshotImage.sprite = screenshotSprite;
                float scaledWidth = (GameManager.CurrTextureScreenshot.width * 262f) / (GameManager.CurrTextureScreenshot.height);
                screenshotImage.rectTransform.sizeDelta = new Vector2(scaledWidth * 1.2f, 262 * 1.2f);
            }

            if (PublishingService.Instance.IsRewardedVideoReady())
            {
                rwdAddStarsBtn.interactable = true;
                rwdStarsIcon.color = rwdAddStarsBtn.colors.normalColor;

                GameAnalytics.Instance.TrackRVImpression("COINS");
            }
            else
            {
                rwdAddStarsBtn.interactable = false;
                rwdStarsIcon.color = rwdAddStarsBtn.colors.disabledColor;
            }

            UpdateStoreBtn();

            int lastNum = GameObject.FindObjectOfType<GridMatch>().CurrMaxElement;
            lastCellNumText.text = Helpers.FormatGameNumber(lastNum);
            lastCellNumText.color = gameSkins.GetBackgroundColorForNumber(lastNum);
            lastCellNumImage.color = gameSkins.GetColorForNumber(lastNum);
            lastCellNumImage.sprite = gameSkins.GetItemSprite();
            bestCellNumText.text = Helpers.FormatGameNumber(ResourceManager.Instance.BestCellNum);
            bestCellNumText.color = gameSkins.GetBackgroundColorForNumber(ResourceManager.Instance.BestCellNum);
            bestCellNumImage.color = gameSkins.GetColorForNumber(ResourceManager.Instance.BestCellNum);
            bestCellNumImage.sprite = gameSkins.GetItemSprite();

            if (lastNum >= 512 && ResourceManager.Instance.RateUsValue <= 1)
            {
                DOVirtual.DelayedCall(1f, () =>
                {
                    uiController.ShowRateUsWindow();
                });
            }
        }





        void UpdateStoreBtn()
        {
            if (storeBtnTweener != null)
            {
                storeBtnTweener.Kill();
                storeBtnRectTr.localScale = Vector3.one;
            }


            if (ResourceManager.Instance.Stars >= 100 && !gameSkins.IsAllSkinsOpen())
            {
                storeBtnTweener = storeBtnRectTr.DOScale(1.04f, 0.4f).SetLoops(-1, LoopType.Yoyo);
            }
        }

        void StartStarsAnimation(int stars)
        {
            currentScore.rectTransform.DOScale(1f, 0.3f);
            currentStars.rectTransform.DOScale(1.2f, 0.3f);
            currentStars.SetText(0, stars, 1000, () =>
            {
                currentStars.rectTransform.DOScale(1f, 0.3f);
            });
        }

        public void ClickShowRwdAd()
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
#if UNITY_ANDROID
                AndroidJavaClass playerActivityContext = new AndroidJavaClass("com.puzzles.game2244.Twodots");
                playerActivityContext.CallStatic("onShowAd", new object[] { "" });
#endif
                return;
            }

#if UNITY_ANDROID
            AndroidJavaClass videoActivityContext = new AndroidJavaClass("com.puzzles.game2244.Twodots");
            videoActivityContext.CallStatic("onShowVideo");
#endif
            PublishingService.Instance.ShowRewardedVideo(OnRewardedVideoComplete);
        }

        private void OnRewardedVideoComplete(Boolean isComplete)
        {
            if (isComplete)
            {
                ResourceManager.Instance.Stars += 25;
                UpdateStoreBtn();
                GameAnalytics.Instance.TrackRVComplete("COINS");
            }
        }

        #region UI Events

        public void ShowFullScreenshot()
        {
            fullScreenshotImage.sprite = screenshotSprite;

            fullScreenshotRect.gameObject.SetActive(true);
        }

        public void HideFullScreenshot()
        {
            fullScreenshotRect.gameObject.SetActive(false);

            fullScreenshotImage.sprite = null;
        }

        public void ClickRandomSkin()
        {


        }
        #endregion
    }
}
