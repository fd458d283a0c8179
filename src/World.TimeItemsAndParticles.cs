using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Garsato
{
    public partial class World //This is our game world
    {
        /// <summary>
        /// Runs once per frame. Each time enough real time has built up it advances the clock by
        /// one in-game minute, then recomputes the hour display, the darkness and the zombie spawn
        /// settings.
        /// </summary>
        public void UpdateTOD(Microsoft.Xna.Framework.GameTime gameTime) //This updates our time of day and is used to call spawn functions
        {
            elapsedTOD += gameTime.ElapsedGameTime;
            // One in-game minute lasts 1/timeSpeed real seconds. For example, a timeSpeed of 2
            // gives half a second per minute.
            if (elapsedTOD > TimeSpan.FromSeconds(1f * (1 / timeSpeed))) //every time our time of day has passed
            {
                // Resetting to zero throws away any overshoot, so each in-game minute takes at
                // least the threshold plus part of a frame.
                elapsedTOD = TimeSpan.Zero; //set it back
                inGameTime += TimeSpan.FromMinutes(1); //add a minun
                days = inGameTime.Days;
                hours = inGameTime.Hours; //update the hours
                minutes = inGameTime.Minutes; //update the mins

                // This checks the raw minutes before the 12 hour conversion, so exactly one
                // survivor spawns at the top of every in-game hour, day or night.
                if (minutes == 0) //every time the hour is done, we want to spawn a survivor
                {
                    spawnSurvivor();
                    
                }
                // inGameTime.Hours runs 0 to 23, so 15 becomes 3 here. This has to come before the
                // AM/PM switch below.
                if (hours > 12) hours -= 12; //if its over 12, remove 12 for a 12 hour clock
                // Hour 0 (midnight) becomes 12. Without it, the switch below would never fire at
                // midnight.
                if (hours == 0) hours = 12; //if its none we want 12 again
                // This fires at both noon and midnight, so AM/PM flips twice a day. It only works
                // if daytime starts out as "AM" or "PM". Any other value turns into "AM" on the
                // first flip.
                if (hours == 12 && minutes == 0) //if we're full AM or PM, which could have just been turned to the other one above, we switch the daytimes
                {
                    if (daytime == "AM")
                    {
                        daytime = "PM";
                    }
                    else
                    {
                        daytime = "AM";
                    }
                }
                /*To be a 12 hour clock as 15:00 was hard to understand sometimes*/
                if (daytime == "PM")
                {
                    // Evening fade in. The alpha goes up by one per in-game minute from 8:00 PM.
                    if (hours >= 8 && hours < 12) //from 8 at night to the morning
                    {
                        // Examples: 8:00 PM gives 0, 8:30 PM gives 30, 10:30 PM gives 150. The
                        // largest raw value is 11:59 PM, which gives 239. That still fits in a
                        // byte before the cap below.
                        darkness.A = (byte)((((hours - 8) * 60) + (minutes))); //make it darker slowly, from setting at 8 to darker at 9, complete dark at 10
                        // 150 is the darkest the overlay gets, and the morning fade below counts
                        // down from this same value.
                        if (darkness.A > 150) darkness.A = 150; //dont go above the max
                    }
                    else
                    {
                        // Noon through 7:59 PM stays fully lit.
                        darkness.A = 0; //its daytime when noon
                    }
                }
                else if (daytime == "AM")
                {
                    // Morning fade out. The alpha drops by one per in-game minute from 3:00 AM.
                    if (hours >= 3 && hours < 12) //3am to noon
                    {
                        // The subtraction is checked before the cast so a negative result is never
                        // cast to byte. Examples: 3:00 AM gives 150, 4:00 AM gives 90, and from
                        // 5:30 AM on it is 0.
                        if ((150 - (((hours - 3) * 60) + (minutes))) <= 0) darkness.A = 0;
                        else darkness.A = (byte)(150 - (((hours - 3) * 60) + (minutes))); //start having sun again and mke it lighter (as daytime) slowly. by 4am its all light
                    }
                    else
                    {
                        // Covers the 12, 1 and 2 AM hours, which are full dark.
                        darkness.A = 150; //if its not lightning, its dark
                    }
                }

                //How many zombies we allow on screen
                if (darkness.A > 100)
                {
                    // Only deep dark (alpha over 100) counts as night. rand.Next excludes its
                    // upper bound, so the factor is 1 to 4. At an alpha of 150 that gives 1.5, 3,
                    // 4.5 or 6, truncated to 1, 3, 4 or 6.
                    maxZombiesPerSpawn = (int)(((float)darkness.A / 100) * rand.Next(1, 5));
                    // A delay of 10 to 29 seconds, picked fresh every in-game minute.
                    zSpawnTime = TimeSpan.FromSeconds(rand.Next(10, 30)); //spawn time is a little faster at night
                }
                else
                {
                    // Zero, one or two zombies. Zero is possible here, unlike at night.
                    maxZombiesPerSpawn = rand.Next(0, 3);
                    // A delay of 10 to 59 seconds.
                    zSpawnTime = TimeSpan.FromSeconds(rand.Next(10, 60)); //spawn time is a little slower not at night
                }
            }
        }
        /// <summary>
        /// Checks every world item against the survivor's collision rectangle. Stackable items go
        /// first into the shared squad stock, then into a matching personal stack, and otherwise
        /// into the first empty personal slot.
        /// </summary>
        public void PickUpItems(Survivor s) //Picking up items is how you get them
        {
            for (int i = 0; i < item.Length; i++) //for however many items are in the world
            {
                if (item[i].itemType != ItemType.None) //if its real
                {
                    // Items with a negative timeAlive cannot be picked up.
                    if (item[i].timeAlive >= TimeSpan.Zero) //sometimes it isn't
                    {
                        if (s.colRect.Intersects(item[i].pos)) //if the colision rectangle intersects with the item position, item is picked up. It can be different but why bother, there's no reason I can see
                        {
                            bool stacked = false; //set to true once the item has joined a stack
                            // Only survivors with a squad position of zero or more add to the
                            // shared stock.
                            if (s.squadPosition >= 0) //if we're actually a squad (a single mode player is a squad of 1)
                                if ((item[i].itemType == ItemType.Ammo) || ((item[i].itemType == ItemType.Health))) //if we can store it in the universal inventory
                                {
                                    // A match needs both the same type and the same itemID, so
                                    // different ammo kinds never merge.
                                    for (int j = 0; j < sharedItems.Length; j++) //for the length of the inventory array
                                    {
                                        if ((sharedItems[j].itemType == item[i].itemType) && (sharedItems[j].itemID == item[i].itemID)) //if its the same item, we add it to the shared inventory
                                        {
                                            sharedItems[j].quantity += item[i].quantity;
                                            // The world slot is cleared as soon as the quantity is
                                            // moved, so the same item cannot be counted again.
                                            item[i] = new Item();
                                            stacked = true;
                                            break;
                                        }
                                    }
                                }
                            if ((item[i].itemType == ItemType.Ammo) || ((item[i].itemType == ItemType.Health) && (!stacked)))
                            {
                                // The last two inventory slots are held for the equipped gun and
                                // melee weapon (see SetWeapons), so pickups never go into them.
                                for (int j = 0; j < s.inv.Length - 2; j++)
                                {
                                    if ((s.inv[j].itemType == item[i].itemType) && (s.inv[j].itemID == item[i].itemID))
                                    {
                                        s.inv[j].quantity += item[i].quantity;
                                        item[i] = new Item();
                                        stacked = true;
                                        break;
                                    }
                                }
                            }

                            // If no empty slot is found, the item stays in the world and can be
                            // picked up later.
                            if (stacked == false)
                            {
                                for (int j = 0; j < s.inv.Length - 2; j++)
                                {
                                    if (s.inv[j].itemType == ItemType.None)
                                    {
                                        s.inv[j] = item[i];
                                        item[i] = new Item();
                                        break;
                                    }
                                }
                            }
                            // Runs after every item touched, whether or not it was stored.
                            checkAmmo(s); //check if the gun has enough ammo to reload if so
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Copies each non-empty inventory slot into the first free world item slot at (x, y), then
        /// clears that inventory slot. The same array is changed in place and returned.
        /// </summary>
        public Item[] DropItems(int x, int y, Item[] inv, bool equips) //This is when someone dies and the items they're wearing are lost
        {
            int i = 0;
            // When equips is true, the gun and melee slots at the end are dropped as well.
            if (equips) i = inv.Length; else i = inv.Length - 2;
            for (int j = 0; j < i; j++) //for however many items they have
            {
                if (inv[j].itemType != ItemType.None) //if its real
                {
                    // If every world slot is taken, nothing is spawned for this item, but the
                    // inventory slot is still cleared below.
                    for (int k = 0; k < item.Length; k++) //for whatever is in the world
                    {
                        if (item[k].itemType == ItemType.None) //make a new item where they died
                        {
                            item[k] = new Item(inv[j]);
                            item[k].pos.X = x;
                            item[k].pos.Y = y;
                            // A horizontal kick of -3 to 2 and an upward kick of -7 to -4, since Y
                            // grows downward on screen.
                            item[k].velocity.X = rand.Next(-3, 3);
                            item[k].velocity.Y = rand.Next(-7, -3);
                            break;
                        }
                    }
                    inv[j] = new Item();
                }
            }
            return inv;
        }
        /// <summary>
        /// Puts the current clip back into the ammo stock before swapping in the gun and melee
        /// weapon from the last two inventory slots. The order matters: the old gun's clip has to
        /// be read before s.gun is replaced.
        /// </summary>
        public void SetWeapons(Survivor s) //This sets the equipped gun and melee from the inventory, putting the ammo left in the clip back
        {
            bool moved = false;
            int ammoNum = 0;
            if (s.gun != null) //if we have a gun equipped
            {
                if (s.gun.clip > 0) //and theres ammo in the chamber
                {
                    if (s.gun.gunType == GunType.Pistol) //move it to the right ammo inventory slot
                    {
                        // The ammo itemID is the gun type's index: Pistol 0, ARifle 1, Shotgun 2,
                        // Sniper 3. Any other gun type keeps 0.
                        ammoNum = 0;
                    }
                    else if (s.gun.gunType == GunType.ARifle)
                    {
                        ammoNum = 1;
                    }
                    else if (s.gun.gunType == GunType.Shotgun)
                    {
                        ammoNum = 2;
                    }
                    else if (s.gun.gunType == GunType.Sniper)
                    {
                        ammoNum = 3;
                    }
                    for (int i = 0; i < s.inv.Length - 2; i++) //for every slot but melee and weapon
                    {
                        if ((s.inv[i].itemType == ItemType.Ammo) && (s.inv[i].itemID == ammoNum)) //if we have ammo in it, add the rest on it
                        {
                            s.inv[i].quantity += s.gun.clip;
                            moved = true;
                            break;
                        }
                    }
                    // If there is neither a matching stack nor an empty slot, the clip rounds are
                    // not stored anywhere before the gun is replaced.
                    if (moved == false)
                    {
                        for (int i = 0; i < s.inv.Length - 2; i++) //otherwise find a new spot for it (panic reload)
                        {
                            if (s.inv[i].itemType == ItemType.None)
                            {
                                // A new ammo item is built from the ammo template with the clip as
                                // its quantity.
                                s.inv[i] = new Item(ammo[ammoNum], s.gun.clip);
                                break;
                            }
                        }
                    }
                }
            }

            if (s.inv[s.inv.Length - 2].itemType == ItemType.Gun) //if we have a gun equipped
            {
                // Second to last slot: a fresh Gun is built from the gun template for that itemID.
                s.gun = new Gun(gun[s.inv[s.inv.Length - 2].itemID]); //add it to the gun slot
                // The reload timer is cleared before reload, so the new gun does not carry over
                // the old gun's reload progress.
                s.reloadTime = TimeSpan.Zero;
                reload(s); //reload it
            }
            else
            {
                s.gun = null; //else set it to nothing
            }

            checkAmmo(s); //check the ammo

            // Last slot: melee weapons have no clip, so nothing is returned to the inventory.
            if (s.inv[s.inv.Length - 1].itemType == ItemType.Melee) //same thing as gun, but without ammo
            {
                s.melee = new Melee(melee[s.inv[s.inv.Length - 1].itemID]);
            }
            else
            {
                s.melee = null;
            }
        }
        /// <summary>
        /// Moves falling items and checks them against nearby cells. Items that have come to rest
        /// age out instead.
        /// </summary>
        public void DoItems(Microsoft.Xna.Framework.GameTime gameTime) //this needs to be run for every item, its not completely for sure necesisary
        {
            for (int i = 0; i < item.Length; i++)
            {
                if (item[i].itemType != ItemType.None) //only do real items
                {
                    if (!item[i].stopped) //if its stopped, dont bother
                    {
                        item[i].Move(); //basic move them function
                        // The grid columns checked are the item's own and the next one. The rows
                        // checked are one above through one below, a 2 by 3 block of cells.
                        for (int j = item[i].pos.X / cellSize; j <= item[i].pos.X / cellSize + 1; j++)
                        {
                            for (int k = item[i].pos.Y / cellSize - 1; k <= item[i].pos.Y / cellSize + 1; k++)
                            {
                                // Items near the world edge would otherwise index outside cell and
                                // divider.
                                if ((j >= 0) && (k >= 0) && (j < worldWidth) && (k < worldHeight))
                                {
                                    item[i].CheckCollision(cell[j, k], divider[j, k]);
                                }
                            }
                        }
                    }
                    else
                    {
                        // timeAlive only grows while the item is at rest, so moving items never
                        // expire.
                        item[i].timeAlive += gameTime.ElapsedGameTime;
                        // An item resting for 5 minutes of game time is removed.
                        if (item[i].timeAlive >= TimeSpan.FromMinutes(5))
                        {
                            item[i] = new Item(); //after 5 minutes disapear
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Moves live particles and checks them against cells the same way as DoItems. Then it
        /// moves the bullets and kills any that leave the screen or pass their destination.
        /// </summary>
        public void DoParticles(Microsoft.Xna.Framework.GameTime gameTime) //this must be run for every particle and bullet, as it largely handles their moving and things like that
        {
            for (int i = 0; i < particle.Length; i++)
            {
                if (particle[i].isAlive)
                {
                    if (!particle[i].stopped) //if its not stopped, move it as it still has more travel
                    {
                        particle[i].Move();
                        for (int j = particle[i].colRect.X / cellSize; j <= particle[i].colRect.X / cellSize + 1; j++)
                        {
                            for (int k = particle[i].colRect.Y / cellSize - 1; k <= particle[i].colRect.Y / cellSize + 1; k++)
                            {
                                if ((j >= 0) && (k >= 0) && (j < worldWidth) && (k < worldHeight))
                                {
                                    particle[i].CheckCollision(cell[j, k], divider[j, k]);
                                }
                            }
                        }
                    }
                    else //else, keep it floating around a bit and back down to where its going
                    {
                        // Resting particles fade by one alpha step per update. Starting from 255,
                        // that takes about 254 updates, and a particle dies when its alpha would
                        // reach zero.
                        if ((particle[i].color.A - 1) > 0) //this is why we get that sinking and rotting feeling when there is blood on the floor
                        {
                            particle[i].color.A -= 1;
                        }
                        else
                        {
                            // The slot is only flagged as dead, not replaced, so CreateParticles
                            // can reuse it in place.
                            particle[i].isAlive = false; //dead particle just like surviors! this is the faster method of removing particles without disturbing the drawing
                        }
                    }
                }
            }
            //and move the bullets, didn't put in its own method because I needed to do other things
            for (int i = 0; i < bullet.Length; i++)
            {
                if (bullet[i].isAlive)
                {
                    bullet[i].pos.X += bullet[i].velocity.X; //two lines moves the manual vector
                    bullet[i].pos.Y += bullet[i].velocity.Y;
                    bullet[i].rect.X = (int)(bullet[i].pos.X); //this moves its collision rectangle
                    bullet[i].rect.Y = (int)(bullet[i].pos.Y);
                }
                // This looks one step ahead. When the next step would pass the destination, the
                // bullet's rectangle is cut to the distance left, so it does not reach past the
                // target.
                if (( bullet[i].velocity.X > 0 && bullet[i].pos.X + bullet[i].velocity.X > bullet[i].destination.X) || 
                    (bullet[i].velocity.X < 0 && bullet[i].pos.X + bullet[i].velocity.X < bullet[i].destination.X)) //if bullet flies past target
                {
                    bullet[i].rect.Width = (int)(System.Math.Sqrt((bullet[i].pos.X - bullet[i].destination.X) * (bullet[i].pos.X - bullet[i].destination.X) +
                        (bullet[i].pos.Y - bullet[i].destination.Y) * (bullet[i].pos.Y - bullet[i].destination.Y)));
                }


                // This test runs for every bullet, dead or alive, each update.
                if ((!bullet[i].rect.Intersects(screenBounds)) || //if bullet is off screen
                    (bullet[i].velocity.X > 0 && bullet[i].pos.X > bullet[i].destination.X) ||
                    (bullet[i].velocity.X < 0 && bullet[i].pos.X < bullet[i].destination.X)) //or if its flying past the destination
                {
                    bullet[i].isAlive = false; //despawn it
                }
            }
        }
        /// <summary>
        /// Fills the particle ring buffer with debris for a hit on the given material, then plays
        /// the matching sound. Old particles are overwritten whether they are alive or not.
        /// </summary>
        public void CreateParticles(int oriX, int oriY, float veloX, float veloY, Material mat, ParticleSpray spray, int parts) //this makes a particle type, with velocities and number
        {
            switch (mat) //material they're colliding with
            {
                case Material.Flesh: //blood and guts lets go!
                    switch (spray) //spray type from hit or death
                    {
                        case ParticleSpray.Burst: //death, its just massive
                            // A death burst is always 100 particles, whatever parts says.
                            for (int i = 0; i < 100; i++) //lets have 100 of them, i like that
                            {
                                //these are both set to pos and pos + or - own variation, They tried to do it elsewhere but they didn't get position right, this seems to be fine for now
                                particle[particleCount] = new Blood(oriX, oriY, veloX + rand.Next(-10, 10) + (float)rand.NextDouble(), veloY + rand.Next(-10, 10) + (float)rand.NextDouble());
                                particle[particleCount].colRect.Width = rand.Next(2, 7); particle[particleCount].colRect.Height = rand.Next(2, 7);
                                // The index wraps when the next one would reach Length - 1. So
                                // with Length 500, indexes 0 to 498 are used and the last slot is
                                // never written.
                                if ((particleCount + 1) >= particle.Length - 1) particleCount = 0; else particleCount++;
                            }
                            PlaySound(oriX, oriY, "Death");
                            break;
                        case ParticleSpray.Shot: //just a bullet
                            // parts is only used for flesh shots. Every other material uses a
                            // fixed count.
                            for (int i = 0; i < parts; i++) //we pass in how many
                            {
                                // The impact velocity is multiplied by 5. The vertical jitter of
                                // -5 to -1 sends the spray mostly upward.
                                particle[particleCount] = new Blood(oriX, oriY, veloX * 5 + rand.Next(-5, 5) + (float)rand.NextDouble(), veloY * 5 + rand.Next(-5, 0) + (float)rand.NextDouble());
                                particle[particleCount].colRect.Width = rand.Next(2, 7); particle[particleCount].colRect.Height = rand.Next(2, 7);
                                if ((particleCount + 1) >= particle.Length - 1) particleCount = 0; else particleCount++;
                            }
                            PlaySound(oriX, oriY, "Flesh_Hit");
                            break;
                        case ParticleSpray.Spray: //a blood spray, not used
                            break;
                        default:
                            break;
                    }
                    break;
                case Material.Wood: //chips and sawdus
                    switch (spray)
                    {
                        case ParticleSpray.Burst:
                            // Solid materials other than glass burst into 50 particles.
                            for (int i = 0; i < 50; i++)  //50 is an arbritary number
                            {
                                particle[particleCount] = new Solid(oriX, oriY, veloX + rand.Next(-10, 10) + (float)rand.NextDouble(), veloY + rand.Next(-10, 10) + (float)rand.NextDouble());
                                particle[particleCount].colRect.Width = rand.Next(2, 7); particle[particleCount].colRect.Height = rand.Next(2, 7);
                                if ((particleCount + 1) >= particle.Length - 1) particleCount = 0; else particleCount++;
                            }
                            PlaySound(oriX, oriY, "Wood_Hit");
                            break;
                        case ParticleSpray.Shot:
                            for (int i = 0; i < 5; i++)
                            {
                                particle[particleCount] = new Solid(oriX, oriY, veloX * 5 + rand.Next(-5, 5) + (float)rand.NextDouble(), veloY * 5 + rand.Next(-5, 0) + (float)rand.NextDouble());
                                particle[particleCount].colRect.Width = rand.Next(2, 5); particle[particleCount].colRect.Height = rand.Next(2, 5);
                                if ((particleCount + 1) >= particle.Length - 1) particleCount = 0; else particleCount++;
                            }
                            PlaySound(oriX, oriY, "Wood_Hit");
                            break;
                        case ParticleSpray.Spray:
                            break;
                        default:
                            break;
                    }
                    break;
                case Material.Metal: //sparks and dust
                    switch (spray)
                    {
                        case ParticleSpray.Burst:
                            for (int i = 0; i < 50; i++)
                            {
                                particle[particleCount] = new Solid(oriX, oriY, veloX + rand.Next(-10, 10) + (float)rand.NextDouble(), veloY + rand.Next(-10, 10) + (float)rand.NextDouble());
                                particle[particleCount].colRect.Width = rand.Next(2, 8); particle[particleCount].colRect.Height = rand.Next(2, 8);
                                // Grey colour for metal.
                                particle[particleCount].color = new Color(130, 130, 130,255);
                                if ((particleCount + 1) >= particle.Length - 1) particleCount = 0; else particleCount++;
                            }
                            PlaySound(oriX, oriY, "Ground_Hit");
                            break;
                        case ParticleSpray.Shot:
                            for (int i = 0; i < 5; i++)
                            {
                                particle[particleCount] = new Solid(oriX, oriY, veloX * 3 + rand.Next(-5, 5) + (float)rand.NextDouble(), veloY * 3 + rand.Next(-5, 0) + (float)rand.NextDouble());
                                particle[particleCount].colRect.Width = rand.Next(2, 7); particle[particleCount].colRect.Height = rand.Next(2, 7);
                                particle[particleCount].color = new Color(130, 130, 130, 255);
                                if ((particleCount + 1) >= particle.Length - 1) particleCount = 0; else particleCount++;
                            }
                            PlaySound(oriX, oriY, "Ground_Hit");
                            break;
                        case ParticleSpray.Spray:
                            break;
                        default:
                            break;
                    }
                    break;
                case Material.Brick: //dust
                    switch (spray)
                    {
                        case ParticleSpray.Burst:
                            for (int i = 0; i < 50; i++)
                            {
                                particle[particleCount] = new Solid(oriX, oriY, veloX + rand.Next(-10, 10) + (float)rand.NextDouble(), veloY + rand.Next(-10, 10) + (float)rand.NextDouble());
                                particle[particleCount].colRect.Width = rand.Next(2, 7); particle[particleCount].colRect.Height = rand.Next(2, 7);
                                if ((particleCount + 1) >= particle.Length - 1) particleCount = 0; else particleCount++;
                            }
                            PlaySound(oriX, oriY, "Wood_Hit");
                            break;
                        case ParticleSpray.Shot:
                            for (int i = 0; i < 5; i++)
                            {
                                particle[particleCount] = new Solid(oriX, oriY, veloX * 5 + rand.Next(-5, 5) + (float)rand.NextDouble(), veloY * 5 + rand.Next(-5, 0) + (float)rand.NextDouble());
                                particle[particleCount].colRect.Width = rand.Next(2, 5); particle[particleCount].colRect.Height = rand.Next(2, 5);
                                if ((particleCount + 1) >= particle.Length - 1) particleCount = 0; else particleCount++;
                            }
                            PlaySound(oriX, oriY, "Wood_Hit");
                            break;
                        case ParticleSpray.Spray:
                            break;
                        default:
                            break;
                    }
                    break;
                case Material.Concrete: //clouds
                    switch (spray)
                    {
                        case ParticleSpray.Burst:
                            for (int i = 0; i < 50; i++)
                            {
                                particle[particleCount] = new Solid(oriX, oriY, veloX + rand.Next(-10, 10) + (float)rand.NextDouble(), veloY + rand.Next(-10, 10) + (float)rand.NextDouble());
                                particle[particleCount].colRect.Width = rand.Next(2, 8); particle[particleCount].colRect.Height = rand.Next(2, 8);
                                // A lighter grey for concrete.
                                particle[particleCount].color = new Color(200, 200, 200, 255);
                                if ((particleCount + 1) >= particle.Length-1) particleCount = 0; else particleCount++;
                            }
                            PlaySound(oriX, oriY, "Ground_Hit");
                            break;
                        case ParticleSpray.Shot:
                            for (int i = 0; i < 5; i++)
                            {
                                particle[particleCount] = new Solid(oriX, oriY, veloX * 3 + rand.Next(-5, 5) + (float)rand.NextDouble(), veloY * 3 + rand.Next(-5, 0) + (float)rand.NextDouble());
                                particle[particleCount].colRect.Width = rand.Next(2, 7); particle[particleCount].colRect.Height = rand.Next(2, 7);
                                particle[particleCount].color = new Color(200, 200, 200, 255);
                                if ((particleCount + 1) >= particle.Length-1) particleCount = 0; else particleCount++;
                            }
                            PlaySound(oriX, oriY, "Ground_Hit");
                            break;
                        case ParticleSpray.Spray:
                            break;
                        default:
                            break;
                    }
                    break;
                case Material.Ground: //clouds 2
                    switch (spray)
                    {
                        case ParticleSpray.Burst:
                            // Ground has no burst, so nothing is spawned and no sound plays.
                            break;
                        case ParticleSpray.Shot:
                            for (int i = 0; i < 5; i++)
                            {
                                // Unlike the other materials, ground shots add no fractional
                                // jitter, so their velocities are whole numbers plus the scaled
                                // impact velocity.
                                particle[particleCount] = new Solid(oriX, oriY, veloX * 5 + rand.Next(-5, 5), veloY * 5 + rand.Next(-5, 0));
                                particle[particleCount].colRect.Width = rand.Next(2, 5); particle[particleCount].colRect.Height = rand.Next(2, 5);
                                particle[particleCount].color = new Color(120, 60, 30, 255);
                                if ((particleCount + 1) >= particle.Length - 1) particleCount = 0; else particleCount++;
                            }
                            PlaySound(oriX, oriY, "Ground_Hit");
                            break;
                        case ParticleSpray.Spray:
                            break;
                        default:
                            break;
                    }
                    break;
                case Material.Glass: //shards
                    switch (spray)
                    {
                        case ParticleSpray.Burst:
                            for (int i = 0; i < 100; i++)
                            {
                                particle[particleCount] = new Solid(oriX, oriY, veloX + rand.Next(-10, 10) + (float)rand.NextDouble(), veloY + rand.Next(-10, 10) + (float)rand.NextDouble());
                                particle[particleCount].colRect.Width = rand.Next(2, 8); particle[particleCount].colRect.Height = rand.Next(2, 8);
                                // Glass is the only material whose colour is partly transparent
                                // (alpha 120).
                                particle[particleCount].color = new Color(70, 200, 200, 120);
                                if ((particleCount + 1) >= particle.Length - 1) particleCount = 0; else particleCount++;
                            }
                            PlaySound(oriX, oriY, "Ground_Hit");
                            break;
                        case ParticleSpray.Shot:
                            for (int i = 0; i < 5; i++)
                            {
                                particle[particleCount] = new Solid(oriX, oriY, veloX * 3 + rand.Next(-5, 5) + (float)rand.NextDouble(), veloY * 3 + rand.Next(-5, 0) + (float)rand.NextDouble());
                                particle[particleCount].colRect.Width = rand.Next(2, 7); particle[particleCount].colRect.Height = rand.Next(2, 7);
                                particle[particleCount].color = new Color(70, 200, 200, 120);
                                if ((particleCount + 1) >= particle.Length - 1) particleCount = 0; else particleCount++;
                            }
                            PlaySound(oriX, oriY, "Ground_Hit");
                            break;
                        case ParticleSpray.Spray:
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
