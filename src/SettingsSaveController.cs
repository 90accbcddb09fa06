/*
 * Loads a float setting from PlayerPrefs into the Slider on the same object and writes it back
 * whenever SliderChanged runs. It also mirrors the value in an optional label formatted with
 * valueFormat; for example, 90.5 shows as 90.5 and 100 as 100.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SettingsSaveController : MonoBehaviour
{
    [SerializeField] private string valueName = "";
    [SerializeField] private string valueFormat = "##0.##";
    [SerializeField] private float defaultValue = 0.0f;
    private Slider valueSlider;
    [SerializeField] private TMP_Text valueText;

    private void Awake()
    {
        valueSlider = GetComponent<Slider>();
        valueSlider.value = PlayerPrefs.GetFloat(valueName, defaultValue);
        // Calling this once here makes the label show the loaded value and saves the default if
        // the key was absent.
        SliderChanged();
    }

    public void SliderChanged()
    {
        PlayerPrefs.SetFloat(valueName, valueSlider.value);
        if (valueText)
        {
            valueText.text = valueSlider.value.ToString(valueFormat);
        }
    }
}
