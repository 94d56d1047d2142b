/// <summary>
/// 切换店铺时的遮罩效果
/// </summary>
public enum MaskType
{
    /// <summary>
    /// The only mask effect defined here: the mask fades out, then back in.
    /// </summary>
    Fade, //渐隐渐现
}
