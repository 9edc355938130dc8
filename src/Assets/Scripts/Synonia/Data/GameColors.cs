/*
 * Serves colors from an array set in the inspector through a singleton, either by index or at
 * random. Each lookup logs a message and returns black when the array is missing or the request
 * cannot be met.
 */
using UnityEngine;

namespace Assets.Scripts.Synonia.Data
{
    public class GameColors : Singleton<GameColors>
    {
        #region Private variables

        [SerializeField] Color[] _gameColors;

        #endregion

        #region Public API

        public Color GetColor(int id)
        {
            // A null array or an id at or past the end both fall back to black, so callers always
            // get a usable color.
            if (_gameColors == null || id >= _gameColors.Length)
            {
                Debug.Log("Color don't find " + id);
                return Color.black;
            }

            return _gameColors[id];
        }

        public Color GetRandomColor()
        {
            if (_gameColors == null || _gameColors.Length == 0)
            {
                Debug.Log("Color don't set");
                return Color.black;
            }

            // Random.Range with int arguments excludes the upper bound, so with 5 colors it picks
            // an index from 0 to 4.
            return _gameColors[Random.Range(0, _gameColors.Length)];
        }

        #endregion
    }
}
