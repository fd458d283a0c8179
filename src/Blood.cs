/*
 * Blood is a particle that falls under gravity and, on striking a surface, turns into a stuck
 * splat. Move advances the float position, copies it into the integer collision box and then adds
 * gravity. CheckCollision rebuilds last step's box by subtracting the velocity and reacts only
 * when an edge crossed a surface during this step, testing in turn the divider's box, a 16x32 box
 * at the divider's position, a blocked cell and the world floor. Each hit reshapes the box into a
 * thin streak, zeroes the velocity on that axis and sets stopped. Move must run before
 * CheckCollision each step, since the old box is derived from the current one.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;

namespace Garsato
{
    public class Blood : Particle
    {
        /// <summary>
        /// Leaves every field at its default, so isAlive is false and position and velocity are
        /// zero until set.
        /// </summary>
        public Blood()
            :base()
        {
        }

        /// <summary>
        /// Spawns a live 5x5 dark red drop at the given pixel, with pos and colRect starting at the
        /// same point.
        /// </summary>
        public Blood(int x, int y, float veloX, float veloY)
        {
            pos = new Vector2(x, y);
            colRect = new Rectangle(x, y, 5, 5);
            velocity = new Vector2(veloX, veloY);
            isAlive = true;
            color = Color.DarkRed;
        }

        /// <summary>
        /// Moves with the velocity from before this call's gravity; gravity is added last, so it
        /// first changes the position on the next call.
        /// </summary>
        public override void Move()
        {
            pos.X += velocity.X;
            pos.Y += velocity.Y;
            // Casting truncates toward zero, so colRect can lag pos by under a pixel.
            colRect.X = (int)pos.X;
            colRect.Y = (int)pos.Y;
            velocity.Y += World.Gravity;

        }

        /// <summary>
        /// Swept test: a hit needs the old box on the near side of a face and the new box past it,
        /// so a drop that starts inside a surface is not caught. The checks run one after another
        /// on the already adjusted colRect, so a later check sees the reshaped splat. Example: a
        /// 5x5 drop at X 100 moving 4 right has an old right edge of 101; against a divider left
        /// edge of 103 its new right edge 105 has crossed, and it becomes a 3x10 streak at X 100.
        /// </summary>
        public override void CheckCollision(Cell cell, Divider div)
        {
            // The velocity is cast to int before subtracting, so a velocity of 4.7 moves the old
            // box back by only 4.
            Rectangle oldCol = colRect;
            oldCol.X -= (int)velocity.X;
            oldCol.Y -= (int)velocity.Y;
            // Dividers of type None have no solid faces and are skipped entirely.
            if (div.divType != World.DivType.None)
            {
                // Side faces are tested only while the drop overlaps the divider vertically.
                if (colRect.Bottom > div.colRect.Top && colRect.Top < div.colRect.Bottom)
                {
                    if (oldCol.Right <= div.colRect.Left && colRect.Right > div.colRect.Left)
                    {
                        colRect.Width = 3;
                        colRect.Height = 10;
                        colRect.X = div.colRect.X - colRect.Width;
                        // Raising Y by half the new height, 5, keeps the streak roughly centred on
                        // where the 5-tall drop hit.
                        colRect.Y -= colRect.Height / 2;
                        velocity.X = 0;
                        stopped = true;
                    }
                    if (oldCol.Left >= div.colRect.Right && colRect.Left < div.colRect.Right)
                    {
                        colRect.Width = 3;
                        colRect.Height = 10;
                        colRect.X = div.colRect.Right;
                        colRect.Y -= colRect.Height / 2;
                        velocity.X = 0;
                        stopped = true;
                    }
                }
                // Top and bottom faces are tested only with horizontal overlap; a hit lays the
                // splat flat as a 10x3 strip against the face.
                if (colRect.Right > div.colRect.Left && colRect.Left < div.colRect.Right)
                {
                    if (oldCol.Bottom <= div.colRect.Top && colRect.Bottom > div.colRect.Top)
                    {
                        colRect.Width = 10;
                        colRect.Height = 3;
                        colRect.Y = div.colRect.Top - colRect.Height;
                        colRect.X -= colRect.Width / 2;
                        velocity.Y = 0;
                        stopped = true;
                    }
                    if (oldCol.Top >= div.colRect.Bottom && colRect.Top < div.colRect.Bottom)
                    {
                        colRect.Width = 10;
                        colRect.Height = 3;
                        colRect.Y = div.colRect.Bottom;
                        colRect.X -= colRect.Width / 2;
                        velocity.Y = 0;
                        stopped = true;
                    }
                }
                // A second 16x32 box anchored at the divider's position; crossings are tested
                // against its own edges, but the splat is placed against the divider's colRect
                // edges.
                Rectangle doubleDivRect = new Rectangle(div.pos.X, div.pos.Y, 16, 32);
                if (colRect.Bottom > doubleDivRect.Top && colRect.Top < doubleDivRect.Bottom)
                {
                    if (oldCol.Right <= doubleDivRect.Left && colRect.Right > doubleDivRect.Left)
                    {
                        colRect.Width = 3;
                        colRect.Height = 10;
                        colRect.X = div.colRect.X - colRect.Width;
                        colRect.Y -= colRect.Height / 2;
                        velocity.X = 0;
                        stopped = true;
                    }
                    if (oldCol.Left >= doubleDivRect.Right && colRect.Left < doubleDivRect.Right)
                    {
                        colRect.Width = 3;
                        colRect.Height = 10;
                        colRect.X = div.colRect.Right;
                        colRect.Y -= colRect.Height / 2;
                        velocity.X = 0;
                        stopped = true;
                    }
                }
                if (colRect.Right > doubleDivRect.Left && colRect.Left < doubleDivRect.Right)
                {
                    if (oldCol.Bottom <= doubleDivRect.Top && colRect.Bottom > doubleDivRect.Top)
                    {
                        colRect.Width = 10;
                        colRect.Height = 3;
                        colRect.Y = div.colRect.Top - colRect.Height;
                        colRect.X -= colRect.Width / 2;
                        velocity.Y = 0;
                        stopped = true;
                    }
                    if (oldCol.Top >= doubleDivRect.Bottom && colRect.Top < doubleDivRect.Bottom)
                    {
                        colRect.Width = 10;
                        colRect.Height = 3;
                        colRect.Y = div.colRect.Bottom;
                        colRect.X -= colRect.Width / 2;
                        velocity.Y = 0;
                        stopped = true;
                    }
                }
            }
            if (cell.blocked)
            {
                if (colRect.Right > cell.pos.Left && colRect.Left < cell.pos.Right)
                {
                    if (oldCol.Bottom <= cell.pos.Bottom - 8 && colRect.Bottom > cell.pos.Bottom - 8)
                    {
                        colRect.Width = 10;
                        colRect.Height = 3;
                        colRect.Y = cell.pos.Bottom - colRect.Height - 8;
                        colRect.X -= colRect.Width / 2;
                        velocity.Y = 0;
                        stopped = true;
                    }
                    if (oldCol.Top >= cell.pos.Bottom && colRect.Top < cell.pos.Bottom)
                    {
                        colRect.Width = 10;
                        colRect.Height = 3;
                        colRect.Y = cell.pos.Bottom;
                        colRect.X -= colRect.Width / 2;
                        velocity.Y = 0;
                        stopped = true;
                    }
                }
            }
            // World floor: any box at or below 8 pixels above Y 6400 is clamped, whether or not it
            // crossed this step. Example: a 5-tall drop triggers at Y 6387, then as a 3-tall splat
            // sits at Y 6389.
            if (colRect.Y >= 6400 - colRect.Height - 8)
            {
                colRect.Width = 10;
                colRect.Height = 3;
                colRect.Y = 6400 - colRect.Height - 8;
                colRect.X -= colRect.Width / 2;
                velocity.Y = 0;
                stopped = true;
            }
        }
    }
}
