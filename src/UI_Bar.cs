/*
 * Slider with a matching "value/max" label that reuses one StringBuilder for the text.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;
using TMPro;

public class UI_Bar : MonoBehaviour {
    public TextMeshProUGUI text;
    public Slider slider;
    StringBuilder sb = new StringBuilder();

    public void UpdateText() {
        sb.Remove(0, sb.Length);
        sb.Append(slider.value);
        sb.Append("/");
        sb.Append(slider.maxValue);
        text.text = sb.ToString();
    }
    
    public void UpdateValues(int cur, int max = -1) {
        // Max is applied before value because Slider clamps value to its range. The default -1
        // keeps the current max.
        if (max >= 0) {
            slider.maxValue = max;
        }
        slider.value = cur;
        UpdateText();
    }
}
