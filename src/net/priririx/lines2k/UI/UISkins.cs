/*
 * Builds the real-money skin list and handles purchasing and selecting skins from it. Start builds
 * one UISkinCell per skin under content, and the cells call back OnBuySkin, OnSelectSkin and
 * OnAlreadySelectedSkin. Skins 3 to 8 are bought through the Purchaser, whose OnBuySkinCompleted
 * event is handled while this list is enabled. That handler equips the bought skin, refreshes the
 * GameManager and redraws every cell. GetPriceById gives each locked cell its store price.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Purchasing;
using Assets.Scripts.Synonia.Data;
using net.priririx.lines2k;

namespace net.priririx.lines2k.UI
{
    public class UISkins : MonoBehaviour
    {
        [SerializeField]
        Assets.Scripts.Synonia.Data.GameSkins skins;
        [SerializeField]
        Assets.Scripts.Synonia.GameManager gameManager;
        [SerializeField]
        UIController uiController;
        [SerializeField]
        Assets.Scripts.Synonia.Purchaser purchaser;
        [SerializeField]
        Assets.Scripts.Synonia.Data.SoundManager soundManager;
        [SerializeField]
        UISkinCell cellTemplate;
        [SerializeField]
        Transform content;

        /// <summary>
        /// Built once in Init and reused, and each refresh walks the whole list.
        /// </summary>
        List<UISkinCell> cells;

        private void Start()
        {
            Init();
        }

        void OnEnable()
        {
            // Added here and removed in OnDisable, so completions are handled only while this list
            // is enabled.
            purchaser.OnBuySkinCompleted += Purchase_OnBuySkinCompleted;        
        }

        void OnDisable()
        {
            // The null check also covers a Purchaser that is already destroyed, which Unity
            // compares equal to null.
            if (purchaser != null)
                purchaser.OnBuySkinCompleted -= Purchase_OnBuySkinCompleted;
        }

        void Init()
        {
            if (cells == null)
            {
                cells = new List<UISkinCell>();
                for (int i = 0; i < skins.GetSkinsList.Count; i++)
                {
                    GameObject cell = Instantiate(cellTemplate.gameObject);
                    UISkinCell uiSkinCell = cell.GetComponent<UISkinCell>();
                    // The cell id is the skin's Id while the data is read by index i. The piece
                    // images take GetColorForNumber colors and the digit texts take
                    // GetBackgroundColorForNumber colors.
                    uiSkinCell.Set(this, skins.GetSkinsList[i].Id, skins.GetSkinsList[i].Name, skins.GetSkinsList[i].ShopTitleColor, skins.GetSkinsList[i].ItemFont, 
                        skins.GetBackgroundSprite(i), skins.GetSkinsList[i].BackgroundColor, skins.GetItemSprite(i),
                        skins.GetColorForNumber(2, i), skins.GetColorForNumber(4, i), skins.GetColorForNumber(8, i),
                        skins.GetBackgroundColorForNumber(2, i), skins.GetBackgroundColorForNumber(4, i), skins.GetBackgroundColorForNumber(8, i));

                    // Passing false keeps the template's local layout under content.
                    cell.transform.SetParent(content, false);
                    cells.Add(uiSkinCell);
                }
            }
        }

        public void OnBuySkin(int id)
        {
            // Offline, a one-button popup is shown, and both of its callbacks only hide it.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                uiController.MessagePopupWindow.SetValues(UIMessagePopup.MessageType.OneBtn,
                    SmartLocalization.LanguageManager.Instance.GetTextValue("NoInternetConnection"), () =>  //ReloadBtn
                    {
                        uiController.AnimHideMessagePopup();
                    },
                    () =>   //OneBtn
                    {
                        uiController.AnimHideMessagePopup();
                    });
                uiController.AnimShowMessagePopup();
            }
            else
            {
                // Only ids 3 to 8 have store products, so any other id sends no purchase, though
                // the click sound still plays.
                switch (id)
                {
                    case 3:
                        purchaser.BuyTalkingBubblesSkin();
                        break;
                    case 4:
                        purchaser.BuyLoneCabinSkin();
                        break;
                    case 5:
                        purchaser.BuyMountainSkin();
                        break;
                    case 6:
                        purchaser.BuyRomanticSkin();
                        break;
                    case 7:
                        purchaser.BuySkyWithoutMenSkin();
                        break;
                    case 8:
                        purchaser.BuyWinterSkin();
                        break;
                }
            }

            soundManager.PlaySound("UIClick");
        }

        public void OnAlreadySelectedSkin(int id)
        {
            soundManager.PlaySound("UINegativeClick");
        }

        public void OnSelectSkin(int id)
        {
            string key = "Skin_" + id;
            // Locked skins are not equipped, but the game refresh and the cell redraw still
            // happen.
            if (ResourceManager.Instance.ShopSkinValues.ContainsKey(key) && ResourceManager.Instance.ShopSkinValues[key] == 1) //skin has bought
            {
                ResourceManager.Instance.CurrentSkin = id;
                // GetSkinsList is indexed by id here, so a skin's Id is taken as its list
                // position.
                GameAnalytics.Instance.TrackUseSkin(skins.GetSkinsList[id].Name);
            }

            gameManager.Refresh();
            // All cells are redrawn so the previously selected one switches back to Use.
            foreach(UISkinCell uISkinCell in cells)
                uISkinCell.UpdateButtons();

            soundManager.PlaySound("UIClick");
        }

        private void Purchase_OnBuySkinCompleted(string productId)
        {
            // 0 marks an unknown product id. Skin 0 has no product in this mapping, so nothing is
            // done for it.
            int id = 0;
            switch(productId)
            {
                case "com.norsano.twodots.talkbubble":
                    id = 3;
                    break;
                case "com.norsano.twodots.lonecabin":
                    id = 4;
                    break;
                case "com.norsano.twodots.mountain":
                    id = 5;
                    break;
                case "com.norsano.twodots.romantic":
                    id = 6;
                    break;
                case "com.norsano.twodots.skywithoutmen":
                    id = 7;
                    break;
                case "com.norsano.twodots.winter":
                    id = 8;
                    break;
            }

            if (id != 0)
            {
                ResourceManager.Instance.CurrentSkin = id;
                gameManager.Refresh();
                GameServicesIntegration.Instance.ReportAchievement("ACHIEVEMENT_ID_PLACEHOLDER");

                foreach (UISkinCell uISkinCell in cells)
                    uISkinCell.UpdateButtons();

                GameAnalytics.Instance.TrackUnlockSkin(skins.GetSkinsList[id].Name);
                GameAnalytics.Instance.TrackUseSkin(skins.GetSkinsList[id].Name);
            }
        }

        /// <summary>
        /// Uses the same id-to-product mapping as OnBuySkin. When the id has no product or no
        /// metadata comes back, the fixed "0.99 $" text is returned.
        /// </summary>
        public string GetPriceById(int id)
        {
            ProductMetadata product = null;
            switch (id)
            {
                case 3:
                    product = purchaser.GetMetadataByProductId("com.norsano.twodots.talkbubble");
                    break;
                case 4:
                    product = purchaser.GetMetadataByProductId("com.norsano.twodots.lonecabin");
                    break;
                case 5:
                    product = purchaser.GetMetadataByProductId("com.norsano.twodots.mountain");
                    break;
                case 6:
                    product = purchaser.GetMetadataByProductId("com.norsano.twodots.romantic");
                    break;
                case 7:
                    product = purchaser.GetMetadataByProductId("com.norsano.twodots.skywithoutmen");
                    break;
                case 8:
                    product = purchaser.GetMetadataByProductId("com.norsano.twodots.winter");
                    break;
            }
            if (product != null)
                return product.localizedPriceString;
            return "0.99 $";
        }
    }
}
