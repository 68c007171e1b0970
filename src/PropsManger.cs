using Omen;
using UnityEngine;

/// <summary>
/// Puts a prop into one of the five cells of every PropGenRows-th row of blocks.
/// </summary>
public class PropsManger
{
    private const int PropGenRows = 5;
    private const int CellCount = 5;
    private const float CellDis = 1.5f;

    private int _rowCount;

    public void initialize()
    {
        _rowCount = 0;
    }

    public void Update(Transform parent, float x, float y)
    {
        if (++_rowCount % PropGenRows != 0)
        {
            return;
        }
        GameObject prop = PoolManager.SharedInstance.GetObject("Prop");
        if (prop != null)
        {
            prop.SetActive(true);
            prop.transform.parent = parent;
            prop.transform.localPosition = new Vector3(x + CellDis * Random.Range(0, CellCount), y, 0);
        }
    }
}
