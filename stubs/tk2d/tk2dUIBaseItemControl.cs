// Stand-in for 2D Toolkit (tk2dUIBaseItemControl): the base of controls driven by a tk2dUIItem.
using UnityEngine;

public class tk2dUIBaseItemControl : MonoBehaviour
{
    /// <summary>
    /// The button whose events this control follows.
    /// </summary>
    public tk2dUIItem uiItem;
}
