/*
 * Shows a container's fill level by sliding a marker between two level transforms, and keeps the
 * count on the player trailer whose type matches this container, looked up in Start. Setting
 * ContainerCapacity stores the value only up to MaxCapacity, otherwise shows a popup, and
 * repositions the marker either way.
 */
using System.Linq;
using UnityEngine;

public class CargoContainer: MonoBehaviour
{
    const string POPUP_FULL_TRAILER = "Trailer is full!";

    public TraktorInstrumentType type;

    [SerializeField] Transform upperLevel;
    [SerializeField] Transform lowerLevel;
    [SerializeField] Transform currentLevel;

    PlayerTrailer _trailer;
    
    public int ContainerCapacity
    {
        get
        {
            return _trailer.Capacity;
        }
        set
        {
            if (value <= MaxCapacity)
            {
                _trailer.Capacity = value;
            }
            else
            {
                GameManager.instance.Popup(POPUP_FULL_TRAILER);
            }
            SetCargoLevel();
        }
    }

    void SetCargoLevel()
    {
        // The level marker is hidden at 15 units or fewer.
        currentLevel.gameObject.SetActive(ContainerCapacity > 15);
        Vector3 currentScaleOffset = currentLevel.localPosition;
        
        // Linear interpolation by fill fraction: lower y 0, upper y 2 and capacity 5 of 20 give 0
        // + 2 * 5 / 20 = 0.5.
        float posY = lowerLevel.localPosition.y + (upperLevel.localPosition.y - lowerLevel.localPosition.y) * ContainerCapacity / MaxCapacity;
        currentScaleOffset.y = posY;
        
        currentLevel.localPosition = currentScaleOffset;
    }

    public int MaxCapacity
    {
        get
        {
            return _trailer.MaxCapacity;
        }
    }

    void Start()
    {
        _trailer = PlayerData.instance.playerTrailers.FirstOrDefault(i => i.type == type);
    }
}
