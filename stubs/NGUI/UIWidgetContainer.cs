// Stand-in for NGUI's UIWidgetContainer: the base of buttons and grids.
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour
{
}
