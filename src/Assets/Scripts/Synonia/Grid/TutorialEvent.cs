/*
 * Serialized description of one tutorial step: a cell (x, y), the number it shows, and a start and
 * an end grid position. Each property builds a new IntVector2 from the stored ints every time it
 * is read.
 */
using Assets.Base;
using UnityEngine;

namespace Assets.Scripts.Synonia.Grid
{
    [System.Serializable]
    public class TutorialEvent
    {
        [SerializeField]
        private int _x;

        [SerializeField]
        private int _y;

        [SerializeField]
        private int _number;

        [SerializeField]
        private int _startPoistionX;

        [SerializeField]
        private int _startPoistionY;

        [SerializeField]
        private int _endPoistionX;

        [SerializeField]
        private int _endPoistionY;

        public IntVector2 PositionIntVector2
        {
            get { return new IntVector2(_x, _y); }
        }


        public int Number
        {
            get { return _number; }
        }

        public IntVector2 StartPositionIntVector2
        {
            get
            {
                return new IntVector2(_startPoistionX, _startPoistionY);
            }
        }

        public IntVector2 EndPositionIntVector2
        {
            get
            {
                return new IntVector2(_endPoistionX, _endPoistionY);
            }
        }
    }
}
