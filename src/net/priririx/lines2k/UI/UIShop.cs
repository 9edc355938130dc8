/*
 * Runs the star-currency skin shop: a carousel of skin previews built from GameSkins, with buy,
 * select and a random-skin gift popup. OnEnable builds one preview per skin the first time, shows
 * the previewed index and keeps the stars label current through ResourceManager's OnChangeStars.
 * Next and Back move currentSkin with wraparound. ShowCurrentSkin then UpdateButtons redraw the
 * preview and switch between Select and Buy by reading ShopSkinValues under the key "Skin_" plus
 * the index. Buying a chosen or random skin costs 100 stars, marks it owned, equips it, saves
 * ResourceManager and refreshes the GameManager, while DOTween animates the gift window.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Assets.Scripts.Synonia;
using DG.Tweening;
using net.priririx.lines2k;

namespace net.priririx.lines2k.UI
{
    public class UIShop : UIWindow
    {
        [SerializeField]
        UIController uiController;
        [SerializeField]
        GameManager gameManager;
        [SerializeField]
        Assets.Scripts.Synonia.Data.GameSkins gameSkins;
        [SerializeField]
        GameObject templateSkin;
        [SerializeField]
        RectTransform skinsGroup;
        [SerializeField]
        Button selectBtn;
        [SerializeField]
        Text starsText;
        [SerializeField]
        RectTransform rndSkinWindow;
        [SerializeField]
        Image bgRndSkinImage;
        [SerializeField]
        RectTransform rndSkinGiftRectTr;
        [SerializeField]
        Button buySkinBtn;

        /// <summary>
        /// One preview object per entry of GetSkinsList, in the same order, so the list index, the
        /// skin index and the number in the "Skin_" key coincide.
        /// </summary>
        List<GameObject> shopSkins;
        /// <summary>
        /// Index of the previewed skin, which is not necessarily the equipped one
        /// (ResourceManager.CurrentSkin); it starts at 0 and OnEnable does not reset it, so
        /// reopening the shop shows the last previewed skin.
        /// </summary>
        int currentSkin;

        /// <summary>
        /// Kept so the looping gift bounce can be killed before a new one starts or when the window
        /// hides.
        /// </summary>
        Sequence sqRndSkinGift;
        Tweener buyBtnTweener;

        void OnEnable()
        {
            // Previews are built only on the first enable, and later openings reuse them.
            if (shopSkins == null)
            {
                shopSkins = new List<GameObject>();
                for(int i = 0; i<gameSkins.GetSkinsList.Count; i++)
                {
                    GameObject skin = Instantiate(templateSkin);
                    // SetParent with one argument keeps the world transform, so the anchored
                    // position and scale are reset to the parent's origin and unit scale below.
                    skin.transform.SetParent(skinsGroup);

                    RectTransform rectTr = skin.GetComponent<RectTransform>();
                    rectTr.anchoredPosition = new Vector2(0, 0);
                    rectTr.localScale = new Vector3(1, 1);
                    // Every preview starts hidden, and ShowCurrentSkin activates the one at
                    // currentSkin.
                    skin.SetActive(false);

                    shopSkins.Add(skin);
                }
            }

            ShowCurrentSkin();

            starsText.text = ResourceManager.Instance.Stars.ToString();

            // Entering the shop while the game is in the RandomSkin state opens the gift window
            // straight away.
            if (gameManager.GetGameState() == GameState.RandomSkin)
            {
                ShowRndSkinWindow();
            }

            // The handler is added here and removed in OnDisable, so it stays attached only while
            // the shop is enabled.
            ResourceManager.Instance.OnChangeStars += ResourceManager_OnChangeStars;
        }

        void OnDisable()
        {
            // When IsNull reports no ResourceManager, unsubscribing is skipped and Instance is not
            // touched.
            if(!ResourceManager.IsNull)
                ResourceManager.Instance.OnChangeStars -= ResourceManager_OnChangeStars;
        }

        public void NextButtonClick()
        {
            currentSkin++;
            // Wraps forward: with 5 skins, index 4 becomes 5, which is past the last index 4, so
            // it goes back to 0.
            if (currentSkin > shopSkins.Count - 1)
                currentSkin = 0;
            ShowCurrentSkin();
        }

        public void BackButtonClick()
        {
            currentSkin--;
            // Wraps backward: index 0 becomes -1, which jumps to the last index, 4 with 5 skins.
            if (currentSkin < 0)
                currentSkin = shopSkins.Count - 1;
            ShowCurrentSkin();
        }

        void ShowCurrentSkin()
        {
            // Hides each preview and reactivates only the one whose index equals currentSkin.
            for (int i = 0; i < shopSkins.Count; i++)
            {
                shopSkins[i].SetActive(false);
                if(currentSkin == i)
                {
                    shopSkins[i].SetActive(true);
                    shopSkins[i].GetComponent<Assets.Scripts.Synonia.GUI.SimpleSkin>().Show(gameSkins.GetSkinsList[i].Name, gameSkins.GetSkinsList[i].ItemFont, gameSkins.GetSkinsList[i].UiColor,
                        gameSkins.GetSkinsList[i].BackgroundColor, gameSkins.GetBackgroundColorForNumber(2, i), gameSkins.GetBackgroundColorForNumber(4, i), gameSkins.GetBackgroundColorForNumber(8, i),
                        gameSkins.GetColorForNumber(2, i), gameSkins.GetColorForNumber(4, i), gameSkins.GetColorForNumber(8, i), gameSkins.GetBackgroundSprite(i), gameSkins.GetItemSprite(i), 0.1f,
                        gameSkins.GetSkinsList[i].ShopTitleColor);
                }
            }

            UpdateButtons();
        }

        void UpdateButtons()
        {
            string key = "Skin_" + currentSkin;
            // The dictionary is indexed directly, so every skin key is expected to be present
            // here; a value of 1 means owned.
            if(ResourceManager.Instance.ShopSkinValues[key] == 1) //skin has bought
            {
                selectBtn.gameObject.SetActive(true);
                buySkinBtn.gameObject.SetActive(false);

                // An owned skin that is already equipped keeps Select visible but not clickable.
                selectBtn.interactable = (ResourceManager.Instance.CurrentSkin != currentSkin);
            }
            else
            {
                selectBtn.gameObject.SetActive(false);
                buySkinBtn.gameObject.SetActive(true);
            }
        }

        public void SelectCurrentSkin()
        {
            string key = "Skin_" + currentSkin;
            // Only an owned skin is equipped, but the refresh, the button update and the return to
            // Play still run.
            if (ResourceManager.Instance.ShopSkinValues.ContainsKey(key) && ResourceManager.Instance.ShopSkinValues[key] == 1) //skin has bought
                ResourceManager.Instance.CurrentSkin = currentSkin;

            gameManager.Refresh();
            UpdateButtons();

            if (!gameManager.IsGameOver)
                gameManager.SetGameState(GameState.Play);
        }

        public void BuyCurrentSkin()
        {
            // The price is 100 stars: with 130 stars the purchase goes through and leaves 30,
            // while with 99 the else branch shows the shop-stars popup.
            if((ResourceManager.Instance.Stars-100)>=0)
            {
                string key = "Skin_" + currentSkin;
                // This writes the ownership flag or creates it, so a missing key is handled here.
                if (ResourceManager.Instance.ShopSkinValues.ContainsKey(key))
                    ResourceManager.Instance.ShopSkinValues[key] = 1;
                else
                    ResourceManager.Instance.ShopSkinValues.Add(key, 1);
                ResourceManager.Instance.Stars -= 100;
                ResourceManager.Instance.CurrentSkin = currentSkin;
                // Saves after both the star deduction and the ownership flag are written.
                ResourceManager.Instance.Save();
                ShowCurrentSkin();

                gameManager.Refresh();
                starsText.text = ResourceManager.Instance.Stars.ToString();

                GameServicesIntegration.Instance.ReportAchievement("ACHIEVEMENT_ID_PLACEHOLDER");
                UpdateButtons();

                if (!gameManager.IsGameOver)
                    gameManager.SetGameState(GameState.Play);
            }
            else
                uiController.AnimShowShopStarsPopup();
        }

        public void ClickOpenRndSkin()
        {
            ShowRndSkinWindow();
        }

        void ShowRndSkinWindow()
        {
            Sequence sq = DOTween.Sequence();
            // Scale is zeroed before activation so the window does not appear at full size.
            rndSkinWindow.localScale = new Vector2(0, 0);
            rndSkinWindow.gameObject.SetActive(true);
            bgRndSkinImage.gameObject.SetActive(true);
            // Holds at zero for 0.1 s, grows to 1.1 over 0.3 s and settles at 1 over 0.1 s, 0.5 s
            // in all, while the backdrop fades to alpha 0.7 over the first 0.4 s.
            sq.Append(rndSkinWindow.DOScale(0, 0.1f));
            sq.Append(rndSkinWindow.DOScale(1.1f, 0.3f));
            sq.Append(rndSkinWindow.DOScale(1, 0.1f));
            sq.Insert(0, bgRndSkinImage.DOFade(0.7f, 0.4f));

            // Loops forever; the hide callback or the next opening kills it.
            if (sqRndSkinGift != null)
                sqRndSkinGift.Kill();
            // Each loop waits 0.5 s, then moves the gift to y -44, up to -42 and back to -44 over
            // 0.5 s.
            sqRndSkinGift = DOTween.Sequence()
                .PrependInterval(0.5f)
                .Append(rndSkinGiftRectTr.DOAnchorPosY(-44, 0.1f))
                .Append(rndSkinGiftRectTr.DOAnchorPosY(-42, 0.3f))
                .Append(rndSkinGiftRectTr.DOAnchorPosY(-44, 0.1f))
                .SetLoops(-1);
        }

        void HideRndSkinWindow()
        {
            Sequence sq = DOTween.Sequence();
            // Starts from full scale, pops to 1.1, returns to 1 and shrinks to 0 over 0.3 s, while
            // the backdrop fades out over 0.4 s.
            rndSkinWindow.localScale = new Vector2(1, 1);
            sq.Append(rndSkinWindow.DOScale(1.1f, 0.1f));
            sq.Append(rndSkinWindow.DOScale(1, 0.1f));
            sq.Append(rndSkinWindow.DOScale(0, 0.3f));
            sq.Insert(0, bgRndSkinImage.DOFade(0, 0.4f));
            // Objects are deactivated only after the animation ends, so the shrink stays visible.
            sq.OnComplete(() =>
            {
                bgRndSkinImage.gameObject.SetActive(false);
                rndSkinWindow.gameObject.SetActive(false);

                if (sqRndSkinGift != null)
                    sqRndSkinGift.Kill();
            });
        }

        public void ClickGetRndSkin()
        {
            // Not enough stars, or no closed skin left, does nothing here, with no popup unlike
            // BuyCurrentSkin.
            if ((ResourceManager.Instance.Stars - 100) >= 0 && gameSkins.GenerateClosedSkinsList().Count > 0)
            {
                // The window animates out while the purchase below takes effect at once.
                HideRndSkinWindow();
                ResourceManager.Instance.Stars -= 100;
                // Picks only from closed skins.
                int rndId = GenerateOpendSkinId();
                string key = "Skin_" + rndId;
                
                if (ResourceManager.Instance.ShopSkinValues.ContainsKey(key))
                    ResourceManager.Instance.ShopSkinValues[key] = 1;
                else
                    ResourceManager.Instance.ShopSkinValues.Add(key, 1);
                ResourceManager.Instance.CurrentSkin = rndId;
                // The drawn skin becomes both equipped and previewed, so the carousel jumps to it.
                currentSkin = rndId;
                ResourceManager.Instance.Save();
                ShowCurrentSkin();

                gameManager.Refresh();
                starsText.text = ResourceManager.Instance.Stars.ToString();

                GameServicesIntegration.Instance.ReportAchievement("ACHIEVEMENT_ID_PLACEHOLDER");
            }
        }

        /// <summary>
        /// Draws uniformly among closed skins: integer Random.Range excludes its upper bound, so
        /// with 3 closed skins rIdx is 0, 1 or 2. The caller's Count check keeps the list
        /// non-empty.
        /// </summary>
        int GenerateOpendSkinId()
        {
            List<Assets.Scripts.Synonia.Data.Skin> closedSkins = gameSkins.GenerateClosedSkinsList();
            
            int rIdx = Random.Range(0, closedSkins.Count);
            return gameSkins.GetIdForSkin(closedSkins[rIdx]);
        }

        /// <summary>
        /// The value argument is ignored, and the label rereads Stars from ResourceManager.
        /// </summary>
        void ResourceManager_OnChangeStars(int value)
        {
            starsText.text = ResourceManager.Instance.Stars.ToString();
        }
    }
}
