/*
 * Generates buildings into the shared cell and divider grids, and runs the per-frame world upkeep:
 * audio volume and 3D sounds, timed system messages, building security, survivor movement and
 * death, sleeping and the in-game clock. CreateBuilding writes rows bottom-up from row 49 and
 * records each occupied cell in building[id].part. DoBuildings later walks that list to clear or
 * check cell safety. DoSurvivors stores screenBounds each frame, and PlayMusic uses it to place
 * the audio listener. Sleep(int, GameTime) arms sleepTime, then Sleep(GameTime) plays the fade and
 * calls ChangeTOD, which hands off to UpdateTOD.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Garsato
{
    public partial class World
    {
        /// <summary>
        /// Builds one building of the given theme with its left column at xOrigin and records its
        /// shape in building[id]. Floors fill rows 49 upward, one per unit of height, and a roof
        /// row sits at 49 - height. Each floor spans width + 1 columns. If xOrigin + width is not
        /// below 495, nothing is placed, but bTheme is still set and xOrigin + width is still
        /// returned.
        /// </summary>
        public int CreateBuilding(int xOrigin, int id, BuildingTheme btheme)
        {
            // height and width stay 0 when the theme matches no case below; nothing is placed then
            // and the method returns xOrigin.
            int height = 0, width = 0;
            building[id].bTheme = btheme;
            switch (btheme)
            {
                case BuildingTheme.House:
                    // Next's upper bound is exclusive, so a house has 1 to 4 floors and a width of
                    // 2 to 4, which is 3 to 5 columns.
                    height = rand.Next(1, 5);
                    width = rand.Next(2, 5);
                    if (xOrigin + width < 495)
                    {
                        building[id].W = width;
                        building[id].H = height;
                        building[id].O = xOrigin;
                        // Dividing the roll by cellSize and multiplying back snaps it down to a
                        // multiple of cellSize, so X is 0, cellSize, 2 * cellSize or 3 * cellSize.
                        // For example, a roll of 2 * cellSize + 3 becomes 2 * cellSize. Every wall
                        // and roof cell of this house shares this exterior frame.
                        Rectangle exteriorFrame = new Rectangle(rand.Next(0, cellSize * 4) / cellSize * cellSize, cellSize * 3, cellSize, cellSize);
                        // x widens or narrows the repainted ground strip on each side. With x = 3
                        // the strip runs from xOrigin - 3 to xOrigin + width + 3, while x = -1
                        // trims one column off each side of the footprint. Only cells that are
                        // already Ground get the new inside frame.
                        int x = rand.Next(-1, 5);
                        for (int c = xOrigin - x; c <= (xOrigin + width + x); c++)
                        {
                            if (cell[c, 49].cellType == CellType.Ground)
                            {
                                cell[c, 49].insideFrame = new Rectangle(cellSize * 2, 0, cellSize, cellSize);
                            }
                        }
                        // Runs from the ground floor at row 49 upward, and the last pass, where i
                        // == 49 - height, builds the roof. With height 2 the floors are rows 49
                        // and 48 and the roof is row 47.
                        for (int i = 49; i > 49 - height - 1; i--)
                        {
                            if (i == 49 - height)
                            {
                                // Picks one of two half-height roof strips, at Y = cellSize / 2 or
                                // Y = 3 * cellSize / 2, and keeps the house's exterior X.
                                int roofFrameY = rand.Next(0, 2);
                                if (roofFrameY == 0)
                                {
                                    roofFrameY = cellSize / 2;
                                }
                                else
                                {
                                    roofFrameY = cellSize * 3 / 2;
                                }
                                // The roof covers the same width + 1 columns as the floors. Each
                                // roof cell is added to building[id].part, so DoBuildings iterates
                                // over it along with the walls.
                                for (int j = xOrigin; j <= xOrigin + width; j++)
                                {
                                    building[id].part.Add(new Vector2(j, i));
                                    cell[j, i].buildingID = id;
                                    cell[j, i].Change(CellType.Roof, Material.Wood);
                                    cell[j, i].outsideFrame = exteriorFrame;
                                    cell[j, i].outsideFrame.Y = roofFrameY;
                                    cell[j, i].outsideFrame.Height = cellSize / 2;
                                }
                            }
                            else
                            {
                                // wall counts the cells placed so far on this floor, so xOrigin +
                                // wall is the first column of the next room. wall,
                                // medCabinetPlaced and ladder are declared per floor, so each
                                // floor rolls its own ladder column between xOrigin and xOrigin +
                                // width - 1.
                                int wall = 0;
                                bool medCabinetPlaced = false;
                                int ladder = xOrigin + rand.Next(0, width);
                                // Each pass fills one room of roomSpan + 1 cells and adds that to
                                // wall. The loop ends once every column up to xOrigin + width has
                                // been covered, so the floor spans width + 1 cells.
                                for (int j = xOrigin; wall <= width; j++)
                                {
                                    // roomSpan is the room's width minus one. Clipping it to width
                                    // - wall makes the last room end exactly on column xOrigin +
                                    // width. For width 4: a span of 2 fills offsets 0 to 2 and
                                    // wall becomes 3; a later roll of 3 is cut to 1 and fills
                                    // offsets 3 to 4; wall is then 5 and the floor is done.
                                    int roomSpan = rand.Next(0, width);
                                    int type = 0;
                                    if (wall + roomSpan > width)
                                        roomSpan = width - wall;
                                    // A one-cell room gets the med cabinet or boxes. Once a med
                                    // cabinet has been placed (medCabinetPlaced), later one-cell
                                    // rooms on this floor get boxes. medCabinetPlaced is reset on
                                    // each floor.
                                    if (roomSpan < 1)
                                    {
                                        if (!medCabinetPlaced)
                                            type = rand.Next(0, 2);
                                        else
                                            type = 1;
                                    }
                                    else
                                    {
                                        // Rooms of two or more cells get type 2, 3 or 4, because
                                        // the upper bound is exclusive.
                                        type = rand.Next(2, 5);
                                    }
                                    // rm is this room's first column, read from wall before the
                                    // inner loop advances it.
                                    int rm = xOrigin + wall;
                                    for (int k = rm; k <= rm + roomSpan; k++)
                                    {
                                        int roll;
                                        // Each cell becomes a wooden Wall cell owned by this
                                        // building and is recorded in part. The wall++ below is
                                        // what moves the outer room loop toward its end.
                                        building[id].part.Add(new Vector2(k, i));
                                        cell[k, i].buildingID = id;
                                        cell[k, i].Change(CellType.Wall, Material.Wood);
                                        cell[k, i].outsideFrame = exteriorFrame;
                                        wall++;
                                        // type sets the interior backdrop through insideFrame and
                                        // the prop through cpt. Types 0 and 1 only occur in
                                        // one-cell rooms.
                                        switch (type)
                                        {
                                            case 0:
                                                cell[k, i].insideFrame.X = cellSize * 3;
                                                cell[k, i].insideFrame.Y = 0;
                                                cell[k, i].cpt = PropType.MedCabinet;
                                                medCabinetPlaced = true;
                                                break;
                                            case 1:
                                                cell[k, i].insideFrame.X = 0;
                                                cell[k, i].insideFrame.Y = 0;
                                                cell[k, i].cpt = PropType.Boxes;
                                                break;
                                            case 2:
                                                cell[k, i].insideFrame.X = 0;
                                                cell[k, i].insideFrame.Y = 0;
                                                // Rolls 0–19 give a Dresser, 20–49 a Couch and 50–69
                                                // a TV. Rolls of 70 or more assign no prop here, so
                                                // about 30% of these cells get none.
                                                roll = rand.Next(0, 100);
                                                if (roll < 20)
                                                    cell[k, i].cpt = PropType.Dresser;
                                                else if (roll < 50)
                                                    cell[k, i].cpt = PropType.Couch;
                                                else if (roll < 70)
                                                    cell[k, i].cpt = PropType.TV;
                                                break;
                                            case 3:
                                                cell[k, i].insideFrame.X = cellSize;
                                                cell[k, i].insideFrame.Y = 0;
                                                // Dresser for rolls 0–34 (35%), Bed for 35–89 (55%),
                                                // and no prop for the remaining 10%.
                                                roll = rand.Next(0, 100);
                                                if (roll < 35)
                                                    cell[k, i].cpt = PropType.Dresser;
                                                else if (roll < 90)
                                                    cell[k, i].cpt = PropType.Bed;
                                                break;
                                            case 4:
                                                // One cell in ten of this room type uses the
                                                // backdrop at (3 * cellSize, 2 * cellSize). The rest
                                                // use the backdrop at (2 * cellSize, 0), the same
                                                // one painted on the house's ground strip.
                                                roll = rand.Next(0, 100);
                                                if (roll < 10)
                                                {
                                                    cell[k, i].insideFrame.X = cellSize * 3;
                                                    cell[k, i].insideFrame.Y = cellSize * 2;
                                                }
                                                else
                                                {
                                                    cell[k, i].insideFrame.X = cellSize * 2;
                                                    cell[k, i].insideFrame.Y = 0;
                                                }
                                                // A second, independent roll places a DiningTable
                                                // for 0–34 and a Fridge for 35–49, and sets no prop
                                                // for the other half.
                                                roll = rand.Next(0, 100);
                                                if (roll < 35)
                                                    cell[k, i].cpt = PropType.DiningTable;
                                                else if (roll < 50)
                                                    cell[k, i].cpt = PropType.Fridge;
                                                break;
                                        }
                                        // A door closes each room on its right edge, because
                                        // divider[k + 1, i] is the boundary between column k and
                                        // the next one. The outer-edge checks below run afterwards
                                        // and overwrite this door on the last column, so the
                                        // building's right side ends up with whatever they choose.
                                        if (k == rm + roomSpan)
                                        {
                                            divider[k + 1, i] = new Door(k + 1, i, Material.Wood);
                                            // Doors take their exterior sprite 48 pixels right of
                                            // exteriorFrame.X, windows 16 and walls 0, so every
                                            // divider follows the building's exterior style.
                                            divider[k + 1, i].outsideFrame.X = exteriorFrame.X + 48;
                                        }
                                        // The left outer edge is divider[xOrigin, i]. The ground
                                        // floor always gets a door there, and upper floors get a
                                        // wall or a window with even odds.
                                        if (k == xOrigin)
                                        {
                                            if (i == 49)
                                            {
                                                divider[k, i] = new Door(k, i, Material.Wood);
                                                divider[k, i].outsideFrame.X = exteriorFrame.X + 48;
                                            }
                                            else
                                            {
                                                if (rand.Next(0, 2) < 1)
                                                {
                                                    divider[k, i] = new Wall(k, i, Material.Wood);
                                                    divider[k, i].outsideFrame.X = exteriorFrame.X;
                                                }
                                                else
                                                {
                                                    divider[k, i] = new Window(k, i, Material.Wood);
                                                    divider[k, i].outsideFrame.X = exteriorFrame.X + 16;
                                                }
                                            }
                                        }
                                        else if (k == xOrigin + width)
                                        {
                                            // The right outer edge is divider[xOrigin + width + 1,
                                            // i], and it follows the same rule as the left edge: a
                                            // door on the ground floor, a wall or window above.
                                            if (i == 49)
                                            {
                                                divider[k + 1, i] = new Door(k + 1, i, Material.Wood);
                                                divider[k + 1, i].outsideFrame.X = exteriorFrame.X + 48;
                                            }
                                            else
                                            {
                                                if (rand.Next(0, 2) < 1)
                                                {
                                                    divider[k + 1, i] = new Wall(k + 1, i, Material.Wood);
                                                    divider[k + 1, i].outsideFrame.X = exteriorFrame.X;
                                                }
                                                else
                                                {
                                                    divider[k + 1, i] = new Window(k + 1, i, Material.Wood);
                                                    divider[k + 1, i].outsideFrame.X = exteriorFrame.X + 16;
                                                }
                                            }
                                        }
                                        // The ladder cell loses its prop and marks the cell
                                        // directly above with ladderBelow; on the top floor that
                                        // cell is in the roof row. Ladders on different floors are
                                        // rolled separately and need not line up.
                                        if (k == ladder)
                                        {
                                            cell[k, i].ladder = true;
                                            cell[k, i - 1].ladderBelow = true;
                                            cell[k, i].cpt = PropType.None;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    break;
                case BuildingTheme.Office:
                    // Offices have 4 to 19 floors and a width of 4 to 9, which is 5 to 10 columns.
                    height = rand.Next(4, 20);
                    width = rand.Next(4, 10);
                    if (xOrigin + width < 495)
                    {
                        building[id].W = width;
                        building[id].H = height;
                        building[id].O = xOrigin;
                        // The office exterior X is 0 or cellSize, and the ground-strip margin
                        // rolled next ranges from -2 to 4.
                        Rectangle exteriorFrame = new Rectangle(rand.Next(0, 2) * cellSize, cellSize * 3, cellSize, cellSize);
                        int x = rand.Next(-2, 5);
                        for (int c = xOrigin - x; c <= (xOrigin + width + x); c++)
                        {
                            if (cell[c, 49].cellType == CellType.Ground)
                            {
                                cell[c, 49].insideFrame = new Rectangle(cellSize * 3, 0, cellSize, cellSize);
                            }
                        }
                        for (int i = 49; i > 49 - height - 1; i--)
                        {
                            if (i == 49 - height)
                            {
                                // Office roofs always use the half strip at Y = cellSize / 2, in
                                // concrete.
                                int roofFrameY = cellSize / 2;
                                for (int j = xOrigin; j <= xOrigin + width; j++)
                                {
                                    building[id].part.Add(new Vector2(j, i));
                                    cell[j, i].buildingID = id;
                                    cell[j, i].Change(CellType.Roof, Material.Concrete);
                                    cell[j, i].outsideFrame = exteriorFrame;
                                    cell[j, i].outsideFrame.Y = roofFrameY;
                                    cell[j, i].outsideFrame.Height = cellSize / 2;
                                }
                            }
                            else
                            {
                                // As in houses, ladder, wall and serviceRoomPlaced start fresh on
                                // each floor.
                                int ladder = xOrigin + rand.Next(0, width);
                                int wall = 0;
                                bool serviceRoomPlaced = false;
                                for (int j = xOrigin; wall <= width; j++)
                                {
                                    int roomSpan = rand.Next(0, width);
                                    int type = 0;
                                    if (wall + roomSpan > width)
                                        roomSpan = width - wall;
                                    // One-cell rooms are always storage. Rooms of 5 or more cells,
                                    // and any multi-cell room after a service room on this floor,
                                    // are type 3. A room of 2 to 4 cells before that point rolls
                                    // type 1, 2 or 3 evenly.
                                    if (roomSpan < 1)
                                    {
                                        type = 0;
                                    }
                                    else if (roomSpan >= 4 || serviceRoomPlaced)
                                    {
                                        type = 3;
                                    }
                                    else
                                    {
                                        type = rand.Next(1, 4);
                                    }
                                    int rm = xOrigin + wall;
                                    for (int k = rm; k <= rm + roomSpan; k++)
                                    {
                                        int roll;
                                        building[id].part.Add(new Vector2(k, i));
                                        cell[k, i].buildingID = id;
                                        cell[k, i].Change(CellType.Wall, Material.Concrete);
                                        cell[k, i].outsideFrame = exteriorFrame;
                                        wall++;
                                        switch (type)
                                        {
                                            // Type 0 and type 1 both set serviceRoomPlaced, so
                                            // at most the first small rooms on a floor can be
                                            // storage or washrooms, and the rest are offices.
                                            case 0:
                                                cell[k, i].insideFrame.X = cellSize * 3;
                                                cell[k, i].insideFrame.Y = cellSize;
                                                cell[k, i].cpt = PropType.Boxes;
                                                serviceRoomPlaced = true;
                                                break;
                                            case 1:
                                                cell[k, i].insideFrame.X = cellSize * 3;
                                                cell[k, i].insideFrame.Y = 0;
                                                // FirstAid for rolls 0–24, Toilet for 25–79 and Sink
                                                // for 80–99, so every cell of this room type gets a
                                                // prop.
                                                roll = rand.Next(0, 100);
                                                if (roll < 25)
                                                    cell[k, i].cpt = PropType.FirstAid;
                                                else if (roll < 80)
                                                    cell[k, i].cpt = PropType.Toilet;
                                                else
                                                    cell[k, i].cpt = PropType.Sink;
                                                serviceRoomPlaced = true;
                                                break;
                                            case 2:
                                                cell[k, i].insideFrame.X = cellSize;
                                                cell[k, i].insideFrame.Y = cellSize;
                                                // Fridge for rolls 0–9, WaterCooler for 10–39 and
                                                // DiningTable for 40–89; the last 10% get no prop.
                                                roll = rand.Next(0, 100);
                                                if (roll < 10)
                                                    cell[k, i].cpt = PropType.Fridge;
                                                else if (roll < 40)
                                                    cell[k, i].cpt = PropType.WaterCooler;
                                                else if (roll < 90)
                                                    cell[k, i].cpt = PropType.DiningTable;
                                                break;
                                            case 3:
                                                cell[k, i].insideFrame.X = cellSize;
                                                cell[k, i].insideFrame.Y = cellSize;
                                                // FilingCabinet for rolls 0–29, Desk for 30–69 and
                                                // WaterCooler for 70–79; the remaining 20% get no
                                                // prop.
                                                roll = rand.Next(0, 100);
                                                if (roll < 30)
                                                    cell[k, i].cpt = PropType.FilingCabinet;
                                                else if (roll < 70)
                                                     cell[k, i].cpt = PropType.Desk;
                                                else if (roll < 80)
                                                    cell[k, i].cpt = PropType.WaterCooler;
                                                break;
                                        }
                                        if (k == rm + roomSpan)
                                        {
                                            divider[k + 1, i] = new Door(k + 1, i, Material.Concrete);
                                            divider[k + 1, i].outsideFrame.X = exteriorFrame.X + 48;
                                        }
                                        // Office outer edges get a door on the ground floor. On
                                        // upper floors they always get a window, where houses roll
                                        // a wall or a window.
                                        if (k == xOrigin)
                                        {
                                            if (i == 49)
                                            {
                                                divider[k, i] = new Door(k, i, Material.Concrete);
                                                divider[k, i].outsideFrame.X = exteriorFrame.X + 48;
                                            }
                                            else
                                            {
                                                divider[k, i] = new Window(k, i, Material.Concrete);
                                                divider[k, i].outsideFrame.X = exteriorFrame.X + 16;
                                            }
                                        }
                                        else if (k == xOrigin + width)
                                        {
                                            if (i == 49)
                                            {
                                                divider[k + 1, i] = new Door(k + 1, i, Material.Concrete);
                                                divider[k + 1, i].outsideFrame.X = exteriorFrame.X + 48;
                                            }
                                            else
                                            {
                                                divider[k + 1, i] = new Window(k + 1, i, Material.Concrete);
                                                divider[k + 1, i].outsideFrame.X = exteriorFrame.X + 16;
                                            }
                                        }
                                        // Besides setting the ladder flags, an office ladder cell
                                        // gets a concrete door on both its left and right
                                        // boundary, unless that boundary is a window. Exterior
                                        // windows at the building's ends therefore stay. This runs
                                        // after the edge checks in the same pass, so it sees the
                                        // windows they placed. No later cell on this floor writes
                                        // the ladder cell's right boundary again.
                                        if (k == ladder)
                                        {
                                            cell[k, i].ladder = true;
                                            cell[k, i - 1].ladderBelow = true;
                                            cell[k, i].cpt = PropType.None;
                                            if (divider[k, i].divType != DivType.Window)
                                            {
                                                divider[k, i] = new Door(k, i, Material.Concrete);
                                                divider[k, i].outsideFrame.X = exteriorFrame.X + 48;
                                            }
                                            if (divider[k + 1, i].divType != DivType.Window)
                                            {
                                                divider[k + 1, i] = new Door(k + 1, i, Material.Concrete);
                                                divider[k + 1, i].outsideFrame.X = exteriorFrame.X + 48;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    break;
                case BuildingTheme.SafeHouse:
                    // The safe house has a fixed 3-floor, 6-wide shape. roomIndex is declared
                    // outside the floor loop, so its layout runs on across all floors and is not
                    // reset per floor.
                    height = 3;
                    width = 6;
                    int roomIndex = 0;
                    if (xOrigin + width < 495)
                    {
                        building[id].W = width;
                        building[id].H = height;
                        building[id].O = xOrigin;
                        // Safe-house dividers measure their sprite offsets from exteriorFrame.X =
                        // 0, while its wall cells below pick their own exterior frame.
                        Rectangle exteriorFrame = new Rectangle(0, cellSize * 3, cellSize, cellSize);
                        // The fixed margin of 2 turns Ground cells from xOrigin - 2 to xOrigin +
                        // width + 2 into Pavement. The fence doors placed later on the ground
                        // floor sit on the outer edges of this strip.
                        int x = 2;
                        for (int c = xOrigin - x; c <= (xOrigin + width + x); c++)
                        {
                            if (cell[c, 49].cellType == CellType.Ground)
                            {
                                cell[c, 49].insideFrame = new Rectangle(cellSize * 3, 0, cellSize, cellSize);
                                cell[c, 49].cellType = CellType.Pavement;
                            }
                        }
                        for (int i = 49; i > 49 - height - 1; i--)
                        {
                            if (i == 49 - height)
                            {
                                int roofFrameY = cellSize / 2;
                                for (int j = xOrigin; j <= xOrigin + width; j++)
                                {
                                    building[id].part.Add(new Vector2(j, i));
                                    cell[j, i].buildingID = id;
                                    cell[j, i].Change(CellType.Roof, Material.Concrete);
                                    // Roof cells get a fresh frame at X 0 instead of
                                    // exteriorFrame, then take the half strip at Y = cellSize / 2.
                                    cell[j, i].outsideFrame = new Rectangle(0, cellSize * 3, cellSize, cellSize); ;
                                    cell[j, i].outsideFrame.Y = roofFrameY;
                                    cell[j, i].outsideFrame.Height = cellSize / 2;
                                }
                            }
                            else
                            {
                                int wall = 0;
                                int ladder = xOrigin + rand.Next(0, width);
                                for (int j = xOrigin; wall <= width; j++)
                                {
                                    // With width 6 a floor ends once wall reaches 7. Floor 49 uses
                                    // roomIndex 0, 1 and 2; floor 48 uses 3, 4 and 5; floor 47
                                    // uses 6, 7 and 8. In each case that is a three-cell room, a
                                    // one-cell room, then another three-cell room.
                                    int roomSpan = 0, type = 0;
                                    // roomIndex steps through nine fixed rooms, three per floor.
                                    // Each floor is 2 + 0 + 2 more cells, plus one for each of the
                                    // three rooms, which covers all 7 columns. Case 0 and case 2
                                    // start the first and second floors, and the rest follow in
                                    // order.
                                    switch (roomIndex)
                                    {
                                        case 0:
                                            roomSpan = 2;
                                            type = 2;
                                            roomIndex += 1;
                                            break;
                                        case 1:
                                            roomSpan = 0;
                                            type = 0;
                                            roomIndex += 1;
                                            break;
                                        case 2:
                                            roomSpan = 2;
                                            type = 2;
                                            roomIndex += 1;
                                            break;
                                        case 3:
                                            roomSpan = 2;
                                            type = 2;
                                            roomIndex += 1;
                                            break;
                                        case 4:
                                            roomSpan = 0;
                                            type = 0;
                                            roomIndex += 1;
                                            break;
                                        case 5:
                                            roomSpan = 2;
                                            type = 1;
                                            roomIndex += 1;
                                            break;
                                        case 6:
                                            roomSpan = 2;
                                            type = 3;
                                            roomIndex += 1;
                                            break;
                                        case 7:
                                            roomSpan = 0;
                                            type = 0;
                                            roomIndex += 1;
                                            break;
                                        case 8:
                                            roomSpan = 2;
                                            type = 3;
                                            roomIndex += 1;
                                            break;
                                    }
                                    int rm = xOrigin + wall;
                                    for (int k = rm; k <= rm + roomSpan; k++)
                                    {
                                        int roll;
                                        building[id].part.Add(new Vector2(k, i));
                                        cell[k, i].buildingID = id;
                                        cell[k, i].Change(CellType.Wall, Material.Concrete);
                                        // Each wall cell rolls its own exterior: 3 of the 10
                                        // outcomes give the frame at X 0, and the rest give X 2 *
                                        // cellSize.
                                        if (rand.Next(0, 10) < 3)
                                            cell[k, i].outsideFrame = new Rectangle(0, cellSize * 3, cellSize, cellSize); 
                                        else
                                            cell[k, i].outsideFrame = new Rectangle(cellSize * 2, cellSize * 3, cellSize, cellSize);
                                        wall++;
                                        switch (type)
                                        {
                                            // Type 0 is always the one-cell room at column xOrigin
                                            // + 3 on every floor, so the safe house gets a
                                            // continuous ladder shaft there. The top floor's
                                            // ladder marks the roof cell above it with
                                            // ladderBelow.
                                            case 0:
                                                cell[k, i].insideFrame.X = cellSize * 3;
                                                cell[k, i].insideFrame.Y = cellSize;
                                                cell[k, i].ladder = true;
                                                cell[k, i - 1].ladderBelow = true;
                                                break;
                                            case 1:
                                                cell[k, i].insideFrame.X = cellSize * 3;
                                                cell[k, i].insideFrame.Y = 0;
                                                // FirstAid for rolls 0–49, Toilet for 50–79 and Sink
                                                // for 80–99. This washroom fills columns xOrigin + 4
                                                // to xOrigin + 6 on the second floor.
                                                roll = rand.Next(0, 100);
                                                if (roll < 50)
                                                    cell[k, i].cpt = PropType.FirstAid;
                                                else if (roll < 80)
                                                    cell[k, i].cpt = PropType.Toilet;
                                                else
                                                    cell[k, i].cpt = PropType.Sink;
                                                break;
                                            case 2:
                                                cell[k, i].insideFrame.X = cellSize;
                                                cell[k, i].insideFrame.Y = cellSize;
                                                // Fridge for rolls 0–19, WaterCooler for 20–29 and
                                                // DiningTable for 30–89, with no prop for the top
                                                // 10%. Type 2 fills both ground-floor rooms and the
                                                // left room of the second floor.
                                                roll = rand.Next(0, 100);
                                                if (roll < 20)
                                                    cell[k, i].cpt = PropType.Fridge;
                                                else if (roll < 30)
                                                    cell[k, i].cpt = PropType.WaterCooler;
                                                else if (roll < 90)
                                                    cell[k, i].cpt = PropType.DiningTable;
                                                break;
                                            case 3:
                                                cell[k, i].insideFrame.X = cellSize;
                                                cell[k, i].insideFrame.Y = cellSize;
                                                // Type 3 rooms are the two on the top floor. In the
                                                // left one, where roomIndex is 7, the roll gives a
                                                // Dresser for 0–29, a Bed for 30–69, a TV for 70–79,
                                                // or no prop.
                                                roll = rand.Next(0, 100);
                                                // roomIndex is already 9 during the final room, so
                                                // the roll is forced to 60, which makes that room
                                                // a bed.
                                                if (roomIndex == 9)
                                                    roll = 60;
                                                if (roll < 30)
                                                    cell[k, i].cpt = PropType.Dresser;
                                                else if (roll < 70)
                                                    cell[k, i].cpt = PropType.Bed;
                                                else if (roll < 80)
                                                    cell[k, i].cpt = PropType.TV;
                                                break;
                                        }
                                        if (k == rm + roomSpan)
                                        {
                                            divider[k + 1, i] = new Door(k + 1, i, Material.Concrete);
                                            divider[k + 1, i].outsideFrame.X = exteriorFrame.X + 48;
                                        }
                                        if (k == xOrigin)
                                        {
                                            if (i == 49)
                                            {
                                                divider[k, i] = new Door(k, i, Material.Concrete);
                                                divider[k, i].outsideFrame.X = exteriorFrame.X + 48;
                                                // The ground floor's left edge also gets a fence
                                                // gate at divider[xOrigin - 2, i], the left edge of
                                                // the first pavement column.
                                                divider[k - 2, i] = new Door(k - 2, i, Material.Fence);
                                            }
                                            else
                                            {
                                                divider[k, i] = new Window(k, i, Material.Concrete);
                                                divider[k, i].outsideFrame.X = exteriorFrame.X + 16;
                                            }
                                        }
                                        else if (k == xOrigin + width)
                                        {
                                            if (i == 49)
                                            {
                                                divider[k + 1, i] = new Door(k + 1, i, Material.Concrete);
                                                divider[k + 1, i].outsideFrame.X = exteriorFrame.X + 48;
                                                // The right fence gate at xOrigin + width + 3 is the
                                                // right edge of the last pavement column, xOrigin +
                                                // width + 2.
                                                divider[k + 3, i] = new Door(k + 3, i, Material.Fence);
                                            }
                                            else
                                            {
                                                divider[k + 1, i] = new Window(k + 1, i, Material.Concrete);
                                                divider[k + 1, i].outsideFrame.X = exteriorFrame.X + 16;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    break;
            }
            // Returns the building's rightmost column for every theme, including when the bounds
            // check skipped construction.
            return xOrigin + width;
        }

        /// <summary>
        /// When play is true, applies the stored volumes to the "Default" and "Music" categories.
        /// When it is false, sets both categories to 0, which mutes cues without stopping them.
        /// Both branches then move the listener to the center of screenBounds at z = 100 and call
        /// audioEngine.Update.
        /// </summary>
        public void PlayMusic(Boolean play)
        {
            if (play)
            {
                // Each stored volume is divided by 100 before it is passed to SetVolume.
                audioEngine.GetCategory("Default").SetVolume(SFX_Volume / 100);
                audioEngine.GetCategory("Music").SetVolume(Music_Volume / 100);
                // screenBounds is refreshed by DoSurvivors each frame, so the listener follows the
                // view. Positional cues are emitted at z = 0, so they are always heard from 100
                // units in front of or behind the plane.
                audioListener.Position = new Vector3(screenBounds.X + screenBounds.Width / 2,
                   screenBounds.Y + screenBounds.Height / 2, 100);
                audioEngine.Update();
            }
            else
            {
                audioEngine.GetCategory("Default").SetVolume(0);
                audioEngine.GetCategory("Music").SetVolume(0);
                audioListener.Position = new Vector3(screenBounds.X + screenBounds.Width / 2,
                   screenBounds.Y + screenBounds.Height / 2, 100);
                audioEngine.Update();
            }
        }
        /// <summary>
        /// Plays a cue with no position, straight through the sound bank.
        /// </summary>
        public void PlaySound(string cue)
        {
            soundBank.PlayCue(cue);
        }
        /// <summary>
        /// Positional variant: fetches a fresh cue into the shared baseCue field and moves the
        /// single shared audioEmitter to (x, y, 0). It then applies 3D against the listener placed
        /// by PlayMusic and plays the cue. Both fields are overwritten on each call.
        /// </summary>
        public void PlaySound(int x, int y, string cue)
        {
            baseCue = soundBank.GetCue(cue);
            audioEmitter.Position = new Vector3(x, y, 0);
            baseCue.Apply3D(audioListener, audioEmitter);
            baseCue.Play();
        }

		/// <summary>
		/// Shows msg for two seconds; DoMessage counts smDispTime down and fades the text out.
		/// </summary>
		public void DisplayMessage(string msg)
		{
			systemMessage = msg;
			smDispTime = TimeSpan.FromSeconds(2);
		}

        /// <summary>
        /// While time remains, alpha holds at 200 for the first second. In the last second it falls
        /// linearly with the remaining time: 0.5 s left gives 0.5 * 200 = 100. Once smDispTime
        /// reaches zero nothing here changes, so the alpha keeps its last low value.
        /// </summary>
        public void DoMessage(GameTime gameTime)
        {
			if (smDispTime > TimeSpan.Zero)
			{
				if (smDispTime < TimeSpan.FromSeconds(1))
				{
					// TotalSeconds is below 1 in this branch, so a stays below 200 and fits in the
					// byte cast.
					int a = (int)(smDispTime.TotalSeconds * 200);
					smColor.A = (Byte)a; 
				}
				else
				{
					smColor.A = 200;
				}
			   
				smDispTime -= gameTime.ElapsedGameTime;
			}
        }

        /// <summary>
        /// Runs once per frame. While survInside is set, securedTime is held at 5 s. When it runs
        /// out, the building loses secured and every part cell has safe cleared. An unsecured
        /// building becomes secured again once all of its checked part cells are safe.
        /// </summary>
        public void DoBuildings(GameTime gameTime)
        {
            // The loop starts at 1, so building[0] is never processed.
            for (int j = 1; j < building.Count(); j++)
            {
                //to check if securing building
                Boolean secure = true;

                //if survivor inside building secure
                if (building[j].survInside)
                {
                    building[j].securedTime = TimeSpan.FromSeconds(5);
                }
                //if building is secured and it is time to unsecure
                if (building[j].securedTime > TimeSpan.Zero && building[j].securedTime - gameTime.ElapsedGameTime <= TimeSpan.Zero)
                {
                    // This branch fires only on the frame where the timer crosses from positive to
                    // zero or below. For example, 0.01 s left with a 0.016 s frame triggers it.
                    // After that the timer is already non-positive and the condition stays false.
                    building[j].secured = false;
                    for (int k = 0; k < building[j].part.Count(); k++)
                    {
                        cell[(int)building[j].part[k].X, (int)building[j].part[k].Y].safe = false;
                    }
                    building[j].securedTime -= gameTime.ElapsedGameTime;
                }
                //else count down
                else
                {
                    // The timer keeps counting below zero while no survivor is inside. It only
                    // turns positive again through the 5 s reset above.
                    building[j].securedTime -= gameTime.ElapsedGameTime;
                }
                
                //if building is not secured
                if (!building[j].secured)
                {
                    //for each part of the building
                    for (int k = 0; k < building[j].part.Count(); k++)
                    {
                        //if cell is not safe
                        if (!cell[(int)building[j].part[k].X, (int)building[j].part[k].Y].safe)
                        {
                            //if cell is not a roof
                            if (building[j].part[k].Y >= worldHeight - building[j].H)
                            {
                                // Only parts whose row Y is at least worldHeight - H can block
                                // securing. Other parts are ignored even when unsafe.
                                secure = false;
                            }
                        }
                    }

                    //if building can be secured, flag it as so
                    if (secure)
                    {
                        // secured turns true only after a frame in which no checked cell was
                        // unsafe. The cells' safe flags are set outside this method.
                        building[j].secured = true;
                    }
                }
            }
        }

        /// <summary>
        /// Per-frame update for all survivors. It stores sb as screenBounds, recounts
        /// survivorsAlive and recomputes squadOrigin. It then drives the controlled survivor from
        /// input or runs AI movement for the others, followed by collision, pickup, spotting,
        /// melee, shooting and animation for each live one. In the dead branch, survivor 0 respawns
        /// and other dead survivors are replaced with a fresh Survivor.
        /// </summary>
        public void DoSurvivors(Vector2 change, Vector2 mousePos, Rectangle sb, GameTime gameTime)
        {
            screenBounds = sb;
            survivorsAlive = 0;
            squadOrigin = Vector2.Zero;
            // squadOrigin copies the controlled survivor's collision-rectangle Y directly.
            squadOrigin.Y = survivor[pcSurvivor].colRect.Y;
            // The squad is anchored behind the controlled survivor, offset by squadPosition times
            // 50 px.
            squadOrigin.X = survivor[pcSurvivor].colRect.X -survivor[pcSurvivor].squadPosition * 50;
            
            // pControl is only ever set to true here, never cleared in this method. After the
            // first non-zero movement input, the survivor at pcSurvivor stays under player
            // control.
            if (change != Vector2.Zero)
            {
                pControl = true;
            }
            hlObjCol = new Color(50, 0, 0, 50);
            for (int i = 0; i < survivor.Length; i++)
            {
                //if not destroyed
                if (survivor[i].HP > 0 && survivor[i].isAlive)
                {
                    // survivorsAlive was zeroed above, so it ends the frame as the count of
                    // entries with HP above 0 and isAlive set. lastShot grows by the frame time
                    // for every live survivor, whether or not it fires.
                    survivorsAlive += 1;
                    survivor[i].lastShot += gameTime.ElapsedGameTime;

                    //movement
                    if (i == pcSurvivor && pControl)
                    {
                        survivor[i].CalcArmRotation(mousePos);
						survivor[i].Move(change); 
						getPlayerVariables(survivor[i]);
                    }
                    else
                    {
                        //if not rescued go to random places
                        if (!survivor[i].rescued)
                        {
                            // An unrescued survivor whose collision rectangle is off screen
                            // accumulates inactive time, and coming on screen resets it to zero.
                            // Only 120 continuous seconds off screen count.
                            if (!survivor[i].colRect.Intersects(screenBounds))
                                survivor[i].inactive += gameTime.ElapsedGameTime;
                            else
                                survivor[i].inactive = TimeSpan.Zero;

                            if (survivor[i].inactive > TimeSpan.FromSeconds(120))
                            {
                                // The entry is flagged dead and replaced by a new Survivor. Wander
                                // then runs on the replacement, because survivor[i] is read again.
                                survivor[i].isAlive = false;
                                survivor[i] = new Survivor();
                            }
                            Wander(survivor[i]);
                        }
                        else
                        {
                            // Rescued survivors skip Wander and move at maxSpeed.
                            survivor[i].speed = survivor[i].maxSpeed;
                        }
                        //move towards destination
                        getSurvivorVariables(survivor[i]);
                        MoveTo(survivor[i], new Vector2(survivor[i].destination.X, survivor[i].destination.Y));
						if (survivor[i].gun != null && !survivor[i].noAmmo)
                        {
							//reload if reloadable
							if (!survivor[i].inCombat && survivor[i].gun.clip <= survivor[i].gun.clipSize / 2
								&& survivor[i].reloadTime <= TimeSpan.Zero)
							{
								// A reload starts only when the survivor is out of combat and has
								// a gun and ammo. The clip must also be at or below half of
								// clipSize, and no reload may already be counting down, meaning
								// reloadTime is at or below zero.
								survivor[i].reloadTime = TimeSpan.FromSeconds(survivor[i].gun.reloadSpeed);
							}
                        }
                    }
                    // Collision is tested against the 2 by 2 block of cells starting at the cell
                    // that holds colRect's top-left corner. Indices outside the world are skipped,
                    // so each survivor meets at most four cell and divider pairs.
                    for (int x = survivor[i].colRect.X / cellSize; x <= survivor[i].colRect.X / cellSize + 1; x++)
                    {
                        for (int y = survivor[i].colRect.Y / cellSize; y <= survivor[i].colRect.Y / cellSize + 1; y++)
                        {
                            if (x >= 0 && y >= 0 && x < worldWidth && y < worldHeight)
                            {
                                survivor[i].CheckCollision(cell[x, y], divider[x, y]);
                            }
                        }
                    }

                    //Animate
                    PickUpItems(survivor[i]);
                    SpotCells(survivor[i], gameTime);
					if (survivor[i].meleeAttack || survivor[i].meleeTime > TimeSpan.Zero)
					{
						// Melee runs while an attack is requested or while meleeTime is still
						// positive.
						survivorMelee(survivor[i], gameTime);
					}
					if (!survivor[i].meleeAttack && (survivor[i].meleeTime <= TimeSpan.Zero || survivor[i].meleeTime > TimeSpan.FromSeconds(survivor[i].melee.attackTime)))
					{
						// Shooting waits only while meleeAttack is set or meleeTime lies in (0,
						// attackTime]. A meleeTime above attackTime, or at or below zero, lets
						// shoot run in the same frame.
						shoot(survivor[i], gameTime);
					}
                    survivor[i].Animate(gameTime);
                }
                else
                { 
                    //if pc is destroyed then respawn near base 
                    if (survivor[i] == survivor[0])
                    {
                        // Survivor 0 is never marked dead. It is moved to spawnPoint with full HP
                        // and drops its inventory with false as the last argument, whereas other
                        // survivors drop with true.
                        survivor[0].pos.X = spawnPoint.X;
                        survivor[0].pos.Y = spawnPoint.Y;
                        survivor[0].HP = survivor[0].maxHP;
                        DropItems(survivor[i].colRect.X, survivor[i].colRect.Y, survivor[i].inv, false);
                    }
                    else if(survivor[i].HP <= 0 && survivor[i].isAlive)
                    {
                        // Clearing isAlive here makes this branch run once per death. Entries that
                        // are already not alive pass through without change.
                        survivor[i].isAlive = false;
                        DropItems(survivor[i].colRect.X, survivor[i].colRect.Y, survivor[i].inv, true);
                        if (i == pcSurvivor)
                        {
                            // If the controlled survivor dies, control passes to survivor 0.
                            pcSurvivor = 0;
                        }
                        // A squadPosition of -1 skips the search. Otherwise the first squad slot
                        // holding index i is set to -1 and the loop stops.
                        if (survivor[i].squadPosition != -1)
                        {
                            for (int j = 0; j < squad.Length; j++)
                            {
                                if (squad[j] == i)
                                {
                                    squad[j] = -1;
                                    break;
                                }
                            }
                        }
                        // The slot is reused by a fresh Survivor.
                        survivor[i] = new Survivor();
                    }
                }
            }
        }

        /// <summary>
        /// Starts the three-second sleep sequence that Sleep(GameTime) plays out; only sleepTime is
        /// set here.
        /// </summary>
        public void Sleep(int b, GameTime gameTime)
        {
            sleepTime = TimeSpan.FromSeconds(3);
        }

        /// <summary>
        /// Called per frame, it splits the three seconds into thirds: fade to black, hold black
        /// while advancing time, then fade back in. The fades step alpha by 5 per call, so their
        /// speed depends on the frame rate; going from 0 to 255 takes 51 calls.
        /// </summary>
        public void Sleep(GameTime gameTime)
        {
            if (sleepTime > TimeSpan.FromSeconds(2)) 
            {
                // A is a byte, but the test is done in int. At 250 the sum 255 fails the test and
                // A is set to 255 directly instead of wrapping.
                if(transitionDarkness.A + 5 < 255)
                    transitionDarkness.A += 5;
                else
                    transitionDarkness.A = 255;
            }
            else if(sleepTime > TimeSpan.FromSeconds(1))
            {
                // slept makes the middle third act once: it advances the clock by 8 hours and
                // clears isAlive on every zombie. The flag is reset in the final third so the next
                // sleep can fire again.
                if (!slept)
                {
                    ChangeTOD(0, 8, 0, gameTime);
                    slept = true;
                    for (int i = 0; i < zombie.Length; i++)
                    {
                        zombie[i].isAlive = false;
                    }
                }
                transitionDarkness.A = 255;
            }
            else
            {
                // Same guard going down: at A = 5 the test 0 > 0 fails and A is set to 0.
                if (transitionDarkness.A - 5 > 0) 
                    transitionDarkness.A -= 5;
                else
                    transitionDarkness.A = 0;
                slept = false;
            }
            // sleepTime keeps falling below zero, and from then on the final branch holds alpha at
            // 0.
            sleepTime -= gameTime.ElapsedGameTime;
        }

        /// <summary>
        /// Adds m minutes and h hours to inGameTime and sets daytime from its hour of the day.
        /// TimeSpan.Hours runs 0–23, with whole days carried into Days, so 22:00 plus 8 hours gives
        /// Hours 6 and "AM". days changes only by d. elapsedTOD is set to one second before
        /// UpdateTOD runs.
        /// </summary>
        public void ChangeTOD(int d, int h, int m, GameTime gameTime)
        {
            inGameTime += TimeSpan.FromMinutes(m);
            inGameTime += TimeSpan.FromHours(h);
            if (inGameTime.Hours >= 12)
                daytime = "PM";
            else
                daytime = "AM";
            days += d;
            elapsedTOD = TimeSpan.FromSeconds(1);
            UpdateTOD(gameTime);
        }
    }
}
