using UnityEngine;

/// <summary>
/// A block: its life and colour.
/// </summary>
public class Enemy : MonoBehaviour
{
    public int _life;
    public Color _color;

    public void init(int life, Color color)
    {
        _life = life;
        _color = color;
    }
}
