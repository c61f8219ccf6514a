using UnityEngine;

/// <summary>Loads a placeholder scene as the player does, with fresh prefs and a fixed seed.</summary>
static class Play
{
    public static void Fresh(string scene)
    {
        Host.SetPrefsFile(null);
        Time.timeScale = 1;
        Random.InitState(7);
        Scenes.Load(scene);
    }

    public static GameObject Obj(string name) => Host.Find(name);
    public static T Get<T>(string name) => Host.Find(name).GetComponent<T>();
    public static string Text(string name) => Get<UnityEngine.UI.Text>(name).text;
}
