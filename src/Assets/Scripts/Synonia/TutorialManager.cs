using System.Collections.Generic;
using Assets.Scripts.Synonia.Grid;
using UnityEngine;

namespace Assets.Scripts.Synonia
{
    /// <summary>
    /// Runs the tutorial's lessons in order, each a board with its own GridTutorial, and hands
    /// back to the game manager after the last one or when the close button is tapped.
    /// </summary>
    public class TutorialManager : MonoBehaviour
    {
        [SerializeField] private GameManager _gameManager;
        [SerializeField] private List<GridTutorial> _tutorials = new List<GridTutorial>();
        [SerializeField] private GameObject _closeButtonGameObject;
        [SerializeField] private float _startDelay;

        private int _currentTutorial;

        public void StartTutorial(bool haveCloseButton)
        {
            _closeButtonGameObject.SetActive(haveCloseButton);
            _currentTutorial = 0;
            StartCurrentTutorial();
        }

        public void NextTutorial()
        {
            _currentTutorial++;
            if (_currentTutorial < _tutorials.Count)
                StartCurrentTutorial();
            else
                _gameManager.EndTutorial();
        }

        public void RestartTutorial()
        {
            StartCurrentTutorial();
        }

        public void CloseTutorial()
        {
            _gameManager.EndTutorial();
        }

        private void StartCurrentTutorial()
        {
            for (var i = 0; i < _tutorials.Count; i++)
                _tutorials[i].gameObject.SetActive(i == _currentTutorial);

            _tutorials[_currentTutorial].TutorialManagerEvents = this;
            _tutorials[_currentTutorial].StartTutorial(_startDelay);
        }
    }
}
