/*
 * Keeps the current and best score labels in step with ResourceManager and previews what the chain
 * being built would score. Grid events drive it: take and place events refresh the preview through
 * AddScoreInformation, and the end of a take shows a praise word picked by chain length. A match
 * adds the chain's score and raises the best score when it is passed. While the panel is enabled,
 * score events from ResourceManager also refresh both labels.
 */
using System.Collections.Generic;
using net.priririx.lines2k;
using UnityEngine.UI;
using UnityEngine;
using Assets.Scripts.Synonia.Grid;
using Synonia.Data;
using Assets.Scripts.Synonia.Data;
using DG.Tweening;

namespace Synonia.GUI
{
    public class ScorePanel : MonoBehaviour
    {
        [SerializeField]
        private GameObject _gridItem;

        [SerializeField]
        private GameObject _bestSoceNumberGameObject;
        [SerializeField]
        private GameObject _currentSoceNumberGameObject;
        [SerializeField]
        private Text nextScoreText;

        [SerializeField]
        private List<string> _addScoreStrings = new List<string>();

        [SerializeField]
        private GameObject _soundManagerGameObject;

        /// <summary>
        /// Score and length of the last previewed chain; HideScoreInformation reads them to pick
        /// the praise word.
        /// </summary>
        private int _lastScore;
        private int _lastCount;

        private LocalizationManager _localizationManager;
        private GameSkins _gameSkins;

        private void Awake()
        {
            // Resolved in Awake so they exist before Start subscribes to the grid events whose
            // handlers use them.
            _localizationManager = FindObjectOfType<LocalizationManager>();
            _gameSkins = FindObjectOfType<GameSkins>();
        }

        void Start()
        {
            _gridItem.GetComponent<GridMatch>().matchItem += AddScore;
            _gridItem.GetComponent<GridInput>().takeItem += AddScoreInformation;
            _gridItem.GetComponent<GridInput>().placeItem += AddScoreInformation;
            _gridItem.GetComponent<GridInput>().endTakeItem += HideScoreInformation;
        }

        /// <summary>
        /// Subscribes, then pushes the current values so the labels are right without waiting for a
        /// change.
        /// </summary>
        void OnEnable()
        {
            ResourceManager.Instance.OnChangeScore += ResourceManager_OnChangeScore;
            ResourceManager.Instance.OnChangeBestScore += ResourceManager_OnChangeBestScore;
            ResourceManager_OnChangeScore(ResourceManager.Instance.CurrentScore);
            ResourceManager_OnChangeBestScore(ResourceManager.Instance.BestScore);
        }

        void OnDisable()
        {
            // Only unsubscribes while the ResourceManager still exists.
            if (!ResourceManager.IsNull)
            {
                ResourceManager.Instance.OnChangeScore -= ResourceManager_OnChangeScore;
                ResourceManager.Instance.OnChangeBestScore -= ResourceManager_OnChangeBestScore;
            }
        }

        /// <summary>
        /// Ignores its argument and reads CurrentScore directly.
        /// </summary>
        void ResourceManager_OnChangeScore(int score)
        {
            _currentSoceNumberGameObject.GetComponent<Text>().text = ResourceManager.Instance.CurrentScore.ToString();
        }

        void ResourceManager_OnChangeBestScore(int bestScore)
        {
            _bestSoceNumberGameObject.GetComponent<Text>().text = ResourceManager.Instance.BestScore.ToString();
        }

