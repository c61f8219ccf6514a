// Stand-in for Facebook's Unity SDK: Init marks the SDK initialised and calls back, ActivateApp is
// recorded. It keeps the callbacks Init got, so that a host can tell the game it is hidden or shown.
namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool AppActivated { get; private set; }
        public static HideUnityDelegate OnHideUnity { get; private set; }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            IsInitialized = true;
            OnHideUnity = onHideUnity;
            onInitComplete?.Invoke();
        }

        public static void ActivateApp() => AppActivated = true;
    }
}
