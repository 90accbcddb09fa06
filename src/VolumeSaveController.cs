/*
 * Links a UI slider to an audio mixer parameter and saves the slider value under the same name in
 * PlayerPrefs. Awake restores it, defaulting to 1.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

[RequireComponent(typeof(Slider))]
public class VolumeSaveController : MonoBehaviour
{
    [SerializeField]
    private string parameterName = "default";

    private Slider volumeSlider;
    [SerializeField]
    private AudioMixer audioMixer;
    private void Awake()
    {
        volumeSlider = GetComponent<Slider>();
        volumeSlider.value = PlayerPrefs.GetFloat(parameterName, 1f);
    }

    public void SliderChanged()
    {
        // Log10 times 80 turns the linear slider into decibels: 1 gives 0 dB, 0.5 about -24 dB,
        // and 0.1 gives -80 dB.
        audioMixer.SetFloat(parameterName, Mathf.Log10(volumeSlider.value) * 80f);
        PlayerPrefs.SetFloat(parameterName, volumeSlider.value);
    }
}
