/*
 * A chat line that moves itself to the bottom of its list, shows its text and returns to its pool
 * after a length-based delay.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using UnityEngine.UI;
using MovementEffects;
using System.Collections.Generic;

public class UI_ChatMessage : MonoBehaviour {
    public Text text;
    Transform myTransform;
    
    void Awake() {
        myTransform = transform;
    }

    public void ChatMessage(string str) {
        myTransform.SetAsLastSibling();
        text.text = str;
        int time = CalculateTime(str);
        Timing.RunCoroutine(KillIt(time));
    }
    
    int CalculateTime(string str) {
        // Ten seconds plus one per five characters: 23 characters gives 10 + 4 = 14 seconds.
        return 10 + (int)(str.Length / 5f);
    }
    
    IEnumerator<float> KillIt(int time) {
        yield return Timing.WaitForSeconds(time);
        FastPoolManager.GetPool(10101010).FastDestroy(gameObject);
    }
}
