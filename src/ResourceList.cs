/*
 * Wraps a sprite-to-count dictionary. Its indexer reads an absent sprite as 0 and creates the
 * entry on write, so AddResource and RemResourceList work on any sprite. Subtraction builds a
 * fresh list from the left operand and subtracts each entry of the right, so results can hold
 * negative counts. Copy clones by subtracting the empty list. RemovePositiveValues keeps only
 * entries at zero or below.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace game
{
    /// <summary>
    /// Resource counts keyed by the resource's sprite; a missing resource counts 0. Sprites named
    /// "ach_..." are hidden resources: award counters that the counters on screen don't show.
    /// </summary>
    public class ResourceList : IEnumerable<KeyValuePair<Sprite, int>>
    {
        public static Sprite[] BaseResources = new Sprite[0];

        public static readonly ResourceList EmptyResourceList = new ResourceList();

        private readonly Dictionary<Sprite, int> counts = new Dictionary<Sprite, int>();

        public ResourceList()
        {
        }

        /// <summary>
        /// One count for each base resource, in BaseResources' order.
        /// </summary>
        public ResourceList(int[] baseCounts)
        {
            // baseCounts must not be longer than BaseResources, or the index throws; a shorter
            // array leaves the remaining base resources absent.
            for (int i = 0; i < baseCounts.Length; i++)
                counts[BaseResources[i]] = baseCounts[i];
        }

        public int this[Sprite sprite]
        {
            get { return counts.TryGetValue(sprite, out var count) ? count : 0; }
            set { counts[sprite] = value; }
        }

        public IEnumerable<Sprite> Keys
        {
            get { return counts.Keys; }
        }

        public bool ContainsKey(Sprite sprite)
        {
            return counts.ContainsKey(sprite);
        }

        public void AddResource(Sprite sprite, int count)
        {
            // This reads and then writes through the indexer, so an absent sprite starts from 0
            // and adding 3 gives 3.
            this[sprite] += count;
        }

        public void RemResourceList(ResourceList list)
        {
            foreach (var resource in list)
                this[resource.Key] -= resource.Value;
        }

        public void RemovePositiveValues()
        {
            // Keys are first collected into a list because a Dictionary can't be changed while it
            // is being enumerated; zero and negative counts stay.
            foreach (var sprite in counts.Where(c => c.Value > 0).Select(c => c.Key).ToList())
                counts.Remove(sprite);
        }

        public bool IsEmpty()
        {
            return counts.Count == 0;
        }

        public ResourceList Copy()
        {
            return this - EmptyResourceList;
        }

        public static ResourceList operator -(ResourceList a, ResourceList b)
        {
            var result = new ResourceList();
            foreach (var resource in a)
                result[resource.Key] = resource.Value;
            // For example, a = {wood 5} minus b = {wood 7, stone 2} gives {wood -2, stone -2}, and
            // neither operand changes.
            result.RemResourceList(b);
            return result;
        }

        public static bool isBase(Sprite sprite)
        {
            return BaseResources.Contains(sprite);
        }

        public static bool IsNeedShow(Sprite sprite)
        {
            return !sprite.name.StartsWith("ach_");
        }

        public IEnumerator<KeyValuePair<Sprite, int>> GetEnumerator()
        {
            return counts.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
