/*
 * Keeps an undo allowance of three, stored in PlayerPrefs together with the time of the last spend
 * and a running total. The allowance refills only after it has reached zero and the wait since the
 * last spend has passed. Start loads the saved values, refills at once if the wait already
 * elapsed, then starts a one-second repeating Time call. That call raises OnUpdateTime while the
 * count is zero and resets the count when the wait ends. ResetCount and a successful UseUndo raise
 * OnUpdateCount with the new count.
 */
using System;
using UnityEngine;

namespace net.priririx.lines2k
{
    public class UndoManager : MonoBehaviour
    {
        #region Private variables

        private const string KeyTimeUseLastUndo = "TIME_USE_LAST_UNDO";
        private const string KeyCountUndo = "COUNT_UNDO";
        private const string KeyTotalCountUsed = "TOTAL_COUNT_USED";

        /// <summary>
        /// 4 * 60 * 60 = 14400, compared against differences of Helpers.GetCurrentUnixTimestamp
        /// values.
        /// </summary>
        private const double respawnUndo = 4 * 60 * 60;
        private int count;
        private double lastUse;
        private int totalCountUsed;

        #endregion
        #region Unity API

        public event Action<int> OnUpdateCount;
        public event Action OnUpdateTime;

        #endregion
        #region Public API

        public int Count {
            get {
                return count;
            }
        }

        public int TotalCountUsed {
            get {
                return totalCountUsed;
            }
        }
    
        #endregion
        #region Public methods

        /// <summary>
        /// Remaining wait, passed to the formatter. Example: with lastUse 1000 and now 5000, 14400
        /// - 4000 = 10400. The value is meaningful only while count is zero and lastUse is set.
        /// </summary>
        public string PrintTime {
            get {
                return Helpers.FormatTimeWithHours(respawnUndo - (Helpers.GetCurrentUnixTimestamp() - lastUse));
            }
        }

        /// <summary>
        /// True only while the counter is empty and the wait has not yet elapsed.
        /// </summary>
        public bool IsUseCountdown {
            get {
                return Helpers.GetCurrentUnixTimestamp() - lastUse < respawnUndo && count == 0;
            }
        }

        #endregion
        #region MonoBehaviour methods

        private void Start()
        {
            // The last-use time is saved as a string because PlayerPrefs has no double setter; a
            // missing key reads as 0. A new player starts with 3 undos.
            lastUse = Convert.ToDouble(PlayerPrefs.GetString(KeyTimeUseLastUndo, "0"));
            count = PlayerPrefs.GetInt(KeyCountUndo, 3);
            totalCountUsed = PlayerPrefs.GetInt(KeyTotalCountUsed, 0);

            // Start refills only when the wait is strictly exceeded; at exactly the limit, the
            // Time call invoked immediately afterward does the reset with its >= test.
            if(Helpers.GetCurrentUnixTimestamp() - lastUse > respawnUndo && count == 0)
            {
                ResetCount();
            }

            // InvokeRepeating finds the method by name, so renaming Time stops the timer without a
            // compile error. It runs at once, then every second.
            InvokeRepeating("Time", 0, 1f);
        }

        private void Time()
        {
            // Wait over with the counter empty: refill, then notify so the view swaps back to the
            // step panel.
            if (Helpers.GetCurrentUnixTimestamp() - lastUse >= respawnUndo && count == 0)
            {
                ResetCount();

                if (OnUpdateTime != null)
                    OnUpdateTime();
            }
            else if(Helpers.GetCurrentUnixTimestamp() - lastUse < respawnUndo && count == 0)
            {
                if (OnUpdateTime != null)
                    OnUpdateTime();
            }
        }

        /// <summary>
        /// Resets the count to 3 and clears lastUse and the total used, writing all three back so a
        /// restart does not restore the old values.
        /// </summary>
        public void ResetCount()
        {
            count = 3;
            lastUse = 0;
            totalCountUsed = 0;
            PlayerPrefs.SetInt(KeyCountUndo, count);
            PlayerPrefs.SetString(KeyTimeUseLastUndo, lastUse.ToString());
            PlayerPrefs.SetInt(KeyTotalCountUsed, totalCountUsed);

            if (OnUpdateCount != null)
            {
                OnUpdateCount(count);
            }
        }

        public void UseUndo()
        {
            // With the count already at zero, nothing changes and no event fires.
            if (count > 0)
            {
                count--;

                // The wait starts only when the last undo is spent. Going from 3 to 2 leaves
                // lastUse unchanged, while going from 1 to 0 records the current time.
                if(count <= 0)
                {
                    count = 0;
                    lastUse = Helpers.GetCurrentUnixTimestamp();
                    PlayerPrefs.SetString(KeyTimeUseLastUndo, lastUse.ToString());
                }

                totalCountUsed++;
                PlayerPrefs.SetInt(KeyCountUndo, count);
                PlayerPrefs.SetInt(KeyTotalCountUsed, totalCountUsed);

                if (OnUpdateCount != null)
                {
                    OnUpdateCount(count);
                }
            }
        }
        #endregion

        #region Private methods
        #endregion
    }
}
