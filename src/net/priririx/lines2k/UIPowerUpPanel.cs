/*
 * Bottom panel for three star-paid power-ups: x2, hammer and shuffle. It reads costs and star
 * totals from ResourceManager. It listens to their change events to recolor the buttons and update
 * the cost labels, and to grid hint events to pulse a button. X2 and hammer are toggles switched
 * on here. Shuffle is applied at once, and it raises all three costs; a game restart resets them.
 * The same component serves the no-moves popup, which passes callbacks that run only after a
 * successful click.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace net.priririx.lines2k
{
  public class UIPowerUpPanel : MonoBehaviour
  {
    [SerializeField]
    private UI.UIController uiController;
    /// <summary>
    /// When true, grid hint pulses are ignored so the popup copy doesn't animate.
    /// </summary>
    [SerializeField]
    private bool isOnNoMovesPopup = false;

    [SerializeField]
    [Header("Mask Panels")]
    private RectTransform maskX2PowerUp;
    [SerializeField]
    private RectTransform textMaskX2PowerUp;
    [SerializeField]
    private RectTransform maskHammerPowerUp;
    [SerializeField]
    private RectTransform textHammerPowerUp;

    [SerializeField]
    [Header("Game")]
    private Assets.Scripts.Synonia.GameManager gameManager;
    [SerializeField]
    private Assets.Scripts.Synonia.Grid.GridInput gridInput;
    [SerializeField]
    private Assets.Scripts.Synonia.Grid.Grid grid;

    [SerializeField]
    [Header("Power Up Buttons")]
    private Button x2Btn;
    [SerializeField]
    private RectTransform x2Shadow;
    [SerializeField]
    private Button hammerBtn;
    [SerializeField]
    private RectTransform hammerShadow;
    [SerializeField]
    private Button shuffleBtn;
    [SerializeField]
    private RectTransform shuffleShadow;
    /// <summary>
    /// Tints for buttons whose cost the current stars do or don't cover.
    /// </summary>
    [SerializeField]
    private Color32 availableBtnColor;
    [SerializeField]
    private Color32 notAvailableBtnColor;

    [Header("Power up cost count")]
    [SerializeField]
    private Text x2CostText;
    [SerializeField]
    private Text hammerCostText;
    [SerializeField]
    private Text shuffleCostText;

    private ResourceManager resourceManager
    {
      get
      {
        return ResourceManager.Instance;
      }
    }

    void Start()
    {
      // Endless yoyo pulse on the active-state text. It starts once in Start, not on each enable.
      textMaskX2PowerUp.DOScale(1.1f, 0.5f).SetLoops(-1, LoopType.Yoyo);
      textHammerPowerUp.DOScale(1.1f, 0.5f).SetLoops(-1, LoopType.Yoyo);
    }

    void OnEnable()
    {
      UpdatePowerUpButtons();

      // The cost handlers are called directly to fill the labels before subscribing. Each call
      // also refreshes the button colors.
      X2PowerUp_OnChangeCost(ResourceManager.Instance.X2PowerUp.Cost);
      HammerPowerUp_OnChangeCost(ResourceManager.Instance.HammerPowerUp.Cost);
      ShufflePowerUp_OnChangeCost(ResourceManager.Instance.ShufflePowerUp.Cost);

      ResourceManager.Instance.X2PowerUp.OnChangeIsUse += X2PowerUp_OnChangeIsUse;
      ResourceManager.Instance.HammerPowerUp.OnChangeIsUse += HammerPowerUp_OnChangeIsUse;
      ResourceManager.Instance.OnChangeStars += ResourceManager_OnChangeStars;

      ResourceManager.Instance.X2PowerUp.OnChangeCost += X2PowerUp_OnChangeCost;
      ResourceManager.Instance.HammerPowerUp.OnChangeCost += HammerPowerUp_OnChangeCost;
      ResourceManager.Instance.ShufflePowerUp.OnChangeCost += ShufflePowerUp_OnChangeCost;

      grid.OnNeedAnimPowerUpHint += Grid_OnNeedAnimPowerUpHint;

      gameManager.OnRestartGame += GameManager_OnRestartGame;
    }

    /// <summary>
    /// The singleton and the scene references may already be destroyed during teardown, so each is
    /// checked before unsubscribing.
    /// </summary>
    private void OnDisable()
    {
      if (!ResourceManager.IsNull)
      {
        ResourceManager.Instance.X2PowerUp.OnChangeIsUse -= X2PowerUp_OnChangeIsUse;
        ResourceManager.Instance.HammerPowerUp.OnChangeIsUse -= HammerPowerUp_OnChangeIsUse;
        ResourceManager.Instance.OnChangeStars -= ResourceManager_OnChangeStars;

        ResourceManager.Instance.X2PowerUp.OnChangeCost -= X2PowerUp_OnChangeCost;
        ResourceManager.Instance.HammerPowerUp.OnChangeCost -= HammerPowerUp_OnChangeCost;
        ResourceManager.Instance.ShufflePowerUp.OnChangeCost -= ShufflePowerUp_OnChangeCost;
      }

      if (gameManager != null)
      {
        gameManager.OnRestartGame -= GameManager_OnRestartGame;
      }

      if (grid != null)
      {
        grid.OnNeedAnimPowerUpHint -= Grid_OnNeedAnimPowerUpHint;
      }
    }

    /// <summary>
    /// Type codes: 0 is x2, 1 is hammer, 2 is shuffle. Other values do nothing. SetLoops(2, Yoyo)
    /// scales up to 1.15 and back once. X2 and hammer aren't pulsed while already active.
    /// </summary>
    void Grid_OnNeedAnimPowerUpHint(int type)
    {
      if (isOnNoMovesPopup)
        return;
      switch (type)
      {
        // x2 hint
        case 0:
          if (!resourceManager.X2PowerUp.IsUse)
          {
            x2Btn.transform.DOScale(1.15f, 0.3f).SetLoops(2, LoopType.Yoyo);
            x2Shadow.DOScale(1.15f, 0.3f).SetLoops(2, LoopType.Yoyo);
          }
          break;
        // hammer hint
        case 1:
          if (!resourceManager.HammerPowerUp.IsUse)
          {
            hammerBtn.transform.DOScale(1.15f, 0.3f).SetLoops(2, LoopType.Yoyo);
            hammerShadow.DOScale(1.15f, 0.3f).SetLoops(2, LoopType.Yoyo);
          }
          break;
        // shuffle button
        case 2:
          shuffleBtn.transform.DOScale(1.15f, 0.3f).SetLoops(2, LoopType.Yoyo);
          shuffleShadow.DOScale(1.15f, 0.3f).SetLoops(2, LoopType.Yoyo);
          break;
      }
    }

    /// <summary>
    /// Time of the last accepted shuffle click, used for a 2 second debounce.
    /// </summary>
    private float clickTimeShufflePowerUp = 0f;

    #region UI events
    /// <summary>
    /// Parameterless overloads for button OnClick events, with no callback.
    /// </summary>
    public void ClickX2PowerUp()
    {
      ClickX2PowerUp(null);
    }

    public void ClickHammerPowerUp()
    {
      ClickHammerPowerUp(null);
    }

    public void ClickShufflePowerUp()
    {
      ClickShufflePowerUp(null);
    }

    /// <summary>
    /// Affordable means Stars - Cost &gt;= 0. For example, 30 stars and cost 30 gives 0, which is
    /// allowed. No stars are taken here: the click flips IsUse, so a second click turns it off. The
    /// click is tracked whether or not it was affordable.
    /// </summary>
    public void ClickX2PowerUp(System.Action usedCallback)
    {
      if (resourceManager.Stars - resourceManager.X2PowerUp.Cost >= 0)
      {
        resourceManager.X2PowerUp.IsUse = !resourceManager.X2PowerUp.IsUse;
        if (usedCallback != null)
        {
          usedCallback();
        }
      }
      else
      {
        uiController.AnimShowShopStarsPopup();
      }

      GameAnalytics.Instance.TrackPowerUpClick("x2");
    }

    public void ClickHammerPowerUp(System.Action usedCallback)
    {
      if (resourceManager.Stars - resourceManager.HammerPowerUp.Cost >= 0)
      {
        resourceManager.HammerPowerUp.IsUse = !resourceManager.HammerPowerUp.IsUse;
        if (usedCallback != null)
        {
          usedCallback();
        }
      }
      else
      {
        uiController.AnimShowShopStarsPopup();
      }

      GameAnalytics.Instance.TrackPowerUpClick("hammer");
    }

    /// <summary>
    /// Clicks within 2 s of the last accepted one are ignored, analytics included. The timestamp is
    /// set whether the shuffle ran or the shop opened.
    /// </summary>
    public void ClickShufflePowerUp(System.Action usedCallback)
    {
      if (Time.time - clickTimeShufflePowerUp > 2f)
      {
        if (resourceManager.Stars - resourceManager.ShufflePowerUp.Cost >= 0)
        {
          // Apply is called, then the grid is shuffled. After that every power-up's cost goes up,
          // so the next use of any of them costs more.
          resourceManager.ShufflePowerUp.Apply();

          gridInput.ShufflePowerUp();

          resourceManager.HammerPowerUp.UpCost();
          resourceManager.X2PowerUp.UpCost();
          resourceManager.ShufflePowerUp.UpCost();

          UpdatePowerUpButtons();

          GameAnalytics.Instance.TrackPowerUpUse("shuffle");

          if (usedCallback != null)
          {
            usedCallback();
          }
        }
        else
        {
          uiController.AnimShowShopStarsPopup();
        }

        clickTimeShufflePowerUp = Time.time;

        GameAnalytics.Instance.TrackPowerUpClick("shuffle");
      }
    }
    #endregion  

    /// <summary>
    /// Recolors each button by the same Stars - Cost &gt;= 0 test used for clicks. It runs on every
    /// star, cost or active-state change.
    /// </summary>
    void UpdatePowerUpButtons()
    {
      if (resourceManager.Stars - resourceManager.X2PowerUp.Cost >= 0)
      {
        x2Btn.image.color = availableBtnColor;
      }
      else
      {
        x2Btn.image.color = notAvailableBtnColor;
      }

      if (resourceManager.Stars - resourceManager.HammerPowerUp.Cost >= 0)
      {
        hammerBtn.image.color = availableBtnColor;
      }
      else
      {
        hammerBtn.image.color = notAvailableBtnColor;
      }

      if (resourceManager.Stars - resourceManager.ShufflePowerUp.Cost >= 0)
      {
        shuffleBtn.image.color = availableBtnColor;
      }
      else
      {
        shuffleBtn.image.color = notAvailableBtnColor;
      }
    }

    private void X2PowerUp_OnChangeIsUse(bool isUse)
    {
      // The mask is shown only while the power-up is active.
      maskX2PowerUp.gameObject.SetActive(isUse);

      UpdatePowerUpButtons();
    }

    private void HammerPowerUp_OnChangeIsUse(bool isUse)
    {
      maskHammerPowerUp.gameObject.SetActive(isUse);

      UpdatePowerUpButtons();
    }

    private void ResourceManager_OnChangeStars(int value)
    {
      UpdatePowerUpButtons();
    }

    /// <summary>
    /// Costs return to their base on restart. The ResetCost calls may raise cost events that
    /// refresh the labels as well.
    /// </summary>
    private void GameManager_OnRestartGame()
    {
      resourceManager.X2PowerUp.ResetCost();
      resourceManager.HammerPowerUp.ResetCost();
      resourceManager.ShufflePowerUp.ResetCost();

      UpdatePowerUpButtons();
    }

    /// <summary>
    /// The cost handlers update their label and recolor the buttons, because affordability depends
    /// on the new cost.
    /// </summary>
    private void ShufflePowerUp_OnChangeCost(int cost)
    {
      shuffleCostText.text = cost.ToString();
      UpdatePowerUpButtons();
    }

    private void HammerPowerUp_OnChangeCost(int cost)
    {
      hammerCostText.text = cost.ToString();

      UpdatePowerUpButtons();
    }

    private void X2PowerUp_OnChangeCost(int cost)
    {
      x2CostText.text = cost.ToString();

      UpdatePowerUpButtons();
    }
  }
}
