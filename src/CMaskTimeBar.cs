/*
 * Variant of CTimeBar that applies its fill value as the alphaCutoff of a SpriteMask on the same
 * object; the mask is looked up before the base start-up runs.
 */
using UnityEngine;

namespace game
{
    public class CMaskTimeBar: CTimeBar
    {
        private SpriteMask mask;

        void Start()
        {
            mask = GetComponent<SpriteMask>();
            base.Start();
        }

        protected override void SetImageFilling(float f)
        {
            mask.alphaCutoff = f;
        }
    }
}
