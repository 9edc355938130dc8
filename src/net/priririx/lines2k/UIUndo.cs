/*
 * Drives the undo control's two panels: a step panel with the number of undos left, and a time
 * panel with the countdown until they refill. UpdateState decides which panel is visible. It runs
 * on every grid, game-state, language and undo-timer event subscribed in OnEnable. ClickUndoStep
 * spends an undo: the last remaining one needs a completed rewarded video, and any other count
 * goes through a scene transition. In both cases the grid reverts to its previous state and the
 * panels refresh.
 */
using DG.Tweening;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Synonia;

namespace net.priririx.lines2k
{
    public class UIUndo : MonoBehaviour
    {
        #region Private variables

        private const int timeToHideStep = 4 * 60 * 60;

        #endregion

        #region Unity API

        [SerializeField] private UI.UIController uiContoller;
        [SerializeField] private GameManager gameManager;
        [SerializeField] private Assets.Scripts.Synonia.Grid.Grid grid;
        [Header("Step")]
        [SerializeField] private CanvasGroup stepPanel;
        [SerializeField] private Text countUndoStepText;
        [SerializeField] private GameObject rewardedGameObject;
        [Header("Time")]
        [SerializeField] private CanvasGroup timePanel;
        [SerializeField] private Text timeValue;

        #endregion

        #region Private fields
        
        private Tweener stepTweener;
        private Tweener timeTweener;
        /// <summary>
        /// Time.time of the last accepted click, used by ClickUndoStep to ignore repeated taps.
        /// </summary>
        private float clickLastTime;
        private ResourceManager resourceManager;
        private bool isAlreadyLaunch;
        
        #endregion

        #region Private methods
        #endregion

        #region MonoBehaviour methods

        private void Awake()
        {
            // Cached in Awake, which runs before OnEnable; UpdateState and ClickUndoStep read the
            // undo counter through this reference.
            resourceManager = ResourceManager.Instance;
        }

        private void Start()
        {
           
        }

        /// <summary>
        /// No UpdateState call is made here, so the panels keep their scene state until the first
        /// subscribed event fires.
        /// </summary>
        private void OnEnable()
        {
            grid.OnChangeGridState += Grid_OnChangeGridState;
            grid.OnNeedAnimPowerUpHint += Grid_OnNeedAnimPowerUpHint;
            
            gameManager.OnChangeGameState += GameManager_OnChangeGameState;
            gameManager.OnLaunchGame += GameManager_OnLaunchGame;
            gameManager.OnRestartGame += GameManager_OnRestartGame;
            gameManager.OnReviveGame += GameManager_OnReviveGame;

            ResourceManager.Instance.Undo.OnUpdateTime += UndoManager_OnUpdateTime;
            
            LanguageManager.Instance.OnChangeLanguage += LanguageManager_OnChangeLanguage;
        }

        private void OnDisable()
        {
            // Each unsubscribe is guarded because the referenced objects or singletons may already
            // be destroyed when this component disables.
            if (grid != null)
            {
                grid.OnChangeGridState -= Grid_OnChangeGridState;
                grid.OnNeedAnimPowerUpHint -= Grid_OnNeedAnimPowerUpHint;
            }

            if(gameManager != null)
            {
                gameManager.OnChangeGameState -= GameManager_OnChangeGameState;
                gameManager.OnLaunchGame -= GameManager_OnLaunchGame;
                gameManager.OnRestartGame -= GameManager_OnRestartGame;
                gameManager.OnReviveGame -= GameManager_OnReviveGame;
            }

            if(LanguageManager.HasInstance)
            { 
                LanguageManager.Instance.OnChangeLanguage -= LanguageManager_OnChangeLanguage;
            }

            if(!ResourceManager.IsNull)
                ResourceManager.Instance.Undo.OnUpdateTime -= UndoManager_OnUpdateTime;
        }

