/*
 * Shows one field cell's state by enabling the matching child object and records that state in
 * cellInfo. ChangeStateTo first switches every state object off, then turns on the one for the new
 * state, picking a plant object from the field's crop when a growing or ripe cell has none yet.
 * GrowPlant raises the plant's height over time until the cell is ripe.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class FieldCell : MonoBehaviour
{
    private const string TAG_INSTRUMENT = "Instrument";
    public FieldCellInformation cellInfo;
    public Field fieldRef;

    [Header("Cell State Gameobjects")]
    public GameObject ground;
    public GameObject seeded;
    public GameObject groundWet;
    public GameObject fertilized;

    public GameObject wheatGrass;  
    
    GameObject plantedSeed;

    /// <summary>
    /// Scale with zero height, used to flatten a plant when a cell returns to Raw.
    /// </summary>
    readonly Vector3 vector3NoPlants = new Vector3(1f, 0f, 1f);

    public void ChangeStateTo(FieldState state)
    {
        cellInfo.state = state;
        // Clearing first leaves at most one state object visible after each call; wheatGrass is
        // hidden here too, so a plant stays hidden until a growing or ripe state enables
        // plantedSeed again.
        TurnOffAllCellStateGameobjects();

        switch (state)
        {
            case FieldState.Raw:
                if (plantedSeed)
                {
                    plantedSeed.SetActive(false);
                    plantedSeed.transform.localScale = vector3NoPlants;
                }
                ground.SetActive(false);
                seeded.SetActive(false);
                groundWet.SetActive(false);
                fertilized.SetActive(false);
                break;
            case FieldState.Plowed:
                ground.SetActive(true);
                break;
            case FieldState.Seeded:
                // Passing Cargo.None keeps any plant chosen earlier.
                ChooseSeed(Cargo.None);
                seeded.SetActive(true);
                break;
            case FieldState.Wet:
                groundWet.SetActive(true);
                break;
            case FieldState.Fertilized:
                fertilized.SetActive(true);
                break;
            case FieldState.PlantGrowing:
                if (plantedSeed == null)
                {
                    ChooseSeed(fieldRef.fieldInfo.type);
                }
                if (plantedSeed)
                {
                    plantedSeed.SetActive(true);
                }
                break;
            case FieldState.ReadyToBeHarvested:
                if (plantedSeed == null)
                {
                    ChooseSeed(fieldRef.fieldInfo.type);
                }
                if (plantedSeed)
                {
                    plantedSeed.SetActive(true);
                    plantedSeed.transform.localScale = Vector3.one;
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Only Wheat assigns a plant object; every other crop leaves plantedSeed as it was, so such
    /// cells show no plant.
    /// </summary>
    public void ChooseSeed(Cargo seedType)
    {


        switch (seedType)
        {
            case Cargo.None:
                break;
            case Cargo.Wheat:
                plantedSeed = wheatGrass;
                break;
            case Cargo.Honey:
                break;
            case Cargo.Milk:
                break;
            case Cargo.Potato:
                break;
            case Cargo.Sunflower:
                break;
            case Cargo.Wool:
                break;
            default:
                break;
        }
    }


    void TurnOffAllCellStateGameobjects()
    {
        ground.SetActive(false);
        seeded.SetActive(false);
        groundWet.SetActive(false);
        fertilized.SetActive(false);

        wheatGrass.SetActive(false);
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(TAG_INSTRUMENT))
        {
            if (!fieldRef.fieldInfo.bought) return;
            Debug.LogError("Чтооо это такое?");
        }
    }

    IEnumerator GrowPlant()
    {
        var wfs = new WaitForSeconds(1f);
        yield return wfs;

        ChangeStateTo(FieldState.PlantGrowing);

        // Adds 0.05 to the y scale each second; a flattened plant at 0 needs about twenty steps
        // before the cell is set ripe, which also sets its scale to one.
        while (plantedSeed && plantedSeed.transform.localScale.y < 1f)
        {
            plantedSeed.transform.localScale += Vector3.up * 0.05f;
            yield return wfs;
        }

        ChangeStateTo(FieldState.ReadyToBeHarvested);
    }
}
