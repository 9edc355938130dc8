/*
 * Drives the popup shown when the board has no moves left. Power-up clicks go to the shared
 * power-up panel, with continuing the game as the success callback. The undo option uses the undo
 * counter in ResourceManager. It reverts the grid through a rewarded video when one undo is left,
 * or through a scene transition otherwise. The undo panels are rebuilt on enable and on every undo
 * timer tick while the popup is active.
 */
using DG.Tweening;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

namespace net.priririx.lines2k.UI
{
  public class UINoMoreMovesPopup : UIWindow
  {
    [SerializeField]
    private UIPowerUpPanel uiPowerUpPanel;
    [SerializeField]
    private Assets.Scripts.Synonia.GameManager gameManager;
    [SerializeField]
    private UIController uiController;
    [SerializeField]
    private Assets.Scripts.Synonia.Grid.Grid grid;

    [SerializeField]
    [Header("Undo panel")]
    private RectTransform undoStepPanel;
    [SerializeField]
    private Text undoCountStepText;
    [SerializeField]
    private GameObject undoRewardedGameObject;
    [SerializeField]
    private Image undoBGImage;

    [SerializeField]
    private RectTransform undoTimePanel;
    [SerializeField]
    private Text undoTimeText;

    /// <summary>
    /// Time of the last accepted undo click, used for a 1.5 second debounce.
    /// </summary>
    private float clickLastTime = 0f;

    private ResourceManager resourceManager
    {
      get
      {
        return ResourceManager.Instance;
      }
    }

    /// <summary>
    /// The panels are refreshed once before subscribing, so they are correct before the first timer
    /// tick arrives.
    /// </summary>
    private void OnEnable()
    {
      UpdateUndo();
      ResourceManager.Instance.Undo.OnUpdateTime += UndoManager_OnUpdateTime;
    }

    private void OnDisable()
    {
      // The ResourceManager singleton may already be gone during teardown, so it is checked before
      // unsubscribing.
      if (!ResourceManager.IsNull)
        ResourceManager.Instance.Undo.OnUpdateTime -= UndoManager_OnUpdateTime;
    }

    public void ClickNewGame()
    {
      uiController.HideNoMoreMovesWindow();
      gameManager.GameOverAfterNoMoreMoves();
    }

    /// <summary>
    /// The panel runs the callback only when stars cover the cost. A click it can't afford opens
    /// the star shop, and the popup stays open.
    /// </summary>
    public void ClickX2PowerUp()
    {
      uiPowerUpPanel.ClickX2PowerUp(() =>
      {
        gameManager.ContinueGameAfterNoMoreMoves();
      });
    }

    public void ClickHammerPowerUp()
    {
      uiPowerUpPanel.ClickHammerPowerUp(() =>
      {
        gameManager.ContinueGameAfterNoMoreMoves();
      });
    }

    public void ClickShufflePowerUp()
    {
      uiPowerUpPanel.ClickShufflePowerUp(() =>
      {
        gameManager.ContinueGameAfterNoMoreMoves();
      });
    }

    public void ClickUndoStep()
    {
      // Only accepted clicks update the timestamp. Example: an accepted click at 10.0 s, then
      // clicks at 11.0 s (gap 1.0, ignored) and 11.6 s (gap 1.6, accepted).
      if ((Time.time - clickLastTime) > 1.5f)
      {
        clickLastTime = Time.time;
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
          // A one-button message, so only the single confirm button shows. Both actions just hide
          // the popup.
          uiController.MessagePopupWindow.SetValues(
          UIMessagePopup.MessageType.OneBtn,
          LanguageManager.Instance.GetTextValue("NoInternetConnection"),
          () =>
          {
            uiController.AnimHideMessagePopup();
          },
          () =>
          {
            uiController.AnimHideMessagePopup();
          }
        );
          uiController.AnimShowMessagePopup();
        }
        else if (resourceManager.Undo.Count == 1 && PublishingService.Instance.IsRewardedVideoReady())
        {
          GameAnalytics.Instance.TrackRV("UNDO");

          PublishingService.Instance.ShowRewardedVideo((isComplete) =>
          {
            if (isComplete)
            {
              // Runs only when the video was watched to the end. A skipped video leaves the undo
              // unspent and the popup open.
              resourceManager.Undo.UseUndo();
              grid.RevertToPrevState();
              GameAnalytics.Instance.TrackRVComplete("UNDO");
              gameManager.ContinueGameAfterNoMoreMoves();
              UpdateUndo();
            }
          });
        }
        else if (resourceManager.Undo.Count > 0)
        {
          // With undos to spare, an interstitial transition plays and the revert runs in its
          // callback.
          PublishingService.Instance.ShowSceneTransition(() =>
          {
            grid.RevertToPrevState();
            resourceManager.Undo.UseUndo();
            GameAnalytics.Instance.TrackInterstitial();
            gameManager.ContinueGameAfterNoMoreMoves();
            UpdateUndo();
          });
        }
      }
    }

    /// <summary>
    /// Three states. Offline, or with no saved grid states, both panels are hidden. With zero undos
    /// the countdown panel shows. Otherwise the step count shows; with exactly one left it needs a
    /// ready rewarded video, and the rewarded marker is shown.
    /// </summary>
    void UpdateUndo()
    {
      if (Application.internetReachability == NetworkReachability.NotReachable || grid.CountGridStates == 0)
      {
        undoStepPanel.gameObject.SetActive(false);
        undoTimePanel.gameObject.SetActive(false);
      }
      else if (resourceManager.Undo.Count == 0)
      {
        undoStepPanel.gameObject.SetActive(false);
        undoTimePanel.gameObject.SetActive(true);
        // PrintTime is shown as given. The text is refreshed on each OnUpdateTime tick through the
        // handler below.
        undoTimeText.text = resourceManager.Undo.PrintTime;
      }
      else
      {
        undoCountStepText.text = resourceManager.Undo.Count + " " + LanguageManager.Instance.GetTextValue("StepLeft");
        undoRewardedGameObject.SetActive(resourceManager.Undo.Count == 1);
        if (resourceManager.Undo.Count == 1)
        {
          if (PublishingService.Instance.IsRewardedVideoReady())
          {
            // Reached on every refresh that has one undo and a ready video, timer ticks included.
            // So the impression may be tracked many times.
            GameAnalytics.Instance.TrackRVImpression("UNDO");
            undoStepPanel.gameObject.SetActive(true);
          }
          else
          {
            undoStepPanel.gameObject.SetActive(false);
          }
        }
        else
        {
          undoStepPanel.gameObject.SetActive(true);
        }
        undoTimePanel.gameObject.SetActive(false);
      }
    }

    private void UndoManager_OnUpdateTime()
    {
      UpdateUndo();
    }
  }
}
