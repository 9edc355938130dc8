/*
 * Picks the value of a new tile: 2, 4 or 8.
 */
using Assets.Base;
using Assets.Scripts.Synonia.Data;
using UnityEngine;

namespace Assets.Scripts.Synonia.Grid
{
        public class GridSpawner : MonoBehaviour, IGridSpawnerEvents
    {
        public int GenerateNextNumber()
        {
            // The integer Random.Range excludes 100, so it yields 1 to 99: 40 values give 2, 40
            // give 4 and 19 give 8.
            float random = Random.Range(1, 100);
            if (random <= 40)
            {
                return 2;
            }
            if (random <= 80)
            {
                return 4;
            }
            else
            {
                return 8;
            }
        }
    }
}
