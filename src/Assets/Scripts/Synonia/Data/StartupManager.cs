using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.Synonia.Data
{
    /// <summary>
    /// Launch after the tutorial has been done: the loading state and the logo, then the game work
    /// starts, the game UI slides in from its start positions and the game is in Play.
    /// </summary>
    public class StartupManager : MonoBehaviour
    {
        [SerializeField] private GameManager _gameManager;
        [SerializeField] private GameObject _logoGameObject;
        [SerializeField] private float _logoTime = 3f;
        [SerializeField] private List<RectTransform> _uiPanels = new List<RectTransform>();
        /// <summary>
        /// How far from its place each panel starts, off screen.
        /// </summary>
        [SerializeField] private Vector2 _uiStartOffset = new Vector2(0, 1000);
        [SerializeField] private float _uiShowTime = 0.5f;

        private Vector2[] _uiPositions;

        private void Awake()
        {
            _uiPositions = new Vector2[_uiPanels.Count];
            for (var i = 0; i < _uiPanels.Count; i++)
                _uiPositions[i] = _uiPanels[i].anchoredPosition;
        }

        public void StartStartup()
        {
            _gameManager.SetGameState(GameState.Loading);
            _logoGameObject.SetActive(true);
            GenerateUiStartPositions();
            _gameManager.StartGameWork(false);

            DOVirtual.DelayedCall(_logoTime, () =>
            {
                _logoGameObject.SetActive(false);
                ShowUi();
                _gameManager.SetGameState(GameState.Play);
            });
        }

        public void GenerateUiStartPositions()
        {
            for (var i = 0; i < _uiPanels.Count; i++)
                _uiPanels[i].anchoredPosition = _uiPositions[i] + _uiStartOffset;
        }

        public void ShowUi()
        {
            for (var i = 0; i < _uiPanels.Count; i++)
                _uiPanels[i].DOAnchorPos(_uiPositions[i], _uiShowTime);
        }
    }
}
