/// <summary>
/// kinds of pickups
/// </summary>
public enum PickupType
{
    Cash
}

/// <summary>
/// what a pickup gives the player
/// </summary>
public class PickupParams
{
    public PickupType pickupType;
    public int amount;
}
