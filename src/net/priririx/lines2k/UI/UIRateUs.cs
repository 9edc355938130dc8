using net.priririx.lines2k.UI;
using UnityEngine;
using UnityEngine.UI;

namespace net.priririx.lines2k.UI
{
  public class UIRateUs : UIWindow
  {
    [SerializeField]
    private UIController uiController;

    public void ClickYes()
    {
#if UNITY_ANDROID
      AndroidJavaClass cls = new AndroidJavaClass("com.puzzles.game2244.Twodots");
      cls.CallStatic("onRate");
#endif
      ResourceManager.Instance.RateUsValue = 2;
      uiController.HideRateUsWindow();
    }

    public void ClickNoAskAgain()
    {
      ResourceManager.Instance.RateUsValue = 3;
      uiController.HideRateUsWindow();
    }

    public void ClickNo()
    {
      ResourceManager.Instance.RateUsValue = 1;
      uiController.HideRateUsWindow();
    }
  }
}
