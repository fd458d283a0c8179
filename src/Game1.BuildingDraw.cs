/*
 * Renders the building layer of the tile world for the part of the map in view, in one of two
 * passes chosen by the interior flag. Each pass walks the visible columns and rows and skips
 * indices outside world.cell. It picks textures by the theme of the building that the cell's
 * buildingID points at in world.building. The interior pass draws ground and pavement, then
 * interior tiles, ladders and roofs for cells marked safe, or for every cell when globalInside is
 * set; the exterior pass draws roofs and facades only for cells that are neither. With
 * debugOverlay on, each drawn cell also gets colored markers and an outlined text label, and all
 * output goes through spriteBatch, so the caller must already have begun the batch.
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
    /// This is the main type for your game.
    /// </summary>
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Draws one pass over the visible cells: true draws ground, interiors and roofs of entered
        /// (safe) buildings, false draws the outside of buildings that are not entered. For a given
        /// globalInside value, a cell gets building art from at most one of the two passes, because
        /// their safe/globalInside tests are exact opposites.
        /// </summary>
        private void DrawBuildings(bool interior)
        {
            // Column range starts at the scroll offset and covers the whole cells that fit across
            // the screen plus two more, so partly visible cells at the edge are drawn; for example
            // a 1280-pixel width with a cell size of 128 gives 10 + 2 = 12 columns, drawOffsetX
            // through drawOffsetX + 11.
            for (int iColumn = drawOffsetX; iColumn < screenBounds.Width / World.cellSize + drawOffsetX + 2; iColumn++)
            {
                // Rows use the same rule on the screen height, so the visible window is scanned
                // column by column.
                for (int iRow = drawOffsetY; iRow < screenBounds.Height / World.cellSize + drawOffsetY + 2; iRow++)
                {
                    // The offsets may point before the map start or past its end, so out-of-range
                    // indices are skipped here instead of being clamped; world.divider is indexed
                    // with the same pair below, so it must be at least as large as world.cell.
                    if (iColumn >= 0 && iColumn <= world.cell.GetUpperBound(0) && iRow >= 0 && iRow <= world.cell.GetUpperBound(1))
                    {
                        // Interior pass: ground comes first, then building interiors and roofs for
                        // cells the player can see into.
                        if (interior)
                        {
                            // Ground and pavement are drawn for every in-bounds cell in this pass,
                            // whether or not it is safe, using the cell's insideFrame as the
                            // source region.
                            if (world.cell[iColumn, iRow].cellType == World.CellType.Ground || world.cell[iColumn, iRow].cellType == World.CellType.Pavement)
                            {
                                spriteBatch.Draw(groundTexture, world.cell[iColumn, iRow].pos, world.cell[iColumn, iRow].insideFrame, Microsoft.Xna.Framework.Color.White);
                            }
                            // Interior art is shown for cells flagged safe, or for all cells while
                            // globalInside is true; the exterior pass below uses the inverse test.
                            if (world.cell[iColumn, iRow].safe || globalInside == true)
                            {
                                // Every cell reaching this point, including ground cells, must
                                // carry a buildingID that indexes world.building, since the theme
                                // is read for each one. A theme with no case draws nothing here,
                                // but the debug overlay still runs.
                                switch (world.building[world.cell[iColumn, iRow].buildingID].bTheme)
                                {
                                    case World.BuildingTheme.House:
                                        // Any filled cell other than a roof counts as a room tile;
                                        // None cells draw nothing and roof cells take the branch
                                        // below.
                                        if (world.cell[iColumn, iRow].cellType != World.CellType.None && world.cell[iColumn, iRow].cellType != World.CellType.Roof)
                                        {                                            
                                            // Interior tile comes from the house sheet at the
                                            // region the cell stores in insideFrame, stretched to
                                            // the cell's pos rectangle.
                                            spriteBatch.Draw(houseInterior, world.cell[iColumn, iRow].pos, world.cell[iColumn, iRow].insideFrame, Microsoft.Xna.Framework.Color.White);                                       
                                            // The ladder is a fixed 128x128 region of the same
                                            // interior sheet, drawn over the room tile so rooms
                                            // with a ladder show both.
                                            if (world.cell[iColumn, iRow].ladder == true)
                                            {
                                                spriteBatch.Draw(houseInterior, world.cell[iColumn, iRow].pos, new Rectangle(384, 384, 128, 128), Microsoft.Xna.Framework.Color.White);
                                            }
                                        }
                                        else if (world.cell[iColumn, iRow].cellType == World.CellType.Roof)
                                        {                                            
                                            // Roof cells are drawn from the exterior sheet into
                                            // the lower 64 pixels of the cell, at pos.Y + 64 with
                                            // height 64, using outsideFrame as the source; this is
                                            // the same as the roof drawing in the exterior pass,
                                            // so roofs appear in both states.
                                            spriteBatch.Draw(houseExterior, new Rectangle(world.cell[iColumn, iRow].pos.X, world.cell[iColumn, iRow].pos.Y + 64, 128, 64),
                                                world.cell[iColumn, iRow].outsideFrame, Microsoft.Xna.Framework.Color.White);

                                            // At the building's O column the roof gets a 24-pixel
                                            // eave jutting left of the cell; at O + W it gets one
                                            // on the right. If W were 0 both tests match, and the
                                            // else-if draws only the left eave.
                                            if (iColumn == world.building[world.cell[iColumn, iRow].buildingID].O)
                                            {
                                                // Left eave source is the leftmost 24 pixels of the
                                                // 64-pixel band just above outsideFrame; for
                                                // outsideFrame at (256, 128) the source is (256, 64,
                                                // 24, 64), drawn at pos.X - 24.
                                                spriteBatch.Draw(houseExterior, new Rectangle(world.cell[iColumn, iRow].pos.X - 24, world.cell[iColumn, iRow].pos.Y + 64, 24, 64),
                                                   new Rectangle(world.cell[iColumn, iRow].outsideFrame.X, world.cell[iColumn, iRow].outsideFrame.Y - 64, 24, 64), Microsoft.Xna.Framework.Color.White);
                                            }
                                            else if (iColumn == world.building[world.cell[iColumn, iRow].buildingID].O + world.building[world.cell[iColumn, iRow].buildingID].W)
                                            {
                                                // Right eave source starts 104 pixels in, which is
                                                // 128 - 24, so it takes the rightmost 24 pixels of
                                                // that band; for outsideFrame at (256, 128) the
                                                // source is (360, 64, 24, 64), drawn just past the
                                                // cell at pos.X + 128.
                                                spriteBatch.Draw(houseExterior, new Rectangle(world.cell[iColumn, iRow].pos.X + 128, world.cell[iColumn, iRow].pos.Y + 64, 24, 64),
                                                   new Rectangle(world.cell[iColumn, iRow].outsideFrame.X + 104, world.cell[iColumn, iRow].outsideFrame.Y - 64, 24, 64), Microsoft.Xna.Framework.Color.White);
                                            }
                                        }
                                        break;
                                    // Office buildings follow the same steps as houses, with
                                    // office sheets and narrower 8-pixel eaves.
                                    case World.BuildingTheme.Office:
                                        if (world.cell[iColumn, iRow].cellType != World.CellType.None && world.cell[iColumn, iRow].cellType != World.CellType.Roof)
                                        {                                            
                                            // Office room tiles and ladders both come from
                                            // officeInterior, with the ladder at the same 384,384
                                            // region as in the house sheet.
                                            spriteBatch.Draw(officeInterior, world.cell[iColumn, iRow].pos, world.cell[iColumn, iRow].insideFrame, Microsoft.Xna.Framework.Color.White);                                            
                                            if (world.cell[iColumn, iRow].ladder == true)
                                            {
                                                spriteBatch.Draw(officeInterior, world.cell[iColumn, iRow].pos, new Rectangle(384, 384, 128, 128), Microsoft.Xna.Framework.Color.White);
                                            }
                                        }
                                        else if (world.cell[iColumn, iRow].cellType == World.CellType.Roof)
                                        {                                            
                                            // Office roof sits in the lower half of the cell, just
                                            // as the house roof does.
                                            spriteBatch.Draw(officeExterior, new Rectangle(world.cell[iColumn, iRow].pos.X, world.cell[iColumn, iRow].pos.Y + 64, 128, 64),
                                                world.cell[iColumn, iRow].outsideFrame, Microsoft.Xna.Framework.Color.White);

                                            if (iColumn == world.building[world.cell[iColumn, iRow].buildingID].O)
                                            {
                                                // Left office eave is 8 pixels wide, taken from the
                                                // left edge of the band 64 pixels above outsideFrame
                                                // and placed at pos.X - 8.
                                                spriteBatch.Draw(officeExterior, new Rectangle(world.cell[iColumn, iRow].pos.X - 8, world.cell[iColumn, iRow].pos.Y + 64, 8, 64),
                                                   new Rectangle(world.cell[iColumn, iRow].outsideFrame.X, world.cell[iColumn, iRow].outsideFrame.Y - 64, 8, 64), Microsoft.Xna.Framework.Color.White);
                                            }
                                            else if (iColumn == world.building[world.cell[iColumn, iRow].buildingID].O + world.building[world.cell[iColumn, iRow].buildingID].W)
                                            {
                                                // The 120 offset is 128 - 8, so the right eave
                                                // source is the last 8 pixels of the band, placed at
                                                // pos.X + 128.
                                                spriteBatch.Draw(officeExterior, new Rectangle(world.cell[iColumn, iRow].pos.X + 128, world.cell[iColumn, iRow].pos.Y + 64, 8, 64),
                                                   new Rectangle(world.cell[iColumn, iRow].outsideFrame.X + 120, world.cell[iColumn, iRow].outsideFrame.Y - 64, 8, 64), Microsoft.Xna.Framework.Color.White);
                                            }
                                        }
                                        break;
                                    // Safe house interiors reuse officeInterior for room tiles and
                                    // ladders; only the roof and eaves come from
                                    // safeHouseExterior.
                                    case World.BuildingTheme.SafeHouse:
                                        if (world.cell[iColumn, iRow].cellType != World.CellType.None && world.cell[iColumn, iRow].cellType != World.CellType.Roof)
                                        {                                            
                                            spriteBatch.Draw(officeInterior, world.cell[iColumn, iRow].pos, world.cell[iColumn, iRow].insideFrame, Microsoft.Xna.Framework.Color.White);                                            
                                            if (world.cell[iColumn, iRow].ladder == true)
                                            {
                                                spriteBatch.Draw(officeInterior, world.cell[iColumn, iRow].pos, new Rectangle(384, 384, 128, 128), Microsoft.Xna.Framework.Color.White);
                                            }
                                        }
                                        else if (world.cell[iColumn, iRow].cellType == World.CellType.Roof)
                                        {                                            
                                            // Safe house roof uses the office geometry: lower half
                                            // of the cell plus 8-pixel eaves at the O and O + W
                                            // columns.
                                            spriteBatch.Draw(safeHouseExterior, new Rectangle(world.cell[iColumn, iRow].pos.X, world.cell[iColumn, iRow].pos.Y + 64, 128, 64),
                                                world.cell[iColumn, iRow].outsideFrame, Microsoft.Xna.Framework.Color.White);

                                            if (iColumn == world.building[world.cell[iColumn, iRow].buildingID].O)
                                            {
                                                // Left safe house eave: 8 pixels from the band above
                                                // outsideFrame, at pos.X - 8.
                                                spriteBatch.Draw(safeHouseExterior, new Rectangle(world.cell[iColumn, iRow].pos.X - 8, world.cell[iColumn, iRow].pos.Y + 64, 8, 64),
                                                   new Rectangle(world.cell[iColumn, iRow].outsideFrame.X, world.cell[iColumn, iRow].outsideFrame.Y - 64, 8, 64), Microsoft.Xna.Framework.Color.White);
                                            }
                                            else if (iColumn == world.building[world.cell[iColumn, iRow].buildingID].O + world.building[world.cell[iColumn, iRow].buildingID].W)
                                            {
                                                // Right safe house eave: source offset 120 = 128 -
                                                // 8, drawn at pos.X + 128.
                                                spriteBatch.Draw(safeHouseExterior, new Rectangle(world.cell[iColumn, iRow].pos.X + 128, world.cell[iColumn, iRow].pos.Y + 64, 8, 64),
                                                   new Rectangle(world.cell[iColumn, iRow].outsideFrame.X + 120, world.cell[iColumn, iRow].outsideFrame.Y - 64, 8, 64), Microsoft.Xna.Framework.Color.White);
                                            }
                                        }
                                        break;
                                }
                                // Debug markers are drawn only for cells that passed the
                                // safe/globalInside test, so this pass labels just the cells it
                                // shows art for.
                                if (debugOverlay)
                                {
                                    // Dividers with a type are tinted a translucent red (alpha 170
                                    // of 255) over their colRect, using the one-texel pixel
                                    // texture with the divider's insideFrame as source.
                                    if (world.divider[iColumn, iRow].divType != World.DivType.None)
                                        spriteBatch.Draw(pixel, world.divider[iColumn, iRow].colRect, world.divider[iColumn, iRow].insideFrame, new Color(255, 100, 100, 170));
                                    // Ladders show as a green bar 32 pixels wide, 50 pixels in
                                    // from the cell's left edge and starting 8 pixels above it.
                                    if (world.cell[iColumn, iRow].ladder == true)
                                        spriteBatch.Draw(pixel, new Rectangle(world.cell[iColumn, iRow].pos.X + 50, world.cell[iColumn, iRow].pos.Y - 8, 32, 128),
                                        new Color(100, 255, 100, 170));
                                    // Blocked cells get a red 8-pixel strip along the bottom edge,
                                    // since pos.Y + 120 + 8 reaches the 128-pixel cell height.
                                    if (world.cell[iColumn, iRow].blocked == true)
                                        spriteBatch.Draw(pixel, new Rectangle(world.cell[iColumn, iRow].pos.X, world.cell[iColumn, iRow].pos.Y + 120, 128, 8),
                                            new Color(255, 100, 100, 170));
                                    // The label holds the column, the row counted back from 50
                                    // (column 3, row 47 gives "(3,3)"), the building ID, cpt, and
                                    // the divider's open and broken values.
                                    string testOutput = string.Format("({0},{1}) \r\n {2} \r\n {3} \r\n {4} \r\n {5}",
                                        iColumn, 50 - iRow, world.cell[iColumn, iRow].buildingID,
                                        world.cell[iColumn, iRow].cpt, world.divider[iColumn, iRow].open, world.divider[iColumn, iRow].broken);
                                    // The four black copies, each shifted one pixel left, right,
                                    // up or down, form an outline behind the yellow copy drawn
                                    // last, so the label stays readable over any tile.
                                    spriteBatch.DrawString(segoeFont, testOutput, new Vector2(world.cell[iColumn, iRow].pos.X + 1, world.cell[iColumn, iRow].pos.Y), Color.Black);
                                    spriteBatch.DrawString(segoeFont, testOutput, new Vector2(world.cell[iColumn, iRow].pos.X - 1, world.cell[iColumn, iRow].pos.Y), Color.Black);
                                    spriteBatch.DrawString(segoeFont, testOutput, new Vector2(world.cell[iColumn, iRow].pos.X, world.cell[iColumn, iRow].pos.Y + 1), Color.Black);
                                    spriteBatch.DrawString(segoeFont, testOutput, new Vector2(world.cell[iColumn, iRow].pos.X, world.cell[iColumn, iRow].pos.Y - 1), Color.Black);
                                    // Yellow text goes at the exact cell position on top of the
                                    // black outline copies.
                                    spriteBatch.DrawString(segoeFont, testOutput, new Vector2(world.cell[iColumn, iRow].pos.X, world.cell[iColumn, iRow].pos.Y), Color.Yellow);
                                    // The outline texture is stretched over the whole cell
                                    // rectangle to mark its borders.
                                    spriteBatch.Draw(debugOutline, world.cell[iColumn, iRow].pos, Microsoft.Xna.Framework.Color.White);
                                }
                            }
                        }
                        else
                        {
                            // Exterior pass: only cells that are neither safe nor under
                            // globalInside get outside art, which is the complement of the
                            // interior pass test.
                            if (!world.cell[iColumn, iRow].safe && globalInside != true)
                            {
                                // As in the interior pass, buildingID must index world.building
                                // for every in-bounds cell, and a theme with no case leaves the
                                // cell blank apart from debug markers.
                                switch (world.building[world.cell[iColumn, iRow].buildingID].bTheme)
                                {
                                    case World.BuildingTheme.House:
                                        // Roofs are drawn exactly as in the interior pass: lower
                                        // 64 pixels of the cell, plus eaves at the O and O + W
                                        // columns.
                                        if (world.cell[iColumn, iRow].cellType == World.CellType.Roof)
                                        {
                                            spriteBatch.Draw(houseExterior, new Rectangle(world.cell[iColumn, iRow].pos.X, world.cell[iColumn, iRow].pos.Y + 64, 128, 64),
                                                world.cell[iColumn, iRow].outsideFrame, Microsoft.Xna.Framework.Color.White);

                                            // House eaves here are 24 pixels wide, taken from the
                                            // band 64 pixels above outsideFrame, left edge at O
                                            // and offset 104 = 128 - 24 at O + W.
                                            if (iColumn == world.building[world.cell[iColumn, iRow].buildingID].O)
                                            {
                                                spriteBatch.Draw(houseExterior, new Rectangle(world.cell[iColumn, iRow].pos.X - 24, world.cell[iColumn, iRow].pos.Y + 64, 24, 64),
                                                   new Rectangle(world.cell[iColumn, iRow].outsideFrame.X, world.cell[iColumn, iRow].outsideFrame.Y - 64, 24, 64), Microsoft.Xna.Framework.Color.White);
                                            }
                                            else if (iColumn == world.building[world.cell[iColumn, iRow].buildingID].O + world.building[world.cell[iColumn, iRow].buildingID].W)
                                            {
                                                spriteBatch.Draw(houseExterior, new Rectangle(world.cell[iColumn, iRow].pos.X + 128, world.cell[iColumn, iRow].pos.Y + 64, 24, 64),
                                                   new Rectangle(world.cell[iColumn, iRow].outsideFrame.X + 104, world.cell[iColumn, iRow].outsideFrame.Y - 64, 24, 64), Microsoft.Xna.Framework.Color.White);
                                            }
                                        }
                                        else
                                        {
                                            // Any other filled cell shows its facade tile from
                                            // outsideFrame at full cell size; None cells stay
                                            // empty so whatever was drawn there earlier shows
                                            // through.
                                            if (world.cell[iColumn, iRow].cellType != World.CellType.None)
                                            {
                                                spriteBatch.Draw(houseExterior, world.cell[iColumn, iRow].pos, world.cell[iColumn, iRow].outsideFrame, Microsoft.Xna.Framework.Color.White);
                                            }
                                        }
                                        break;
                                    case World.BuildingTheme.Office:
                                        // Office exteriors use the same layout with officeExterior
                                        // and 8-pixel eaves.
                                        if (world.cell[iColumn, iRow].cellType == World.CellType.Roof)
                                        {
                                            spriteBatch.Draw(officeExterior, new Rectangle(world.cell[iColumn, iRow].pos.X, world.cell[iColumn, iRow].pos.Y + 64, 128, 64),
                                                world.cell[iColumn, iRow].outsideFrame, Microsoft.Xna.Framework.Color.White);

                                            if (iColumn == world.building[world.cell[iColumn, iRow].buildingID].O)
                                            {
                                                // Left office eave: 8 pixels at pos.X - 8, from the
                                                // band above outsideFrame.
                                                spriteBatch.Draw(officeExterior, new Rectangle(world.cell[iColumn, iRow].pos.X - 8, world.cell[iColumn, iRow].pos.Y + 64, 8, 64),
                                                   new Rectangle(world.cell[iColumn, iRow].outsideFrame.X, world.cell[iColumn, iRow].outsideFrame.Y - 64, 8, 64), Microsoft.Xna.Framework.Color.White);
                                            }
                                            else if (iColumn == world.building[world.cell[iColumn, iRow].buildingID].O + world.building[world.cell[iColumn, iRow].buildingID].W)
                                            {
                                                // Right office eave: source offset 120 = 128 - 8,
                                                // placed at pos.X + 128.
                                                spriteBatch.Draw(officeExterior, new Rectangle(world.cell[iColumn, iRow].pos.X + 128, world.cell[iColumn, iRow].pos.Y + 64, 8, 64),
                                                   new Rectangle(world.cell[iColumn, iRow].outsideFrame.X + 120, world.cell[iColumn, iRow].outsideFrame.Y - 64, 8, 64), Microsoft.Xna.Framework.Color.White);
                                            }
                                        }
                                        else
                                        {
                                            if (world.cell[iColumn, iRow].cellType != World.CellType.None)
                                            {
                                                // Non-roof office cells show the facade region from
                                                // outsideFrame.
                                                spriteBatch.Draw(officeExterior, world.cell[iColumn, iRow].pos, world.cell[iColumn, iRow].outsideFrame, Microsoft.Xna.Framework.Color.White);
                                            }
                                        }
                                        break;                                    
                                    // Safe house exteriors follow the office geometry but use the
                                    // safeHouseExterior sheet for roof, eaves and facade.
                                    case World.BuildingTheme.SafeHouse:
                                        if (world.cell[iColumn, iRow].cellType == World.CellType.Roof)
                                        {
                                            spriteBatch.Draw(safeHouseExterior, new Rectangle(world.cell[iColumn, iRow].pos.X, world.cell[iColumn, iRow].pos.Y + 64, 128, 64),
                                                world.cell[iColumn, iRow].outsideFrame, Microsoft.Xna.Framework.Color.White);

                                            if (iColumn == world.building[world.cell[iColumn, iRow].buildingID].O)
                                            {
                                                // Left safe house eave: 8 pixels wide at pos.X - 8.
                                                spriteBatch.Draw(safeHouseExterior, new Rectangle(world.cell[iColumn, iRow].pos.X - 8, world.cell[iColumn, iRow].pos.Y + 64, 8, 64),
                                                   new Rectangle(world.cell[iColumn, iRow].outsideFrame.X, world.cell[iColumn, iRow].outsideFrame.Y - 64, 8, 64), Microsoft.Xna.Framework.Color.White);
                                            }
                                            else if (iColumn == world.building[world.cell[iColumn, iRow].buildingID].O + world.building[world.cell[iColumn, iRow].buildingID].W)
                                            {
                                                // Right safe house eave: offset 120 into the band
                                                // above outsideFrame, drawn at pos.X + 128.
                                                spriteBatch.Draw(safeHouseExterior, new Rectangle(world.cell[iColumn, iRow].pos.X + 128, world.cell[iColumn, iRow].pos.Y + 64, 8, 64),
                                                   new Rectangle(world.cell[iColumn, iRow].outsideFrame.X + 120, world.cell[iColumn, iRow].outsideFrame.Y - 64, 8, 64), Microsoft.Xna.Framework.Color.White);
                                            }
                                        }
                                        else
                                        {
                                            if (world.cell[iColumn, iRow].cellType != World.CellType.None)
                                            {
                                                // Facade tiles for safe houses come from the same
                                                // sheet as their roofs.
                                                spriteBatch.Draw(safeHouseExterior, world.cell[iColumn, iRow].pos, world.cell[iColumn, iRow].outsideFrame, Microsoft.Xna.Framework.Color.White);
                                            }
                                        }
                                        break;

                                }
                                // Exterior debug markers match the interior ones, but the label
                                // shows the cell type in place of cpt and divider state.
                                if (debugOverlay)
                                {
                                    if (world.divider[iColumn, iRow].divType != World.DivType.None)
                                        spriteBatch.Draw(pixel, world.divider[iColumn, iRow].colRect, world.divider[iColumn, iRow].insideFrame, new Color(255, 100, 100, 170));
                                    if (world.cell[iColumn, iRow].ladder == true)
                                        spriteBatch.Draw(pixel, new Rectangle(world.cell[iColumn, iRow].pos.X + 50, world.cell[iColumn, iRow].pos.Y - 8, 32, 128),
                                        new Color(100, 255, 100, 170));
                                    if (world.cell[iColumn, iRow].blocked == true)
                                        spriteBatch.Draw(pixel, new Rectangle(world.cell[iColumn, iRow].pos.X, world.cell[iColumn, iRow].pos.Y + 120, 128, 8),
                                            new Color(255, 100, 100, 170));
                                    // Label lines: coordinates with the row counted back from 50,
                                    // the building ID, then the cell type enum name.
                                    string testOutput = string.Format("({0},{1}) \r\n {2} \r\n {3}",
                                        iColumn, 50 - iRow, world.cell[iColumn, iRow].buildingID, world.cell[iColumn, iRow].cellType);
                                    // Same outline technique as the interior label: four black
                                    // copies offset by one pixel, then yellow on top, then the
                                    // cell outline.
                                    spriteBatch.DrawString(segoeFont, testOutput, new Vector2(world.cell[iColumn, iRow].pos.X + 1, world.cell[iColumn, iRow].pos.Y), Color.Black);
                                    spriteBatch.DrawString(segoeFont, testOutput, new Vector2(world.cell[iColumn, iRow].pos.X - 1, world.cell[iColumn, iRow].pos.Y), Color.Black);
                                    spriteBatch.DrawString(segoeFont, testOutput, new Vector2(world.cell[iColumn, iRow].pos.X, world.cell[iColumn, iRow].pos.Y + 1), Color.Black);
                                    spriteBatch.DrawString(segoeFont, testOutput, new Vector2(world.cell[iColumn, iRow].pos.X, world.cell[iColumn, iRow].pos.Y - 1), Color.Black);
                                    spriteBatch.DrawString(segoeFont, testOutput, new Vector2(world.cell[iColumn, iRow].pos.X, world.cell[iColumn, iRow].pos.Y), Color.Yellow);
                                    spriteBatch.Draw(debugOutline, world.cell[iColumn, iRow].pos, Microsoft.Xna.Framework.Color.White);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
