/*
 * Enables the rescue call button only when gold exceeds 200, and charges exactly 200 when the
 * rescue is paid.
 */
using UnityEngine;
using UnityEngine.UI;

public class RescueLogic : MonoBehaviour
{
    public Button callButton;
    void OnEnable()
    {
       callButton.interactable = (PlayerData.Gold > 200);
    }

    public void PayForRescue()
    {
        PlayerData.Gold -= 200;
    }
}
