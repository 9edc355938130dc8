/*
 * Inspector-editable record with a number, a Move value and a 2D position; its properties expose
 * the serialized values read-only and nothing here changes them.
 */
using UnityEngine;

namespace Assets.Scripts.Synonia.Grid
{
    [System.Serializable]
    public class CantBe
    {
        [SerializeField]
        private int _number;

        [SerializeField]
        private int _move;

        [SerializeField]
        private Vector2 _positionVector2;

        public int Number
        {
            get { return _number; }
        }

        public int Move
        {
            get { return _move; }
        }

        public Vector2 Position
        {
            get { return _positionVector2; }
        }
    }
}
