/*
 * Shows the frog fill bar and a kill counter. It copies GameController's frog ratio into
 * fillImage. It counts each Frog.OnFrogDespawned as a kill, fires the Animator's Kill trigger and
 * rewrites the text.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FrogUI : MonoBehaviour
{
    [SerializeField] Image fillImage = null;
    [SerializeField] TMP_Text killsText = null;
    Animator animator = null;
    int kills = 0;

    void Awake()
    {
        animator = GetComponent<Animator>();
        GameController.UpdateFrogAmount += UpdateFrogs;
        // Empties the bar before any frog event arrives.
        UpdateFrogs(0);

        Frog.OnFrogDespawned += AddKill;
        killsText.text = "Get to killing";
    }

    void OnDisable()
    {
        Frog.OnFrogDespawned -= AddKill;
    }

    void OnDestroy()
    {
        GameController.UpdateFrogAmount -= UpdateFrogs;
    }

    void UpdateFrogs(float currentFrogRatio)
    {
        if (fillImage) fillImage.fillAmount = currentFrogRatio;
    }

    void AddKill(Frog frog)
    {
        kills++;
        animator.SetTrigger("Kill");
        UpdateKills();
    }

    void UpdateKills()
    {
        killsText.text = $"{kills} frogs killed";
    }
}
