// Stand-in for the DOTween library (DG.Tweening): the Tween type only, which Hexagon declares.
namespace DG.Tweening
{
    public class Tween { }
}