        /// <summary>
        /// Recomputes which panel is visible from connectivity, game state, grid history and the
        /// undo count.
        /// </summary>
        private void UpdateState()
        {
            // Both panels hide when offline, after game over or no more moves, or when the grid
            // holds one state or fewer.
            if (Application.internetReachability == NetworkReachability.NotReachable || 
                gameManager.GetGameState() == Assets.Scripts.Synonia.GameState.GameOver || 
                gameManager.GetGameState() == Assets.Scripts.Synonia.GameState.NoMoreMoves || grid.CountGridStates <= 1)
            {
                stepPanel.gameObject.SetActive(false);
                timePanel.gameObject.SetActive(false);

                return;
            }

            // With zero undos only the countdown shows, using UndoManager.PrintTime.
            if (resourceManager.Undo.Count == 0)
            {
                stepPanel.gameObject.SetActive(false);
                timePanel.gameObject.SetActive(true);
                timeValue.text = resourceManager.Undo.PrintTime;
            }
            else
            {
                // Otherwise the step panel shows the count followed by the localized "StepLeft"
                // text.
                countUndoStepText.text = resourceManager.Undo.Count.ToString() + " " + LanguageManager.Instance.GetTextValue("StepLeft");
                // The rewarded badge appears only when one undo remains, because ClickUndoStep
                // gates that last undo behind a rewarded video.
                rewardedGameObject.SetActive(resourceManager.Undo.Count == 1);
                            
                if(resourceManager.Undo.Count == 1)
                {
                    // The last undo is offered only when a video is ready. An impression is
                    // tracked each time this path runs with a video ready, and that happens on
                    // every refresh.
                    if (PublishingService.Instance.IsRewardedVideoReady())
                    {
                        GameAnalytics.Instance.TrackRVImpression("UNDO");
                        stepPanel.gameObject.SetActive(true);
                    }
                    else
                    {
                        stepPanel.gameObject.SetActive(false);
                    }
                }
                else
                {
                    stepPanel.gameObject.SetActive(true);
                }
                            
                timePanel.gameObject.SetActive(false);
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// UndoManager raises this every second while its count is zero, so the countdown text
        /// updates each second.
        /// </summary>
        private void UndoManager_OnUpdateTime()
        {
            UpdateState();
        }

        private void Grid_OnNeedAnimPowerUpHint(int type)
        {
            // Only hint type 4 pulses the panel, and only while it is visible. With two yoyo loops
            // it scales to 1.15 over 0.3 seconds, then returns to its starting scale.
            if (type == 4 && stepPanel.gameObject.activeSelf)
                stepPanel.transform.DOScale(1.15f, 0.3f).SetLoops(2, LoopType.Yoyo);
        }

        private void GameManager_OnChangeGameState(Assets.Scripts.Synonia.GameState state)
        {
            UpdateState();
        }

        private void LanguageManager_OnChangeLanguage(LanguageManager thisLanguageManager)
        {
            UpdateState();
        }

        private void GameManager_OnReviveGame()
        {
            UpdateState();
        }

        private void GameManager_OnRestartGame()
        {
            UpdateState();
        }

        private void GameManager_OnLaunchGame()
        {
            UpdateState();
        }

        private void Grid_OnChangeGridState()
        {
            UpdateState();
        }

        /// <summary>
        /// Handler for the undo button. It shows a no-connection message when offline, and does
        /// nothing after game over.
        /// </summary>
        public void ClickUndoStep()
        {
            // Debounce example: a click accepted at 10.0 seconds causes one at 11.0 to be ignored
            // (1.0 is not over 1.5), while one at 11.6 is accepted. Because clickLastTime starts
            // at 0, clicks in the first 1.5 seconds after startup are ignored.
            if (Time.time - clickLastTime > 1.5f)
            {
                clickLastTime = Time.time;

                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    // Both callbacks given to the popup just hide it again.
                    uiContoller.MessagePopupWindow.SetValues(UI.UIMessagePopup.MessageType.OneBtn, LanguageManager.Instance.GetTextValue("NoInternetConnection"),
                           () => { uiContoller.AnimHideMessagePopup(); }, () => { uiContoller.AnimHideMessagePopup(); });
                    uiContoller.AnimShowMessagePopup();
                }
                else
                {
                    if (!gameManager.IsGameOver)
                    {
                        // With one undo left, a click when no rewarded video is ready does
                        // nothing.
                        if (resourceManager.Undo.Count == 1)
                        {
                            if (PublishingService.Instance.IsRewardedVideoReady())
                            {
                                GameAnalytics.Instance.TrackRV("UNDO");

                                PublishingService.Instance.ShowRewardedVideo((isComplete) =>
                                {
                                    // The undo is spent and the grid reverted only when the video
                                    // reports completion; an incomplete video changes nothing.
                                    if (isComplete)
                                    {
                                        resourceManager.Undo.UseUndo();
                                        grid.RevertToPrevState();
                                        GameAnalytics.Instance.TrackRVComplete("UNDO");
                                        UpdateState();
                                    }
                                });
                            }
                        }
                        else
                        {
                            // Any count other than one takes this path. Inside the transition
                            // callback the grid reverts before the counter drops, the reverse of
                            // the order in the rewarded branch.
                            PublishingService.Instance.ShowSceneTransition(() => {
                                grid.RevertToPrevState();
                                resourceManager.Undo.UseUndo();
                                GameAnalytics.Instance.TrackInterstitial();
                                UpdateState();
                            });
                        }
                    }
                }
            }
        }

        #endregion
    }
}
