/*
 * Inspector data for one mission task: its zone, reward, text, required action and count, trailer,
 * and object sets to switch on or off.
 */
using System;
using UnityEngine;

[Serializable]
public class Task
{
    public string special_name;
    public Transform position;
    /// <summary>
    /// TaskController treats 0 as "no zone": the trigger is turned off and the player counts as in
    /// place.
    /// </summary>
    public float radius;
    public int reward;
    [TextArea]
    public string description;
    public Transform startPosition;
    public CarType carType;
    public ItemType actionRequired;
    public TraktorInstrumentType trailerType;
    /// <summary>
    /// With a trailerType other than None, makes TaskController call the plug/unplug routine on
    /// that instrument when the mission starts.
    /// </summary>
    public bool plug;
    public int quantityActionRequired;
    public ObjectSet setObjectsActiveForTask;
    public ObjectSet setObjectsInactiveForTask;
    public ObjectSet setObjectsInactiveAfterTask;
    public ObjectSet setObjectsActiveAfterTask;
}

/// <summary>
/// Wraps the array so it appears as a nested inspector field.
/// </summary>
[Serializable]
public class ObjectSet
{
    public GameObject[] objects;
}
