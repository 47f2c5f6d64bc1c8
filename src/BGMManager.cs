using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class BGMManager : MonoBehaviour
{
    public AudioClip[] Songs;

    /// <summary>
    /// Minimum and maximum seconds of silence between songs; a new value is drawn for each song.
    /// </summary>
    public Vector2 SongDelay = new Vector2(30, 120);

    public float Volume = 0.7f; //Controls the volume of the sound

    private float _maxVolume = 0.4f;

    private AudioSource _audioSource;

    private List<int> _songOrder = new List<int>(); //List of song indices in a random order

    private int _currentPlayIndex = 0; //Keeps track of the current song in the list

    private float _songDelay = 20;

    private float _savedPlayTime = 0;

    void Awake()
    {
        //Allows the object to carry to different scenes
        DontDestroyOnLoad(this);

        // Only the first music manager survives scene loads; later copies destroy themselves.
        if (FindObjectsOfType(GetType()).Length > 1)
        {
            Destroy(gameObject);
        }

        _audioSource = GetComponent<AudioSource>();

        // Index 0 is seeded first, so the first song played is always Songs[0]; the shuffle then
        // appends the other indices without clearing.
        _songOrder.Add(0);
        PlayNextSong();

        CreateShuffle(false);
    }

    private void CreateShuffle(bool clearPrevious = true)
    {
        if (clearPrevious) _songOrder.Clear();

        //Create a shuffled list of music indicies
        while (_songOrder.Count < Songs.Length)
        {
            //Pick a random number (File) until it finds a new one
            int songIndex = -1;
            // Draws again until an index not yet in the list comes up. The upper end is Length -
            // 0.01, so the floor never reaches Length.
            while (songIndex < 0 || _songOrder.Where(x => x == songIndex).Any())
            {
                //Convert the float to an int
                songIndex = Mathf.FloorToInt(
                    Random.Range(0f, Songs.Length - 0.01f));
            }

            _songOrder.Add(songIndex);
        }
    }

    void Update()
    {
        //Check for a delay
        if (!_audioSource.isPlaying)
        {
            // Silence time builds only while nothing plays, and the overshoot carries into the
            // next gap.
            _savedPlayTime += Time.deltaTime;
            if (_savedPlayTime > _songDelay)
            {
                _savedPlayTime -= _songDelay;
                PlayNextSong();
            }
        }
    }

    void PlayNextSong()
    {
        // The delay drawn here is the gap after this song ends.
        _songDelay = Random.Range(SongDelay.x, SongDelay.y);
        // When every index has played, a fresh full shuffle starts from index 0.
        if (_currentPlayIndex >= _songOrder.Count)
        {
            CreateShuffle(true);
            _currentPlayIndex = 0;
        }

        //Stop the audio source and then change the clip
        _audioSource.Stop();
        _audioSource.volume = _maxVolume * Volume;
        _audioSource.clip = Songs[_songOrder[_currentPlayIndex]];
        _audioSource.Play();

        _currentPlayIndex++;
    }
}
