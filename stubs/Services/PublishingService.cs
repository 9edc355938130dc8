// Stand-in for the publisher's ad service (PublishingService), written from the game's calls:
// a rewarded video is always ready and always watched to the end, an interstitial (scene
// transition) finishes at once, and music is muted around the video. Each call logs one line.
using System;
using UnityEngine;

namespace net.priririx.lines2k
{
    public class PublishingService
    {
        private static PublishingService instance;

        public static PublishingService Instance => instance ??= new PublishingService();

        /// <summary>A new session (PlayerLoop.Reset) gets a new instance.</summary>
        static PublishingService()
        {
            UnityEngine.PlayerLoop.OnReset += () => instance = null;
        }

        public event Action OnEnableMusic;

        public event Action OnDisableMusic;

        public event Action OnSessionStartShown;

        public event Action OnSessionStartHidden;

        public bool IsRewardedVideoReady()
        {
            Debug.Log("PublishingService: IsRewardedVideoReady -> true");
            return true;
        }

        /// <summary>Plays the rewarded video: music off, video watched, music on, then the callback.</summary>
        public void ShowRewardedVideo(Action<bool> callback)
        {
            Debug.Log("PublishingService: ShowRewardedVideo (watched to the end)");
            OnDisableMusic?.Invoke();
            OnEnableMusic?.Invoke();
            callback?.Invoke(true);
        }

        /// <summary>Shows an interstitial between scenes; it closes at once.</summary>
        public void ShowSceneTransition(Action callback)
        {
            Debug.Log("PublishingService: ShowSceneTransition");
            callback?.Invoke();
        }
    }
}
