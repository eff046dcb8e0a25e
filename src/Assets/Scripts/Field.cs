/*
 * Divides a field's box collider into a grid of FieldCell objects, either fresh from the cell
 * prefabs' own states or restored from the FieldInformation saved in PlayerData under the same
 * name, and places each cell at terrain height. While building, each cell's state is counted into
 * per-stage counters kept in fieldInfo. The counter setters detect when a stage reaches the cell
 * total, then reset that counter and show a congratulation window and the MIBEVO_Show panel. Start
 * must run before the setters are used, since it builds the grid and sets the thresholds.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

public class Field : MonoBehaviour
{
    const string PLAYER_TAG = "Player";

    SpriteRenderer spriteRenderer;
    SpriteRenderer spriteRendererMark;

    public TraktorInstrumentType fieldRequiresInstrument;

    public Sprite plowSprite;
    public Sprite seedSprite;
    public Sprite wetSprite;
    public Sprite fertilizeSprite;
    public Sprite rawSprite;
    public Sprite harviestSprite;

    [HideInInspector] public GameObject marker;

    public FieldInformation fieldInfo;
    public FieldCell[,] fieldCells;
    public GameObject cellPrefab;

    BoxCollider boxCollider;
    /// <summary>
    /// Holds a layer index from NameToLayer, compared with other.gameObject.layer in the triggers.
    /// </summary>
    LayerMask playerLayer;
    GameObject agricultureCellPrefab;

    /// <summary>
    /// Total cell count; every threshold below is set to it in Start.
    /// </summary>
    int fieldCellsLength;
    int fieldCellsPlowThreshold;
    int fieldCellsSowThreshold;
    int fieldCellsWaterThreshold;
    int fieldCellsFertThreshold;
    int fieldCellsHarvestThreshold;

    /// <summary>
    /// Count of Raw cells, filled only by DetermineState; unlike the other counters it is not kept
    /// in fieldInfo and has no threshold.
    /// </summary>
    public int Raw { get; set; }

    public int HarvestedCells
    {
        get
        {
            return fieldInfo.harvestedCells;
        }
        set
        {
            fieldInfo.harvestedCells = value;
            // Reaching the threshold means every cell reached this stage: a 10 by 10 grid
            // completes at the hundredth increment, after which the counter starts again from
            // zero.
            if (value == fieldCellsHarvestThreshold)
            {
                CalculateCurrentState();
                fieldInfo.harvestedCells = 0;

                GameManager.instance.ShowWindow("GREAT! YOU'VE JUST HARVESTED THE FIELD");
                MIBEVO_Show.Instance.ShowNow();
            }
            else if (value == fieldCellsLength)
            {
                fieldInfo.harvestedCells = 0;
            }
        }
    }

    public int SowedCells
    {
        get
        {
            return fieldInfo.sowedCells;
        }
        set
        {
            fieldInfo.sowedCells = value;
            // Same completion rule as HarvestedCells, applied to sowing.
            if (value == fieldCellsSowThreshold)
            {
                CalculateCurrentState();
                fieldInfo.sowedCells = 0;

                GameManager.instance.ShowWindow("GREAT! YOU'VE JUST SOWED THE FIELD");
                MIBEVO_Show.Instance.ShowNow();
            }
            else if (value == fieldCellsLength)
            {
                fieldInfo.sowedCells = 0;
            }
        }
    }

    public int PlowedCells
    {
        get
        {
            return fieldInfo.plowedCells;
        }
        set
        {
            fieldInfo.plowedCells = value;
            // Same completion rule as HarvestedCells, applied to plowing.
            if (value == fieldCellsPlowThreshold)
            {
                CalculateCurrentState();
                fieldInfo.plowedCells = 0;

                GameManager.instance.ShowWindow("GREAT! YOU'VE JUST PLOWED THE FIELD");
                MIBEVO_Show.Instance.ShowNow();
            }
            else if (value == fieldCellsLength)
            {
                fieldInfo.plowedCells = 0;
            }
        }
    }

    public int FertilizedCells
    {
        get
        {
            return fieldInfo.fertilizedCells;
        }
        set
        {
            fieldInfo.fertilizedCells = value;
            // Same completion rule as HarvestedCells, applied to fertilizing.
            if (value == fieldCellsFertThreshold)
            {
                CalculateCurrentState();
                fieldInfo.fertilizedCells = 0;

                GameManager.instance.ShowWindow("GREAT! YOU'VE JUST FERTILIZED THE FIELD");
                MIBEVO_Show.Instance.ShowNow();
            }
            else if (value == fieldCellsLength)
            {
                fieldInfo.fertilizedCells = 0;
            }
        }
    }

    public int WateredCells
    {
        get
        {
            return fieldInfo.wateredCells;
        }
        set
        {
            fieldInfo.wateredCells = value;
            // Same completion rule as HarvestedCells, applied to watering.
            if (value == fieldCellsWaterThreshold)
            {
                CalculateCurrentState();
                fieldInfo.wateredCells = 0;

                GameManager.instance.ShowWindow("GREAT! YOU'VE JUST WATERED THE FIELD");
                MIBEVO_Show.Instance.ShowNow();
            }
            else if (value == fieldCellsLength)
            {
                fieldInfo.wateredCells = 0;
            }
        }
    }


    public void Start()
    {
        playerLayer = LayerMask.NameToLayer(PLAYER_TAG);

        // The object name keys the saved record, so two fields with the same name would both load
        // the first saved record with that name.
        fieldInfo.fieldName = name;
        boxCollider = GetComponent<BoxCollider>();

        FieldInformation tempField = null;

        if (PlayerData.instance.fieldInfos != null)
        {
            tempField = PlayerData.instance.fieldInfos.FirstOrDefault(i => i.fieldName == fieldInfo.fieldName);
        }

        // A fresh grid is built when nothing is saved for this name or the saved record has no
        // cells; otherwise the saved states are restored.
        if (PlayerData.instance.fieldInfos == null || tempField == null || tempField.cells == null)
        {
            BuildUpField();
        }
        else
        {
            SetUpField(tempField);
        }


        fieldCellsLength = fieldCells.GetLength(0) * fieldCells.GetLength(1);
        // Thresholds are assigned only after building, so while DetermineState counts cells they
        // are zero and an increment from a non-negative counter cannot complete a stage.
        fieldCellsPlowThreshold = fieldCellsLength;
        fieldCellsSowThreshold = fieldCellsLength;
        fieldCellsWaterThreshold = fieldCellsLength;
        fieldCellsFertThreshold = fieldCellsLength;
        fieldCellsHarvestThreshold = fieldCellsLength;

        spriteRenderer = gameObject.transform.Find("activeMarker").GetComponent<SpriteRenderer>();
        spriteRendererMark = gameObject.transform.Find("MapMark").GetComponent<SpriteRenderer>();
        SetInitialState();

        // The marker shows only for bought fields; in Cup regime it is hidden while the task is to
        // buy a field.
        marker = transform.FindChild("activeMarker").gameObject;
        marker.SetActive(fieldInfo.bought);
    
        if (PlayerData.GameRegime == GameRegime.Cup && GameManager.instance.taskController.currentTask.actionRequired == ItemType.FieldBought)
        {
            marker.SetActive(false);
        }
    }

    void SetInitialState()
    {
        Debug.LogError("Чтоо это?");
    }

    void CalculateCurrentState()
    {
        // Falls back to plowSprite when either renderer has no sprite yet.
        if (spriteRenderer.sprite == null)
        {
            spriteRenderer.sprite = plowSprite;
        }

        if (spriteRendererMark.sprite == null)
        {
            spriteRendererMark.sprite = plowSprite;
        }

        int max = Mathf.Max(HarvestedCells, SowedCells, PlowedCells, FertilizedCells, WateredCells, Raw);

        Debug.LogError("Чтооо это такое?");
    }
        
    void SetUpField(FieldInformation tempField)
    {
        var fieldsController = GameManager.instance.fieldsController;
        var terrainPos = fieldsController.terrain.transform.position;
        float terrainY = terrainPos.y;
        // Minimum corner of the collider in local space; cells step from it along local x and z.
        Vector3 firstCellPoint = boxCollider.center - boxCollider.size / 2;
        // Columns and rows are whole multiples of cellStep: a size x of 21 with step 2 gives
        // floor(10.5) = 10, leaving the remainder without cells.
        int fieldCellLengthX = Mathf.FloorToInt(boxCollider.size.x / fieldInfo.cellStep);
        int fieldCellLengthZ = Mathf.FloorToInt(boxCollider.size.z / fieldInfo.cellStep);

        fieldCells = new FieldCell[fieldCellLengthX, fieldCellLengthZ];
        fieldInfo.cells = new FieldCellInformation[fieldCellLengthX, fieldCellLengthZ];
        fieldInfo.bought = tempField.bought;

        // More than ten children is taken to mean the cells already exist as children, so they are
        // reused instead of instantiated.
        bool alreadyInPointsWasBuilded = transform.childCount > 10;

        for (int i = 0; i < fieldCellLengthX; i++)
        {
            for (int j = 0; j < fieldCellLengthZ; j++)
            {
                GameObject tempCell;
                if (!alreadyInPointsWasBuilded)
                {
                    tempCell = Instantiate(cellPrefab, transform.TransformPoint(firstCellPoint + Vector3.right * fieldInfo.cellStep * i + Vector3.forward * fieldInfo.cellStep * j), Quaternion.identity) as GameObject;

                    tempCell.name = "cell " + i + " " + j;
                }
                else
                {
                    // Reused cells are read row by row after two leading children: with 5 cells
                    // per z row, cell (1, 3) is child 1 * 5 + 3 + 2 = 10.
                    tempCell = transform.GetChild(i * fieldCellLengthZ + j + 2).gameObject;
                }

                tempCell.transform.SetParent(transform);
                    
                var pos = tempCell.transform.position;
                // SampleHeight gives height relative to the terrain, so the terrain's world y is
                // added to get a world position.
                pos.y = fieldsController.terrain.SampleHeight(tempCell.transform.position) + terrainY;
                tempCell.transform.position = pos;

                // Only state and crop are copied per cell; the saved counters are not read, and
                // the counts are rebuilt by DetermineState.
                fieldInfo.cells[i, j] = new FieldCellInformation()
                {
                    agriculture = tempField.cells[i, j].agriculture,
                    state = tempField.cells[i, j].state
                };

                tempCell.GetComponent<FieldCell>().fieldRef = this;
                fieldCells[i, j] = tempCell.GetComponent<FieldCell>();

                // The cell shows its restored state before it is counted.
                fieldCells[i, j].ChangeStateTo(fieldInfo.cells[i, j].state);

                DetermineState(i, j);
            }
        }

        System.GC.Collect();

        Debug.Log(fieldCellLengthX * fieldCellLengthZ);
    }

    void BuildUpField()
    {

        bool alreadyInPointsWasBuilded = transform.childCount > 10;

        fieldInfo.fieldName = name;

        var fieldsController = GameManager.instance.fieldsController;
        var terrainPos = fieldsController.terrain.transform.position;
        float terrainY = terrainPos.y;
        Vector3 firstCellPoint = boxCollider.center - boxCollider.size / 2;
        int fieldCellLengthX = Mathf.FloorToInt(boxCollider.size.x / fieldInfo.cellStep);
        int fieldCellLengthZ = Mathf.FloorToInt(boxCollider.size.z / fieldInfo.cellStep);

        fieldInfo.cells = new FieldCellInformation[fieldCellLengthX, fieldCellLengthZ];
        fieldCells = new FieldCell[fieldCellLengthX, fieldCellLengthZ];
        for (int i = 0; i < fieldCellLengthX; i++)
        {
            for (int j = 0; j < fieldCellLengthZ; j++)
            {
                GameObject tempCell;
                if (!alreadyInPointsWasBuilded)
                {
                    tempCell = Instantiate(cellPrefab, transform.TransformPoint(firstCellPoint + Vector3.right * fieldInfo.cellStep * i + Vector3.forward * fieldInfo.cellStep * j), Quaternion.identity) as GameObject;
                    tempCell.name = "cell " + i + " " + j;
                }
                else
                {
                    tempCell = transform.GetChild(i * fieldCellLengthZ + j + 2).gameObject;
                }

                tempCell.transform.SetParent(transform);

                var pos = tempCell.transform.position;
                pos.y = fieldsController.terrain.SampleHeight(tempCell.transform.position) + terrainY;
                tempCell.transform.position = pos;
                tempCell.GetComponent<FieldCell>().fieldRef = this;
                fieldCells[i, j] = tempCell.GetComponent<FieldCell>();

                // For a new field, each cell's own serialized cellInfo supplies the starting
                // state.
                fieldInfo.cells[i, j] = new FieldCellInformation()
                {
                    agriculture = fieldCells[i, j].cellInfo.agriculture,
                    state = fieldCells[i, j].cellInfo.state
                };

                DetermineState(i, j);
            }
        }
        Debug.Log(fieldCellLengthX * fieldCellLengthZ);

        // Registers this record so the next Start finds it by name; the list is created on first
        // use.
        if (PlayerData.instance.fieldInfos == null)
        {
            PlayerData.instance.fieldInfos = new List<FieldInformation>();
        }
        PlayerData.instance.fieldInfos.Add(fieldInfo);
    }

    void DetermineState(int i, int j)
    {
        // Counts each cell into its stage counter; PlantGrowing and ReadyToBeHarvested both go to
        // HarvestedCells, and other states are not counted.
        switch (fieldInfo.cells[i, j].state)
        {
            case FieldState.Raw:
                Raw++;
                break;
            case FieldState.Plowed:
                PlowedCells++;
                break;
            case FieldState.Wet:
                WateredCells++;
                break;
            case FieldState.Fertilized:
                FertilizedCells++;
                break;
            case FieldState.PlantGrowing:
                HarvestedCells++;
                break;
            case FieldState.Seeded:
                SowedCells++;
                break;
            case FieldState.ReadyToBeHarvested:
                HarvestedCells++;
                break;
            default:
                break;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == playerLayer)
        {
            // Entering and leaving both switch the background to "farm".
            AudioManager.instance.PlayBackgroundClip("farm");
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.layer == playerLayer)
        {
            AudioManager.instance.PlayBackgroundClip("farm");
        }
    }
}
