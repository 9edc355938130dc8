/*
 * Displays one skin in the skins list and passes its button presses, with the stored id, to the
 * owning UISkins. Set fills the title, colors, font and sprites and then calls UpdateButtons.
 * UpdateButtons shows Selected, Use or Buy according to ResourceManager's ownership flags and
 * equipped skin. OnEnable repeats the button update and reloads the localized texts, so the cell
 * catches up with changes made while it was hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;


using SmartLocalization;

namespace net.priririx.lines2k.UI
{
    public class UISkinCell : MonoBehaviour
    {
        private int id;

        [SerializeField]
        Text title;
        [SerializeField]
        Image background;
        [SerializeField]
        Image round2Image;
        [SerializeField]
        Image round4Image;
        [SerializeField]
        Image round8Image;
        [SerializeField]
        Text round2Text;
        [SerializeField]
        Text round4Text;
        [SerializeField]
        Text round8Text;

        [Header("Buttons")]
        [SerializeField]
        GameObject selected;
        [SerializeField]
        Text selectedText;
        [SerializeField]
        GameObject useBtn;
        [SerializeField]
        Text useText;
        [SerializeField]
        GameObject buyBtn;
        [SerializeField]
        Text cost;

        private UISkins uiSkins;
        /// <summary>
        /// The skin's name, kept so the localized title key ("Skin" plus the name) can be looked up
        /// again.
        /// </summary>
        private string titleString;

        void OnEnable()
        {
            UpdateButtons();
            LanguageManager_OnChangeLanguage(LanguageManager.Instance);
        }

        public void Set(UISkins uiSkins, int id, string title, Color32 titleColor, Font font, Sprite backgroundSprite, Color backgroundColor, Sprite itemSprite, Color round2Color, Color round4Color, Color round8Color, Color text2Color, Color text4Color, Color text8Color)
        {
            this.uiSkins = uiSkins;
            this.id = id;
            this.titleString = title;

            // The title comes from the localization table and not from the raw name: a skin named
            // Winter is looked up under SkinWinter.
            this.title.text = LanguageManager.Instance.GetTextValue("Skin" + titleString);
            this.title.color = titleColor;
            this.title.font = font;

            this.background.color = backgroundColor;
            this.background.sprite = backgroundSprite;

            // All three sample pieces share one item sprite and differ only in color.
            round2Image.color = round2Color;
            round2Image.sprite = itemSprite;
            round4Image.color = round4Color;
            round4Image.sprite = itemSprite;
            round8Image.color = round8Color;
            round8Image.sprite = itemSprite;

            round2Text.font = font;
            round2Text.color = text2Color;
            round4Text.font = font;
            round4Text.color = text4Color;
            round8Text.font = font;
            round8Text.color = text8Color;

            UpdateButtons();
        }

        public void SelectSkin()
        {
            uiSkins.OnSelectSkin(id);
        }

        public void BuySkin()
        {
            uiSkins.OnBuySkin(id);
        }

        public void AlreadySelectedSkin()
        {
            uiSkins.OnAlreadySelectedSkin(id);
        }

        public void UpdateButtons()
        {
            string key = "Skin_" + id;
            // The dictionary is indexed directly, so this cell's key must already be in
            // ShopSkinValues; a value of 1 means unlocked.
            if(ResourceManager.Instance.ShopSkinValues[key] == 1) //UnLock
            {
                buyBtn.SetActive(false);
                // Exactly one of the Selected marker, the Use button or the Buy button ends up
                // active.
                if (ResourceManager.Instance.CurrentSkin == id)
                {
                    selected.SetActive(true);
                    useBtn.SetActive(false);
                }
                else
                {
                    selected.SetActive(false);
                    useBtn.SetActive(true);
                }
            }
            else
            {
                // The price is requested only while the skin is locked.
                cost.text = uiSkins.GetPriceById(id);
                buyBtn.SetActive(true);
                selected.SetActive(false);
                useBtn.SetActive(false);
            }
        }

        /// <summary>
        /// The parameter is ignored because texts are read from LanguageManager.Instance. OnEnable
        /// is the only caller here.
        /// </summary>
        private void LanguageManager_OnChangeLanguage(LanguageManager thisLanguageManager)
        {
            selectedText.text = LanguageManager.Instance.GetTextValue("Selected").ToUpper();
            useText.text = LanguageManager.Instance.GetTextValue("Use").ToUpper();

            title.text = LanguageManager.Instance.GetTextValue("Skin" + titleString);
        }
    }
}
