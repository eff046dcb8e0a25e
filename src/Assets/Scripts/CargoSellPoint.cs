/*
 * Shows the sell button while an instrument is inside this trigger, if the current instrument is
 * an E8041_Container carrying cargo, and hides it when the instrument leaves.
 */
using UnityEngine;

public class CargoSellPoint : MonoBehaviour
{
    public const string TAG = "Instrument";

    void OnTriggerEnter(Collider other)
    {
        Debug.Log("ПРОДАЖА ЕНТЕР 1");

        if (other.CompareTag(TAG))
        {
            var instrument = FieldsController.instance.currentInstrument;
            
            Debug.Log("ПРОДАЖА ЕНТЕР 2");

            if (instrument != null && instrument.type == TraktorInstrumentType.E8041_Container && FieldsController.instance.CurrentTrailerCapacity > 0)
            {
                Debug.Log("ПРОДАЖА ЕНТЕР 3");

                GameManager.instance.SetSellButton(true);
            }    
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag(TAG))
        {
            // Hiding has no condition, so leaving always clears the button.
            GameManager.instance.SetSellButton(false, null); 
        }
    }
}
