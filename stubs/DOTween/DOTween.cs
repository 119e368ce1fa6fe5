// Stand-in for DOTween: only its namespace, which the scripts import without calling anything in it.
namespace DG.Tweening
{
}
