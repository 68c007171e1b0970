using UnityEngine;

public class ConstData
{
    // Where the hero appears, low on the screen.
    public static readonly Vector3 HeroOriginPosition = new Vector3(0, -4.0f, 0);

    // A shot's base damage, and the seconds between shots.
    public const float OriginShotDamage = 1.0f;
    public const float OriginShotInterval = 0.1f;
}
