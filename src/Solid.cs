/*
 * Models a small 3x3 particle that flies under gravity and bounces off dividers, cells and a lower
 * floor. Move advances pos by velocity, copies it into colRect and then adds gravity.
 * CheckCollision rebuilds last step's box from the current one and velocity, and reacts only to
 * edges crossed during this step. Each crossing snaps colRect to the edge and reflects and damps
 * velocity, and a slow enough bounce off an upper surface sets stopped.
 */
using Microsoft.Xna.Framework;

namespace Garsato
{
    public class Solid : Particle
    {
        public Solid() { }
        /// <summary>
        /// Creates a live particle at integer coordinates with the given starting velocity and a
        /// fixed orange color.
        /// </summary>
        public Solid(int x, int y, float veloX, float veloY)
        {
            pos = new Vector2(x, y);
            colRect = new Rectangle(x, y, 3, 3);
            velocity = new Vector2(veloX, veloY);
            isAlive = true;
            color = new Color(220, 120, 56, 255);
        }

        /// <summary>
        /// Gravity is added after moving, so it only affects the next step.
        /// </summary>
        public override void Move()
        {
            pos.X += velocity.X;
            pos.Y += velocity.Y;
            colRect.X = (int)pos.X;
            colRect.Y = (int)pos.Y;

            velocity.Y += World.Gravity;
        }

        public override void CheckCollision(Cell cell, Divider div)
        {
            // prevRect approximates last step's box by subtracting velocity truncated to int; a
            // velocity of 2.7 moves it back 2. Each test below fires only when an edge was outside
            // in prevRect and is inside now.
            Rectangle prevRect = colRect;
            prevRect.X -= (int)velocity.X;
            prevRect.Y -= (int)velocity.Y;
            Rectangle testRect;

            #region Divider Collisions

            if (div.divType != World.DivType.None)
            {
                // Side tests apply only while the vertical spans overlap; a side hit reverses
                // horizontal speed at half its size.
                if (colRect.Bottom > div.colRect.Top && colRect.Top < div.colRect.Bottom)//if between y bounds
                {
                    if (prevRect.Right <= div.colRect.Left && colRect.Right > div.colRect.Left)
                    {
                        colRect.X = div.colRect.X - colRect.Width;
                        velocity.X = -velocity.X * 0.5f;
                    }
                    if (prevRect.Left >= div.colRect.Right && colRect.Left < div.colRect.Right)
                    {
                        colRect.X = div.colRect.Right;
                        velocity.X = -velocity.X * 0.5f;
                    }
                }
                if (colRect.Right > div.colRect.Left && colRect.Left < div.colRect.Right) //if between x bounds
                {
                    // Landing on top reverses vertical speed at half and keeps 70 % of horizontal:
                    // velocity (5, 8) becomes (3.5, -4). stopped is set once both parts are within
                    // plus or minus 3.
                    if (prevRect.Bottom <= div.colRect.Top && colRect.Bottom > div.colRect.Top)
                    {
                        colRect.Y = div.colRect.Top - colRect.Height;
                        velocity.Y = -velocity.Y * 0.5f;
                        velocity.X = velocity.X * 0.7f;
                        if (velocity.X < 3 && velocity.X > -3 && velocity.Y < 3 && velocity.Y > -3)
                        {
                            stopped = true;
                        }
                    }
                    // Hitting the underside reverses vertical speed at full size and damps
                    // horizontal speed to 70 %.
                    if (prevRect.Top >= div.colRect.Bottom && colRect.Top < div.colRect.Bottom)
                    {
                        colRect.Y = div.colRect.Bottom;
                        velocity.Y = -velocity.Y;
                        velocity.X = velocity.X * 0.7f;
                    }
                }

                // A second 16x32 box anchored at div.pos gets the same four edge tests.
                testRect = new Rectangle(div.pos.X, div.pos.Y, 16, 32);
                if (colRect.Bottom > testRect.Top && colRect.Top < testRect.Bottom)//if between y bounds
                {
                    if (prevRect.Right <= testRect.Left && colRect.Right > testRect.Left)
                    {
                        colRect.X = testRect.X - colRect.Width;
                        velocity.X = -velocity.X * 0.5f;
                    }
                    if (prevRect.Left >= testRect.Right && colRect.Left < testRect.Right)
                    {
                        colRect.X = testRect.Right;
                        velocity.X = -velocity.X * 0.5f;
                    }
                }
                if (colRect.Right > testRect.Left && colRect.Left < testRect.Right) //if between x bounds
                {
                    if (prevRect.Bottom <= testRect.Top && colRect.Bottom > testRect.Top)
                    {
                        colRect.Y = testRect.Top - colRect.Height;
                        velocity.Y = -velocity.Y * 0.5f;
                        velocity.X = velocity.X * 0.7f;
                        if (velocity.X < 3 && velocity.X > -3 && velocity.Y < 3 && velocity.Y > -3)
                        {
                            stopped = true;
                        }
                    }
                    if (prevRect.Top >= testRect.Bottom && colRect.Top < testRect.Bottom)
                    {
                        colRect.Y = testRect.Bottom;
                        velocity.Y = -velocity.Y;
                        velocity.X = velocity.X * 0.7f;
                    }
                }
            }

            #endregion

            #region Cell Collisions

            if (cell.blocked)
            {
                if (colRect.Right > cell.pos.Left && colRect.Left < cell.pos.Right)//if between x bounds
                {
                    if (prevRect.Bottom <= cell.pos.Bottom-8 && colRect.Bottom > cell.pos.Bottom-8)
                    {
                        colRect.Y = cell.pos.Bottom - colRect.Height - 8;
                        velocity.Y = -velocity.Y * 0.5f;
                        velocity.X = velocity.X * 0.7f;
                        if (velocity.X < 3 && velocity.X > -3 && velocity.Y < 3 && velocity.Y > -3)
                        {
                            stopped = true;
                        }
                    }
                    if (prevRect.Top >= cell.pos.Bottom && colRect.Top < cell.pos.Bottom)
                    {
                        colRect.Y = cell.pos.Bottom;
                        velocity.Y = -velocity.Y;
                        velocity.X = velocity.X * 0.7f;
                    }
                }
            }

            #endregion

            #region Outside Screen
            // The bounce fires once colRect reaches 6400 - height, and the box is placed 8 px
            // higher than that line.
            if (colRect.Y >= 6400 - colRect.Height)
            {
                colRect.Y = 6400 - colRect.Height - 8;
                velocity.Y = -velocity.Y * 0.5f;
                velocity.X = velocity.X * 0.7f;
                if (velocity.X < 3 && velocity.X > -3 && velocity.Y < 3 && velocity.Y > -3)
                {
                    stopped = true;
                }
            }

            #endregion
        }
    }
}
