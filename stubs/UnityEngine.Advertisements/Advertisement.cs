// Stand-in for Unity Ads (UnityEngine.Advertisements): written from this project's callers, not the real code.
// Not an ad service: Initialize makes the host's Placements ready a frame later, Show logs the placement and "plays" for one frame,
// and Offline keeps every placement unready (the no-network branches).
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public interface IUnityAdsListener
    {
        void OnUnityAdsReady(string placementId);
        void OnUnityAdsDidError(string message);
        void OnUnityAdsDidStart(string placementId);
        void OnUnityAdsDidFinish(string placementId, ShowResult showResult);
    }

    public static class Advertisement
    {
        static readonly List<IUnityAdsListener> listeners = new List<IUnityAdsListener>();
        static readonly HashSet<string> ready = new HashSet<string>();
        static bool offline;
        static bool pending;

        // The placements the ad dashboard defines; the host sets them. Kept across EngineLoop.Reset.
        public static List<string> Placements { get; set; } = new List<string>();

        // No placement is ever ready while set; going offline drops the ads already loaded.
        public static bool Offline
        {
            set
            {
                offline = value;
                if (value) ready.Clear();
            }
        }

        static Advertisement()
        {
            EngineLoop.OnReset += () =>
            {
                listeners.Clear();
                ready.Clear();
                offline = false;
                pending = false;
            };
        }

        public static void AddListener(IUnityAdsListener listener)
        {
            if (!listeners.Contains(listener)) listeners.Add(listener);
        }

        // Placements not yet ready become ready next frame, and listeners hear of each then (never inside this call).
        public static void Initialize(string gameId, bool testMode = false)
        {
            if (pending) return;
            pending = true;
            EngineLoop.NextFrame(() =>
            {
                if (!pending) return;
                pending = false;
                if (offline) return;
                foreach (var placement in Placements.ToArray())
                {
                    if (ready.Add(placement))
                        Notify(l => l.OnUnityAdsReady(placement));
                }
            });
        }

        public static bool IsReady(string placementId)
        {
            return !offline && ready.Contains(placementId) && Placements.Contains(placementId);
        }

        // Listeners hear DidStart at once and DidFinish(Finished) a frame later; an unready placement finishes as Failed.
        public static void Show(string placementId)
        {
            if (!IsReady(placementId))
            {
                Notify(l => l.OnUnityAdsDidFinish(placementId, ShowResult.Failed));
                return;
            }
            Debug.Log("Ad shown: " + placementId);
            Notify(l => l.OnUnityAdsDidStart(placementId));
            EngineLoop.NextFrame(() => Notify(l => l.OnUnityAdsDidFinish(placementId, ShowResult.Finished)));
        }

        static void Notify(Action<IUnityAdsListener> call)
        {
            foreach (var listener in listeners.ToArray()) call(listener);
        }
    }
}
