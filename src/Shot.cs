using UnityEngine;

/// <summary>
/// The hero's gun: BulletePool is the object its bullets are kept under.
/// </summary>
public class Shot : MonoBehaviour
{
    public GameObject BulletePool;
}
