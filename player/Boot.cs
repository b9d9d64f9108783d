// The host's part of the start, shared by the player and the tests: it answers the engine stand-in's
// scene loads by creating each scene's root objects with their start components, as Unity's scenes held them.
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Boot
{
    /// <summary>Registers the scene contents, then loads the boot scene.</summary>
    public static void Start()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
        SceneManager.LoadScene("Boot");
        Host.Frame(0f);
    }

    static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (scene.name == "Boot")
        {
            // The native SDK's answers are sent to this object by name.
            var go = new GameObject("HWManager");
            go.AddComponent<LoadScene>();
            go.AddComponent<HWManager>();
            go.AddComponent<XSSdkCallback>();
        }
        else if (scene.name == "Main")
        {
            new GameObject("GameMgr").AddComponent<GameMgr>();
        }
    }
}
