/*
 * Holds fixed weapon stats: Weapon is a plain record of a name, four stats and a cost, and
 * WeaponSpecs exposes eight shared instances that the shop reads for its display text and purchase
 * checks, in shop order 1 to 8.
 */
using UnityEngine;

/// <summary>
/// contains weapon specifications
/// </summary>
public class Weapon
{
    public string name;
    public int damage;
    public int accuracy;
    public int fireRate;
    public int range;
    public int cost;

    public Weapon()
    {
        name = "default";
        damage = 0;
        accuracy = 0;
        fireRate = 0;
        range = 0;
        cost = 0;
    }

    public Weapon(string _name, int _damage, int _accuracy, int _fireRate, int _range, int _cost)
    {
        name = _name;
        damage = _damage;
        accuracy = _accuracy;
        fireRate = _fireRate;
        range = _range;
        cost = _cost;
    }
}

public class WeaponSpecs {

    /// <summary>
    /// Shop order runs from top to bottom; weapon 1 costs 0 and is unlocked on first launch.
    /// </summary>
    public static Weapon revolver = new Weapon("Colt M1892", 20, 60, 20, 40, 0);
    public static Weapon pistol = new Weapon("Beretta M9", 30, 50, 35, 60, 50);
    public static Weapon oldMachineGun = new Weapon("PPSh-41",40, 40, 60, 65, 100);
    public static Weapon assaultRifle = new Weapon("Barrett REC7", 60, 65, 30, 90, 200);
    public static Weapon shotgun = new Weapon("Mossberg 590", 90, 15 , 10, 40, 400);
    public static Weapon ak47 = new Weapon("AK-47", 75, 80, 80, 90, 600);
    public static Weapon skorpian = new Weapon("Skorpion VZ.61", 70, 75, 95, 85, 800);
    public static Weapon ump45 = new Weapon("UMP-45", 85, 70, 85, 95, 1000);

}
