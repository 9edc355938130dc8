// Stand-in for the publisher's ad service (PublishingService), written from the game's calls:
// a rewarded video is always ready and watched to the end unless a test's own call says it
// was skipped, an interstitial (scene transition) finishes at once, and music is muted around
// the video. Each call logs one line.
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

        /// <summary>Whether the next videos are watched to the end; only a test sets it false.</summary>
        public bool WatchedToTheEnd { get; set; } = true;

        /// <summary>Plays the rewarded video: music off, video watched or skipped, music on, then the callback.</summary>
        public void ShowRewardedVideo(Action<bool> callback)
        {
            Debug.Log("PublishingService: ShowRewardedVideo (" + (WatchedToTheEnd ? "watched to the end" : "skipped") + ")");
            OnDisableMusic?.Invoke();
            OnEnableMusic?.Invoke();
            callback?.Invoke(WatchedToTheEnd);
        }

        /// <summary>Shows an interstitial between scenes; it closes at once.</summary>
        public void ShowSceneTransition(Action callback)
        {
            Debug.Log("PublishingService: ShowSceneTransition");
            callback?.Invoke();
        }
    }
}
