/*
 * Asset that maps one sound action to a set of clip variations.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewSoundEffect", menuName = "Sounds/Sound Effect")]
public class SoundEffect : ScriptableObject
{
    public SoundEffectAction Action;
    public AudioClip[] AudioClips;
}
