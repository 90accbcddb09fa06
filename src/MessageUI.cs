/*
 * Shows a pop-up text message. Whenever FireExtinguisherSpawner raises its static
 * OnExtinguisherSpawned event, it sets the text to a fixed notice and fires the Animator's Message
 * trigger.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MessageUI : MonoBehaviour
{
    Animator animator;
    [SerializeField] TMP_Text messageText;

    void Awake()
    {
        animator = GetComponent<Animator>();
        // Falls back to the first TMP_Text found in children when none is assigned.
        if (!messageText) messageText = GetComponentInChildren<TMP_Text>();
        FireExtinguisherSpawner.OnExtinguisherSpawned += FireMessage;
    }

    void OnDisable()
    {
        FireExtinguisherSpawner.OnExtinguisherSpawned -= FireMessage;
    }

    void FireMessage(FireExtinguisherSpawner s)
    {
        Message("! fire extinguisher delivered !");
    }

    void Message(string message)
    {
        messageText.text = message;
        animator.SetTrigger("Message");
    }
}
