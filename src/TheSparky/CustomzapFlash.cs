using UnityEngine;

namespace TheSparky.CustomzapFlash
{
    public static class CustomZapCoil
    {
        /// <summary>
        /// A short cosmetic flash in the burst's colour: it keeps its position, size and colour,
        /// fades over its life through the room's updates and then destroys itself.
        /// </summary>
        public class CustomZapFlash : CosmeticSprite
        {
            public float size;
            public Color color;
            public float life = 1f;
            public float lastLife = 1f;
            private readonly int lifeTime;

            public CustomZapFlash(Vector2 pos, float size, Color color)
            {
                this.pos = pos;
                lastPos = pos;
                this.size = size;
                this.color = color;
                // Bigger flashes linger a little longer.
                lifeTime = (int)(5f + size * 2f);
            }

            public override void Update(bool eu)
            {
                base.Update(eu);
                lastLife = life;
                life -= 1f / lifeTime;
                if (life <= 0f)
                {
                    Destroy();
                }
            }
        }
    }
}
