// Replacement for the first-person kit's player damage handler and weapon handler: the player's
// health, which the zombies' "Damage" message lowers, and whether the player is firing.
using UnityEngine;

public class vp_FPPlayerDamageHandler : MonoBehaviour
{
    /// <summary>Starts full at 1.</summary>
    public float CurrentHealth = 1;

    public void Damage(float damage)
    {
        CurrentHealth -= damage;
    }
}

public class vp_FPWeaponHandler : MonoBehaviour
{
    /// <summary>True while the player fires.</summary>
    public static bool isFiring;
}
