/*
 * Switches scenes asynchronously, first closing modal dialogs, and keeps LoadingNow true until the
 * new scene has loaded.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class LoadingScreen
{
    public static string LasttLevelLoaded = "";
    public static string NeedBackTo = "";
    public static bool LoadingNow;

    public static void LoadLevel(string level)
    {
        LoadingNow = true;
        Dialogs.CloseModals();
        LasttLevelLoaded = level;
        // The coroutine runs on Main.main, so that object must exist when a level is loaded.
        Main.main.StartCoroutine(Load(level));
    }

    private static IEnumerator Load(string level)
    {
        yield return SceneManager.LoadSceneAsync(level, LoadSceneMode.Single);
        LoadingNow = false;
    }
}
