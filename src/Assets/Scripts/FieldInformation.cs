/*
 * Serializable save records for a field and its cells; cellStep, 2 units by default, is the grid
 * spacing Field uses to size the grid.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class FieldInformation
{
    public string fieldName;
    public Cargo type;
    public FieldCellInformation[,] cells;
    public bool bought;
    public int harvestedCells;
    public int sowedCells;
    public int plowedCells;
    public int fertilizedCells;
    public int wateredCells;
    public float cellStep = 2f;
}
[Serializable]
public class FieldCellInformation
{
    public FieldState state;
    public Cargo agriculture;
}
