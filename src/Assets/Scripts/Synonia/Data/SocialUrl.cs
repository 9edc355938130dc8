/*
 * Opens either the store link set in the Inspector or any given URL through Application.OpenURL.
 */
using UnityEngine;

namespace Assets.Scripts.Synonia.Data
{
    public class SocialUrl : MonoBehaviour
    {
        [SerializeField] private string _storeUrl;

        public void OpenStoreUrl()
        {
            Application.OpenURL(_storeUrl);
        }

        public void OpenUrl(string url)
        {
            Application.OpenURL(url);
        }
    }
}
