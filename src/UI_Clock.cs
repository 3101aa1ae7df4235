/*
 * Hour dial where each hour turns the spinner 15 degrees, 360 over 24 hours. Reset snaps there at
 * once (hour 6 gives 90), while Rotate tweens one more hour over 0.2 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class UI_Clock : MonoBehaviour {
    public Transform spinner;
    Vector3 rotation = Vector3.zero;

    public TextMeshProUGUI day;

    void Awake() {
        day.gameObject.SetActive(false);
    }
    
    public void Reset(int hour) {
        spinner.DOKill(false);
        rotation.z = 15 * hour;
        spinner.DOLocalRotate(rotation, 0f);
    }
    
    public void ShowDay(bool show) {
        day.gameObject.SetActive(show);
    }

    public void DayText(int day) {
        // The %d in the translated text is replaced with the day number.
        this.day.text = GameController.instance.lang.Translate(Definitions.kDayText).Replace("%d", day.ToString());
    }
    
    public void Rotate() {
        rotation.z += 15f;
        spinner.DOLocalRotate(rotation, 0.2f);
    }
}
