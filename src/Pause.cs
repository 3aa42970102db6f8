/*
 * A pause panel. ShowPause fades it in from zero alpha and only then freezes game time. Close,
 * BackToMain and Restart restore normal time and hide it; the last two then hand control to
 * GameController.
 */
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;

public class Pause : MonoBehaviour
{
    private void OnEnable()
    {
        GetComponent<CanvasGroup>().alpha = 0;
    }

    public void ShowPause()
    {
        gameObject.SetActive(true);

        // Time is frozen only after the fade ends, since a DOTween fade runs on scaled time by
        // default and would stall at timeScale 0.
        gameObject.GetComponent<CanvasGroup>().DOFade(1, .5f).OnComplete(() =>
        {
            Time.timeScale = 0;
        });
    }

    public void Close()
    {
        // A fade still running would set timeScale to 0 after the panel is gone.
        GetComponent<CanvasGroup>().DOKill();
        Time.timeScale = 1;
        gameObject.SetActive(false);
    }

    public void BackToMain()
    {
        Close();
        Game.instance.canvas.GetComponent<GameController>().EndToHome();
    }

    public void Restart()
    {
        Close();
        Game.instance.canvas.GetComponent<GameController>().SpawnNextLevel();
    }
	
	private void OnDisable() 
	{
		// Alpha is reset on both enable and disable, so every ShowPause fades in from fully
		// transparent.
		GetComponent<CanvasGroup>().alpha = 0;
	}
}
