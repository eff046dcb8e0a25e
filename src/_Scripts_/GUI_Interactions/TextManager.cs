/*
 * Shows a message in a set UI object by turning it on and writing its child Text; null or empty
 * messages change nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextManager : MonoBehaviour
{
    [SerializeField]
    private GameObject textObject;

    private Text textMessage;

    private void Start()
    {
        textMessage = textObject.GetComponentInChildren<Text>();
    }

    public void ShowText(string text)
    {
        if(string.IsNullOrEmpty(text) || textObject == null)
        {
            return;
        }
        textObject.SetActive(true);
        // Looks up the Text here rather than using the cached field, so it also works if called
        // before Start.
        textObject.GetComponentInChildren<Text>().text = text;
    }
}
