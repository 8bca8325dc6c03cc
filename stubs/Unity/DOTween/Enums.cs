// Stand-in for the DOTween plug-in: the enums the game names.
namespace DG.Tweening
{
    /// <summary>
    /// This has fewer members than DOTween's Ease, so the numeric values differ.
    /// </summary>
    public enum Ease
    {
        Linear,
        InSine,
        OutSine,
        InOutSine,
        OutQuint,
        InOutQuint,
        OutElastic,
        InBack,
        OutBack,
        InOutBack,
        OutBounce,
        InOutBounce
    }

    public enum LoopType
    {
        Yoyo
    }

    public enum RotateMode
    {
        Fast,
        FastBeyond360
    }

    public enum PathType
    {
        CatmullRom
    }

    public enum PathMode
    {
        Full3D
    }
}
