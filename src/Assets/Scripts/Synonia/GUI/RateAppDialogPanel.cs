/*
 * Records the player's answer to the rate-the-app prompt in PlayerPrefs under "Vote" and saves at
 * once. It stores 2 after opening the store page, 1 after opening a mail draft and 3 on refusal.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Synonia.Data;

namespace Assets.Scripts.Synonia.GUI
{
    public class RateAppDialogPanel : MonoBehaviour
    {
        private const string Vote = "Vote";

        /// <summary>
        /// Address for the mailto link built in SendFeedbackClick.
        /// </summary>
        [SerializeField]
        private string _email = "feedback@studio.example";

        private void Start()
        {
        }

        public void YesClick()
        {
            FindObjectOfType<SocialUrl>().OpenStoreUrl();

            PlayerPrefs.SetInt(Vote, 2);
            PlayerPrefs.Save();
        }

        public void SendFeedbackClick()
        {
            Application.OpenURL("mailto:" + _email);

            PlayerPrefs.SetInt(Vote, 1);
            PlayerPrefs.Save();
        }

        public void NoClick()
        {
            PlayerPrefs.SetInt(Vote, 3);
            PlayerPrefs.Save();
        }
    }
}
