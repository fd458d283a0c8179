/*
 * Holds the state of a thin vertical barrier on a cell's left edge: frame and panel materials,
 * type, drawing frames, a collision rectangle, open and broken flags and hit points. The base
 * Interact, Damage and Repair do nothing, and Damage returns false, so they only take effect in an
 * overriding type.
 */
using Microsoft.Xna.Framework;

namespace Garsato
{
    public class Divider
    {
        public World.Material frameMat;
        public World.Material divMat;
        public World.DivType divType;

        public Rectangle pos;
        public Rectangle colRect;

        public Rectangle insideFrame;
        public Rectangle outsideFrame;

        public bool open;

        public bool broken;
        public bool openLeft;

        public int maxHP;
        public int HP;

        public Divider()
        {

        }

        public Divider(int x, int y, World.Material walMat)
        {
            frameMat = walMat;
            divMat = walMat;

            divType = World.DivType.None;

            // x and y are cell indices, and the 8-pixel shift centres the 16-pixel strip on the
            // cell's left edge; with a cellSize of 64, cell (3, 2) gives a strip from X 184 to 200
            // at Y 128.
            pos = new Rectangle((x * World.cellSize) - 8, (y * World.cellSize), 16, World.cellSize);
            colRect = pos;
            insideFrame = new Rectangle(0, 0, 16, World.cellSize);
            outsideFrame = insideFrame;

            open = true;

            maxHP = 100;
            HP = 100;
        }

        //button/object specific interactions
        public virtual void Interact()
        {

        }

        //object specific damage
        public virtual bool Damage(int dam)
        {
            return false;
        }

        //object specific repairs
        public virtual void Repair(int rep)
        {

        }
    }
}
