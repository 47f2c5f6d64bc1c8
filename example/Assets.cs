// The game's assets: blank placeholder art and silent clips named after what they stand for, the data
// assets and the prefabs. Made once and shared by every scene.
using System.Collections.Generic;
using UnityEngine;

namespace Example
{
    public static partial class Assets
    {
        static readonly Dictionary<string, Sprite> _sprites = new Dictionary<string, Sprite>();

        public static Sprite Sprite(string name)
        {
            if (!_sprites.TryGetValue(name, out var sprite)) _sprites[name] = sprite = new Sprite { name = name };
            return sprite;
        }

        public static AudioClip Clip(string name, float length) => new AudioClip { name = name, length = length };
    }
}
