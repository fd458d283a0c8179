/*
 * Renders the building dividers of the visible grid, a tinted highlight over one chosen divider, a
 * block of debug statistics and the mouse cursor. Each divider gets an interior frame, plus an
 * exterior frame when a bordering wall is not safe. All three methods draw through the shared
 * spriteBatch and read grid and game state from world and the class's textures. DrawDividers
 * issues no Begin or End, so it has to be called while the caller's batch is open; its highlight
 * pass runs after the grid loop so the tint lands on top. DrawDebugInfo and DrawMouse each open
 * and close their own batch with default settings, so they must be called while no other batch is
 * open, and their coordinates are plain screen pixels.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Garsato
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Walks every grid column and row that can be on screen and draws each divider that has a
        /// frame material. Cells are looked up at x and x-1, so a divider at column x sits on the
        /// left edge of cell x, between cells x-1 and x, as the highlight's x*cellSize - 8
        /// placement below also shows.
        /// </summary>
        private void DrawDividers()
        {
            // Columns run from drawOffsetX across as many whole cells as fit in the screen width,
            // plus two more, so partly visible cells at the edges are still drawn. With a
            // 1280-pixel width and a cellSize of 64 this covers drawOffsetX through drawOffsetX +
            // 21.
            for (int x = drawOffsetX; x < screenBounds.Width / World.cellSize + drawOffsetX + 2; x++)
            {
                // Rows follow the same rule using the screen height and drawOffsetY.
                for (int y = drawOffsetY; y < screenBounds.Height / World.cellSize + drawOffsetY + 2; y++)
                {
                    // The loop can start at negative offsets or run past the grid, so indices are
                    // bounded here. The last column is excluded, since x stops one short of the
                    // upper bound of dimension 0, while every row up to the upper bound is
                    // allowed.
                    if (x >= 0 && x <= world.cell.GetUpperBound(0) - 1 && y >= 0 && y <= world.cell.GetUpperBound(1))
                    {
                        // A frameMat of None means there is nothing to draw at this spot.
                        if (world.divider[x, y].frameMat != World.Material.None)
                        {
                            World.BuildingTheme theme = World.BuildingTheme.None;
                            // The theme comes from the cell at x when it is a wall, and otherwise
                            // from the building of the cell to its left, x-1.
                            if (world.cell[x, y].cellType == World.CellType.Wall)
                            {
                                theme = world.building[world.cell[x, y].buildingID].bTheme;
                            }
                            else
                            {
                                theme = world.building[world.cell[x - 1, y].buildingID].bTheme;
                            }

                            // Every case draws the same interior frame. The cases differ only in
                            // the exterior texture: houseExterior for House, and officeExterior
                            // for Office, SafeHouse and None.
                            switch (theme)
                            {
                                case World.BuildingTheme.House:
                                    // An open-left divider is rotated by 3.14 radians, about a
                                    // half turn, and flipped horizontally around the point (16,
                                    // 128) of its frame. A half turn plus a horizontal flip
                                    // together mirror the sprite top to bottom. A closed divider
                                    // uses the plain overload at pos.
                                    if (world.divider[x, y].openLeft)
                                    {
                                        spriteBatch.Draw(divInterior, world.divider[x, y].pos, world.divider[x, y].insideFrame,
                                            Color.White, 3.14f, new Vector2(16, 128), SpriteEffects.FlipHorizontally, 0f);
                                    }
                                    else
                                    {
                                        spriteBatch.Draw(divInterior, world.divider[x, y].pos, world.divider[x, y].insideFrame,
                                            Color.White);
                                    }
                                    // The exterior is skipped only when cells x and x-1 are each
                                    // either safe or not a wall, so one unsafe wall on either side
                                    // is enough to draw it. For example, a safe wall at x beside
                                    // open floor at x-1 draws nothing, while an unsafe wall at x
                                    // draws it. The destination keeps outsideFrame's size, so the
                                    // frame is not scaled. It is always drawn in the rotated,
                                    // flipped orientation, whatever openLeft says.
                                    if (!((world.cell[x, y].safe || world.cell[x, y].cellType != World.CellType.Wall) && (world.cell[x - 1, y].safe || world.cell[x - 1, y].cellType != World.CellType.Wall)))
                                        spriteBatch.Draw(houseExterior, new Rectangle(world.divider[x, y].pos.X, world.divider[x, y].pos.Y, world.divider[x, y].outsideFrame.Width, world.divider[x, y].outsideFrame.Height),
                                            world.divider[x, y].outsideFrame, 
                                            Color.White, 3.14f, new Vector2(16, 128), SpriteEffects.FlipHorizontally, 0f);
                                    break;
                                // Same steps as House, with officeExterior for the outside frame.
                                case World.BuildingTheme.Office:
                                    if (world.divider[x, y].openLeft)
                                    {
                                        spriteBatch.Draw(divInterior, world.divider[x, y].pos, world.divider[x, y].insideFrame,
                                            Color.White, 3.14f, new Vector2(16, 128), SpriteEffects.FlipHorizontally, 0f);
                                    }
                                    else
                                    {
                                        spriteBatch.Draw(divInterior, world.divider[x, y].pos, world.divider[x, y].insideFrame,
                                            Color.White);
                                    }
                                    if (!((world.cell[x, y].safe || world.cell[x, y].cellType != World.CellType.Wall) && (world.cell[x - 1, y].safe || world.cell[x - 1, y].cellType != World.CellType.Wall)))
                                        spriteBatch.Draw(officeExterior, new Rectangle(world.divider[x, y].pos.X, world.divider[x, y].pos.Y, world.divider[x, y].outsideFrame.Width, world.divider[x, y].outsideFrame.Height),
                                            world.divider[x, y].outsideFrame,
                                            Color.White, 3.14f, new Vector2(16, 128), SpriteEffects.FlipHorizontally, 0f);
                                    break;
                                // SafeHouse buildings reuse officeExterior.
                                case World.BuildingTheme.SafeHouse:
                                    if (world.divider[x, y].openLeft)
                                    {
                                        spriteBatch.Draw(divInterior, world.divider[x, y].pos, world.divider[x, y].insideFrame,
                                            Color.White, 3.14f, new Vector2(16, 128), SpriteEffects.FlipHorizontally, 0f);
                                    }
                                    else
                                    {
                                        spriteBatch.Draw(divInterior, world.divider[x, y].pos, world.divider[x, y].insideFrame,
                                            Color.White);
                                    }
                                    if (!((world.cell[x, y].safe || world.cell[x, y].cellType != World.CellType.Wall) && (world.cell[x - 1, y].safe || world.cell[x - 1, y].cellType != World.CellType.Wall)))
                                        spriteBatch.Draw(officeExterior, new Rectangle(world.divider[x, y].pos.X, world.divider[x, y].pos.Y, world.divider[x, y].outsideFrame.Width, world.divider[x, y].outsideFrame.Height),
                                            world.divider[x, y].outsideFrame,
                                            Color.White, 3.14f, new Vector2(16, 128), SpriteEffects.FlipHorizontally, 0f);
                                    break;
                                // A divider whose theme is None still gets officeExterior when the
                                // wall test calls for it.
                                case World.BuildingTheme.None:
                                    if (world.divider[x, y].openLeft)
                                    {
                                        spriteBatch.Draw(divInterior, world.divider[x, y].pos, world.divider[x, y].insideFrame,
                                            Color.White, 3.14f, new Vector2(16, 128), SpriteEffects.FlipHorizontally, 0f);
                                    }
                                    else
                                    {
                                        spriteBatch.Draw(divInterior, world.divider[x, y].pos, world.divider[x, y].insideFrame,
                                            Color.White);
                                    }
                                    if (!((world.cell[x, y].safe || world.cell[x, y].cellType != World.CellType.Wall) && (world.cell[x - 1, y].safe || world.cell[x - 1, y].cellType != World.CellType.Wall)))
                                        spriteBatch.Draw(officeExterior, new Rectangle(world.divider[x, y].pos.X, world.divider[x, y].pos.Y, world.divider[x, y].outsideFrame.Width, world.divider[x, y].outsideFrame.Height),
                                            world.divider[x, y].outsideFrame,
                                            Color.White, 3.14f, new Vector2(16, 128), SpriteEffects.FlipHorizontally, 0f);
                                    break;
                            }
                        }
                    }
                }
            }

            // Highlight the divider highlighted
            int highX = (int)world.highlightDivider.X;
            // The highlight position is truncated to whole cell indices. It is checked only
            // against the grid bounds, not against the visible range walked above.
            int highY = (int)world.highlightDivider.Y;
            // Same bounds rule as the main loop: the last column is excluded.
            if (highX >= 0 && highX <= world.cell.GetUpperBound(0) - 1 && highY >= 0 && highY <= world.cell.GetUpperBound(1))
            {
                // A framed divider gets its interior frame drawn again, tinted with hlObjCol and
                // in the same orientation as its normal draw; the exterior frame is not repeated.
                if (world.divider[highX, highY].frameMat != World.Material.None)
                {
                    if (world.divider[highX, highY].openLeft)
                    {
                        spriteBatch.Draw(divInterior, world.divider[highX, highY].pos, world.divider[highX, highY].insideFrame,
                            world.hlObjCol, 3.14f, new Vector2(16, 128), SpriteEffects.FlipHorizontally, 0f);
                    }
                    else
                    {
                        spriteBatch.Draw(divInterior, world.divider[highX, highY].pos, world.divider[highX, highY].insideFrame,
                            world.hlObjCol);
                    }
                }
                else
                {
                    // With no frame, a 16 by 128 block of the pixel texture marks the spot,
                    // centred on the left edge of cell highX. For highX 3 it spans from 3*cellSize
                    // - 8 to 3*cellSize + 8 across and starts at the top of row highY.
                    spriteBatch.Draw(pixel, new Rectangle(highX * World.cellSize - 8, highY * World.cellSize, 16, 128), world.hlObjCol);
                }
            }
        }

        /// <summary>
        /// Writes ten lines of statistics at the top-left of the screen, each drawn twice. The
        /// black copy goes one pixel down and right, then the yellow copy at the exact spot, so the
        /// black shows as a drop shadow. Lines are 15 pixels apart, with a 20-pixel gap before the
        /// squad line.
        /// </summary>
        private void DrawDebugInfo()
        {
            spriteBatch.Begin();

            // Draw fps
            string fps = string.Format("FPS:{0}", frameRate);
            spriteBatch.DrawString(segoeFont, fps, new Vector2(1, 1), Color.Black);
            spriteBatch.DrawString(segoeFont, fps, new Vector2(0, 0), Color.Yellow);

            // Draw zoom
            string zoomOut = string.Format("Zoom:{0:0.00}x", cam.Zoom);
            // The 0.00 format keeps two decimals, so a zoom of 1.5 reads "Zoom:1.50x".
            spriteBatch.DrawString(segoeFont, zoomOut, new Vector2(1f, 16f), Color.Black);
            spriteBatch.DrawString(segoeFont, zoomOut, new Vector2(0f, 15), Color.Yellow);

            // Draw timespeed
            string timeSpeedOut = string.Format("Time Speed: {0:0.00}x", world.timeSpeed);
            spriteBatch.DrawString(segoeFont, timeSpeedOut, new Vector2(1f, 31f), Color.Black);
            spriteBatch.DrawString(segoeFont, timeSpeedOut, new Vector2(0f, 30f), Color.Yellow);

            // Draw gameState
            string gameStateOut = string.Format("State: {0}", gameState);
            spriteBatch.DrawString(segoeFont, gameStateOut, new Vector2(1f, 46f), Color.Black);
            spriteBatch.DrawString(segoeFont, gameStateOut, new Vector2(0f, 45f), Color.Yellow);

            // Draw Time
            string globalTime = string.Format("Time: {0}:{1:00} {2}", world.hours, world.minutes, world.daytime);
            // Minutes are padded to two digits, so 7 hours and 5 minutes reads "Time: 7:05"
            // followed by daytime.
            spriteBatch.DrawString(segoeFont, globalTime, new Vector2(1f, 61f), Color.Black);
            spriteBatch.DrawString(segoeFont, globalTime, new Vector2(0f, 60f), Color.Yellow);

            // Draw Days Survived
            string daysSurvived = string.Format("Survived: {0} days", world.days);
            spriteBatch.DrawString(segoeFont, daysSurvived, new Vector2(1f, 76f), Color.Black);
            spriteBatch.DrawString(segoeFont, daysSurvived, new Vector2(0f, 75f), Color.Yellow);

            // Draw Zombies Remaining
            string zombiesRemaining = string.Format("Zombies alive: {0}", world.zAlive);
            spriteBatch.DrawString(segoeFont, zombiesRemaining, new Vector2(1f, 91f), Color.Black);
            spriteBatch.DrawString(segoeFont, zombiesRemaining, new Vector2(0f, 90f), Color.Yellow);

            // Draw Zobies Killed
            string zombiesKilled = string.Format("Zombies killed: {0}", world.zKills);
            spriteBatch.DrawString(segoeFont, zombiesKilled, new Vector2(1f, 106f), Color.Black);
            spriteBatch.DrawString(segoeFont, zombiesKilled, new Vector2(0f, 105f), Color.Yellow);

            // Draw Survivors Alive
            string survivorsAliveOut = string.Format("Survivors: {0}", world.survivorsAlive);
            spriteBatch.DrawString(segoeFont, survivorsAliveOut, new Vector2(1f, 121f), Color.Black);
            spriteBatch.DrawString(segoeFont, survivorsAliveOut, new Vector2(0f, 120f), Color.Yellow);

            // Draw Squad
            string squadDebug = "Squad: {0},{1},{2},{3},{4}";
            string squadDebugOut;
            // Formats only the first five entries of world.squad, so the array must hold at least
            // five; any further entries are not shown.
            squadDebugOut = string.Format(squadDebug, world.squad[0], world.squad[1], world.squad[2], world.squad[3], world.squad[4]);
            spriteBatch.DrawString(segoeFont, squadDebugOut, new Vector2(1f, 141f), Color.Black);
            spriteBatch.DrawString(segoeFont, squadDebugOut, new Vector2(0f, 140f), Color.Yellow);

            // Closes the batch opened at the start of this method so the text is submitted.
            spriteBatch.End();
        }

        // Draw sprite over the mouse.
        private void DrawMouse()
        {
            // The cursor takes two forms. Over the play area it is the 16-pixel crosshair frame at
            // row 16, stretched to 20 by 20, with its top-left corner at the mouse, so it is not
            // centred. Over a menu it is the frame at row 0, drawn at its native 16 by 16 and
            // centred on the mouse by the -8 offsets.
            spriteBatch.Begin();
            if (mouseOnMenu == false)
            {
                // While leftPressed is set the play-area cursor turns LimeGreen; otherwise it
                // stays White.
                if (leftPressed == true)
                {
                    spriteBatch.Draw(crosshair, new Rectangle(ms.X, ms.Y, 20, 20), new Rectangle(0, 16, 16, 16), Color.LimeGreen);
                }
                else
                {
                    spriteBatch.Draw(crosshair, new Rectangle(ms.X, ms.Y, 20, 20), new Rectangle(0, 16, 16, 16), Color.White);
                }
            }
            else
            {
                // While leftPressed is set the menu cursor turns Red; otherwise it stays White.
                if (leftPressed == true)
                {
                    spriteBatch.Draw(crosshair, new Rectangle(ms.X - 8, ms.Y - 8, 16, 16), new Rectangle(0, 0, 16, 16), Color.Red);
                }
                else
                {
                    spriteBatch.Draw(crosshair, new Rectangle(ms.X - 8, ms.Y - 8, 16, 16), new Rectangle(0, 0, 16, 16), Color.White);
                }
            }
            // Closes this method's own batch, so DrawMouse leaves no batch open for later drawing.
            spriteBatch.End();
        }
    }
}
