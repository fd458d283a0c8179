/*
 * Models a solid wall divider on a cell's left edge whose collision box equals its drawn
 * rectangle. Only Wood and Concrete frames are set up, each with 500 HP. Interact, Damage and
 * Repair do nothing, and Damage always returns false, so walls can't be opened, harmed or repaired
 * through them.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;


namespace Garsato
{
    public class Wall : Divider
    {
        public Wall()
        {

        }
        public Wall(int x, int y, World.Material walMat)
        {
            switch (walMat)
            {
                case World.Material.Wood:
                    frameMat = walMat;
                    divType = World.DivType.Wall;
                    pos = new Rectangle(x * World.cellSize - (World.cellSize / 16), y * World.cellSize, World.cellSize / 8, World.cellSize);
                    // Unlike a door, the whole one-eighth-cell strip is solid.
                    colRect = pos;
                    insideFrame = new Rectangle(0, 0, World.cellSize / 8, World.cellSize);
                    outsideFrame = new Rectangle(0, 256, World.cellSize / 8, World.cellSize);
                    maxHP = 500;
                    HP = 500;
                    break;
                case World.Material.Concrete:
                    frameMat = walMat;
                    divType = World.DivType.Wall;
                    pos = new Rectangle(x * World.cellSize - (World.cellSize / 16), y * World.cellSize, World.cellSize / 8, World.cellSize);
                    colRect = pos;
                    // Concrete walls read the sprite column one whole cell to the right of the
                    // wooden wall's column at X 0.
                    insideFrame = new Rectangle(World.cellSize, 0, World.cellSize / 8, World.cellSize);
                    outsideFrame = new Rectangle(World.cellSize, 256, World.cellSize / 8, World.cellSize);
                    maxHP = 500;
                    HP = 500;
                    break;
            }
        }

        public override void Interact()
        {

        }

        public override bool Damage(int dam)
        {
            return false;
        }

        public override void Repair(int rep)
        {

        }
    }
}
