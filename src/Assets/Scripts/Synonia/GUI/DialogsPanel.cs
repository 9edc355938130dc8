/*
 * Switches the dialog screens: the shop opens only after every dialog is hidden, while the
 * random-skin panel is started through the game manager and its display is left to it.
 */
using UnityEngine;

namespace Assets.Scripts.Synonia.GUI
{
    /// <summary>
    /// Opens and closes the dialog screens: the skin shop and the random-skin panel.
    /// </summary>
    public class DialogsPanel : MonoBehaviour
    {
        [SerializeField] private GameManager _gameManager;
        [SerializeField] private ShopPanel _shopPanel;
        [SerializeField] private GameObject _randomSkinPanelGameObject;

        public void CloseAllDialogs()
        {
            _shopPanel.gameObject.SetActive(false);
            _randomSkinPanelGameObject.SetActive(false);
        }

        public void ShowShopDialog(int skinId)
        {
            // Hiding first keeps the random-skin panel from staying open over the shop.
            CloseAllDialogs();
            _shopPanel.gameObject.SetActive(true);
            _shopPanel.Show(skinId);
        }

        public void ShowRandomSkin()
        {
            _gameManager.StartRandomSkinPanel();
        }
    }
}
