/// <summary>
/// maps values between ranges
/// </summary>
public class Map
{
    /// <summary>
    /// Maps value linearly from fromLow..fromHigh onto toLow..toHigh, without clamping.
    /// </summary>
    public static float map(float value, float fromLow, float fromHigh, float toLow, float toHigh)
    {
        return toLow + (value - fromLow) * (toHigh - toLow) / (fromHigh - fromLow);
    }
}
