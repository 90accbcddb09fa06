/*
 * Binds a UI Toggle to an integer PlayerPrefs entry stored as 1 or 0. The value is loaded in
 * Start, with true as the default when the key is absent, and written back through OnToggle.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerPrefBool : MonoBehaviour
{
    [SerializeField] private Toggle toggle;
    [SerializeField] private string prefName;

    private void Start()
    {
        toggle.isOn = PlayerPrefs.GetInt(prefName, 1) == 1;
    }

    public void OnToggle()
    {
        if (toggle.isOn)
        {
            SetTrue();
        }
        else
        {
            SetFalse();
        }
    }
    
    public void SetTrue()
    {
        PlayerPrefs.SetInt(prefName, 1);
    }

    public void SetFalse()
    {
        PlayerPrefs.SetInt(prefName, 0);
    }
}
