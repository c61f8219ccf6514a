using UnityEngine;

/// <summary>
/// Coin store in the hangar.
/// </summary>
public class StoreScreen : MonoBehaviour
{
    public static StoreScreen Instance;

    void Awake()
    {
        Instance = this;
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
