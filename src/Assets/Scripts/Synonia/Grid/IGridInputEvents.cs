using UnityEngine;

namespace Assets.Scripts.Synonia.Grid
{
    /// <summary>
    /// The chain input's calls that a tile makes on pointer events.
    /// </summary>
    public interface IGridInputEvents
    {
        bool IsBlockInput();
        int TakenItemsSize();
        GameObject LastTakenItemOrNull();
        GameObject FirstTakenGameObject();
        void TakeItem(GameObject gridGameObject);
        void PlaceAllItemsTo(GameObject gridGameObject);
        void X2PowerUp(GridItem item);
        void HammerPowerUp(GridItem item);
    }
}
