using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace game
{
    public static class CommonIncludes
    {
        public static IEnumerator DoAfterSeconds(float seconds, Action action)
        {
            yield return new WaitForSeconds(seconds);
            action();
        }

        /// <summary>
        /// The "key=value" lines of a text file; none when there is no file.
        /// </summary>
        public static Dictionary<string, string> ReadKeyValues(string path)
        {
            var values = new Dictionary<string, string>();
            if (File.Exists(path))
                foreach (var line in File.ReadAllLines(path))
                    if (line.Contains('='))
                        values[line.Remove(line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
            return values;
        }

        /// <summary>
        /// A sprite of the whole PNG file, pivot in its centre, named after the file.
        /// </summary>
        public static Sprite LoadNewSprite(string path, float pixelsPerUnit, bool mipChain)
        {
            var texture = new Texture2D(2, 2);
            if (!texture.LoadImage(File.ReadAllBytes(path)))
                return null;
            var sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), pixelsPerUnit);
            sprite.name = Path.GetFileNameWithoutExtension(path);
            return sprite;
        }
    }
}
