// Stand-in for the DinoLib library's fire particle: it flies from where it starts with the speed
// it is given and burns out after a life between the two numbers.
using UnityEngine;

namespace DinoLib.Fire
{
    public class Fire : CosmeticSprite
    {
        public Creature killTagHolder;
        public Color color, fadeColor;
        public int life;

        /// <summary>The stand-in keeps but does not act on the two flags.</summary>
        public bool flag1, flag2;

        public Fire(Creature killTagHolder, Vector2 pos, Vector2 vel, Color color, Color fadeColor, int minLife, int maxLife, bool flag1, bool flag2)
        {
            this.killTagHolder = killTagHolder;
            this.pos = pos;
            lastPos = pos;
            this.vel = vel;
            this.color = color;
            this.fadeColor = fadeColor;
            life = Random.Range(minLife, maxLife + 1);
            this.flag1 = flag1;
            this.flag2 = flag2;
        }

        public override void Update(bool eu)
        {
            base.Update(eu);
            if (--life <= 0)
            {
                Destroy();
            }
        }
    }
}
