/*
 * Fills in one reusable message popup. SetValues sets the label and rewires the button click
 * handlers, then shows one of two button layouts chosen by the message type.
 */
using UnityEngine;
using UnityEngine.UI;

namespace net.priririx.lines2k.UI
{
  public class UIMessagePopup : UIWindow
  {
    public enum MessageType
    {
      OneBtn,
      TwoBtn
    }

    [SerializeField]
    private Text messageLabel;
    [SerializeField]
    private Button yesButton;
    [SerializeField]
    private Button noButton;
    [SerializeField]
    private Button oneYesButton;

    public void SetValues(MessageType type, string message, System.Action clickYesAction = null, System.Action clickNoAction = null)
    {
      messageLabel.text = message;

      // The popup is reused, so old handlers are cleared first; otherwise the actions from an
      // earlier message would fire too. With a null action the button is left with no handler.
      yesButton.onClick.RemoveAllListeners();
      if (clickYesAction != null)
      {
        yesButton.onClick.AddListener(() =>
        {
          clickYesAction();
        });
      }

      // The single-button layout's confirm button runs the same yes action as the two-button
      // layout.
      oneYesButton.onClick.RemoveAllListeners();
      if (clickYesAction != null)
      {
        oneYesButton.onClick.AddListener(() =>
        {
          clickYesAction();
        });
      }

      noButton.onClick.RemoveAllListeners();
      if (clickNoAction != null)
      {
        noButton.onClick.AddListener(() =>
        {
          clickNoAction();
        });
      }

      // Only visibility changes here. Handlers on hidden buttons stay wired but can't be clicked.
      switch (type)
      {
        case MessageType.OneBtn:
          yesButton.gameObject.SetActive(false);
          noButton.gameObject.SetActive(false);
          oneYesButton.gameObject.SetActive(true);
          break;
        case MessageType.TwoBtn:
          yesButton.gameObject.SetActive(true);
          noButton.gameObject.SetActive(true);
          oneYesButton.gameObject.SetActive(false);
          break;
      }
    }
  }
}
