/*
 * Takes a pooled message item, parents it under the container and shows the text, translated
 * through the language service unless translate is false; each item times out and returns to the
 * pool by itself.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_Message : MonoBehaviour
{
    public UI_MessageItem message;
    public Transform container;

    public void Show(string txt, bool translate = true)
    {
        GameObject prefab = FastPoolManager.GetPool(message.poolId, message.gameObject).FastInstantiate();
        prefab.transform.SetParent(container, false);
        if (translate)
        {
            prefab.GetComponent<UI_MessageItem>().Show(GameController.instance.lang.Translate(txt));
        }
        else
        {
            prefab.GetComponent<UI_MessageItem>().Show(txt);
        }
    }
}
