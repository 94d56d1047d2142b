// Stand-in for SuperScrollView's demo resource manager (ResManager): sprites by name through Resources.Load, cached.
using System.Collections.Generic;
using UnityEngine;

namespace SuperScrollView
{
    /// <summary>Looks sprites up by name.</summary>
    public class ResManager
    {
        /// <summary>
        /// A sprite that fails to load is not cached, so each later call loads it again.
        /// </summary>
        private static ResManager _instance;
        private readonly Dictionary<string, Sprite> _sprites = new Dictionary<string, Sprite>();

        /// <summary>The one resource manager.</summary>
        public static ResManager Get => _instance ?? (_instance = new ResManager());

        /// <summary>The sprite at Resources path name (loaded once, then cached), or null when there is none.</summary>
        public Sprite GetSpriteByName(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (_sprites.TryGetValue(name, out var cached) && cached != null) return cached;
            var sprite = Resources.Load<Sprite>(name);
            if (sprite != null) _sprites[name] = sprite;
            else _sprites.Remove(name);
            return sprite;
        }
    }
}
