/*
 * Copies the saved coin count into a text label on enable and every frame, and exposes itself
 * through a static instance that the Coins setter writes to.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinData : MonoBehaviour
{
    public static CoinData instance;
    public Text coinText;

    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
        coinText.text = GameController.Coins.ToString();
    }

    void Update()
    {
        coinText.text = GameController.Coins.ToString();
    }
}
