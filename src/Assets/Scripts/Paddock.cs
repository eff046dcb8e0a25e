/*
 * Runs when the CarInteraction on the same object raises inPoint. It checks the hitched trailer
 * through FieldsController, empties it with GameManager.UnloadTrailer, and adds the amount to this
 * paddock's matching total and to one task counter.
 */
using System;
using UnityEngine;

// Takes the hitched trailer's feeds, water or animals when it comes into the paddock.
[RequireComponent(typeof(CarInteraction))]
public class Paddock : MonoBehaviour
{
    [Serializable]
    public class PaddockData
    {
        public int feeds;
        public int water;
        public int animals;
    }

    /// <summary>
    /// PaddockController may replace this with a saved PaddockData object, in which case the
    /// additions below change that saved object directly.
    /// </summary>
    public PaddockData currentValues;

    void Awake()
    {
        GetComponent<CarInteraction>().inPoint += TakeLoad;
    }

    void TakeLoad()
    {
        TraktorInstrumentType type = FieldsController.instance.type;
        Products product = FieldsController.instance.CurrentTrailer != null ? FieldsController.instance.CurrentTrailer.product : Products.None;
        // An E8041 container is taken only when it carries animals; any other cargo stays loaded.
        if (type == TraktorInstrumentType.E8041_Container && product != Products.Animal)
        {
            return;
        }

        int count = GameManager.instance.UnloadTrailer();
        // When nothing was unloaded, no total or counter changes.
        if (count == 0)
        {
            return;
        }

        TaskController taskController = GameManager.instance.taskController;
        switch (type)
        {
            case TraktorInstrumentType.Feeder_Container:
                currentValues.feeds += count;
                taskController.FeedsDelived++;
                break;
            case TraktorInstrumentType.Water_Container:
                currentValues.water += count;
                taskController.WaterDelived++;
                break;
            case TraktorInstrumentType.E8041_Container:
                currentValues.animals += count;
                taskController.AnimalDelived++;
                break;
        }
    }
}
