/*
 * Slides the panel's first child in from the left after _timeToShow seconds, but only while the
 * integer preference "Ads" is 0, which is also the value returned when the key is missing.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Synonia.GUI
{
    public class MoreGamesPanel: MonoBehaviour
    {
        [SerializeField] private float _timeToShow;
        public void Start()
        {
            if (PlayerPrefs.GetInt("Ads", 0) == 0)
            {
                transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(-400, 90);
                DOVirtual.DelayedCall(_timeToShow, () =>
                {
                    transform.GetChild(0).gameObject.SetActive(true);
                        transform.GetChild(0).GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 90), 0.3f);
                });
            }
        }
    }
}
