/*
 * Asset describing one world sprite: its id, image, ground flag and scale.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewWorldSprite", menuName = "World Sprite")]
public class WorldSprite : ScriptableObject
{
    public string Id;
    public Sprite Image;
    public bool GroundObject;
    public float Scale = 1;
}
