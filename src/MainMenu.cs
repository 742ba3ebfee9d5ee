/*
 * Initializes the analytics and ads services, hides the banner, and logs a start event. PlayButton
 * shows the loading object, then loads the scene at build index 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
    public GameObject Loading;

    private void Start() {
        GameAnalyticsSDK.GameAnalytics.Initialize();
        Advertisements.Instance.Initialize();
        Advertisements.Instance.HideBanner();
        
        Firebase.Analytics.FirebaseAnalytics.LogEvent("Game Started");
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Game Started");
    }

    public void PlayButton()
    {
        Loading.SetActive(true);
        SceneManager.LoadScene(1);
    }
}
