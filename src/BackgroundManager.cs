/*
 * Shows one random background: each call hides the object currently shown, then activates a random
 * entry of backgrounds, which may be the same one again.
 */
using UnityEngine;

public class BackgroundManager : MonoBehaviour
{
    [SerializeField]
    GameObject[] backgrounds;

    [SerializeField]
    GameObject preGameObject;

    void Awake()
    {
        SetRandomBackground();
    }

    public void SetRandomBackground()
    {
        preGameObject.SetActive(false);
        int randomBG = Random.Range(0, backgrounds.Length);
        preGameObject = backgrounds[randomBG];
        preGameObject.SetActive(true);
    }
}
