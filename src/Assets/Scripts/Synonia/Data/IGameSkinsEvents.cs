using UnityEngine;

namespace Assets.Scripts.Synonia.Data
{
    /// <summary>
    /// The current skin's look, as tiles and animations ask for it.
    /// </summary>
    public interface IGameSkinsEvents
    {
        Font GetFont();
        Sprite GetItemSprite();
        Color GetColorForNumber(int number);
        Color GetBackgroundColorForNumber(int number);
    }
}
