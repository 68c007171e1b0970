using UnityEngine;

public class ConstData
{
    //主角出生位置, low on the screen
    public static readonly Vector3 HeroOriginPosition = new Vector3(0, -4.0f, 0);

    //子弹基础伤害与射击间隔(秒)
    public const float OriginShotDamage = 1.0f;
    public const float OriginShotInterval = 0.1f;
}
