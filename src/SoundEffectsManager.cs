/*
 * Plays one-shot sounds by action, each on its own child AudioSource, and destroys each child once
 * it has stopped playing.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SoundEffectsManager : MonoBehaviour
{
    public SoundEffect[] SoundEffects;

    public float Volume = 1;

    private List<AudioSource> _activeSources = new List<AudioSource>();

    private void Update()
    {
        // Walking backwards keeps RemoveAt from shifting entries that have not been checked yet.
        for(var i = _activeSources.Count - 1; i >= 0; i--)
        {
            if(!_activeSources[i].isPlaying)
            {
                Destroy(_activeSources[i].gameObject);
                _activeSources.RemoveAt(i);
            }
        }
    }

    public void PlaySoundEffect(SoundEffectAction action)
    {
        // The first effect with the matching action wins; a missing effect, or one with no clips,
        // plays nothing.
        var effect = SoundEffects.Where(x => x.Action == action).FirstOrDefault();
        if(effect == null || effect.AudioClips == null || effect.AudioClips.Length == 0) return;
    
        // The upper bound stays below Length: with 3 clips, the range 0 to 2.99 floors to index 0,
        // 1 or 2.
        var clip = effect.AudioClips[Mathf.FloorToInt(Random.Range(0f, effect.AudioClips.Length - 0.01f))];
        GameObject childObject = new GameObject();
        childObject.transform.SetParent(transform, false);
        var source = childObject.AddComponent<AudioSource>();
        source.playOnAwake = false;
        source.clip = clip;
        source.pitch = Random.Range(0.8f, 1.2f);
        source.volume = Volume;
        source.Play();
        _activeSources.Add(source);
    }
}
