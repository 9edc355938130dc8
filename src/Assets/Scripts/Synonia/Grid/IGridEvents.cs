/*
 * Declares the board operations that other components call: reading tile objects and their
 * positions, building the field (fresh, from a given number list, or after a revive), refreshing
 * and clearing it, removing and converting items, and the checks run after a match or a click.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Synonia.Grid
{
    /// <summary>
    /// The board's calls that tiles, the matcher, the tutorial and the managers make.
    /// </summary>
    public interface IGridEvents
    {
        GameObject[,] GetGridItemGameObjects();
        Vector2[,] GetGridItemsPositionsVector2();
        void GenerateStartField();
        void GenerateStartField(List<int> numbersList);
        void GenerateFieldAfterRevive();
        void RefreshField();
        void ClearField();
        void RemoveItem(GameObject takenGameObject, GameObject removeToGameObject);
        void RemoveItem(GameObject removeGameObject);
        void CheckAllItemsInColumnsHaveGround(List<int> needToCheckColumns);
        void ItemMatchComplete(List<int> needToCheckColumns);
        void ConvertItem(GameObject gridItemGameObject);
        void CheckGameOverAfterClick();
    }
}
