/*
 * On Start, copies the saved PaddockData objects from PlayerData into listPaddock by index,
 * stopping at the shorter list, so each paddock and the save share one object.
 */
using System.Collections.Generic;
using UnityEngine;

public class PaddockController : MonoBehaviour
{
    public static PaddockController instance;

    public List<Paddock> listPaddock;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        List<Paddock.PaddockData> saved = PlayerData.instance.paddockData;
        for (int i = 0; i < listPaddock.Count && i < saved.Count; i++)
        {
            listPaddock[i].currentValues = saved[i];
        }
    }
}
