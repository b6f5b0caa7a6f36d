// Stand-in for the ad service's SDK: a plain one with no network. It shows no ad; Show prints a
// line and reports the ad as started and completed.
using System;

namespace UnityEngine.Advertisements
{
    public enum UnityAdsInitializationError { }
    public enum UnityAdsLoadError { }
    public enum UnityAdsShowError { }
    public enum UnityAdsShowCompletionState { COMPLETED }

    public interface IUnityAdsInitializationListener
    {
        void OnInitializationComplete();
        void OnInitializationFailed(UnityAdsInitializationError error, string message);
    }

    public interface IUnityAdsLoadListener
    {
        void OnUnityAdsAdLoaded(string adUnitId);
        void OnUnityAdsFailedToLoad(string adUnitId, UnityAdsLoadError error, string message);
    }

    public interface IUnityAdsShowListener
    {
        void OnUnityAdsShowFailure(string adUnitId, UnityAdsShowError error, string message);
        void OnUnityAdsShowStart(string adUnitId);
        void OnUnityAdsShowClick(string adUnitId);
        void OnUnityAdsShowComplete(string adUnitId, UnityAdsShowCompletionState showCompletionState);
    }

    public static class Advertisement
    {
        public static bool isInitialized { get; internal set; }

        public static void Initialize(string gameId, bool testMode, IUnityAdsInitializationListener initializationListener)
        {
            isInitialized = true;
            initializationListener.OnInitializationComplete();
        }

        public static void Load(string adUnitId, IUnityAdsLoadListener loadListener)
        {
            loadListener.OnUnityAdsAdLoaded(adUnitId);
        }

        /// <summary>
        /// Shows nothing and calls start and completion at once. The real SDK shows the ad and
        /// calls the listener later, which can also be a failure or a click.
        /// </summary>
        public static void Show(string adUnitId, IUnityAdsShowListener showListener)
        {
            Console.WriteLine("[ad shown: " + adUnitId + "]");
            showListener.OnUnityAdsShowStart(adUnitId);
            showListener.OnUnityAdsShowComplete(adUnitId, UnityAdsShowCompletionState.COMPLETED);
        }
    }
}
