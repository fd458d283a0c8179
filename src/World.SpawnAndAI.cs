/*
 * Spawns zombies and extra survivors, rolls random loot, works out what each entity can see, and
 * steers entities across building floors and ladders. spawnZombies fills dead or idle slots of the
 * shared zombie array. getEnemyVariables resets a zombie's inactive time while it is on screen,
 * which keeps visible zombies from having their slots reused. GenRandomItem fills the inventories
 * of newly spawned zombies. The three get...Variables methods overwrite the shared World fields
 * visionRange, ray and rayBounds on every call, then pass a target, a neighbour, a destination
 * point and a nearby divider to the entity's AI, except the player version, which only sets
 * inCombat. MoveTo turns a destination into a direction of -1, 0 or 1 per axis and hands it to
 * Move.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Serialization;

namespace Garsato
{
    public partial class World
    {
        /// <summary>
        /// Runs two independent spawn paths for cell (x, y): an immediate batch inside a qualifying
        /// building cell, and a timed batch on a ground cell. Both read and reroll the shared field
        /// zombiesPerSpawn, so a roll made by one path sets the count for the next spawn on either
        /// path. The Survivor argument is not read here.
        /// </summary>
        public void spawnZombies(Survivor s, int x, int y, GameTime gameTime)
        {
            // The building path needs an unsafe, blocked, non-ground cell that is not in row
            // worldHeight - H - 1 and not in column O - 1 or O + W of the cell's own building. The
            // building is found through the cell's buildingID, so that index must be valid for any
            // cell that reaches the later tests.
            if (!cell[x, y].safe && cell[x, y].blocked && cell[x, y].cellType != CellType.Ground &&
                y != worldHeight - building[cell[x, y].buildingID].H - 1 && x != building[cell[x, y].buildingID].O - 1 && x != building[cell[x, y].buildingID].O + building[cell[x, y].buildingID].W)
            {
                for (int j = 0; j < zombiesPerSpawn; j++)
                {
                    for (int i = 0; i < zombie.Length; i++)
                    {
                        // A slot is reused when its zombie is dead or has been inactive for more
                        // than 10 seconds. The break below means each pass of j fills at most one
                        // slot, so this spawns at most zombiesPerSpawn zombies.
                        if (zombie[i].inactive > TimeSpan.FromSeconds(10) || !zombie[i].isAlive)
                        {
                            // X lands 0 to 99 px into the cell. Y puts the bottom edge at pos.Y +
                            // 120, the same floor line that MoveTo snaps to and that line-of-sight
                            // boxes start from. The height used is the colRect height of the
                            // zombie the slot held before.
                            zombie[i] = new Zombie(cell[x, y].pos.X + rand.Next(0, 100), cell[x, y].pos.Y + 120 - zombie[i].colRect.Height, rand.Next(0, 5), rand.Next(0, 4), 0, false);
                            for (int k = 0; k < zombie[i].inv.Length; k++)
                            {
                                // Each inventory slot gets its own roll. GenRandomItem returns an
                                // empty Item when its roll fails, so most slots can end up empty.
                                zombie[i].inv[k] = GenRandomItem(40, 100, ItemType.None);
                            }
                            zombieCount++;
                            break;
                        }
                    }
                }
                // This rerolls the count used by the next spawn, which falls in
                // 0..maxZombiesPerSpawn-1. A roll of 0 means the next spawn adds nothing.
                zombiesPerSpawn = rand.Next(0, maxZombiesPerSpawn);
            }

            // An unblocked cell makes the ground test below look at the bottom row of the same
            // column. This runs after the building path, which has already used the original y.
            if (!cell[x, y].blocked)
                y = worldHeight - 1;

            if (cell[x, y].cellType == CellType.Ground)
            {
                // spawnTime counts down per ground cell. The batch only fires once the cell's own
                // timer has reached zero or gone below it.
                if (cell[x, y].spawnTime <= TimeSpan.Zero)
                {
                    for (int j = 0; j < zombiesPerSpawn; j++)
                    {
                        for (int i = 0; i < zombie.Length; i++)
                        {
                            if (zombie[i].inactive > TimeSpan.FromSeconds(10) || !zombie[i].isAlive)
                            {
                                // Matches the building path except that the final constructor flag
                                // is true and an alert sound plays at the new zombie's position.
                                zombie[i] = new Zombie(cell[x, y].pos.X + rand.Next(0, 100), cell[x, y].pos.Y + 120 - zombie[i].colRect.Height, rand.Next(0, 5), rand.Next(0, 4), 0, true);
                                PlaySound(zombie[i].colRect.X, zombie[i].colRect.Y, "Alert_Basic1");
                                for (int k = 0; k < zombie[i].inv.Length; k++)
                                {
                                    zombie[i].inv[k] = GenRandomItem(40, 100, ItemType.None);
                                }
                                zombieCount++;
                                break;
                            }
                        }
                    }
                    // Resets the timer to zSpawnTime shifted by -10 to +9 whole seconds. For
                    // example, a zSpawnTime of 30 s gives a next spawn 20 to 39 s away.
                    cell[x, y].spawnTime = zSpawnTime + TimeSpan.FromSeconds(rand.Next(-10, 10));
                    zombiesPerSpawn = rand.Next(0, maxZombiesPerSpawn);
                }
                // The timer drops on every call, including the call that just reset it. A cell
                // therefore counts down only while this method keeps being called for it.
                cell[x, y].spawnTime -= gameTime.ElapsedGameTime;
            }
        }

        /// <summary>
        /// Builds a candidate list from one item table, keeping only entries whose chance lies
        /// between rarityMin and rarityMax inclusive. It picks one candidate at random and keeps it
        /// only if a second random roll passes. Any other outcome returns a new empty Item, as does
        /// any ItemType other than None and Health.
        /// </summary>
        public Item GenRandomItem(int rarityMin, int rarityMax, ItemType tp)
        {
            List<Item> possibleItems = new List<Item>();

            switch (tp)
            {
                case ItemType.None:
                    // i runs from 0 to 99. Values 0 to 50 (51 values) draw from ammo, 51 to 60
                    // (10) from melee, and 61 to 99 (39) from guns. The last test, i <= 100,
                    // always holds.
                    int i = rand.Next(0, 100);
                    if (i <= 50)
                    {
                        for (int j = 0; j < ammo.Length; j++)
                        {
                            if (ammo[j].itemType != ItemType.None)
                            {
                                if (ammo[j].chance >= rarityMin && ammo[j].chance <= rarityMax)
                                {
                                    // Ammo candidates carry a stack of 1 to 25. Melee and gun
                                    // candidates use the single-argument Item constructor.
                                    possibleItems.Add(new Item(ammo[j], rand.Next(1, 26)));
                                }
                            }
                        }
                    }
                    else if (i <= 60)
                    {
                        for (int j = 0; j < melee.Length; j++)
                        {
                            if (melee[j].itemType != ItemType.None)
                            {
                                if (melee[j].chance >= rarityMin && melee[j].chance <= rarityMax)
                                {
                                    possibleItems.Add(new Item(melee[j]));
                                }
                            }
                        }
                    }
                    else if (i <= 100)
                    {
                        for (int j = 0; j < gun.Length; j++)
                        {
                            if (gun[j].itemType != ItemType.None)
                            {
                                if (gun[j].chance >= rarityMin && gun[j].chance <= rarityMax)
                                {
                                    possibleItems.Add(new Item(gun[j]));
                                }
                            }
                        }
                    }
                    if (possibleItems.Count > 0)
                    {
                        int k = rand.Next(0, possibleItems.Count);
                        // p falls in [rarityMin, rarityMax), and the candidate is kept only if p
                        // is at or below its chance. For example, with rarityMin 40 and rarityMax
                        // 100, an item with chance 70 passes about half the time (p from 40 to 70
                        // out of 40 to 100), and an item with chance 100 always passes.
                        double p = rand.Next(rarityMin, rarityMax) + rand.NextDouble();
                        if (p <= possibleItems[k].chance)
                        {
                            return possibleItems[k];
                        }
                        // A failed roll does not try another candidate; it returns an empty Item
                        // at once.
                        return new Item();
                    }
                    break;
                // Uses the same filter and roll as the None case, drawing only from the health
                // table.
                case ItemType.Health:
                    for (int j = 0; j < health.Length; j++)
                    {
                        if (health[j].itemType != ItemType.None)
                        {
                            if (health[j].chance >= rarityMin && health[j].chance <= rarityMax)
                            {
                                possibleItems.Add(new Item(health[j]));
                            }
                        }
                    }
                    if (possibleItems.Count > 0)
                    {
                        int k = rand.Next(0, possibleItems.Count);
                        double p = rand.Next(rarityMin, rarityMax) + rand.NextDouble();
                        if (p <= possibleItems[k].chance)
                        {
                            return possibleItems[k];
                        }
                        return new Item();
                    }
                    break;
            }
            // Reached when the candidate list is empty or tp matches neither case.
            return new Item();
        }

        /// <summary>
        /// Makes three independent tries to place a new survivor in a building two IDs to the left
        /// or right of the building the player-controlled survivor, survivor[pcSurvivor], currently
        /// stands in. Each try uses the player's current cell, so all three aim at the same pair of
        /// neighbours and may fill several free slots.
        /// </summary>
        public void spawnSurvivor()
        {
            for (int i = 0; i < 3; i++)
            {
                // With buildingID above 3 and below building.Length - 3, both ID - 2 (at least 2)
                // and ID + 2 (below building.Length - 1) are valid indexes into building.
                if (cell[(int)survivor[pcSurvivor].pos.X / cellSize, (int)survivor[pcSurvivor].pos.Y / cellSize].buildingID < building.Length - 3 && cell[(int)survivor[pcSurvivor].pos.X / cellSize, (int)survivor[pcSurvivor].pos.Y / cellSize].buildingID != 0
                    && cell[(int)survivor[pcSurvivor].pos.X / cellSize, (int)survivor[pcSurvivor].pos.Y / cellSize].buildingID > 3)
                {
                    // rand.Next(0, 100) <= 25 accepts 26 of the 100 values, so each try succeeds
                    // about 26% of the time.
                    if (rand.Next(0, 100) <= 25)
                    {
                        int buildingID;
                        // A coin flip picks the neighbour two IDs up or two IDs down.
                        if (rand.Next(0, 2) == 0)
                        {
                            buildingID = cell[(int)survivor[pcSurvivor].pos.X / cellSize, (int)survivor[pcSurvivor].pos.Y / cellSize].buildingID + 2;
                        }
                        else
                            buildingID = cell[(int)survivor[pcSurvivor].pos.X / cellSize, (int)survivor[pcSurvivor].pos.Y / cellSize].buildingID - 2;

                        // Picks a column from O to O + W inclusive and centres an entity of
                        // maxWidth inside that column.
                        int bx = rand.Next(building[buildingID].O, building[buildingID].O + building[buildingID].W + 1) * cellSize + cellSize / 2 - Entity.maxWidth / 2;
                        // Picks a row from the building's top row, worldHeight - H - 1, down to
                        // the bottom row, worldHeight - 1, then adds 56 px within that row.
                        int by = rand.Next(worldHeight - building[buildingID].H - 1, worldHeight) * cellSize + 56;
                        int freeSlot = -1;
                        // freeSlot stays -1 when every survivor slot is alive, and nothing spawns.
                        for (int j = 0; j < survivor.Length; j++)
                        {
                            if (!survivor[j].isAlive)
                            {
                                freeSlot = j;
                                break;
                            }
                        }
                        if (freeSlot > 0)
                        {
                            survivor[freeSlot] = new Survivor(bx, by, rand.Next(0, 5), rand.Next(0, 5), rand.Next(0, 2));
                            // The fixed loadout puts gun[0] in the second-to-last slot, melee[1]
                            // in the last slot and 100 rounds of ammo[0] in the first slot. Slot 0
                            // is written after the others, so it is the one that holds the ammo.
                            survivor[freeSlot].inv[survivor[freeSlot].inv.Length - 2] = new Item(gun[0], 1);
                            survivor[freeSlot].inv[survivor[freeSlot].inv.Length - 1] = new Item(melee[1], 1);
                            survivor[freeSlot].inv[0] = new Item(ammo[0], 100);
                            // Runs after the inventory is filled, so SetWeapons sees the new gun
                            // and melee items.
                            SetWeapons(survivor[freeSlot]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Decides whether the player's survivor is in combat. It does this by finding the nearest
        /// living zombie inside the vision box that has an unblocked line of sight. Only inCombat
        /// is written from the result; the chosen zombie itself is not passed on.
        /// </summary>
        public void getPlayerVariables(Survivor s)
        {
            // Centres the shared visionRange box on the survivor horizontally, and vertically on a
            // point 32 px below the top of its collision box.
            visionRange.X = s.colRect.X + Entity.maxWidth / 2 - visionRange.Width / 2;
            visionRange.Y = s.colRect.Y + 32 - visionRange.Height / 2;

            // 2000 caps the distance, so a zombie at 2000 px or more is never chosen, even inside
            // the vision box.
            int min = 2000;

            BoundingBox bb;
            Zombie tgt = null;
            for (int i = 0; i < zombie.Length; i++)
            {
                bool close = false;
                if (zombie[i].isAlive)
                {
                    if (zombie[i].colRect.Intersects(visionRange))
                    {
                        // Measures the distance in whole pixels between sight points at horizontal
                        // centre and 16 px below the top of each box. For example, offsets of 300
                        // and 400 give 500.
                        int distance = (int)Math.Sqrt((s.colRect.X + Entity.maxWidth / 2 - (zombie[i].colRect.X + Entity.maxWidth / 2)) * (s.colRect.X + Entity.maxWidth / 2 - (zombie[i].colRect.X + Entity.maxWidth / 2)) +
                                (s.colRect.Y + 16 - (zombie[i].colRect.Y + 16)) * (s.colRect.Y + 16 - (zombie[i].colRect.Y + 16)));
                        if (distance < min)
                        {
                            Vector2 dir = new Vector2(zombie[i].colRect.X + Entity.maxWidth / 2 - (s.colRect.X + Entity.maxWidth / 2),
                                    zombie[i].colRect.Y + 16 - (s.colRect.Y + 16));
                            dir.Normalize();
                            // The ray's direction is the unit direction scaled by distance, so it
                            // runs from the survivor's sight point to the zombie's sight point.
                            ray = new Ray(new Vector3(s.colRect.X + Entity.maxWidth / 2, s.colRect.Y + 16, 0), new Vector3(dir.X * distance, dir.Y * distance, 0));
                            // rayBounds is the axis-aligned box spanning the two sight points.
                            // Only grid cells under this box are checked for obstacles.
                            if (s.colRect.X + Entity.maxWidth / 2 < zombie[i].colRect.X + Entity.maxWidth / 2)
                            {
                                rayBounds.X = s.colRect.X + Entity.maxWidth / 2;
                                rayBounds.Width = (zombie[i].colRect.X + Entity.maxWidth / 2) - (s.colRect.X + Entity.maxWidth / 2);
                            }
                            else
                            {
                                rayBounds.X = zombie[i].colRect.X + Entity.maxWidth / 2;
                                rayBounds.Width = s.colRect.X + Entity.maxWidth / 2 - zombie[i].colRect.X + Entity.maxWidth / 2;
                            }
                            if (s.colRect.Y + 16 < zombie[i].colRect.Y + 16)
                            {
                                rayBounds.Y = s.colRect.Y + 16;
                                rayBounds.Height = (zombie[i].colRect.Y + 16) - (s.colRect.Y + 16);
                            }
                            else
                            {
                                rayBounds.Y = zombie[i].colRect.Y + 16;
                                rayBounds.Height = s.colRect.Y + 16 - zombie[i].colRect.Y + 16;
                            }
                            // Walks every cell whose index range overlaps rayBounds, converting
                            // pixels to cell indexes by integer division with cellSize.
                            for (int x = rayBounds.X / cellSize; x <= rayBounds.Right / cellSize; x++)
                            {
                                for (int y = rayBounds.Y / cellSize; y <= rayBounds.Bottom / cellSize; y++)
                                {
                                    // The strict x > 0 and y > 0 tests skip column 0 and row 0 as
                                    // well as anything outside the grid.
                                    if (x > 0 && y > 0 && x < worldWidth && y < worldHeight)
                                    {
                                        // In the player version every divider type blocks sight,
                                        // fences included. The survivor and enemy versions skip
                                        // fences.
                                        if (divider[x, y].divType != DivType.None)
                                        {
                                            bb = new BoundingBox(new Vector3(divider[x, y].colRect.X, divider[x, y].colRect.Y, 0), new Vector3(divider[x, y].colRect.X + divider[x, y].colRect.Width, divider[x, y].colRect.Y + divider[x, y].colRect.Height, 0));
                                            float? cast = ray.Intersects(bb);
                                            if (cast != null)
                                            {
                                                // For a positive distance this reduces to cast < 1,
                                                // that is, the obstacle is hit before the ray's full
                                                // length. One such hit marks close, which stops this
                                                // zombie from being chosen.
                                                if ((float)cast * distance < distance)
                                                {
                                                    close = true;
                                                }
                                            }
                                        }

                                        if (cell[x, y].blocked)
                                        {
                                            // A blocked cell only blocks sight in its lower band,
                                            // from pos.Y + 120 down to the bottom of the cell.
                                            bb = new BoundingBox(new Vector3(cell[x, y].pos.X, cell[x, y].pos.Y + 120, 0), new Vector3(cell[x, y].pos.X + cellSize, cell[x, y].pos.Y + cellSize, 0));
                                            float? cast = ray.Intersects(bb);
                                            if (cast != null)
                                            {
                                                if ((float)cast * distance < distance)
                                                {
                                                    close = true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // min shrinks only for zombies that are visible, so an obstructed
                            // nearer zombie does not hide a farther visible one.
                            if (!close)
                            {
                                min = distance;
                                tgt = zombie[i];
                            }
                        }
                    }
                }
            }
            // tgt is used only to set this flag.
            if (tgt != null)
                s.inCombat = true;
            else
                s.inCombat = false;
        }

        /// <summary>
        /// Gathers the AI inputs for a computer-controlled survivor. These are the nearest visible
        /// zombie, the nearest other survivor overlapping it on the same Y, a divider next to it,
        /// and a destination point. It then calls the survivor's AI with them.
        /// </summary>
        public void getSurvivorVariables(Survivor s)
        {
            visionRange.X = s.colRect.X + Entity.maxWidth / 2 - visionRange.Width / 2;
            visionRange.Y = s.colRect.Y + 32 - visionRange.Height / 2;

            int min = 2000;

            BoundingBox bb;
            Zombie tgt = null;
            Survivor ally = null;
            Divider blocker = null;
            for (int i = 0; i < zombie.Length; i++)
            {
                bool close = false;
                if (zombie[i].isAlive)
                {
                    if (zombie[i].colRect.Intersects(visionRange))
                    {
                        int distance = (int)Math.Sqrt((s.colRect.X + Entity.maxWidth / 2 - (zombie[i].colRect.X + Entity.maxWidth / 2)) * (s.colRect.X + Entity.maxWidth / 2 - (zombie[i].colRect.X + Entity.maxWidth / 2)) +
                                (s.colRect.Y + 16 - (zombie[i].colRect.Y + 16)) * (s.colRect.Y + 16 - (zombie[i].colRect.Y + 16)));
                        if (distance < min)
                        {
                            Vector2 dir = new Vector2(zombie[i].colRect.X + Entity.maxWidth / 2 - (s.colRect.X + Entity.maxWidth / 2),
                                    zombie[i].colRect.Y + 16 - (s.colRect.Y + 16));
                            dir.Normalize();
                            ray = new Ray(new Vector3(s.colRect.X + Entity.maxWidth / 2, s.colRect.Y + 16, 0), new Vector3(dir.X * distance, dir.Y * distance, 0));
                            if (s.colRect.X + Entity.maxWidth / 2 < zombie[i].colRect.X + Entity.maxWidth / 2)
                            {
                                rayBounds.X = s.colRect.X + Entity.maxWidth / 2;
                                rayBounds.Width = (zombie[i].colRect.X + Entity.maxWidth / 2) - (s.colRect.X + Entity.maxWidth / 2);
                            }
                            else
                            {
                                rayBounds.X = zombie[i].colRect.X + Entity.maxWidth / 2;
                                rayBounds.Width = s.colRect.X + Entity.maxWidth / 2 - zombie[i].colRect.X + Entity.maxWidth / 2;
                            }
                            if (s.colRect.Y + 16 < zombie[i].colRect.Y + 16)
                            {
                                rayBounds.Y = s.colRect.Y + 16;
                                rayBounds.Height = (zombie[i].colRect.Y + 16) - (s.colRect.Y + 16);
                            }
                            else
                            {
                                rayBounds.Y = zombie[i].colRect.Y + 16;
                                rayBounds.Height = s.colRect.Y + 16 - zombie[i].colRect.Y + 16;
                            }
                            for (int x = rayBounds.X / cellSize; x <= rayBounds.Right / cellSize; x++)
                            {
                                for (int y = rayBounds.Y / cellSize; y <= rayBounds.Bottom / cellSize; y++)
                                {
                                    if (x > 0 && y > 0 && x < worldWidth && y < worldHeight)
                                    {
                                        // Fence dividers are skipped here, so survivors can see
                                        // zombies through fences.
                                        if (divider[x, y].divType != DivType.None && divider[x, y].frameMat != Material.Fence)
                                        {
                                            bb = new BoundingBox(new Vector3(divider[x, y].colRect.X, divider[x, y].colRect.Y, 0), new Vector3(divider[x, y].colRect.X + divider[x, y].colRect.Width, divider[x, y].colRect.Y + divider[x, y].colRect.Height, 0));
                                            float? cast = ray.Intersects(bb);
                                            if (cast != null)
                                            {
                                                if ((float)cast * distance < distance)
                                                {
                                                    close = true;
                                                }
                                            }
                                        }

                                        if (cell[x, y].blocked)
                                        {
                                            bb = new BoundingBox(new Vector3(cell[x, y].pos.X, cell[x, y].pos.Y + 120, 0), new Vector3(cell[x, y].pos.X + cellSize, cell[x, y].pos.Y + cellSize, 0));
                                            float? cast = ray.Intersects(bb);
                                            if (cast != null)
                                            {
                                                if ((float)cast * distance < distance)
                                                {
                                                    close = true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            if (!close)
                            {
                                min = distance;
                                tgt = zombie[i];
                            }
                        }
                    }
                }
            }
            // min is reset so the ally search below measures horizontal gaps, independently of the
            // zombie distances above.
            min = 2000;
            for (int i = 0; i < survivor.Length; i++)
            {
                if (survivor[i] != s)
                {
                    // An ally must be a different survivor whose collision box overlaps this one
                    // and whose top edge sits at exactly the same Y.
                    if (survivor[i].colRect.Intersects(s.colRect))
                    {
                        if (survivor[i].colRect.Y == s.colRect.Y)
                        {
                            if (survivor[i].colRect.X < s.colRect.X)
                            {
                                if (s.colRect.X - survivor[i].colRect.X < min)
                                {
                                    min = s.colRect.X - survivor[i].colRect.X;
                                    ally = survivor[i];
                                }
                            }
                            else if (survivor[i].colRect.X > s.colRect.X)
                            {
                                if (survivor[i].colRect.X - s.colRect.X < min)
                                {
                                    min = survivor[i].colRect.X - s.colRect.X;
                                    ally = survivor[i];
                                }
                            }
                            else
                            {
                                // A survivor at the same X as s is taken at once and ends the
                                // search.
                                ally = survivor[i];
                                break;
                            }
                        }
                    }
                }
            }

            // The right-hand divider, in the next column, counts when the right edge plus half of
            // maxWidth passes its left edge. Otherwise the divider of the current column counts
            // when the left edge minus half of maxWidth is before its right edge. If neither
            // holds, blocker stays null. Both lookups index the next column, so s must not stand
            // in the last column.
            if (s.colRect.Right + Entity.maxWidth / 2 > divider[s.colRect.X / cellSize + 1, s.colRect.Y / cellSize].colRect.X)
            {
                blocker = divider[s.colRect.X / cellSize + 1, s.colRect.Y / cellSize];
            }
            else if (s.colRect.X - Entity.maxWidth / 2 < divider[s.colRect.X / cellSize, s.colRect.Y / cellSize].colRect.Right)
            {
                blocker = divider[s.colRect.X / cellSize, s.colRect.Y / cellSize];
            }

            if (s.inFormation)
            {
                // Formation slots are spaced squadPosition * 50 px to the right of
                // squadOrigin, on the same Y.
                s.AI(tgt, ally, new Vector2(squadOrigin.X + s.squadPosition * 50, squadOrigin.Y), blocker);
            }
            else if (s.following != -1)
            {
                // A follower heads for the top-left corner of the followed survivor's collision
                // box.
                s.AI(tgt, ally, new Vector2(survivor[s.following].colRect.X, survivor[s.following].colRect.Y), blocker);
            }
            else
                s.AI(tgt, ally, Vector2.Zero, blocker);
        }

        /// <summary>
        /// Gathers the AI inputs for zombie s. It picks which survivor to chase or keep chasing,
        /// updates s.following, s.destination and s.alertedTime, finds the nearest other zombie
        /// overlapping it on the same Y, and finds an adjacent divider. It then calls the zombie's
        /// AI.
        /// </summary>
        public void getEnemyVariables(Zombie s, GameTime gameTime)
        {
            visionRange.X = s.colRect.X + Entity.maxWidth / 2 - visionRange.Width / 2;
            visionRange.Y = s.colRect.Y + 32 - visionRange.Height / 2;

            int min = 2000;

            BoundingBox bb;
            Zombie tgt = null;
            Survivor target = null;
            Divider blocker = null;
            for (int i = 0; i < survivor.Length; i++)
            {
                // The alive check sits inside the survivor loop, so a dead zombie changes none of
                // its follow state here. It still reaches the blocker lookup and the AI call at
                // the end.
                if (s.isAlive)
                {
                    if (s.colRect.Intersects(screenBounds))
                    {
                        // Being on screen resets inactive. spawnZombies only reuses a live
                        // zombie's slot once inactive is above 10 s, so on-screen zombies are not
                        // replaced.
                        s.inactive = TimeSpan.Zero;
                    }
                    bool close = false;
                    if (survivor[i].colRect.Intersects(visionRange))
                    {
                        int distance = (int)Math.Sqrt((s.colRect.X + Entity.maxWidth / 2 - (survivor[i].colRect.X + Entity.maxWidth / 2)) * (s.colRect.X + Entity.maxWidth / 2 - (survivor[i].colRect.X + Entity.maxWidth / 2)) +
                                (s.colRect.Y + 16 - (survivor[i].colRect.Y + 16)) * (s.colRect.Y + 16 - (survivor[i].colRect.Y + 16)));
                        if (distance < min)
                        {
                            Vector2 dir = new Vector2(survivor[i].colRect.X + Entity.maxWidth / 2 - (s.colRect.X + Entity.maxWidth / 2),
                                    survivor[i].colRect.Y + 16 - (s.colRect.Y + 16));
                            dir.Normalize();
                            ray = new Ray(new Vector3(s.colRect.X + Entity.maxWidth / 2, s.colRect.Y + 16, 0), new Vector3(dir.X * distance, dir.Y * distance, 0));
                            if (s.colRect.X + Entity.maxWidth / 2 < survivor[i].colRect.X + Entity.maxWidth / 2)
                            {
                                rayBounds.X = s.colRect.X + Entity.maxWidth / 2;
                                rayBounds.Width = (survivor[i].colRect.X + Entity.maxWidth / 2) - (s.colRect.X + Entity.maxWidth / 2);
                            }
                            else
                            {
                                rayBounds.X = survivor[i].colRect.X + Entity.maxWidth / 2;
                                rayBounds.Width = s.colRect.X + Entity.maxWidth / 2 - survivor[i].colRect.X + Entity.maxWidth / 2;
                            }
                            if (s.colRect.Y + 16 < survivor[i].colRect.Y + 16)
                            {
                                rayBounds.Y = s.colRect.Y + 16;
                                rayBounds.Height = (survivor[i].colRect.Y + 16) - (s.colRect.Y + 16);
                            }
                            else
                            {
                                rayBounds.Y = survivor[i].colRect.Y + 16;
                                rayBounds.Height = s.colRect.Y + 16 - survivor[i].colRect.Y + 16;
                            }
                            for (int x = rayBounds.X / cellSize; x <= rayBounds.Right / cellSize; x++)
                            {
                                for (int y = rayBounds.Y / cellSize; y <= rayBounds.Bottom / cellSize; y++)
                                {
                                    if (x > 0 && y > 0 && x < worldWidth && y < worldHeight)
                                    {
                                        // As for survivors, fences do not block a zombie's sight.
                                        if (divider[x, y].divType != DivType.None && divider[x, y].frameMat != Material.Fence)
                                        {
                                            bb = new BoundingBox(new Vector3(divider[x, y].colRect.X, divider[x, y].colRect.Y, 0), new Vector3(divider[x, y].colRect.X + divider[x, y].colRect.Width, divider[x, y].colRect.Y + divider[x, y].colRect.Height, 0));
                                            float? cast = ray.Intersects(bb);
                                            if (cast != null)
                                            {
                                                if ((float)cast * distance < distance)
                                                {
                                                    close = true;
                                                }
                                            }
                                        }

                                        if (cell[x, y].blocked)
                                        {
                                            bb = new BoundingBox(new Vector3(cell[x, y].pos.X, cell[x, y].pos.Y + 120, 0), new Vector3(cell[x, y].pos.X + cellSize, cell[x, y].pos.Y + cellSize, 0));
                                            float? cast = ray.Intersects(bb);
                                            if (cast != null)
                                            {
                                                if ((float)cast * distance < distance)
                                                {
                                                    close = true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // A survivor that fired within the last 0.5 s draws the zombie to its
                            // position and sets alertedTime to 5 s whether or not the line of
                            // sight is clear. This also lowers min, so only nearer survivors are
                            // considered afterwards.
                            if (survivor[i].lastShot < TimeSpan.FromSeconds(0.5))
                            {
                                min = distance;
                                s.destination = survivor[i].pos;
                                s.alertedTime = TimeSpan.FromSeconds(5);
                            }
                            if (!close)
                            {
                                // With a clear line, the zombie locks on when the survivor is in
                                // the direction it faces or within 200 px, and alertedTime is at
                                // least 1 s. For example, a survivor 150 px behind it is still
                                // noticed, while one 300 px behind it is not.
                                if ((s.facingLeft && survivor[i].colRect.X < s.colRect.X || !s.facingLeft && survivor[i].colRect.X > s.colRect.X || distance < 200) && s.alertedTime >= TimeSpan.FromSeconds(1))
                                {
                                    min = distance;
                                    s.following = i;
                                    target = survivor[i];
                                    s.alertedTime = TimeSpan.FromSeconds(5);
                                }
                                // alertedTime grows by the frame time on every clear-sight check,
                                // including right after it was set to 5 s.
                                s.alertedTime += gameTime.ElapsedGameTime;
                            }
                            else
                            {
                                // When sight is blocked, the zombie keeps chasing the survivor it
                                // already follows while alertedTime is positive. Once it is zero
                                // or less, the zombie gives up.
                                if (s.following == i)
                                {
                                    if (s.alertedTime > TimeSpan.Zero)
                                    {
                                        target = survivor[i];
                                    }
                                    else
                                        s.following = -1;
                                }
                            }
                        }
                    }
                    else
                    {
                        // A survivor outside the vision box is dropped if it was the one being
                        // followed.
                        if (s.following == i)
                            s.following = -1;
                    }
                }
            }

            // tgt is the nearest other living zombie overlapping s with the same top Y. One at the
            // same X is taken at once and ends the search.
            min = 2000;
            for (int i = 0; i < zombie.Length; i++)
            {
                if (zombie[i].isAlive)
                {
                    if (zombie[i] != s)
                    {
                        if (zombie[i].colRect.Intersects(s.colRect))
                        {
                            if (zombie[i].colRect.Y == s.colRect.Y)
                            {
                                if (zombie[i].colRect.X < s.colRect.X)
                                {
                                    if (s.colRect.X - zombie[i].colRect.X < min)
                                    {
                                        min = s.colRect.X - zombie[i].colRect.X;
                                        tgt = zombie[i];
                                    }
                                }
                                else if (zombie[i].colRect.X > s.colRect.X)
                                {
                                    if (zombie[i].colRect.X - s.colRect.X < min)
                                    {
                                        min = zombie[i].colRect.X - s.colRect.X;
                                        tgt = zombie[i];
                                    }
                                }
                                else
                                {
                                    tgt = zombie[i];
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // Uses the same adjacent-divider rule as for survivors, with the same need for a next
            // column to exist.
            if (s.colRect.Right + Entity.maxWidth / 2 > divider[s.colRect.X / cellSize + 1, s.colRect.Y / cellSize].colRect.X)
            {
                blocker = divider[s.colRect.X / cellSize + 1, s.colRect.Y / cellSize];
            }
            else if (s.colRect.X - Entity.maxWidth / 2 < divider[s.colRect.X / cellSize, s.colRect.Y / cellSize].colRect.Right)
            {
                blocker = divider[s.colRect.X / cellSize, s.colRect.Y / cellSize];
            }

            // Passes the top-left corner of the followed survivor's box as the destination, or
            // Vector2.Zero when nobody is followed.
            if (s.following != -1)
                s.AI(tgt, target, new Vector2(survivor[s.following].colRect.X, survivor[s.following].colRect.Y), blocker);
            else
                s.AI(tgt, target, Vector2.Zero, blocker);
        }

        /// <summary>
        /// Converts a destination into a step direction for s. It snaps the target to a floor row,
        /// leaves the horizontal component at zero while s is within its leash, and routes vertical
        /// travel through ladders in s's current building. When s belongs to a different building
        /// than its goal, it redirects the target to row 50.
        /// </summary>
        public void MoveTo(Entity s, Vector2 target)
        {
            Vector2 dir = Vector2.Zero;

            // Snaps target.Y to the standing Y in the target's row, with the bottom edge at the
            // row top plus 120. For example, with a cellSize of 128 and a height of 64, a target.Y
            // of 300 becomes 256 - 64 + 120 = 312.
            target.Y = ((int)(target.Y / cellSize) * cellSize) - s.colRect.Height + 120;
            // s moves only when its X is outside target.X ± leash or it is in a different row. For
            // example, with a leash of 30 and a target.X of 400, any X from 370 to 430 in the
            // right row counts as arrived.
            if (s.colRect.X < target.X - s.leash || s.colRect.X > target.X + s.leash ||
                s.colRect.Y / cellSize != (int)(target.Y / cellSize))
            {
                // Ladder searches below only scan columns of the building under s's horizontal
                // centre.
                int buildingDest = cell[(s.colRect.X + Entity.maxWidth / 2) / cellSize, s.colRect.Y / cellSize].buildingID;
                if (!s.inFormation)
                {
                    // Outside a formation, a building that differs from the one at s.destination
                    // sends the target to row 50.
                    if (buildingDest != cell[(int)s.destination.X / cellSize, (int)s.destination.Y / cellSize].buildingID && s.colRect.Y / cellSize < worldHeight)
                    {
                        target.Y = 50f * cellSize;
                    }
                }
                else
                {
                    // In formation, s follows the squad leader survivor[squad[0]]. If the leader
                    // is in another building and not in the bottom row, s heads for row 50 at the
                    // leader's X.
                    if (buildingDest != cell[(survivor[squad[0]].colRect.X + Entity.maxWidth / 2) / cellSize, survivor[squad[0]].colRect.Y / cellSize].buildingID && survivor[squad[0]].colRect.Y / cellSize < worldHeight - 1)
                    {
                        target.Y = 50f * cellSize;
                        target.X = survivor[squad[0]].colRect.X;
                    }
                }
                // The 5 px tolerance stops s from trying to descend when it is only slightly above
                // the target Y.
                if (s.colRect.Y < target.Y - 5)
                {
                    // The loop does not break, so when several cells in the row have ladderBelow,
                    // the rightmost one sets target.X.
                    for (int i = building[buildingDest].O; i < building[buildingDest].W + building[buildingDest].O; i++)
                    {
                        if (cell[i, s.colRect.Y / cellSize].ladderBelow)
                        {
                            target.X = i * cellSize + cellSize / 2 - Entity.maxWidth / 2;
                        }
                    }
                    // Vertical motion starts only within 20 px of the ladder column, or if s is
                    // already on a ladder. Otherwise s walks toward the ladder first.
                    if ((s.colRect.X < target.X + 20 && s.colRect.X > target.X - 20) || s.onLadder)
                    {
                        dir.Y = 1;
                    }
                }
                else if (s.colRect.Y > target.Y)
                {
                    // Climbing uses cells that have a ladder in s's own row, again taking the
                    // rightmost one.
                    for (int i = building[buildingDest].O; i < building[buildingDest].W + building[buildingDest].O; i++)
                    {
                        if (cell[i, s.colRect.Y / cellSize].ladder)
                        {
                            target.X = i * cellSize + cellSize / 2 - Entity.maxWidth / 2;
                        }
                    }
                    if ((s.colRect.X < target.X + 20 && s.colRect.X > target.X - 20) || s.onLadder)
                    {
                        dir.Y = -1;
                    }
                }

                // Horizontal steps are given only on the ground or at exactly the target Y, so s
                // does not drift sideways while on a ladder between floors.
                if (s.colRect.X < target.X)
                {
                    if (s.onGround || s.colRect.Y == target.Y)
                        dir.X = 1;
                }
                else if (s.colRect.X > target.X)
                {
                    if (s.onGround || s.colRect.Y == target.Y)
                        dir.X = -1;
                }
            }
            else
            {
                // Inside the leash and in the right row, only a survivor still on a ladder keeps
                // moving, finishing its climb toward target.Y.
                if (s.onLadder)
                {
                    if (s.colRect.Y < target.Y)
                    {
                        dir.Y = 1;
                    }
                    else if (s.colRect.Y > target.Y)
                    {
                        dir.Y = -1;
                    }
                }
            }
            // A zero vector is passed when no rule applied, and Move is still called.
            s.Move(dir);
        }
    }
}
