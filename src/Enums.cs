using System;

/// <summary>
/// Enum with the different Sound Effect that could be use
/// </summary>
public enum SoundEffectAction
{
    None,
    ChopTree,
    MineOre,
    Turret,
    Pistol,
    Missile,
}

/// <summary>
/// Callback with no arguments and no result.
/// </summary>
public delegate void VoidEmpty();
