/*
 * Returns a fixed description string for the basic pistol.
 */
using UnityEngine;

public class WeaponDisplayInfromation : EntityDisplayInformation
{
    public override string GetDisplayInformation()
    {
        return "A Basic Pistol\nSemi Automatic\nMedium Damage";
    }
}
