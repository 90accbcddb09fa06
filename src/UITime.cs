/*
 * Shows a GameTimer's updates as seconds with one decimal, so 12.34 displays as 12.3s, and starts
 * that timer in Start. The timer is found by the Timer tag, the same object PlayerController stops
 * on death.
 */
using UnityEngine;
using TMPro;

public class UITime : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI textMesh;

    private GameTimer gt;

    private void Start()
    {
        gt = GameObject.FindWithTag("Timer").GetComponent<GameTimer>();

        gt.OnTimerUpdate += TimerUpdate;
        gt.StartTimer();
    }

    private void OnEnable()
    {
        // Start subscribes the first time; this subscribes again once re-enabled.
        if (gt) gt.OnTimerUpdate += TimerUpdate;
    }

    private void OnDisable()
    {
        // Unsubscribing here pairs with the subscription in OnEnable.
        gt.OnTimerUpdate -= TimerUpdate;
    }

    private void TimerUpdate(float time)
    {
        textMesh.text = string.Format("{0:f1}s", time);
    }
}
