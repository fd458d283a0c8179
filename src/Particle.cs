/*
 * Particle is the base for small moving effects: it holds the shared public state, moves in a
 * straight line without gravity, and pushes its box back out of solid shapes it overlaps. Move
 * copies the float position into the integer collision box, and CheckCollision then adjusts only
 * that box against a divider, a 16x32 box at the divider's position, a blocked cell and the world
 * floor near Y 6400. Blood overrides both methods with its own swept rules.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;

namespace Garsato
{
    public class Particle
    {
        /// <summary>
        /// Float position; colRect holds its truncated copy and is what the collision code changes.
        /// </summary>
        public Vector2 pos;
        public Rectangle colRect;
        public Vector2 velocity;
        public bool isAlive;
        /// <summary>
        /// Never set by Particle itself; Blood sets it when it sticks to a surface.
        /// </summary>
        public bool stopped;
        public Color color;

        /// <summary>
        /// No gravity here, so a base particle keeps a constant velocity until a collision zeroes
        /// an axis.
        /// </summary>
        public virtual void Move()
        {
            pos.X += velocity.X;
            pos.Y += velocity.Y;
            colRect.X = (int)pos.X;
            colRect.Y = (int)pos.Y;
        }

        /// <summary>
        /// Resolves overlap after the fact: with the boxes intersecting, each of the four gap
        /// expressions is zero or negative, and the branch whose gap is largest, meaning the
        /// shallowest penetration, picks the side to push out to; ties go to the earlier branch.
        /// </summary>
        public virtual void CheckCollision(Cell cell, Divider div)
        {
            Rectangle doubleDivRect;
            if (div.divType != World.DivType.None)
            {
                doubleDivRect = new Rectangle(div.pos.X, div.pos.Y, 16, 32);
                if (div.colRect.Intersects(colRect))
                {
                    // Particle on top
                    if (div.colRect.Top - colRect.Bottom >= div.colRect.Left - colRect.Right && div.colRect.Top - colRect.Bottom >= colRect.Left - div.colRect.Right && div.colRect.Top - colRect.Bottom >= colRect.Top - div.colRect.Bottom)
                    {
                        // Example: a 5x5 particle at (100, 97) against a divider box at (98, 100)
                        // sized 4x30 gives gaps of -2 top, -7 left, -2 right and -33 below; top
                        // wins the tie and Y becomes 96, leaving one pixel of overlap so it keeps
                        // resting there, with vertical velocity unchanged.
                        colRect.Y = div.colRect.Y - colRect.Height + 1;
                    }
                    // Particle to the left
                    else if (div.colRect.Left - colRect.Right >= div.colRect.Top - colRect.Bottom && div.colRect.Left - colRect.Right >= colRect.Left - div.colRect.Right && div.colRect.Left - colRect.Right >= colRect.Top - div.colRect.Bottom)
                    {
                        colRect.X = div.colRect.X - colRect.Width;
                        velocity.X = 0;
                    }
                    // Particle to the right
                    else if (colRect.Left - div.colRect.Right >= div.colRect.Left - colRect.Right && colRect.Left - div.colRect.Right >= div.colRect.Top - colRect.Bottom && colRect.Left - div.colRect.Right >= colRect.Top - div.colRect.Bottom)
                    {
                        colRect.X = div.colRect.X + div.colRect.Width;
                        velocity.X = 0;
                    }
                    // Below the div
                    else if (colRect.Top - div.colRect.Bottom >= div.colRect.Left - colRect.Right && colRect.Top - div.colRect.Bottom >= colRect.Left - div.colRect.Right && colRect.Top - div.colRect.Bottom >= div.colRect.Top - colRect.Bottom)
                    {
                        colRect.Y = div.colRect.Y + div.colRect.Height;
                        velocity.Y = 0;
                    }
                }
                // The 16x32 box is resolved the same way, starting from whatever the divider check
                // left.
                if (doubleDivRect.Intersects(colRect))
                {
                    // Particle on top
                    if (doubleDivRect.Top - colRect.Bottom >= doubleDivRect.Left - colRect.Right && doubleDivRect.Top - colRect.Bottom >= colRect.Left - doubleDivRect.Right && doubleDivRect.Top - colRect.Bottom >= colRect.Top - doubleDivRect.Bottom)
                    {
                        colRect.Y = doubleDivRect.Y - colRect.Height + 1;
                    }
                    // Particle to the left
                    else if (doubleDivRect.Left - colRect.Right >= doubleDivRect.Top - colRect.Bottom && doubleDivRect.Left - colRect.Right >= colRect.Left - doubleDivRect.Right && doubleDivRect.Left - colRect.Right >= colRect.Top - doubleDivRect.Bottom)
                    {
                        colRect.X = doubleDivRect.X - colRect.Width;
                        velocity.X = 0;
                    }
                    // Particle to the right
                    else if (colRect.Left - doubleDivRect.Right >= doubleDivRect.Left - colRect.Right && colRect.Left - doubleDivRect.Right >= doubleDivRect.Top - colRect.Bottom && colRect.Left - doubleDivRect.Right >= colRect.Top - doubleDivRect.Bottom)
                    {
                        colRect.X = doubleDivRect.X + doubleDivRect.Width;
                        velocity.X = 0;
                    }
                    // Below the div
                    else if (colRect.Top - doubleDivRect.Bottom >= doubleDivRect.Left - colRect.Right && colRect.Top - doubleDivRect.Bottom >= colRect.Left - doubleDivRect.Right && colRect.Top - doubleDivRect.Bottom >= doubleDivRect.Top - colRect.Bottom)
                    {
                        colRect.Y = doubleDivRect.Y + doubleDivRect.Height;
                        velocity.Y = 0;
                    }
                }
            }
            if (colRect.Intersects(cell.pos))
            {
                // Cell Collision
                if (cell.cellType != World.CellType.None && cell.blocked)
                {
                    // Within 20 pixels of the cell's bottom the box is moved to sit just below the
                    // cell; the next check then sees the moved box.
                    if (colRect.Intersects(cell.pos) && cell.pos.Bottom - colRect.Y < 20)
                    {
                        colRect.Y = cell.pos.Bottom;
                    }
                    if (colRect.Bottom > cell.pos.Bottom - 8 && colRect.Y + 32 < cell.pos.Bottom)
                    {
                        colRect.Y = cell.pos.Bottom - colRect.Height - 8;
                    }
                }
            }
            // World floor clamp 8 pixels above Y 6400, using the box's own height; only vertical
            // motion stops, so the particle can still slide.
            if (colRect.Y >= 6400 - colRect.Height - 8)
            {
                colRect.Y = 6400 - colRect.Height - 8;
                velocity.Y = 0;
            }

        }
    }
}
