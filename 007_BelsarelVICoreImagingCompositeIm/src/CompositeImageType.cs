namespace Belsarel.VI.Core.Imaging.CompositeImage;

/*合成画像のタイプです。*/
public enum CompositeImageType
{
    /*単一撮像です。*/
    SingleShot,

    /*グレーのタイリングです。*/
    GrayTiling,

    /*カラーのタイリングです。*/
    ColorTiling
}
