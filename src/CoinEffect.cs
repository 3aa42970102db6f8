using UnityEngine;

public class CoinEffect : MonoBehaviour
{
    // The coin burst is a ParticleSystem on this object.
    public void PlayEffect()
    {
        GetComponent<ParticleSystem>().Play();
    }
}