        /// <summary>
        /// A zero last score, such as a chain of one item, shows nothing. _addScoreStrings needs at
        /// least five keys: lengths up to 2 use key 0, 3–4 key 1, 5–6 key 2, 7–8 key 3, and 9 or
        /// more key 4. The pop-and-vanish animation runs only for chains longer than one.
        /// </summary>
        private void HideScoreInformation(GameObject griditemgameobject)
        {
            if (_lastScore != 0)
            {
                if (_lastCount <= 2)
                {
                    nextScoreText.text = _localizationManager.GetSting(_addScoreStrings[0]);
                }
                else if (_lastCount <= 4)
                {
                    nextScoreText.text = _localizationManager.GetSting(_addScoreStrings[1]);
                }
                else if (_lastCount <= 6)
                {
                    nextScoreText.text = _localizationManager.GetSting(_addScoreStrings[2]);
                }
                else if (_lastCount <= 8)
                {
                    nextScoreText.text = _localizationManager.GetSting(_addScoreStrings[3]);
                }
                else
                {
                    nextScoreText.text = _localizationManager.GetSting(_addScoreStrings[4]);
                }

                if (_lastCount > 1)
                {
                    DOTween.Sequence()
                        .Append(nextScoreText.rectTransform.DOScale(1.4f, 0.2f).SetEase(Ease.InOutQuad))
                        .Append(nextScoreText.rectTransform.DOScale(0, 0.2f).SetDelay(0.6f).SetEase(Ease.InQuad));
                }
            }
        }

        /// <summary>
        /// Runs on every take and place. It skips repeated scores for the same chain, except a
        /// count of 1, which always updates the preview.
        /// </summary>
        private void AddScoreInformation(GameObject griditemgameobject, int count)
        {
            int score = GetScoreFor(griditemgameobject, count);

            if (_lastScore == score && count != 1)
                return;

            // Normal skins color the preview like the item's round sprite; skins with inverted
            // number colors use the skin's background color for that number.
            if (!_gameSkins.GetCurrentSkin().InvertNumberColor)
            {
                nextScoreText.color = griditemgameobject.GetComponent<GridItem>().RoundGameObject.GetComponent<SpriteRenderer>().color;
            }
            else
            {
                nextScoreText.color = _gameSkins.GetBackgroundColorForNumber(griditemgameobject.GetComponent<GridItem>().Number);
            }

            nextScoreText.text = score.ToString();
            _lastScore = score;
            _lastCount = count;
        }

        /// <summary>
        /// Scores the chain by its first item's number and its length, so the list must not be
        /// empty. The best-score label pops only when the new total passes it.
        /// </summary>
        private void AddScore(List<GameObject> takengameobjectslist, int nextnumber)
        {
            ResourceManager.Instance.CurrentScore += GetScoreFor(takengameobjectslist[0], takengameobjectslist.Count);
            _currentSoceNumberGameObject.GetComponent<Text>().text = ResourceManager.Instance.CurrentScore.ToString();

            if (ResourceManager.Instance.BestScore < ResourceManager.Instance.CurrentScore)
            {
                ResourceManager.Instance.BestScore = ResourceManager.Instance.CurrentScore;
                ZoomPlusAnimation(_bestSoceNumberGameObject.GetComponent<RectTransform>(), 1.1f);
            }

            ZoomPlusAnimation(_currentSoceNumberGameObject.GetComponent<RectTransform>(), 1.1f);

            _currentSoceNumberGameObject.GetComponent<Text>().text = ResourceManager.Instance.CurrentScore.ToString();
            _bestSoceNumberGameObject.GetComponent<Text>().text = ResourceManager.Instance.BestScore.ToString();
        }

        /// <summary>
        /// Score = Number × 2^floor(log2 count) × (1 + floor(log2 count − 1)). For Number 3: count
        /// 1 gives 3×1×0 = 0, count 2 gives 3×2×1 = 6, count 3 gives 3×2×1 = 6, and count 4 gives
        /// 3×4×2 = 24.
        /// </summary>
        private int GetScoreFor(GameObject griditemgameobject, int count)
        {
            return (int)Mathf.Round(griditemgameobject.GetComponent<GridItem>().Number * Mathf.Pow(2, Mathf.FloorToInt(Mathf.Log(count, 2))) * (1 + Mathf.FloorToInt(Mathf.Log(count, 2) - 1)));
        }

        /// <summary>
        /// Grows to the given scale, then returns to 1, taking 0.3 s for each step.
        /// </summary>
        private void ZoomPlusAnimation(RectTransform rectTransform, float scale)
        {
            DOTween.Sequence()
                .Append(rectTransform.DOScale(scale, 0.3f))
                .Append(rectTransform.DOScale(1, 0.3f));
        }

        void Update()
        {

        }
    }
}
