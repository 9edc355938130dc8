/*
 * Groups a Unity Color with an integer as two private fields of a plain class that is not a
 * MonoBehaviour.
 */
using UnityEngine;

namespace Assets.Scripts.Synonia.Data
{
    public class ColorAndNumber
    {
        #region Private variables

        Color _color;
        int _number;

        #endregion
        #region MonoBehaviour methods
        #endregion

        #region Unity API
        #endregion

        #region Public API
        #endregion

        #region Private methods
        #endregion
    }
}
