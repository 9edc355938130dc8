/*
 * Keeps the player's progress in PlayerPrefs under fixed keys. Every getter reads PlayerPrefs
 * anew, so nothing is cached here, and setters write through, firing their change event only when
 * the stored value changes. Skin ownership is held in a SkinValues dictionary that is refilled
 * from PlayerPrefs on each read, and board snapshots are stored as strings in three slots. Save
 * flushes pending PlayerPrefs writes and also runs whenever the application pauses.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Synonia.Data;
using UnityEngine;

namespace net.priririx.lines2k
{
    /// <summary>
    /// The player's progress, kept in PlayerPrefs. Each value raises its event with the new value
    /// when it changes.
    /// </summary>
    public class ResourceManager : Singleton<ResourceManager>
    {
        private const string KeyStartCount = "START_COUNT";
        private const string KeyCurrentScore = "CURRENT_SCORE";
        private const string KeyBestScore = "BEST_SCORE";
        private const string KeyStars = "STARS";
        private const string KeyBestCellNum = "BEST_CELL_NUM";
        private const string KeyCurrentSkin = "CurrentSkin";
        private const string KeyIsNoAds = "IS_NO_ADS";
        private const string KeyRateUsValue = "RATE_US_VALUE";
        private const string KeyIsGridGameOverState = "IS_GRID_GAME_OVER_STATE";
        /// <summary>
        /// Prefix for the board snapshot keys; the slot index 0, 1 or 2 is appended to it.
        /// </summary>
        private const string KeyGridValues = "GRID_VALUES_";

        [SerializeField] private PowerUp _x2PowerUp = new PowerUp();
        [SerializeField] private PowerUp _hammerPowerUp = new PowerUp();
        [SerializeField] private PowerUp _shufflePowerUp = new PowerUp();

        /// <summary>
        /// One instance is reused and refilled on every ShopSkinValues read.
        /// </summary>
        private readonly SkinValues shopSkinValues = new SkinValues();

        public event Action<int> OnChangeScore;
        public event Action<int> OnChangeBestScore;
        public event Action<int> OnChangeStars;
        public event Action<int> OnChangeCurrentSkin;
        public event Action<bool> OnChangeIsNoAds;

        public PowerUp X2PowerUp { get { return _x2PowerUp; } }
        public PowerUp HammerPowerUp { get { return _hammerPowerUp; } }
        public PowerUp ShufflePowerUp { get { return _shufflePowerUp; } }

        /// <summary>
        /// Searched in the scene on every access, so callers get whichever UndoManager is present
        /// at that moment, or null when there is none.
        /// </summary>
        public UndoManager Undo
        {
            get { return FindObjectOfType<UndoManager>(); }
        }

        /// <summary>
        /// StartCount, BestCellNum, RateUsValue and the game-over flag write directly and raise no
        /// change event.
        /// </summary>
        public int StartCount
        {
            get { return PlayerPrefs.GetInt(KeyStartCount, 0); }
            set { PlayerPrefs.SetInt(KeyStartCount, value); }
        }

        public int CurrentScore
        {
            get { return PlayerPrefs.GetInt(KeyCurrentScore, 0); }
            set { SetInt(KeyCurrentScore, value, OnChangeScore); }
        }

        public int BestScore
        {
            get { return PlayerPrefs.GetInt(KeyBestScore, 0); }
            set { SetInt(KeyBestScore, value, OnChangeBestScore); }
        }

        public int Stars
        {
            get { return PlayerPrefs.GetInt(KeyStars, 0); }
            set { SetInt(KeyStars, value, OnChangeStars); }
        }

        public int BestCellNum
        {
            get { return PlayerPrefs.GetInt(KeyBestCellNum, 0); }
            set { PlayerPrefs.SetInt(KeyBestCellNum, value); }
        }

        public int CurrentSkin
        {
            get { return PlayerPrefs.GetInt(KeyCurrentSkin, 0); }
            set { SetInt(KeyCurrentSkin, value, OnChangeCurrentSkin); }
        }

        public bool IsNoAds
        {
            get { return PlayerPrefs.GetInt(KeyIsNoAds, 0) == 1; }
            set
            {
                // Compared with the stored value, which reads as false when the key is missing, so
                // setting false on a fresh install writes nothing and raises no event.
                if (IsNoAds == value) return;
                PlayerPrefs.SetInt(KeyIsNoAds, value ? 1 : 0);
                if (OnChangeIsNoAds != null) OnChangeIsNoAds(value);
            }
        }

        public int RateUsValue
        {
            get { return PlayerPrefs.GetInt(KeyRateUsValue, 0); }
            set { PlayerPrefs.SetInt(KeyRateUsValue, value); }
        }

        public bool IsGridGameOverState
        {
            get { return PlayerPrefs.GetInt(KeyIsGridGameOverState, 0) == 1; }
            set { PlayerPrefs.SetInt(KeyIsGridGameOverState, value ? 1 : 0); }
        }

        /// <summary>
        /// The three newest boards, newest first, in the grid's own "key|value;" form.
        /// </summary>
        public Dictionary<string, int> GridValues_0
        {
            get { return GetGridValues(0); }
            set { SetGridValues(0, value); }
        }

        public Dictionary<string, int> GridValues_1
        {
            get { return GetGridValues(1); }
            set { SetGridValues(1, value); }
        }

        public Dictionary<string, int> GridValues_2
        {
            get { return GetGridValues(2); }
            set { SetGridValues(2, value); }
        }

        /// <summary>
        /// Skin ownership under "Skin_&lt;id&gt;", 1 for owned, with an entry for every skin and
        /// skin 0 always owned. The entries are the same PlayerPrefs keys that the dialog shop
        /// and the random-skin panel write, and a write here goes straight to PlayerPrefs.
        /// </summary>
        public SkinValues ShopSkinValues
        {
            get
            {
                // Skin 0 is marked as owned again on every read.
                PlayerPrefs.SetInt("Skin_0", 1);
                // The entry count follows the scene's GameSkins list: with 9 skins, keys Skin_0 to
                // Skin_8 are filled, with missing keys read as 0. Assigning through the SkinValues
                // indexer also writes each value back to PlayerPrefs.
                var skins = FindObjectOfType<GameSkins>().GetSkinsList;
                for (var i = 0; i < skins.Count; i++)
                    shopSkinValues[SkinValues.Key(i)] = PlayerPrefs.GetInt(SkinValues.Key(i), 0);
                return shopSkinValues;
            }
        }

        public void Save()
        {
            PlayerPrefs.Save();
        }

        private void OnApplicationPause(bool isPaused)
        {
            // Flushes only when pausing; resuming does nothing.
            if (isPaused)
                Save();
        }

        private static void SetInt(string key, int value, Action<int> onChange)
        {
            // The HasKey check lets a first write fire the event even when the value equals the
            // default of 0. Example: with Stars unset, setting 0 stores it and calls
            // OnChangeStars(0); setting 0 again does nothing.
            if (PlayerPrefs.HasKey(key) && PlayerPrefs.GetInt(key) == value) return;
            PlayerPrefs.SetInt(key, value);
            if (onChange != null) onChange(value);
        }

        private static Dictionary<string, int> GetGridValues(int index)
        {
            var values = new Dictionary<string, int>();
            // Example: "a|2;b|4;" splits into "a|2", "b|4" and an empty tail. The tail has no '|'
            // and is skipped, giving {a:2, b:4}. A missing key gives an empty dictionary, and a
            // non-numeric value makes int.Parse throw.
            foreach (var point in PlayerPrefs.GetString(KeyGridValues + index, string.Empty).Split(';'))
            {
                var pair = point.Split('|');
                // Keys and values must not contain '|' or ';', or the entry splits into the wrong
                // number of parts and is dropped.
                if (pair.Length == 2)
                    values[pair[0]] = int.Parse(pair[1]);
            }
            return values;
        }

        private static void SetGridValues(int index, Dictionary<string, int> values)
        {
            var state = new System.Text.StringBuilder();
            // Each entry becomes key|value followed by ';', the form GetGridValues reads back, in
            // the dictionary's enumeration order.
            foreach (var point in values)
                state.Append(point.Key + "|" + point.Value + ";");
            // Replaces the whole slot, so an empty dictionary stores an empty string.
            PlayerPrefs.SetString(KeyGridValues + index, state.ToString());
        }

        /// <summary>
        /// Skin ownership that writes each change through to PlayerPrefs.
        /// </summary>
        public class SkinValues : Dictionary<string, int>
        {
            public static string Key(int skinId)
            {
                return "Skin_" + skinId;
            }

            /// <summary>
            /// Hides the base indexer, so writes go through to PlayerPrefs only when made via a
            /// SkinValues-typed reference; writes through a Dictionary&lt;string, int&gt; reference
            /// bypass PlayerPrefs.
            /// </summary>
            public new int this[string key]
            {
                // Reading a key that has not been filled throws KeyNotFoundException.
                get { return base[key]; }
                set
                {
                    base[key] = value;
                    PlayerPrefs.SetInt(key, value);
                }
            }

            /// <summary>
            /// Like the base Add, throws on a duplicate key before anything reaches PlayerPrefs.
            /// </summary>
            public new void Add(string key, int value)
            {
                base.Add(key, value);
                PlayerPrefs.SetInt(key, value);
            }
        }
    }
}
