/*
 * Applies app-wide runtime settings once per process from the first Awake: sound start-up,
 * background running, screen kept awake, portrait-only rotation, quality level 0 at 30 fps, then a
 * switch to the pre_start scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using WELRIRIO;
using System.Collections.Generic;
using HDModel;

public class GameInitializer : MonoBehaviour
{
    private static bool loaded;
    public static bool NowLoading = true;

    private void Awake()
    {
        scCoroutine.Instance.Begin(InitialzeTotalOnce());
    }

    IEnumerator InitialzeTotalOnce()
    {
        // loaded is static and so outlives scene loads; every later Awake, such as when this scene
        // opens again, does nothing.
        if (!loaded)
        {
            loaded = true;

            HDSound.Instance.Initialize();

            Application.runInBackground      = true;
            Screen.sleepTimeout             = SleepTimeout.NeverSleep;
            Screen.fullScreen               = true;

            Screen.autorotateToPortrait             = true;
            Screen.autorotateToPortraitUpsideDown   = false;
            Screen.autorotateToLandscapeRight       = false;
            Screen.autorotateToLandscapeLeft        = false;
            Screen.orientation                      = ScreenOrientation.Portrait;

            QualitySettings.SetQualityLevel(0);
            Application.targetFrameRate = 30;

            SceneManager.LoadScene("pre_start");
        }
        yield break;
    }
}
