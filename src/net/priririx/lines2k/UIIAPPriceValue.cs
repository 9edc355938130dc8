/*
 * Swaps a price label's text for the store's localized price of one product whenever the label is
 * enabled.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace net.priririx.lines2k
{
  public class UIIAPPriceValue : MonoBehaviour
  {
    [SerializeField]
    private string productId;

    [SerializeField]
    private Assets.Scripts.Synonia.Purchaser purchaser;

    private void OnEnable()
    {
      ProductMetadata meta = purchaser.GetMetadataByProductId(productId);
      // With no metadata, an empty price or the "$0.01" string, the label keeps its existing text.
      if (meta != null && !meta.localizedPriceString.Equals(string.Empty) && !meta.localizedPriceString.Equals("$0.01"))
      {
        Text text = GetComponent<Text>();
        text.text = meta.localizedPriceString;
      }
    }
  }
}
