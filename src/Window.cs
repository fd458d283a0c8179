/*
 * Models a glass window divider in a wood or concrete frame with 50 HP. Interact toggles between a
 * closed strip with full-height collision and the next strip, where only a 16-pixel sill stays
 * solid. Damage and Repair use just two states. At zero HP the window shows the broken row and,
 * while shut, keeps a one-eighth-cell sill solid. Any HP above zero after a repair restores the
 * intact row and, if shut, full height.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;


namespace Garsato
{
    public class Window : Divider
    {
        public Window()
        {

        }
        public Window(int x, int y, World.Material walMat)
        {
            switch (walMat)
            {
                case World.Material.Wood:
                    frameMat = walMat;
                    // Every window pane is Glass, so the Fence check in Damage and Repair always
                    // lets HP change.
                    divMat = World.Material.Glass;
                    divType = World.DivType.Window;
                    pos = new Rectangle(x * World.cellSize - (World.cellSize / 16), y * World.cellSize, World.cellSize / 8, World.cellSize);
                    insideFrame = new Rectangle(World.cellSize / 8, 0, World.cellSize / 8, World.cellSize);
                    outsideFrame = new Rectangle(World.cellSize / 8, 256, World.cellSize / 8, World.cellSize);
                    colRect = pos;
                    open = false;
                    HP = 50;
                    maxHP = 50;
                    break;
                case World.Material.Concrete:
                    frameMat = walMat;
                    divMat = World.Material.Glass;
                    divType = World.DivType.Window;
                    pos = new Rectangle(x * World.cellSize - (World.cellSize / 16), y * World.cellSize, World.cellSize / 8, World.cellSize);
                    // 18 × cellSize / 8 multiplies before dividing, while the door uses 22 ×
                    // (cellSize / 8); the two forms agree whenever cellSize is a multiple of 8.
                    insideFrame = new Rectangle(18 * World.cellSize / 8, 0, World.cellSize / 8, World.cellSize);
                    outsideFrame = new Rectangle(18 * World.cellSize / 8, 256, World.cellSize / 8, World.cellSize);
                    colRect = pos;
                    open = false;
                    HP = 50;
                    maxHP = 50;
                    break;
            }
        }

        /// <summary>
        /// Open and closed are one sprite column apart, so Interact must strictly alternate. A
        /// broken window keeps only its sill solid when closed.
        /// </summary>
        public override void Interact()
        {
            if (open == true)
            {
                open = false;
                insideFrame.X -= World.cellSize / 8;
                if (!broken)
                {
                    colRect.Height = World.cellSize;
                    colRect.Y = pos.Y;
                }
            }
            else
            {
                open = true;
                insideFrame.X += World.cellSize / 8;
                // An open window stays solid only along a 16-pixel strip at the bottom of the
                // cell.
                colRect.Height = 16;
                colRect.Y = pos.Y + World.cellSize - 16;
            }
        }

        public override bool Damage(int dam)
        {
            int perBefore = (int)(((double)HP / maxHP) * 100);
            if (divMat != World.Material.Fence)
                HP -= dam;

            if (HP < 0)
                HP = 0;

            // Windows have no intermediate bands: while HP stays above zero, neither the sprite
            // nor the box changes. Example: 30 damage on 50 HP gives perAfter 40 and returns
            // false. A further 20 reaches 0, switches to the broken row and returns true because
            // perBefore was 40.
            int perAfter = (int)(((double)HP / maxHP) * 100);
            if (perAfter <= 0)
            {
                insideFrame.Y = 1 * (World.cellSize);
                if (!open)
                {
                    colRect.Height = World.cellSize / 8;
                    // The sill is one-eighth of the cell tall and flush with the bottom of pos.
                    colRect.Y = pos.Y + World.cellSize - World.cellSize / 8;
                }

                broken = true;
                // Only the hit that breaks the window returns true; later hits find perBefore at 0
                // and return false.
                if (perBefore >= 1)
                {
                    return true;
                }
            }

            return false;
        }

        public override void Repair(int rep)
        {
            int perBefore = (int)(((double)HP / maxHP) * 100);
            if (divMat != World.Material.Fence)
                HP += rep;

            if (HP > maxHP)
                HP = maxHP;

            int perAfter = (int)(((double)HP / maxHP) * 100);
            // Any repair that leaves HP above zero lands in the else branch, which clears broken
            // and restores the intact sprite row.
            if (perAfter <= 0)
            {
                insideFrame.Y = 1 * (World.cellSize);
                if (!open)
                {
                    colRect.Height = World.cellSize / 8;
                    colRect.Y = pos.Y + World.cellSize - World.cellSize / 8;
                }
                broken = true;
            }
            else
            {
                insideFrame.Y = (0);
                // An open window keeps its 16-pixel sill box here; closing it later through
                // Interact restores full height, because broken is now false.
                if (!open)
                {
                    colRect.Height = World.cellSize;
                    colRect.Y = pos.Y;
                }
                broken = false;
            }
        }

    }
}
