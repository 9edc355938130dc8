using System;
using UnityEngine;

namespace net.priririx.lines2k
{
    /// <summary>
    /// One power-up's state: whether it is armed, its price in stars and how often it was used in
    /// this game. Each use makes every power-up one step dearer until the next game.
    /// </summary>
    [Serializable]
    public class PowerUp
    {
        [SerializeField] private int _startCost;
        [SerializeField] private int _stepCost;

        private bool isUse;
        private int cost = -1;
        private int countUse;

        public event Action<bool> OnChangeIsUse;
        public event Action<int> OnChangeCost;

        public bool IsUse
        {
            get { return isUse; }
            set
            {
                isUse = value;
                if (OnChangeIsUse != null) OnChangeIsUse(isUse);
            }
        }

        public int Cost
        {
            get { return cost < 0 ? _startCost : cost; }
            private set
            {
                cost = value;
                if (OnChangeCost != null) OnChangeCost(cost);
            }
        }

        public int CountUse
        {
            get { return countUse; }
        }

        public void Apply()
        {
            countUse++;
        }

        public void UpCost()
        {
            Cost = Cost + _stepCost;
        }

        public void ResetCost()
        {
            Cost = _startCost;
        }
    }
}
