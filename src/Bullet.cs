using UnityEngine;

/// <summary>
/// a bullet that hit a zombie's body
/// </summary>
public class Bullet
{
    public float bulletStrength;
    public Vector3 hitPoint;
}
