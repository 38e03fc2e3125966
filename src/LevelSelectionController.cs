using UnityEngine;

/// <summary>
/// level selection; the shop reads the chosen level under its key
/// </summary>
public class LevelSelectionController : MonoBehaviour
{
    [HideInInspector]
    public static string SELECTED_LEVEL = "selectedLevel";
}
