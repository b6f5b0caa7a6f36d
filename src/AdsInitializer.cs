using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Callbacks run only if this object is the listener passed to Advertisement.Initialize.
/// </summary>
public class AdsInitializer : MonoBehaviour, IUnityAdsInitializationListener
{
    [SerializeField] private string gameId;
    [SerializeField] private bool testMode = true;

    void Start()
    {
        StartCoroutine(WaitForInternetAndInitializeAds());
    }

    /// <summary>
    /// Polls once per frame until the device reports any network reachability, then initializes the
    /// SDK with this object as the listener.
    /// </summary>
    System.Collections.IEnumerator WaitForInternetAndInitializeAds()
    {
        while (Application.internetReachability == NetworkReachability.NotReachable)
        {
            yield return null;
        }

        Advertisement.Initialize(gameId, testMode, this);
    }

    /// <summary>
    /// Ads can only be loaded after the SDK reports initialization. InterstitialAdsManager.Instance
    /// must already be set by its Awake.
    /// </summary>
    public void OnInitializationComplete()
    {
        InterstitialAdsManager.Instance.LoadAd();
    }

    public void OnInitializationFailed(UnityAdsInitializationError error, string message)
    {
        Debug.Log("Ads initialization failed");
    }
}
