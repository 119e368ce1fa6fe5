// Stand-in for Unity's UnityEngine.Events namespace: HouseAd.cs imports it and uses nothing from it.
namespace UnityEngine.Events
{
}
