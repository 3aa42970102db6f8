/*
 * Runs the in-level countdown. Enabling the panel tweens the slider from 1 to 0 over 16 seconds.
 * Each slider change updates the label, and at zero it opens Revive the first time and Lose the
 * second time. On disable it writes the run's elapsed time and coin count into GameController's
 * statics for the result screens.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Game : UISingleton<Game>
{
    public Slider timeSlider;
    public Text timeText;
    public bool hasRevive;
    public int currentCoinNum;
    public Text addCoin;

    protected override void OnEnable()
    {
        base.OnEnable();
        timeSlider.DOKill();
        timeSlider.value = 1;
        timeSlider.DOValue(0, 15 + 1).SetEase(Ease.Linear);
        currentCoinNum = 0;
        hasRevive = false;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            timeSlider.value = 0.5f;
        }
    }

    public void OnSliderValueChanged()
    {
        // The label counts down from 16 to 1: a value of 0.5 shows (int)7.5 + 1 = 8.
        timeText.text = ((int) (15 * timeSlider.value) + 1).ToString();
        if (timeSlider.value <= 0)
        {
            if (!hasRevive)
            {
                UIManager.instance.Open<Revive>();
                hasRevive = true;
            }
            else
            {
                UIManager.instance.Close<Game>();
                UIManager.instance.Open<Lose>();
            }
        }
    }

    public void AddCoin(int coinNum, Action act = null)
    {
        addCoin.gameObject.SetActive(true);
        addCoin.text = "+ " + coinNum;
        addCoin.transform.DOLocalMoveY(3, 0.5f);
        //动画结束
        addCoin.DOColor(new Color(1, 1, 1, 0), 0.5f).OnComplete(() =>
        {
            addCoin.transform.localPosition = new Vector3(0, -120, 0);
            addCoin.gameObject.SetActive(false);
            addCoin.color = new Color(1, 1, 1, 1);
            if (act != null)
            {
                act();
            }

            // Coins are credited only after the half-second fade ends, and after act has run.
            GameController.Coins += coinNum;
        });
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        if (hasRevive)
        {
            // After a revive the time is 20 - 15v. For example, v = 0.4 gives 14 seconds, against
            // 15 × 0.6 = 9 without a revive.
            GameController.totalTime = 5 - 15 * timeSlider.value + 15;
        }
        else
        {
            GameController.totalTime = 15 * (1 - timeSlider.value);
        }

        GameController.totalCoin = currentCoinNum;
        timeSlider.DOKill();
    }
}
