/*
 * Models a door divider that sits on a cell's left edge. The constructor sizes its drawn and solid
 * rectangles and its HP by frame material. Interact toggles the door by stepping insideFrame one
 * sprite column. Damage and Repair convert HP into a truncated percentage and map it onto four
 * health bands. Each band picks a sprite row and, while the door is shut, a collision box, so the
 * door stops less as it breaks. Closing calls Damage(0), so the band's collision box is restored
 * for the current HP.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;


namespace Garsato
{
    public class Door : Divider
    {
        
        public Door()
        {

        }

        public Door(int x, int y, World.Material walMat)
        {
            // Only Wood, Concrete and Fence frames are handled; any other material leaves every
            // field unassigned by this constructor.
            switch (walMat)
            {
                case World.Material.Wood:
                    frameMat = walMat;
                    divMat = walMat;
                    divType = World.DivType.Door;
                    // The door is one-eighth of a cell wide and centred on the cell's left
                    // boundary. For example, with a cellSize of 64 it spans from x·64 − 4 to x·64
                    // + 4.
                    pos = new Rectangle(x * World.cellSize - (World.cellSize / 16), y * World.cellSize, World.cellSize / 8, World.cellSize);
                    // The solid box leaves the top quarter of the cell passable and covers the
                    // lower three quarters.
                    colRect = new Rectangle(pos.X, pos.Y + (World.cellSize / 4), World.cellSize / 8, 3 * (World.cellSize / 4));
                    // Sprite strips are one-eighth of a cell wide; this is strip 3, and Interact
                    // steps to the next strip for the open look.
                    insideFrame = new Rectangle(3 * (World.cellSize / 8), 0, World.cellSize / 8, World.cellSize);
                    // The outside view reads the same strip 256 pixels lower in the sheet.
                    outsideFrame = new Rectangle(3 * (World.cellSize / 8), 256, World.cellSize / 8, World.cellSize);
                    open = false;
                    maxHP = 300;
                    HP = 300;
                    break;

                case World.Material.Concrete:
                    frameMat = walMat;
                    // A Concrete frame carries a Metal door leaf, and it gets 500 HP against the
                    // wooden door's 300.
                    divMat = World.Material.Metal;
                    divType = World.DivType.Door;
                    pos = new Rectangle(x * World.cellSize - (World.cellSize / 16), y * World.cellSize, World.cellSize / 8, World.cellSize);
                    colRect = new Rectangle(pos.X, pos.Y + (World.cellSize / 4), World.cellSize / 8, 3 * (World.cellSize / 4));
                    insideFrame = new Rectangle(22 * (World.cellSize / 8), 0, World.cellSize / 8, World.cellSize);
                    outsideFrame = new Rectangle(22 * (World.cellSize / 8), 256, World.cellSize / 8, World.cellSize);
                    open = false;
                    maxHP = 500;
                    HP = 500;
                    break;
                case World.Material.Fence:
                    frameMat = walMat;
                    // With divMat set to Fence, Damage and Repair skip their HP change, so this
                    // door's HP stays at 500.
                    divMat = walMat;
                    divType = World.DivType.Door;
                    pos = new Rectangle(x * World.cellSize - (World.cellSize / 16), y * World.cellSize, World.cellSize / 8, World.cellSize);
                    colRect = new Rectangle(pos.X, pos.Y + (World.cellSize / 4), World.cellSize / 8, 3 * (World.cellSize / 4));
                    insideFrame = new Rectangle(54 * (World.cellSize / 8), 0, World.cellSize / 8, World.cellSize);
                    outsideFrame = new Rectangle(54 * (World.cellSize / 8), 256, World.cellSize / 8, World.cellSize);
                    open = false;
                    maxHP = 500;
                    HP = 500;
                    break;
            }
        }

        /// <summary>
        /// Opening widens the drawn sprite and pos to 50 pixels and removes all collision height.
        /// Closing steps back one strip and restores the one-eighth-cell width.
        /// </summary>
        public override void Interact()
        {
            if (open == true)
            {
                open = false;
                insideFrame.X -= (World.cellSize / 8);
                insideFrame.Width = World.cellSize / 8;
                pos.Width = World.cellSize / 8;
                // Damage(0) leaves HP unchanged but reapplies the current band's collision box,
                // which closing doesn't set itself. Its before and after percentages are equal, so
                // it returns false.
                Damage(0);
            }
            else
            {
                open = true;
                insideFrame.X += (World.cellSize / 8);
                insideFrame.Width = 50;
                pos.Width = 50;
                // An open door keeps a zero-height box at its top, so nothing collides with it.
                colRect.Height = 0;
                colRect.Y = pos.Y;
            }
        }

        /// <summary>
        /// Returns true only on the hit that moves health down into a lower band (51–75, 1–50 or 0
        /// percent) from a higher one, and false otherwise.
        /// </summary>
        public override bool Damage(int dam)
        {
            // The percentage is truncated: 226 of 300 HP gives 75, which already falls into the
            // second band because the first needs more than 75.
            int perBefore = (int)(((double)HP / maxHP) * 100);
            if (divMat != World.Material.Fence)
                HP -= dam;

            if (HP < 0)
                HP = 0;

            int perAfter = (int)(((double)HP / maxHP) * 100);
            // Worked example for a full 300-HP door taking 80 damage: perBefore is 100, HP becomes
            // 220, and perAfter is 73. The sprite moves to row 1 and the call returns true.
            if (perAfter > 75)
            {
                if (!open)
                {
                    colRect.Y = pos.Y + (World.cellSize / 4);
                    colRect.Height = 3 * (World.cellSize / 4);
                }
                insideFrame.Y = (0);
            }
            else if (perAfter > 50)
            {
                insideFrame.Y = 1 * (World.cellSize);
                if (!open)
                {
                    colRect.Y = pos.Y + (World.cellSize / 4);
                    colRect.Height =  3 * (World.cellSize / 4);
                }
                if (perBefore > 75)
                {
                    return true;
                }
            }
            else if (perAfter > 0)
            {
                insideFrame.Y = 2 * (World.cellSize);
                if (!open)
                {
                    // In this band the solid box is a fixed 56 pixels tall, starting 75 pixels
                    // below the top, instead of scaling with cellSize.
                    colRect.Y = pos.Y + 75;
                    colRect.Height = 56;
                }

                // broken is set in both lower bands; Damage never clears it, and only Repair above
                // 50 percent does.
                broken = true;
                if (perBefore >= 51)
                {
                    return true;
                }
            }
            else if (perAfter <= 0)
            {
                // Row 3 is the destroyed sprite, and a shut door here has no solid height.
                insideFrame.Y = 3 * (World.cellSize);
                if (!open)
                {
                    colRect.Y = pos.Y;
                    colRect.Height = 0;
                }

                broken = true;
                if (perBefore >= 1)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Uses the same bands and collision boxes as Damage but returns nothing. It clears broken
        /// once health is back above 50 percent; for example, repairing a 300-HP door from 120 to
        /// 180 HP moves it from row 2 to row 1.
        /// </summary>
        public override void Repair(int rep)
        {
            int perBefore = (int)(((double)HP / maxHP) * 100);
            if (divMat != World.Material.Fence)
                HP += rep;

            if (HP > maxHP)
                HP = maxHP;

            int perAfter = (int)(((double)HP / maxHP) * 100);
            if (perAfter > 75)
            {
                if (!open)
                {
                    colRect.Y = pos.Y + (World.cellSize / 4);
                    colRect.Height = 3 * (World.cellSize / 4);
                }
                insideFrame.Y = (0);
                broken = false;
            }
            else if (perAfter > 50)
            {
                insideFrame.Y = 1 * (World.cellSize);
                if (!open)
                {
                    colRect.Y = pos.Y + (World.cellSize / 4);
                    colRect.Height = 3 * (World.cellSize / 4);
                }
                broken = false;
            }
            else if (perAfter > 0)
            {
                insideFrame.Y = 2 * (World.cellSize);
                if (!open)
                {
                    colRect.Y = pos.Y + 75;
                    colRect.Height = 56;
                }

                broken = true;
            }
            else if (perAfter <= 0)
            {
                insideFrame.Y = 3 * (World.cellSize);
                if (!open)
                {
                    colRect.Y = pos.Y;
                    colRect.Height = 0;
                }
                broken = true;
            }
        }
    }
}
