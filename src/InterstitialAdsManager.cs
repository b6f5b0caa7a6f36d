using UnityEngine;
using UnityEngine.Advertisements;

public class InterstitialAdsManager : MonoBehaviour,
    IUnityAdsLoadListener,
    IUnityAdsShowListener
{
    [Header("Ad Settings")]
    [SerializeField] private string androidAdUnitId = "Interstitial_Android";
    [SerializeField] private string iosAdUnitId = "Interstitial_iOS";
    public static InterstitialAdsManager Instance;

    private string adUnitId;

    public static int runCount;
    public int showEveryXRuns;
    

    void Awake()
    {
        Instance = this;
    }

    public void OnRunEnded()
    {
        runCount++;
        if (runCount >= showEveryXRuns)
        {
            runCount = 0;
            Time.timeScale = 0f;
            ShowAd();
        }
    }

    public void LoadAd()
    {
#if UNITY_IOS
        adUnitId = iosAdUnitId;
#else
        adUnitId = androidAdUnitId;
#endif
        Advertisement.Load(adUnitId, this);
    }

    public void ShowAd()
    {

        if (Advertisement.isInitialized && Application.internetReachability != NetworkReachability.NotReachable)
        {
            Advertisement.Show(adUnitId, this);
        }
    }

    public void OnUnityAdsAdLoaded(string adUnitId)
    {
    }

    public void OnUnityAdsFailedToLoad(string adUnitId, UnityAdsLoadError error, string message)
    {
    }

    public void OnUnityAdsShowComplete(
        string adUnitId,
        UnityAdsShowCompletionState state)
    {
        Time.timeScale = 1f;
    }

    public void OnUnityAdsShowFailure(
        string adUnitId,
        UnityAdsShowError error,
        string message)
    {
    }

    public void OnUnityAdsShowStart(string adUnitId) { }
    public void OnUnityAdsShowClick(string adUnitId) { }
}
