using UnityEngine;

namespace TheSparky.CustomzapFlash
{
    public static class CustomZapCoil
    {
        /// <summary>
        /// A short cosmetic flash in the burst's colour: it keeps its position, size and colour,
        /// lives a few frames through the room's updates, bigger flashes a little longer, and then
        /// destroys itself.
        /// </summary>
        public class CustomZapFlash : CosmeticSprite
        {
            public float size;
            public Color color;
            private int lifeTime;

            public CustomZapFlash(Vector2 pos, float size, Color color)
            {
                this.pos = pos;
                lastPos = pos;
                this.size = size;
                this.color = color;
                lifeTime = (int)(5f + size * 2f);
            }

            public override void Update(bool eu)
            {
                base.Update(eu);
                lifeTime--;
                if (lifeTime <= 0)
                {
                    Destroy();
                }
            }
        }
    }
}
