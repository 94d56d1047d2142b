// Stand-in for SuperScrollView (LoopListView2): the recycling scroll list component. The scripts only hold a
// reference to it, so it is an empty MonoBehaviour.
using UnityEngine;

namespace SuperScrollView
{
    /// <summary>The scroll list component that item scripts point back to.</summary>
    public class LoopListView2 : MonoBehaviour
    {
    }
}
