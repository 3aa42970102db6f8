using UnityEngine;

/// <summary>
/// Base of the panels that UIManager opens and closes by type; instance is the panel's script.
/// </summary>
public class UISingleton<T> : MonoBehaviour where T : UISingleton<T>
{
    public static T instance;

    // The canvas object that holds GameController and UIManager.
    public GameObject canvas;

    protected virtual void Awake()
    {
        instance = (T) this;
    }

    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDisable()
    {
    }
}
