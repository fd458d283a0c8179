/*
 * Runs the world's pooled props and containers and the per-frame zombie update, as part of World.
 * CreateProp puts the furniture a cell calls for into a slot of the fixed-size container or prop
 * array. When no slot is free it overwrites the slot with the largest timeAlive, and DoProps is
 * what advances those ages. SpotCells runs only for a rescued survivor: it sweeps a window of
 * cells around them, marks the cells safe, spawns zombies and calls CreateProp the first time a
 * cell is revealed, with closed dividers cutting each sweep short. DoZombies recounts live
 * zombies, retires dead or long-offscreen ones, and moves, collides, runs AI for and animates the
 * rest.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Garsato
{
    public partial class World
    {
        /// <summary>
        /// Places the furniture named by c.cpt at c.pos. The six container types take the first
        /// container slot whose isAlive is false, fill every inv slot through GenRandomItem, call
        /// CheckContents and store the slot index in c.contNum. Every other type except None goes
        /// into the prop array, and its index is stored in c.propNum. When no slot is free, the
        /// slot the scan found with the largest timeAlive is overwritten, so the array length caps
        /// how many can exist at once.
        /// </summary>
        public void CreateProp(Cell c)
        {
            // Running maximum of timeAlive during the scan. Because it starts at zero, a slot only
            // becomes the recycling candidate if its timeAlive is above zero.
            TimeSpan oldest = TimeSpan.Zero;
            // Set once a free slot is taken. If it is still false after the scan, the fallback
            // below overwrites the oldest slot instead.
            bool success = false;
            switch(c.cpt)
            {
                // Boxes are the only container type that pass 20 rather than 0 as GenRandomItem's
                // first argument.
                case PropType.Boxes:
                    for (int i = 0; i < container.Length; i++)
                    {
                        // The first dead slot wins and the loop breaks here. Slots after it are
                        // never compared for age, which does not matter because the fallback is
                        // then skipped.
                        if (container[i].isAlive == false)
                        {
                            container[i] = new Container(c.cpt, new Vector2(c.pos.X, c.pos.Y));

                            for (int j = 0; j < container[i].inv.Length; j++)
                            {
                                container[i].inv[j] = GenRandomItem(20, 100, ItemType.None);
                            }

                            container[i].CheckContents();

                            success = true;
                            c.contNum = i;
                            break;
                        }

                        // oldestCont is a World field, not a local, so its value survives between
                        // calls. If no scanned slot has timeAlive above zero, the fallback reuses
                        // whatever index the field held from earlier.
                        if (container[i].timeAlive > oldest)
                        {
                            oldest = container[i].timeAlive;
                            oldestCont = i;
                        }
                    }
                    // Pool full. For example, with three live containers aged 4 s, 9 s and 2 s,
                    // the scan leaves oldestCont at 1 and that container is replaced, losing its
                    // contents. Any other cell whose contNum is still 1 now points at the new
                    // container.
                    if (!success)
                    {
                        container[oldestCont] = new Container(c.cpt, new Vector2(c.pos.X, c.pos.Y));

                        for (int i = 0; i < container[oldestCont].inv.Length; i++)
                        {
                            container[oldestCont].inv[i] = GenRandomItem(20, 100, ItemType.None);
                        }

                        c.contNum = oldestCont;
                        container[oldestCont].CheckContents();
                    }
                    break;
                // Dresser repeats the Boxes logic but passes 0 as GenRandomItem's first argument,
                // together with ItemType.None.
                case PropType.Dresser:
                    for (int i = 0; i < container.Length; i++)
                    {
                        if (container[i].isAlive == false)
                        {
                            container[i] = new Container(c.cpt, new Vector2(c.pos.X, c.pos.Y));

                            for (int j = 0; j < container[i].inv.Length; j++)
                            {
                                container[i].inv[j] = GenRandomItem(0, 100, ItemType.None);
                            }

                            container[i].CheckContents();

                            c.contNum = i;
                            success = true;
                            break;
                        }

                        if (container[i].timeAlive > oldest)
                        {
                            oldest = container[i].timeAlive;
                            oldestCont = i;
                        }
                    }
                    if (!success)
                    {
                        container[oldestCont] = new Container(c.cpt, new Vector2(c.pos.X, c.pos.Y));

                        for (int i = 0; i < container[oldestCont].inv.Length; i++)
                        {
                            container[oldestCont].inv[i] = GenRandomItem(0, 100, ItemType.None);
                        }

                        c.contNum = oldestCont;
                        container[oldestCont].CheckContents();
                    }
                    break;
                // FilingCabinet is identical to Dresser: same arguments, same free-slot scan, same
                // fallback.
                case PropType.FilingCabinet:
                    for (int i = 0; i < container.Length; i++)
                    {
                        if (container[i].isAlive == false)
                        {
                            container[i] = new Container(c.cpt, new Vector2(c.pos.X, c.pos.Y));

                            for (int j = 0; j < container[i].inv.Length; j++)
                            {
                                container[i].inv[j] = GenRandomItem(0, 100, ItemType.None);
                            }

                            container[i].CheckContents();

                            c.contNum = i;
                            success = true;
                            break;
                        }

                        if (container[i].timeAlive > oldest)
                        {
                            oldest = container[i].timeAlive;
                            oldestCont = i;
                        }
                    }
                    if (!success)
                    {
                        container[oldestCont] = new Container(c.cpt, new Vector2(c.pos.X, c.pos.Y));

                        for (int i = 0; i < container[oldestCont].inv.Length; i++)
                        {
                            container[oldestCont].inv[i] = GenRandomItem(0, 100, ItemType.None);
                        }

                        c.contNum = oldestCont;
                        container[oldestCont].CheckContents();
                    }
                    break;
                // Desk is identical to Dresser as well. In its fallback CheckContents runs before
                // contNum is set, which has no effect on the result.
                case PropType.Desk:
                    for (int i = 0; i < container.Length; i++)
                    {
                        if (container[i].isAlive == false)
                        {
                            container[i] = new Container(c.cpt, new Vector2(c.pos.X, c.pos.Y));

                            for (int j = 0; j < container[i].inv.Length; j++)
                            {
                                container[i].inv[j] = GenRandomItem(0, 100, ItemType.None);
                            }

                            container[i].CheckContents();

                            c.contNum = i;
                            success = true;
                            break;
                        }

                        if (container[i].timeAlive > oldest)
                        {
                            oldest = container[i].timeAlive;
                            oldestCont = i;
                        }
                    }
                    if (!success)
                    {
                        container[oldestCont] = new Container(c.cpt, new Vector2(c.pos.X, c.pos.Y));

                        for (int i = 0; i < container[oldestCont].inv.Length; i++)
                        {
                            container[oldestCont].inv[i] = GenRandomItem(0, 100, ItemType.None);
                        }

                        container[oldestCont].CheckContents();

                        c.contNum = oldestCont;
                    }
                    break;
                // FirstAid differs from the other containers only in passing ItemType.Health to
                // GenRandomItem.
                case PropType.FirstAid:
                    for (int i = 0; i < container.Length; i++)
                    {
                        if (container[i].isAlive == false)
                        {
                            container[i] = new Container(c.cpt, new Vector2(c.pos.X, c.pos.Y));

                            for (int j = 0; j < container[i].inv.Length; j++)
                            {
                                container[i].inv[j] = GenRandomItem(0, 100, ItemType.Health);
                            }

                            container[i].CheckContents();

                            c.contNum = i;
                            success = true;
                            break;
                        }

                        if (container[i].timeAlive > oldest)
                        {
                            oldest = container[i].timeAlive;
                            oldestCont = i;
                        }
                    }
                    if (!success)
                    {
                        container[oldestCont] = new Container(c.cpt, new Vector2(c.pos.X, c.pos.Y));

                        for (int i = 0; i < container[oldestCont].inv.Length; i++)
                        {
                            container[oldestCont].inv[i] = GenRandomItem(0, 100, ItemType.Health);
                        }

                        container[oldestCont].CheckContents();


                        c.contNum = oldestCont;
                    }
                    break;
                // MedCabinet fills its inventory exactly as FirstAid does, with ItemType.Health.
                case PropType.MedCabinet:
                    for (int i = 0; i < container.Length; i++)
                    {
                        if (container[i].isAlive == false)
                        {
                            container[i] = new Container(c.cpt, new Vector2(c.pos.X, c.pos.Y));

                            for (int j = 0; j < container[i].inv.Length; j++)
                            {
                                container[i].inv[j] = GenRandomItem(0, 100, ItemType.Health);
                            }

                            container[i].CheckContents();

                            c.contNum = i;
                            success = true;
                            break;
                        }

                        if (container[i].timeAlive > oldest)
                        {
                            oldest = container[i].timeAlive;
                            oldestCont = i;
                        }
                    }
                    if (!success)
                    {
                        container[oldestCont] = new Container(c.cpt, new Vector2(c.pos.X, c.pos.Y));

                        for (int i = 0; i < container[oldestCont].inv.Length; i++)
                        {
                            container[oldestCont].inv[i] = GenRandomItem(0, 100, ItemType.Health);
                        }

                        container[oldestCont].CheckContents();

                        c.contNum = oldestCont;
                    }
                    break;
                // Non-container types use the separate prop array and its own recycling index.
                // propNum is reset to -1 first, so a PropType.None cell ends with no prop index
                // and nothing is created for it.
                default:
                    c.propNum = -1;
                    if (c.cpt != PropType.None)
                    {
                        for (int i = 0; i < prop.Length; i++)
                        {
                            if (prop[i].isAlive == false)
                            {
                                prop[i] = new Prop(c.cpt, new Vector2(c.pos.X, c.pos.Y));
                                c.propNum = i;
                                success = true;
                                break;
                            }

                            // Same oldest-slot tracking as the container pool, through the
                            // oldestProp field, which also keeps its value between calls.
                            if (prop[i].timeAlive > oldest)
                            {
                                oldest = prop[i].timeAlive;
                                oldestProp = i;
                            }
                        }

                        // A recycled prop gets no contents step; in this method only containers
                        // receive inventories.
                        if (!success)
                        {
                            prop[oldestProp] = new Prop(c.cpt, new Vector2(c.pos.X, c.pos.Y));
                            c.propNum = oldestProp;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Adds the frame's elapsed game time to timeAlive of every live container and prop. These
        /// totals are what CreateProp compares when it picks a slot to recycle, so the
        /// longest-lived object is the one replaced.
        /// </summary>
        public void DoProps(GameTime gameTime)
        {
            for (int i = 0; i < container.Length; i++)
            {
                if (container[i].isAlive) container[i].timeAlive += gameTime.ElapsedGameTime;
            }

            for (int i = 0; i < prop.Length; i++)
            {
                if (prop[i].isAlive) prop[i].timeAlive += gameTime.ElapsedGameTime;
            }
        }

        /// <summary>
        /// Reveals the area around a rescued survivor and does nothing for one who is not rescued.
        /// The survivor's cell is colRect's X and Y divided by cellSize. For each row, from the
        /// survivor's row up four rows and then down four rows, a rightward sweep covers the seven
        /// columns right of the survivor. A leftward sweep covers the survivor's own column and
        /// seven to its left. Each cell the sweeps reach is marked safe, may get zombies through
        /// spawnZombies, gets a prop when it first turns safe, and has its building's securedTime
        /// set to 5 seconds.
        /// </summary>
        public void SpotCells(Survivor s, GameTime gameTime)
        {
            if (s.rescued)
            {
                // Flags the building under colRect's top-left cell as having the survivor inside.
                // When that cell's buildingID is 0, this flags building entry 0, the id the sweeps
                // below treat apart from all others.
                building[cell[s.colRect.X / cellSize, s.colRect.Y / cellSize].buildingID].survInside = true;

                // Tints the highlight green when the highlighted container sits on the survivor's
                // row, in the column of colRect.X + 16 or either neighbouring column. The != -1
                // test keeps the unset value -1 from ever producing a match.
                if ((cell[(s.colRect.X + 16) / cellSize, s.colRect.Y / cellSize].contNum == highlightContainer || cell[(s.colRect.X + 16) / cellSize + 1, s.colRect.Y / cellSize].contNum == highlightContainer || cell[(s.colRect.X + 16) / cellSize - 1, s.colRect.Y / cellSize].contNum == highlightContainer) && highlightContainer != -1) hlObjCol = new Color(0, 50, 0, 50);
                // A highlighted bed is tinted only when the building it stands in is secured and
                // the survivor is not in combat.
                if (cell[(s.colRect.X + 16) / cellSize, s.colRect.Y / cellSize].propNum == highlightProp && highlightProp != -1)
                {
                    if (prop[cell[(s.colRect.X + 16) / cellSize, s.colRect.Y / cellSize].propNum].pType == PropType.Bed && building[cell[(s.colRect.X + 16) / cellSize, s.colRect.Y / cellSize].buildingID].secured && !s.inCombat) hlObjCol = new Color(0, 50, 0, 50);
                }
                // Compares two divider entries with the divider type's == operator: the one at the
                // column of colRect.X + 16 and the one to its right, each against the entry at
                // highlightDivider's coordinates.
                if (divider[(s.colRect.X + 16) / cellSize, s.colRect.Y / cellSize] == divider[(int)highlightDivider.X, (int)highlightDivider.Y] || divider[(s.colRect.X + 16) / cellSize + 1, s.colRect.Y / cellSize] == divider[(int)highlightDivider.X, (int)highlightDivider.Y]) hlObjCol = new Color(0, 50, 0, 50);

                //These variables will be used to determine if the current row/column is blocked or not
                bool blockedV = false;
                // blockedH is raised after a column when the survivor stands inside a building and
                // the divider toward the outdoors on the swept side is open or broken. Once
                // raised, it lets rows other than the survivor's own pass the gate below.
                bool blockedH = false;

                //Here we will set the cells around the survivor to safe.
                for (int row = (s.colRect.Y / cellSize); row >= s.colRect.Y / cellSize - 4; row--) //we start in the middle and go up
                {
                    // Right sweep over columns survivor+1 to survivor+7. For example, with a
                    // cellSize of 32, colRect.X = 100 gives column 3, so this sweep covers columns
                    // 4 to 10 and the left sweep columns 3 down to -4.
                    for (int col = (s.colRect.X) / cellSize + 1; col <= s.colRect.X / cellSize + 7; col++) //we start in the middle and goto the right
                    {
                        // Besides keeping indices inside the grid, this excludes row 0, column 0
                        // and the last column. In the example above, only columns 1 to 3 of the
                        // left sweep pass.
                        if ((row) > 0 && (row) < worldHeight && (col) > 0 && col < worldWidth - 1) //This if will prevent IndexOutOfRange Errors
                        {
                            //This if's purpose is to make sure that the room you are currently in is the only one revealed.
                            if (row == (s.colRect.Y / cellSize) || cell[s.colRect.X / cellSize, s.colRect.Y / cellSize].buildingID == 0 || blockedH)
                            {
                                // The gate above always admits the survivor's own row, admits
                                // every row when the survivor's cell has buildingID 0, and admits
                                // other rows only once blockedH is set. This empty branch skips
                                // the column next to the survivor when blockedH is already set.
                                if (col-1 == s.colRect.X / cellSize && blockedH) {}
                                else//If the current cell has a divider, the search ends until you go through the divider
                                {
                                    // A closed divider, one neither open nor broken, blocks this
                                    // cell. blockedV then stays true, blocking every later cell of
                                    // this sweep too. In the rightward sweep the cell holding the
                                    // divider is itself left unrevealed.
                                    if (!divider[col, row].open && !divider[col, row].broken || blockedV) blockedV = true;
                                    else
                                    {
                                        // Ladders reach another floor only from the survivor's own
                                        // row. ladder reveals and secures the cell above and
                                        // ladderBelow the cell below, spawning zombies there
                                        // unless that cell's building is a SafeHouse.
                                        if (cell[col, row].ladder && row == (s.colRect.Y / cellSize))
                                        {
                                            if(building[cell[col, row - 1].buildingID].bTheme != BuildingTheme.SafeHouse) spawnZombies(s, col, row - 1, gameTime);
                                            cell[col, row - 1].safe = true;
                                        }
                                        else if (cell[col, row].ladderBelow && row == (s.colRect.Y / cellSize))
                                        {
                                            if (building[cell[col, row + 1].buildingID].bTheme != BuildingTheme.SafeHouse) spawnZombies(s, col, row + 1, gameTime);
                                            cell[col, row + 1].safe = true;
                                        }

                                        // Zombies spawn in every revealed cell of a non-SafeHouse
                                        // building. Cells with buildingID 0 are handled instead by
                                        // the separate test after the gate.
                                        if (building[cell[col, row].buildingID].bTheme != BuildingTheme.SafeHouse && cell[col, row].buildingID != 0)
                                        {
                                            spawnZombies(s, col, row, gameTime);
                                        }
                                        // A prop is created only when a cell first turns safe, and
                                        // not if a live container already sits at the cell's pos.
                                        // Reaching the cell again on later calls therefore does
                                        // not duplicate its furniture.
                                        if(!cell[col, row].safe)
                                        {
                                            bool spawnProp = true;

                                            for (int i = 0; i < container.Length; i++)
                                            {
                                                if (container[i].pos == cell[col, row].pos && container[i].isAlive)
                                                {
                                                    spawnProp = false;
                                                    break;
                                                }
                                            }

                                            if (spawnProp) CreateProp(cell[col, row]);

                                        }
                                        // Set after the prop check, so that check still sees the
                                        // cell's earlier state.
                                        cell[col, row].safe = true;

                                        // Every call that reaches a cell resets its building's
                                        // securedTime to 5 seconds, including building entry 0 for
                                        // outdoor cells.
                                        building[cell[col, row].buildingID].securedTime = TimeSpan.FromSeconds(5);
                                    }
                                }
                            }
                            // Cells with buildingID 0 on the survivor's row get spawnZombies
                            // outside the gate and regardless of blockedV, unless building entry 0
                            // is themed SafeHouse.
                            if ((building[cell[col, row].buildingID].bTheme != BuildingTheme.SafeHouse && row == (s.colRect.Y / cellSize)) && cell[col, row].buildingID == 0)
                            {
                                spawnZombies(s, col, row, gameTime);
                            }
                            // Stepping right out of the building crosses divider[survivor column +
                            // 1]. The test depends only on the survivor's position, so once true
                            // it stays true for every remaining column of this sweep.
                            if (cell[s.colRect.X / cellSize, s.colRect.Y / cellSize].buildingID != 0 && cell[s.colRect.X / cellSize+1, s.colRect.Y / cellSize].buildingID == 0 && (divider[s.colRect.X / cellSize + 1, s.colRect.Y / cellSize].open || divider[s.colRect.X / cellSize + 1, s.colRect.Y / cellSize].broken))
                            {
                                blockedH = true;
                            }
                        }
                    }
                    // Both flags are cleared so the leftward sweep starts unblocked.
                    blockedV = false;
                    blockedH = false;

                    // Left sweep, starting on the survivor's own column. That column is handled
                    // only here, never by the rightward sweep.
                    for (int col = (s.colRect.X) / cellSize; col >= s.colRect.X / cellSize - 7; col--) //we start in the middle and goto the left
                    {
                        if ((row) > 0 && (row) < worldHeight && (col) > 0 && col < worldWidth - 1) //This if will prevent IndexOutOfRange Errors
                        {
                            if (row == (s.colRect.Y / cellSize) || cell[s.colRect.X / cellSize, s.colRect.Y / cellSize].buildingID == 0 || blockedH)
                            {
                                // Here the skipped column is the survivor's own, whereas the
                                // rightward sweep skips the first column to its right.
                                if (col == s.colRect.X / cellSize && blockedH) { }
                                else
                                {
                                    // Only the first blocked cell gets the prop, ladder and safe
                                    // steps below. It gets no spawnZombies call and no securedTime
                                    // reset, and every later cell of the sweep is skipped.
                                    // Together with the tests on divider[survivor column + 1] and
                                    // divider[survivor column], this treats divider[col, row] as
                                    // the boundary on the left side of cell col.
                                    if (!divider[col, row].open && !divider[col, row].broken || blockedV)
                                    {
                                        //The cell holding the closed divider is still revealed
                                        if (!blockedV)
                                        {
                                            if (!cell[col, row].safe)
                                            {
                                                bool spawnProp = true;

                                                for (int i = 0; i < container.Length; i++)
                                                {
                                                    if (container[i].pos == cell[col, row].pos && container[i].isAlive)
                                                    {
                                                        spawnProp = false;
                                                        break;
                                                    }
                                                }

                                                if (spawnProp) CreateProp(cell[col, row]);
                                            }

                                            if (cell[col, row].ladder && row == (s.colRect.Y / cellSize))
                                            {
                                                if (building[cell[col, row - 1].buildingID].bTheme != BuildingTheme.SafeHouse) spawnZombies(s, col, row - 1, gameTime);
                                                cell[col, row - 1].safe = true;
                                            }
                                            else if (cell[col, row].ladderBelow && row == (s.colRect.Y / cellSize))
                                            {
                                                if (building[cell[col, row + 1].buildingID].bTheme != BuildingTheme.SafeHouse) spawnZombies(s, col, row + 1, gameTime);
                                                cell[col, row + 1].safe = true;
                                            }

                                            cell[col, row].safe = true;
                                        }
                                        // Raised after the first blocked cell, so the inner block
                                        // above runs at most once per sweep.
                                        blockedV = true;
                                    }
                                    else
                                    {
                                        // Open path of the left sweep, with the same steps in the
                                        // same order as the rightward open path.
                                        if (cell[col, row].ladder && row == (s.colRect.Y / cellSize))
                                        {
                                            if(building[cell[col, row - 1].buildingID].bTheme != BuildingTheme.SafeHouse) spawnZombies(s, col, row - 1, gameTime);
                                            cell[col, row - 1].safe = true;
                                        }
                                        else if (cell[col, row].ladderBelow && row == (s.colRect.Y / cellSize))
                                        {
                                            if (building[cell[col, row + 1].buildingID].bTheme != BuildingTheme.SafeHouse) spawnZombies(s, col, row + 1, gameTime);
                                            cell[col, row + 1].safe = true;
                                        }

                                        if (building[cell[col, row].buildingID].bTheme != BuildingTheme.SafeHouse && cell[col, row].buildingID != 0)
                                        {
                                            spawnZombies(s, col, row, gameTime);
                                        }
                                        if (!cell[col, row].safe)
                                        {
                                            bool spawnProp = true;

                                            for (int i = 0; i < container.Length; i++)
                                            {
                                                if (container[i].pos == cell[col, row].pos && container[i].isAlive)
                                                {
                                                    spawnProp = false;
                                                    break;
                                                }
                                            }

                                            if (spawnProp) CreateProp(cell[col, row]);

                                        }
                                        // As on the right, safe is set only after the prop check
                                        // has read the old value.
                                        cell[col, row].safe = true;

                                        building[cell[col, row].buildingID].securedTime = TimeSpan.FromSeconds(5);
                                    }
                                }
                            }
                            // Outdoor cells on the survivor's row spawn zombies here too, even
                            // past a closed divider.
                            if ((building[cell[col, row].buildingID].bTheme != BuildingTheme.SafeHouse && row == (s.colRect.Y / cellSize)) && cell[col, row].buildingID == 0)
                            {
                                spawnZombies(s, col, row, gameTime);
                            }
                            // Mirror of the rightward test: leaving the building to the left
                            // crosses divider[survivor column], the boundary between the
                            // survivor's column and the one to its left.
                            if (cell[s.colRect.X / cellSize, s.colRect.Y / cellSize].buildingID != 0 && cell[s.colRect.X / cellSize - 1, s.colRect.Y / cellSize].buildingID == 0 && (divider[s.colRect.X / cellSize, s.colRect.Y / cellSize].open || divider[s.colRect.X / cellSize, s.colRect.Y / cellSize].broken))
                            {
                                blockedH = true;
                            }
                        }
                    }

                    // Reset before the next row so a divider met on one row does not block the
                    // next.
                    blockedV = false;
                    blockedH = false;
                }


                // Rows below. The survivor's row is processed again here, so on that row
                // spawnZombies and the ladder steps run twice per call.
                for (int row = (s.colRect.Y / cellSize); row <= s.colRect.Y / cellSize + 4; row++) //we start in the middle and go down
                {
                    // Rightward sweep for the rows below, identical to the one for the rows above.
                    for (int col = (s.colRect.X) / cellSize + 1; col <= s.colRect.X / cellSize + 7; col++) //we start in the middle and goto the right
                    {
                        if ((row) > 0 && (row) < worldHeight && (col) > 0 && col < worldWidth - 1) //This if will prevent IndexOutOfRange Errors
                        {
                            if (row == (s.colRect.Y / cellSize) || cell[s.colRect.X / cellSize, s.colRect.Y / cellSize].buildingID == 0 || blockedH)
                            {
                                if (col-1 == s.colRect.X / cellSize && blockedH) { }
                                else
                                {
                                    // Same closed-divider rule: the divider's cell and everything
                                    // after it on this sweep stay hidden.
                                    if (!divider[col, row].open && !divider[col, row].broken || blockedV) blockedV = true;
                                    else
                                    {
                                        if (cell[col, row].ladder && row == (s.colRect.Y / cellSize))
                                        {
                                            if(building[cell[col, row - 1].buildingID].bTheme != BuildingTheme.SafeHouse) spawnZombies(s, col, row - 1, gameTime);
                                            cell[col, row - 1].safe = true;
                                        }
                                        else if (cell[col, row].ladderBelow && row == (s.colRect.Y / cellSize))
                                        {
                                            if (building[cell[col, row + 1].buildingID].bTheme != BuildingTheme.SafeHouse) spawnZombies(s, col, row + 1, gameTime);
                                            cell[col, row + 1].safe = true;
                                        }

                                        if (building[cell[col, row].buildingID].bTheme != BuildingTheme.SafeHouse && cell[col, row].buildingID != 0)
                                        {
                                            spawnZombies(s, col, row, gameTime);
                                        }
                                        if (!cell[col, row].safe)
                                        {
                                            bool spawnProp = true;

                                            for (int i = 0; i < container.Length; i++)
                                            {
                                                if (container[i].pos == cell[col, row].pos && container[i].isAlive)
                                                {
                                                    spawnProp = false;
                                                    break;
                                                }
                                            }

                                            if (spawnProp) CreateProp(cell[col, row]);

                                        }
                                        cell[col, row].safe = true;

                                        building[cell[col, row].buildingID].securedTime = TimeSpan.FromSeconds(5);
                                    }
                                }
                            }
                            if ((building[cell[col, row].buildingID].bTheme != BuildingTheme.SafeHouse && row == (s.colRect.Y / cellSize)) && cell[col, row].buildingID == 0)
                            {
                                spawnZombies(s, col, row, gameTime);
                            }
                            // Same exit test as the rows above, tied to the survivor's position
                            // and not to the row.
                            if (cell[s.colRect.X / cellSize, s.colRect.Y / cellSize].buildingID != 0 && cell[s.colRect.X / cellSize + 1, s.colRect.Y / cellSize].buildingID == 0 && (divider[s.colRect.X / cellSize + 1, s.colRect.Y / cellSize].open || divider[s.colRect.X / cellSize + 1, s.colRect.Y / cellSize].broken))
                            {
                                blockedH = true;
                            }
                        }
                    }

                    blockedV = false;
                    blockedH = false;

                    // Leftward sweep for the rows below, again starting on the survivor's column.
                    for (int col = (s.colRect.X) / cellSize; col >= s.colRect.X / cellSize - 7; col--) //we start in the middle and goto the left
                    {
                        if ((row) > 0 && (row) < worldHeight && (col) > 0 && col < worldWidth - 1) //This if will prevent IndexOutOfRange Errors
                        {
                            if (row == (s.colRect.Y / cellSize) || cell[s.colRect.X / cellSize, s.colRect.Y / cellSize].buildingID == 0 || blockedH)
                            {
                                if (col == s.colRect.X / cellSize && blockedH) {}
                                else
                                {
                                    // As in the upper rows, the first blocked cell is still
                                    // revealed and the rest of the sweep is cut off.
                                    if (!divider[col, row].open && !divider[col, row].broken || blockedV)
                                    {
                                        //The cell holding the closed divider is still revealed
                                        if (!blockedV)
                                        {
                                            if (!cell[col, row].safe)
                                            {
                                                bool spawnProp = true;

                                                for (int i = 0; i < container.Length; i++)
                                                {
                                                    if (container[i].pos == cell[col, row].pos && container[i].isAlive)
                                                    {
                                                        spawnProp = false;
                                                        break;
                                                    }
                                                }

                                                if (spawnProp) CreateProp(cell[col, row]);
                                            }

                                            if (cell[col, row].ladder && row == (s.colRect.Y / cellSize))
                                            {
                                                if (building[cell[col, row - 1].buildingID].bTheme != BuildingTheme.SafeHouse) spawnZombies(s, col, row - 1, gameTime);
                                                cell[col, row - 1].safe = true;
                                            }
                                            else if (cell[col, row].ladderBelow && row == (s.colRect.Y / cellSize))
                                            {
                                                if (building[cell[col, row + 1].buildingID].bTheme != BuildingTheme.SafeHouse) spawnZombies(s, col, row + 1, gameTime);
                                                cell[col, row + 1].safe = true;
                                            }

                                            cell[col, row].safe = true;
                                        }
                                        blockedV = true;
                                    }
                                    else
                                    {
                                        // Open path, with ladder handling first, then zombies for
                                        // building cells, then the one-time prop, then safe and
                                        // securedTime.
                                        if (cell[col, row].ladder && row == (s.colRect.Y / cellSize))
                                        {
                                            if(building[cell[col, row - 1].buildingID].bTheme != BuildingTheme.SafeHouse) spawnZombies(s, col, row - 1, gameTime);
                                            cell[col, row - 1].safe = true;
                                        }
                                        else if (cell[col, row].ladderBelow && row == (s.colRect.Y / cellSize))
                                        {
                                            if (building[cell[col, row + 1].buildingID].bTheme != BuildingTheme.SafeHouse) spawnZombies(s, col, row + 1, gameTime);
                                            cell[col, row + 1].safe = true;
                                        }

                                        if (building[cell[col, row].buildingID].bTheme != BuildingTheme.SafeHouse && cell[col, row].buildingID != 0)
                                        {
                                            spawnZombies(s, col, row, gameTime);
                                        }
                                        if (!cell[col, row].safe)
                                        {
                                            bool spawnProp = true;

                                            for (int i = 0; i < container.Length; i++)
                                            {
                                                if (container[i].pos == cell[col, row].pos && container[i].isAlive)
                                                {
                                                    spawnProp = false;
                                                    break;
                                                }
                                            }

                                            if (spawnProp) CreateProp(cell[col, row]);

                                        }
                                        cell[col, row].safe = true;

                                        building[cell[col, row].buildingID].securedTime = TimeSpan.FromSeconds(5);
                                    }
                                }
                            }
                            // Outdoor spawning on the survivor's row, duplicated here because that
                            // row is swept in both halves.
                            if ((building[cell[col, row].buildingID].bTheme != BuildingTheme.SafeHouse && row == (s.colRect.Y / cellSize)) && cell[col, row].buildingID == 0)
                            {
                                spawnZombies(s, col, row, gameTime);
                            }
                            // Leftward exit test, identical to the one for the rows above.
                            if (cell[s.colRect.X / cellSize, s.colRect.Y / cellSize].buildingID != 0 && cell[s.colRect.X / cellSize - 1, s.colRect.Y / cellSize].buildingID == 0 && (divider[s.colRect.X / cellSize, s.colRect.Y / cellSize].open || divider[s.colRect.X / cellSize, s.colRect.Y / cellSize].broken))
                            {
                                blockedH = true;
                            }
                        }
                    }

                    blockedV = false;
                    blockedH = false;
                }
            }
        }

        /// <summary>
        /// Per-frame zombie update over the whole zombie array. A dead zombie leaves particles,
        /// drops its inventory and adds to zKills. A living one is either retired for inactivity or
        /// else moved, collided, given AI and animated, in that order.
        /// </summary>
        public void DoZombies(GameTime gameTime)
        {
            // zAlive is recounted from zero each call. A zombie killed during this call is still
            // counted, because the count happens before the HP test.
            zAlive = 0;

            for(int i = 0; i < zombie.Length; i++)
            {
                if (zombie[i].isAlive)
                {
                    zAlive++;
                    if (zombie[i].HP <= 0)
                    {
                        // Flesh particles burst at an offset of 16 and 10 from the body
                        // rectangle's corner, while items drop at the collision rectangle's
                        // corner. Clearing isAlive keeps this zombie out of every later pass, so
                        // the kill is counted once.
                        CreateParticles(zombie[i].bodRect.X + 16, zombie[i].bodRect.Y + 10, 0, 0, Material.Flesh, ParticleSpray.Burst, 0);
                        DropItems(zombie[i].colRect.X, zombie[i].colRect.Y, zombie[i].inv, true);
                        zombie[i].isAlive = false;
                        zKills++;

                    }
                    else
                    {
                        // inactive grows only while colRect lies outside screenBounds and drops to
                        // zero as soon as it overlaps, so only an unbroken stretch off screen
                        // counts. For example, at frames of about 16.7 ms, 30 s is roughly 1800
                        // consecutive off-screen frames.
                        if (!zombie[i].colRect.Intersects(screenBounds)) zombie[i].inactive += gameTime.ElapsedGameTime;
                        else zombie[i].inactive = TimeSpan.Zero;

                        // alertedTime counts down only while alerted is set and is clamped to zero
                        // instead of going negative. alerted itself is not cleared here.
                        if (zombie[i].alerted) zombie[i].alertedTime -= gameTime.ElapsedGameTime;
                        if (zombie[i].alertedTime < TimeSpan.Zero)
                        {
                            zombie[i].alertedTime = TimeSpan.Zero;
                        }
                        // A zombie off screen for over 30 seconds is retired without particles,
                        // drops or a kill count, and the rest of its update is skipped.
                        if (zombie[i].inactive > TimeSpan.FromSeconds(30))
                        {
                            zombie[i].isAlive = false;
                        }
                        else
                        {
                            // Zombies still playing the spawn animation are not moved toward their
                            // destination, but they still get collision, AI and animation.
                            if (zombie[i].anim != Entity.Animation.spawn) MoveTo(zombie[i], new Vector2(zombie[i].destination.X, zombie[i].destination.Y));

                            //The nested for loop checks collision with nearby tiles
                            for (int col = zombie[i].colRect.X / cellSize; col <= zombie[i].colRect.X / cellSize + 1; col++)
                            {
                                // Tests the 2x2 block of cells starting at the cell of colRect's
                                // top-left corner. This runs after MoveTo within the same frame.
                                for (int row = zombie[i].colRect.Y / cellSize; row <= zombie[i].colRect.Y / cellSize + 1; row++)
                                {
                                    //Checks for out of bounds index values
                                    if ((col) >= 0 && (row) >= 0 && (col) < worldWidth && row < worldHeight)
                                    {
                                        //Determine collision with the cell and cell's divider
                                        zombie[i].CheckCollision(cell[col, row], divider[col, row]);
                                    }
                                }
                            }
                            // getEnemyVariables runs first, then Wander only for zombies whose
                            // following is -1, then zombieMelee and finally Animate.
                            getEnemyVariables(zombie[i], gameTime);
                            if (zombie[i].following == -1)
                            {
                                Wander(zombie[i]);
                            }
                            zombieMelee(zombie[i]);
                            zombie[i].Animate(gameTime);
                        }
                    }
                }
            }
        }
    }
}
