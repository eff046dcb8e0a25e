using UnityEngine;

// A car of the scene: its controller and the object that shows it.
public class Car : MonoBehaviour
{
    /// <summary>
    /// Scene.Build sets both; view is the tractor object itself.
    /// </summary>
    public RCC_CarControllerV3 rcc;
    public GameObject view;
}
