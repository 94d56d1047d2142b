/// <summary>
/// 特效种类，名字即预制体 Particles/{name} 的名字
/// </summary>
public enum ParticleType
{
    /// <summary>
    /// Names must match the prefab names exactly, including case.
    /// </summary>
    Born,
    Angry,
    Happy,
    finishTX,
    Faguang,
    toufa,
    paomo,
    hairSmog,
    PaoPao,
    Clear,
    BarberUpgrade,
    SpeedUp,
}
