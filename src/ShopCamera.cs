using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// the shop's camera
/// <para> blocks the shop's buttons while iTween moves it</para>
/// </summary>
public class ShopCamera : MonoBehaviour
{
    public Button[] buttons;

    void deactivateButtons()
    {
        setButtons(false);
    }

    void activateButtons()
    {
        setButtons(true);
    }

    void setButtons(bool interactable)
    {
        foreach (Button button in buttons)
        {
            button.interactable = interactable;
        }
    }
}
