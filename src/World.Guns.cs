/*
 * Handles survivor combat and idle movement for the World: wandering targets, mouse highlighting,
 * firing, reloading and ammo counting. Each frame, shoot counts down timers and either advances a
 * reload or, when the fire-rate gate allows, sends the shot to a per-gun routine and uses one
 * round. reload draws ammo first from the survivor's own inventory and then from the shared squad
 * pool, and then calls checkAmmo for every squad member so their totals and noAmmo flags match
 * what is left. The pistol and assault rifle routines cast one randomly spread ray, keep the
 * nearest zombie, divider or blocked cell it crosses, and then apply damage, particles, sound and
 * a bullet trail.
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
        /// Moves an idle entity's destination sideways at random. It only acts once the entity is
        /// on the destination's cell row and within two leashes of it horizontally, and only while
        /// it is not attacking.
        /// </summary>
        public void Wander(Entity s)
        {
            int offset;
            // Row is compared in cell units (pixel Y divided by cellSize), while the X window is
            // in pixels: with leash 20, any X within 40 pixels of destination.X passes.
            if ((s.colRect.Y / cellSize == (int)(s.destination.Y / cellSize) && s.colRect.X >= s.destination.X - s.leash * 2 && s.colRect.X <= s.destination.X + s.leash * 2) && !s.attack)
            {
                //Cell space, pixel space
                if (rand.Next(0, 100) < 1)
                {
                    // Next's upper bound is exclusive, so the step is between -200 and 199 pixels.
                    offset = rand.Next(-200, 200);
                    // On row 49 any step is allowed. On other rows the new X must stay strictly
                    // inside the span of the building that owns the destination cell: from O to
                    // O+W, converted from cells to pixels by cellSize.
                    if ((int)(s.destination.Y / cellSize) == 49 || (s.destination.X + offset > building[cell[(int)(s.destination.X / cellSize), ((int)(s.destination.Y / cellSize))].buildingID].O * cellSize && s.destination.X + offset < (building[cell[(int)(s.destination.X / cellSize), ((int)(s.destination.Y / cellSize))].buildingID].O + building[cell[(int)(s.destination.X / cellSize), ((int)(s.destination.Y / cellSize))].buildingID].W) * cellSize))
                    {
                        s.destination.X += offset;
                        // A wander step uses half of maxSpeed, so it is slower than a normal move.
                        s.speed = s.maxSpeed / 2;
                        // Clamps the new destination to the world. Below one cell it snaps to
                        // cellSize, and past the right edge it goes back to 16 pixels inside the
                        // edge.
                        if (s.destination.X < cellSize)
                        {
                            s.destination.X = cellSize;
                        }
                        else if (s.destination.X > worldWidth * cellSize)
                        {
                            s.destination.X = worldWidth * cellSize - 16;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true for the first live survivor, in array order, whose collision rectangle
        /// overlaps the mouse rectangle. It records that survivor's index in highlightedSurvivor
        /// and sets survHighlight.
        /// </summary>
        public bool survivorHighlight(Rectangle mousePos)
        {
            for (int i = 0; i < survivor.Length; i++)
            {
                if (survivor[i].colRect.Intersects(mousePos) && survivor[i].isAlive)
                {
                    highlightedSurvivor = i;
                    survHighlight = true;
                    return true;

                }
            }
            // If nothing is under the mouse, only the flag is cleared. highlightedSurvivor keeps
            // its last index, so read it only when survHighlight is true.
            survHighlight = false;
            return false;
        }

        /// <summary>
        /// Per-frame weapon update for one survivor. It runs the reload timer, fires when allowed
        /// and refreshes the laser sight. It does nothing if the survivor has no gun.
        /// </summary>
        public void shoot(Survivor s, GameTime gameTime)
        {
            if (s.gun != null)
            {

                // mfFrames counts down by one per call and stops at zero. Each shot sets it back
                // to 5.
                if (s.mfFrames <= 0) s.mfFrames = 0;
                else s.mfFrames--;


                // An empty clip starts the reload timer only when no reload is already running and
                // checkAmmo has not flagged this gun type as having no ammo. Without the noAmmo
                // check, an empty survivor would loop through reloads forever.
                if ((s.gun.clip <= 0 && s.reloadTime <= TimeSpan.Zero) && !s.noAmmo)
                {
                    s.reloadTime = TimeSpan.FromSeconds( s.gun.reloadSpeed);
                }

                // reload is called on the same frame the timer is decremented, so the frame on
                // which the timer reaches zero or below is the one that refills the clip. On
                // earlier frames reload returns without doing anything.
                if (s.reloadTime > TimeSpan.Zero)
                {
                    s.reloadTime -= gameTime.ElapsedGameTime;
                    reload(s);
                }
                else if (s.lastShot >= TimeSpan.FromSeconds(1d / s.gun.fireRate) && s.attack && s.gun.clip > 0)
                {
                    // Reached only when no reload is counting down, attack is set, the clip has a
                    // round, and lastShot is at least 1/fireRate seconds. For example, fireRate 4
                    // needs 0.25 s between shots. A gun type outside these four cases still uses a
                    // round without casting a ray.
                    switch (s.gun.gunType)
                    {
                        case GunType.Pistol:
                            shootPistol(s);
                            break;
                        case GunType.ARifle:
                            shootAssaultRifle(s);
                            break;
                        case GunType.Shotgun:
                            shootShotgun(s);
                            break;
                        case GunType.Sniper:
                            shootSniper(s);
                            break;

                    }
                    // The round, the mfFrames value and the lastShot reset are applied after the
                    // gun routine, whatever it hit.
                    s.mfFrames = 5;
                    s.gun.clip--;

                    s.lastShot = TimeSpan.Zero;



                }
                // The laser is updated every frame the survivor holds a sighted gun, whether or
                // not a shot was fired.
                if (s.gun.laserSight)
                {
                    getLaser(s);
                }
            }
        }

        /// <summary>
        /// Refills the clip once the reload timer has run out. It takes matching ammo from
        /// inventory slots in order, then from sharedItems if rounds are still needed, and then
        /// recounts ammo for the whole squad.
        /// </summary>
        public void reload(Survivor s)
        {
            if (s.reloadTime <= TimeSpan.Zero)
            {
                // clipDiff is the number of rounds still needed. It drops as ammo stacks are used
                // and may go negative while a stack is being split.
                int clipDiff = s.gun.clipSize - s.gun.clip;
                // Ammo itemIDs are 0 pistol, 1 assault rifle, 2 shotgun and 3 sniper, the same
                // mapping checkAmmo uses. Any other gun type keeps -1.
                int ammo = -1;
                switch (s.gun.gunType)
                {
                    case GunType.Pistol:
                        ammo = 0;
                        break;
                    case GunType.ARifle:
                        ammo = 1;
                        break;
                    case GunType.Shotgun:
                        ammo = 2;
                        break;
                    case GunType.Sniper:
                        ammo = 3;
                        break;
                }
                // Example: clipSize 12, clip 2, so 10 rounds are needed. A stack of 6 leaves 4
                // needed, and that slot is replaced with a new Item. A following stack of 20
                // drives clipDiff to -16, so 16 stay in that slot and the loop stops.
                for (int i = 0; i < s.inv.Length; i++)
                {
                    if (s.inv[i].itemType == ItemType.Ammo)
                    {
                        if (s.inv[i].itemID == ammo)
                        {
                            clipDiff -= s.inv[i].quantity;
                            if (clipDiff > 0)
                            {
                                s.inv[i] = new Item();
                            }
                            else if (clipDiff == 0)
                            {
                                s.inv[i] = new Item();
                                break;
                            }
                            else
                            {
                                // A negative clipDiff is the surplus left in the stack. It is
                                // written back, and clipDiff is set to 0 so the clip ends up full.
                                s.inv[i].quantity = -clipDiff;
                                clipDiff = 0;
                                break;
                            }
                        }
                    }
                }
                // The shared pool is used only by survivors with a squad position (0 or more), and
                // only if personal stacks did not cover the need. It uses the same consume, clear
                // or split rule as above.
                if (clipDiff > 0 && s.squadPosition >= 0)
                {
                    for (int i = 0; i < sharedItems.Length; i++)
                    {
                        if (sharedItems[i].itemType == ItemType.Ammo)
                        {
                            if (sharedItems[i].itemID == ammo)
                            {
                                clipDiff -= sharedItems[i].quantity;
                                if (clipDiff > 0)
                                {
                                    sharedItems[i] = new Item();
                                }
                                else if (clipDiff == 0)
                                {
                                    sharedItems[i] = new Item();
                                    break;
                                }
                                else
                                {
                                    sharedItems[i].quantity = -clipDiff;
                                    clipDiff = 0;
                                    break;
                                }
                            }
                        }
                    }
                }
                // Whatever is still needed stays missing. With 3 rounds short of a 12-round clip,
                // the clip holds 9, and with no ammo at all it keeps its previous count.
                s.gun.clip = s.gun.clipSize - clipDiff;
                // Shared stacks may have changed, so every occupied squad slot (anything other
                // than -1) gets its totals recounted, not just the shooter's.
                for (int i = 0; i < squad.Length; i++)
                {
                    if (squad[i] != -1) checkAmmo(survivor[squad[i]]);
                }
            }

        }

        /// <summary>
        /// Rebuilds a survivor's four ammo totals from scratch and sets noAmmo for the gun it
        /// currently holds. shoot reads that flag to decide whether an empty clip may start a
        /// reload.
        /// </summary>
        public void checkAmmo(Survivor s) {
            s.pistolAmmo = 0;
            s.rifleAmmo = 0;
            s.shotgunAmmo = 0;
            s.sniperAmmo = 0;
            // Shared ammo counts only for a survivor who both has a squad position and is rescued.
            // reload draws from the shared pool on squad position alone.
            if(s.squadPosition>=0 && s.rescued){
                for (int i = 0; i < sharedItems.Length; i++)
                {
                    if (sharedItems[i].itemType == ItemType.Ammo)
                    {
                        if (sharedItems[i].itemID == 0)
                        {
                            s.pistolAmmo += sharedItems[i].quantity;
                        }
                        else if (sharedItems[i].itemID == 1)
                        {
                            s.rifleAmmo += sharedItems[i].quantity;
                        }
                        else if (sharedItems[i].itemID == 2)
                        {
                            s.shotgunAmmo += sharedItems[i].quantity;
                        }
                        else if (sharedItems[i].itemID == 3)
                        {
                            s.sniperAmmo += sharedItems[i].quantity;
                        }
                    }
                    
                }
            }
            // Personal inventory always counts, so for a rescued squad member each total is the
            // sum of the shared and personal stacks.
            for (int i = 0; i < s.inv.Length; i++)
            {
                if (s.inv[i].itemType == ItemType.Ammo)
                {
                    if (s.inv[i].itemID == 0)
                    {
                        s.pistolAmmo += s.inv[i].quantity;
                    }
                    else if (s.inv[i].itemID == 1)
                    {
                        s.rifleAmmo += s.inv[i].quantity;
                    }
                    else if (s.inv[i].itemID == 2)
                    {
                        s.shotgunAmmo += s.inv[i].quantity;
                    }
                    else if (s.inv[i].itemID == 3)
                    {
                        s.sniperAmmo += s.inv[i].quantity;
                    }
                }
            }
            // noAmmo reflects only the held gun's type: a pistol holder with rifle rounds but no
            // pistol rounds gets noAmmo = true. Without a gun the flag keeps its previous value.
            if(s.gun != null){
                switch (s.gun.gunType)
                {
                    case GunType.Pistol:
                        if (s.pistolAmmo == 0) s.noAmmo = true; else s.noAmmo = false;
                        break;
                    case GunType.ARifle:
                        if (s.rifleAmmo == 0) s.noAmmo = true; else s.noAmmo = false;
                        break;
                    case GunType.Shotgun:
                        if (s.shotgunAmmo == 0) s.noAmmo = true; else s.noAmmo = false;
                        break;
                    case GunType.Sniper:
                        if (s.sniperAmmo == 0) s.noAmmo = true; else s.noAmmo = false;
                        break;
                }
            }
        }

        /// <summary>
        /// Resolves one pistol shot as a single hitscan ray. It finds the nearest thing the ray
        /// crosses, applies damage and effects for that one thing, and sets laserDistance to the
        /// length of the trail.
        /// </summary>
        public void shootPistol(Survivor s)
        {
            // laserDistance is set to 0 here so that 0 at the end means nothing was hit.
            s.laserDistance = 0;
            // Re-centres visionRange on the survivor: half a width left of colRect.X + 16, and
            // half a height above colRect.Y + 32.
            visionRange.X = s.colRect.X + 16 - visionRange.Width / 2;
            visionRange.Y = s.colRect.Y + 32 - visionRange.Height / 2;
            // minRayDist is the current nearest-hit score. A candidate replaces the stored hit
            // only if its d * targetDistance is strictly smaller, so anything scoring 2000 or more
            // is ignored.
            float minRayDist = 2000;
            int rayDist = 2000;
            BoundingBox targetBox;
            Zombie hitZombie = null;
            Divider hitDivider = null;
            bool hitCell = false;
            Material hitMaterial = Material.None;
            // The aim vector runs from the muzzle point, 16 pixels into colRect on each axis, to
            // the target, and is normalised to unit length.
            Vector2 SightRay = new Vector2(s.target.X - (s.colRect.X + 16), s.target.Y - (s.colRect.Y + 16));
            SightRay.Normalize();

            // Each axis is nudged by a random fraction of accuracy times -1, 0 or 1. With accuracy
            // 0.1 an axis may move by up to ±0.1 or not at all. The vector is then renormalised,
            // so spread changes direction but not length.
            SightRay.X += (float)(rand.NextDouble() * (rand.Next(-1, 2) * s.gun.accuracy));
            SightRay.Y += (float)(rand.NextDouble() * (rand.Next(-1, 2) * s.gun.accuracy));
            SightRay.Normalize();

            // The ray's direction is the unit aim scaled to rayDist, 2000 pixels. The code treats
            // the d returned by Intersects as a fraction of that vector, so d * rayDist gives
            // laserDistance in pixels along SightRay.
            ray = new Ray(new Vector3((s.colRect.X + 16), (s.colRect.Y + 16), 0), new Vector3(SightRay.X * rayDist, SightRay.Y * rayDist, 0));

            // rayHit records which part was struck: 1 for a zombie's head or a divider's colRect,
            // 2 for a zombie's body or a divider's frame.
            int rayHit = 0;
            // rayBounds is the square, rayDist on a side, reaching from the muzzle toward the
            // target's quadrant. Only cells inside it are tested against the ray, so a spread ray
            // that crosses into the other quadrant can pass through walls it does not scan.
            if (s.colRect.X + 16 < s.target.X)
            {
                rayBounds.X = s.colRect.X + 16;
                rayBounds.Width = rayDist;
            }
            else
            {
                rayBounds.X = s.colRect.X + 16 - rayDist;
                rayBounds.Width = rayDist;
            }
            if (s.colRect.Y + 16 < s.target.Y)
            {
                rayBounds.Y = s.colRect.Y + 16;
                rayBounds.Height = rayDist;
            }
            else
            {
                rayBounds.Y = s.colRect.Y + 16 - rayDist;
                rayBounds.Height = rayDist;
            }

            // Every live zombie is tested, not only those inside rayBounds.
            for (int i = 0; i < zombie.Length; i++)
            {
                float? d = null;
                if (zombie[i].isAlive)
                {
                    targetBox = new BoundingBox(new Vector3(zombie[i].colRect.X, zombie[i].colRect.Y, 0), new Vector3(zombie[i].colRect.X + zombie[i].colRect.Width, zombie[i].colRect.Y + zombie[i].colRect.Height, 0));

                    d = ray.Intersects(targetBox);
                    if (d != null)
                    {
                        // The whole collision rectangle acts as a cheap first test. Head and body
                        // are checked only when it is struck and nearer than the current best.
                        if (d * s.targetDistance < minRayDist)
                        {
                            // The head is checked before the body, and each must strictly beat
                            // minRayDist. If the ray crosses both, the body replaces the head only
                            // when its entry point is nearer.
                            targetBox = new BoundingBox(new Vector3(zombie[i].headRect.X, zombie[i].headRect.Y, 0), new Vector3(zombie[i].headRect.X + zombie[i].headRect.Width, zombie[i].headRect.Y + zombie[i].headRect.Height, 0));

                            d = ray.Intersects(targetBox);
                            if (d != null)
                            {
                                if (d * s.targetDistance < minRayDist)
                                {
                                    minRayDist = (float)(d * s.targetDistance);
                                    s.laserDistance = (float)d * rayDist;
                                    rayHit = 1;
                                    hitZombie = zombie[i];
                                    hitMaterial = Material.Flesh;

                                }
                            }

                            // A body hit sets rayHit to 2, which later gives normal damage plus
                            // knockback.
                            targetBox = new BoundingBox(new Vector3(zombie[i].bodRect.X, zombie[i].bodRect.Y, 0), new Vector3(zombie[i].bodRect.X + zombie[i].bodRect.Width, zombie[i].bodRect.Y + zombie[i].bodRect.Height, 0));
                            d = ray.Intersects(targetBox);
                            if (d != null)
                            {
                                if (d * s.targetDistance < minRayDist)
                                {
                                    minRayDist = (float)(d * s.targetDistance);
                                    s.laserDistance = (float)d * rayDist;
                                    rayHit = 2;
                                    hitZombie = zombie[i];
                                    hitMaterial = Material.Flesh;

                                }
                            }
                        }
                    }

                }
            }
            // Cell indices come from integer division of rayBounds by cellSize. Right and Bottom
            // are included, so the scan covers one extra column and row.
            for (int X = rayBounds.X / cellSize; X <= rayBounds.Right / cellSize; X++)
            {
                for (int Y = rayBounds.Y / cellSize; Y <= rayBounds.Bottom / cellSize; Y++)
                {
                    // Column 0 and row 0 are never tested, and indices at or beyond worldWidth or
                    // worldHeight are skipped.
                    if (X > 0 && Y > 0 && X < worldWidth && Y < worldHeight)
                    {
                        // Dividers with a Fence frame are never tested, so the ray passes through
                        // them. A divider's colRect hit uses divMat.
                        if (divider[X, Y].divType != DivType.None && divider[X, Y].frameMat != Material.Fence)
                        {
                            targetBox = new BoundingBox(new Vector3(divider[X, Y].colRect.X, divider[X, Y].colRect.Y, 0), new Vector3(divider[X, Y].colRect.X + divider[X, Y].colRect.Width, divider[X, Y].colRect.Y + divider[X, Y].colRect.Height, 0));
                            float? d = ray.Intersects(targetBox);
                            if (d != null)
                            if (d * s.targetDistance < minRayDist)
                            {
                                minRayDist = (float)(d * s.targetDistance);
                                s.laserDistance = (float)d * rayDist;
                                hitDivider = divider[X, Y];
                                hitZombie = null;
                                hitMaterial = hitDivider.divMat;
                                rayHit = 1;
                            }
                            d = null;

                            // The frame is tested as a fixed 16×32 box at the divider's position,
                            // and a hit there uses frameMat.
                            targetBox = new BoundingBox(new Vector3(divider[X, Y].pos.X, divider[X, Y].pos.Y, 0), new Vector3(divider[X, Y].pos.X + 16, divider[X, Y].pos.Y + 32, 0));
                            d = ray.Intersects(targetBox);
                            if (d != null)
                            {
                                if (d * s.targetDistance < minRayDist)
                                {
                                    minRayDist = (float)(d * s.targetDistance);
                                    s.laserDistance = (float)d * rayDist;
                                    hitDivider = divider[X, Y];
                                    hitZombie = null;
                                    hitMaterial = hitDivider.frameMat;
                                    rayHit = 2;
                                }
                            }
                        }
                        // A blocked cell hit clears any zombie or divider recorded earlier,
                        // because it is now the nearest. A divider found nearer in a later cell
                        // sets hitDivider again without clearing hitCell, which is why the checks
                        // below test the divider before the cell.
                        if (cell[X, Y].blocked)
                        {
                            // Only the part of the cell from 120 pixels below its top down to its
                            // bottom edge can be hit.
                            targetBox = new BoundingBox(new Vector3(cell[X, Y].pos.X, cell[X, Y].pos.Y + 120, 0), new Vector3(cell[X, Y].pos.X + cellSize, cell[X, Y].pos.Y + cellSize, 0));
                            float? d = ray.Intersects(targetBox);
                            if (d != null)
                            {
                                if (d * s.targetDistance < minRayDist)
                                {
                                    minRayDist = (float)(d * s.targetDistance);
                                    s.laserDistance = (float)d * rayDist;
                                    hitZombie = null;
                                    hitDivider = null;
                                    hitMaterial = cell[X, Y].cellMat;
                                    hitCell = true;
                                }
                            }

                        }
                    }



                }
            }

            // Exactly one outcome applies, for the nearest object stored. Zombie damage also needs
            // attack to be set, while divider and cell effects do not.
            if (hitZombie != null)
            {
                if (s.attack)
                {
                    // A head hit deals triple damage and sprays particles forward at a third of
                    // the knockback, but it does not change the zombie's velocity.
                    if (rayHit == 1)
                    {
                        hitZombie.Hit(s.gun.damage *3, s);
                        CreateParticles((s.colRect.X + 16 + (int)(SightRay.X * s.laserDistance)), (s.colRect.Y + 16 + (int)(SightRay.Y * s.laserDistance)), (SightRay.X * (s.gun.knockback/3)), (SightRay.Y * (s.gun.knockback/3)), hitMaterial, ParticleSpray.Shot, s.gun.damage);
                    }
                    else if (rayHit == 2)
                    {
                        // A body hit deals normal damage and sets the zombie's velocity along the
                        // ray, scaled by knockback.
                        hitZombie.Hit(s.gun.damage, s);
                        hitZombie.velocity = SightRay * s.gun.knockback;
                        CreateParticles((s.colRect.X + 16 + (int)(SightRay.X * s.laserDistance)), (s.colRect.Y + 16 + (int)(SightRay.Y * s.laserDistance)), (SightRay.X * (s.gun.knockback / 3)), (SightRay.Y * (s.gun.knockback / 3)), hitMaterial, ParticleSpray.Shot, s.gun.damage);
                    }
                }
            }
            else if (hitDivider != null)
            {
                // A hit on a divider's colRect damages the divider. Glass sprays forward along the
                // ray, and other materials spray back along -SightRay.
                if (rayHit == 1)
                {
                    if (hitMaterial == Material.Glass)
                    {
                        CreateParticles((s.colRect.X + 16 + (int)(SightRay.X * s.laserDistance)), (s.colRect.Y + 16 + (int)(SightRay.Y * s.laserDistance)), (SightRay.X * (s.gun.knockback / 3)), (SightRay.Y * (s.gun.knockback / 3)), hitMaterial, ParticleSpray.Shot, s.gun.damage);
                    }
                    else
                    {
                        CreateParticles((s.colRect.X + 16 + (int)(SightRay.X * s.laserDistance)), (s.colRect.Y + 16 + (int)(SightRay.Y * s.laserDistance)), -SightRay.X, -SightRay.Y, hitMaterial, ParticleSpray.Shot, s.gun.damage);
                    }
                    // When Damage returns true, a burst is also spawned at the centre of the
                    // divider's pos rectangle.
                    if (hitDivider.Damage(s.gun.damage))
                    {
                        CreateParticles(hitDivider.pos.X + hitDivider.pos.Width / 2, hitDivider.pos.Y + hitDivider.pos.Height / 2, 0, 0, hitMaterial, ParticleSpray.Burst, 0);
                    }
                }
                else if (rayHit == 2)
                {
                    // A frame hit makes only particles and leaves the divider undamaged.
                    CreateParticles((s.colRect.X + 16 + (int)(SightRay.X * s.laserDistance)), (s.colRect.Y + 16 + (int)(SightRay.Y * s.laserDistance)), -SightRay.X, -SightRay.Y, hitMaterial, ParticleSpray.Shot, s.gun.damage);
                }
            }
            else if (hitCell)
            {
                // A wall cell takes no damage and only sprays particles back along -SightRay.
                CreateParticles((s.colRect.X + 16 + (int)(SightRay.X * s.laserDistance)), (s.colRect.Y + 16 + (int)(SightRay.Y * s.laserDistance)), -SightRay.X, -SightRay.Y, hitMaterial, ParticleSpray.Shot, s.gun.damage);
            }
            // On a miss the trail and laser run the full 2000 pixels.
            if (s.laserDistance == 0)
            {
                s.laserDistance = rayDist;
            }
            // The sound and the bullet trail run only for a real attack. The trail goes from the
            // muzzle to the impact point, or to full range on a miss.
            if (s.attack)
            {
                PlaySound(s.colRect.X, s.colRect.Y, "shot");
                genBullet(new Vector2(s.colRect.X + 16, s.colRect.Y + 16), new Vector2((s.colRect.X + 16 + (float)(SightRay.X * s.laserDistance)), (s.colRect.Y + 16 + (float)(SightRay.Y * s.laserDistance))));
            }
            // Clearing attack means a pistol fires once per attack request: shoot's gate needs
            // attack set again before the next shot.
            s.attack = false;
        }

        /// <summary>
        /// Same ray resolution as shootPistol, with two differences: head shots deal double damage,
        /// and attack is left set after the shot.
        /// </summary>
        public void shootAssaultRifle(Survivor s)
        {
            s.laserDistance = 0;
            visionRange.X = s.colRect.X + 16 - visionRange.Width / 2;
            visionRange.Y = s.colRect.Y + 32 - visionRange.Height / 2;
            // Hit ordering uses the same strict d * targetDistance score against a starting value
            // of 2000.
            float minRayDist = 2000;
            int rayDist = 2000;
            BoundingBox targetBox;
            Zombie hitZombie = null;
            Divider hitDivider = null;
            bool hitCell = false;
            Material hitMaterial = Material.None;
            Vector2 SightRay = new Vector2(s.target.X - (s.colRect.X + 16), s.target.Y - (s.colRect.Y + 16));
            SightRay.Normalize();

            // Spread works as in the pistol routine: each axis gets a random fraction of accuracy
            // times -1, 0 or 1, and the vector is then renormalised.
            SightRay.X += (float)(rand.NextDouble() * (rand.Next(-1, 2) * s.gun.accuracy));
            SightRay.Y += (float)(rand.NextDouble() * (rand.Next(-1, 2) * s.gun.accuracy));
            SightRay.Normalize();

            ray = new Ray(new Vector3((s.colRect.X + 16), (s.colRect.Y + 16), 0), new Vector3(SightRay.X * rayDist, SightRay.Y * rayDist, 0));

            int rayHit = 0;
            // As in the pistol routine, only cells in the rayDist square toward the target's
            // quadrant are scanned for dividers and walls.
            if (s.colRect.X + 16 < s.target.X)
            {
                rayBounds.X = s.colRect.X + 16;
                rayBounds.Width = rayDist;
            }
            else
            {
                rayBounds.X = s.colRect.X + 16 - rayDist;
                rayBounds.Width = rayDist;
            }
            if (s.colRect.Y + 16 < s.target.Y)
            {
                rayBounds.Y = s.colRect.Y + 16;
                rayBounds.Height = rayDist;
            }
            else
            {
                rayBounds.Y = s.colRect.Y + 16 - rayDist;
                rayBounds.Height = rayDist;
            }

            // All live zombies are tested: first the collision rectangle, then head and body for
            // the nearer hit.
            for (int i = 0; i < zombie.Length; i++)
            {
                float? d = null;
                if (zombie[i].isAlive)
                {
                    targetBox = new BoundingBox(new Vector3(zombie[i].colRect.X, zombie[i].colRect.Y, 0), new Vector3(zombie[i].colRect.X + zombie[i].colRect.Width, zombie[i].colRect.Y + zombie[i].colRect.Height, 0));

                    d = ray.Intersects(targetBox);
                    if (d != null)
                    {
                        if (d * s.targetDistance < minRayDist)
                        {
                            targetBox = new BoundingBox(new Vector3(zombie[i].headRect.X, zombie[i].headRect.Y, 0), new Vector3(zombie[i].headRect.X + zombie[i].headRect.Width, zombie[i].headRect.Y + zombie[i].headRect.Height, 0));

                            d = ray.Intersects(targetBox);
                            if (d != null)
                            {
                                if (d * s.targetDistance < minRayDist)
                                {
                                    minRayDist = (float)(d * s.targetDistance);
                                    s.laserDistance = (float)d * rayDist;
                                    rayHit = 1;
                                    hitZombie = zombie[i];
                                    hitMaterial = Material.Flesh;

                                }
                            }

                            targetBox = new BoundingBox(new Vector3(zombie[i].bodRect.X, zombie[i].bodRect.Y, 0), new Vector3(zombie[i].bodRect.X + zombie[i].bodRect.Width, zombie[i].bodRect.Y + zombie[i].bodRect.Height, 0));
                            d = ray.Intersects(targetBox);
                            if (d != null)
                            {
                                if (d * s.targetDistance < minRayDist)
                                {
                                    minRayDist = (float)(d * s.targetDistance);
                                    s.laserDistance = (float)d * rayDist;
                                    rayHit = 2;
                                    hitZombie = zombie[i];
                                    hitMaterial = Material.Flesh;

                                }
                            }
                        }
                    }

                }
            }
            // The cell scan includes the Right and Bottom indices and skips column 0 and row 0.
            for (int X = rayBounds.X / cellSize; X <= rayBounds.Right / cellSize; X++)
            {
                for (int Y = rayBounds.Y / cellSize; Y <= rayBounds.Bottom / cellSize; Y++)
                {
                    if (X > 0 && Y > 0 && X < worldWidth && Y < worldHeight)
                    {
                        if (divider[X, Y].divType != DivType.None && divider[X, Y].frameMat != Material.Fence)
                        {
                            targetBox = new BoundingBox(new Vector3(divider[X, Y].colRect.X, divider[X, Y].colRect.Y, 0), new Vector3(divider[X, Y].colRect.X + divider[X, Y].colRect.Width, divider[X, Y].colRect.Y + divider[X, Y].colRect.Height, 0));
                            float? d = ray.Intersects(targetBox);
                            if (d != null)
                            if (d * s.targetDistance < minRayDist)
                            {
                                minRayDist = (float)(d * s.targetDistance);
                                s.laserDistance = (float)d * rayDist;
                                hitDivider = divider[X, Y];
                                hitZombie = null;
                                hitMaterial = hitDivider.divMat;
                                rayHit = 1;
                            }
                            d = null;

                            targetBox = new BoundingBox(new Vector3(divider[X, Y].pos.X, divider[X, Y].pos.Y, 0), new Vector3(divider[X, Y].pos.X + 16, divider[X, Y].pos.Y + 32, 0));
                            d = ray.Intersects(targetBox);
                            if (d != null)
                            {
                                if (d * s.targetDistance < minRayDist)
                                {
                                    minRayDist = (float)(d * s.targetDistance);
                                    s.laserDistance = (float)d * rayDist;
                                    hitDivider = divider[X, Y];
                                    hitZombie = null;
                                    hitMaterial = hitDivider.frameMat;
                                    rayHit = 2;
                                }
                            }
                        }
                        // A blocked cell hit clears earlier zombie and divider picks, and only the
                        // lower band of the cell, from 120 pixels down, can be struck.
                        if (cell[X, Y].blocked)
                        {
                            targetBox = new BoundingBox(new Vector3(cell[X, Y].pos.X, cell[X, Y].pos.Y + 120, 0), new Vector3(cell[X, Y].pos.X + cellSize, cell[X, Y].pos.Y + cellSize, 0));
                            float? d = ray.Intersects(targetBox);
                            if (d != null)
                            {
                                if (d * s.targetDistance < minRayDist)
                                {
                                    minRayDist = (float)(d * s.targetDistance);
                                    s.laserDistance = (float)d * rayDist;
                                    hitZombie = null;
                                    hitDivider = null;
                                    hitMaterial = cell[X, Y].cellMat;
                                    hitCell = true;
                                }
                            }

                        }
                    }



                }
            }

            // Zombie damage needs attack to be set. Divider and wall effects below apply either
            // way.
            if (hitZombie != null)
            {
                if (s.attack)
                {
                    if (rayHit == 1)
                    {
                        // A rifle head shot deals double damage, against triple for the pistol,
                        // and still applies no knockback.
                        hitZombie.Hit(s.gun.damage *2, s);
                        CreateParticles((s.colRect.X + 16 + (int)(SightRay.X * s.laserDistance)), (s.colRect.Y + 16 + (int)(SightRay.Y * s.laserDistance)), (SightRay.X * (s.gun.knockback/3)), (SightRay.Y * (s.gun.knockback/3)), hitMaterial, ParticleSpray.Shot, s.gun.damage);
                    }
                    else if (rayHit == 2)
                    {
                        hitZombie.Hit(s.gun.damage, s);
                        hitZombie.velocity = SightRay * s.gun.knockback;
                        CreateParticles((s.colRect.X + 16 + (int)(SightRay.X * s.laserDistance)), (s.colRect.Y + 16 + (int)(SightRay.Y * s.laserDistance)), (SightRay.X * (s.gun.knockback / 3)), (SightRay.Y * (s.gun.knockback / 3)), hitMaterial, ParticleSpray.Shot, s.gun.damage);
                    }
                }
            }
            else if (hitDivider != null)
            {
                if (rayHit == 1)
                {
                    if (hitMaterial == Material.Glass)
                    {
                        CreateParticles((s.colRect.X + 16 + (int)(SightRay.X * s.laserDistance)), (s.colRect.Y + 16 + (int)(SightRay.Y * s.laserDistance)), (SightRay.X * (s.gun.knockback / 3)), (SightRay.Y * (s.gun.knockback / 3)), hitMaterial, ParticleSpray.Shot, s.gun.damage);
                    }
                    else
                    {
                        CreateParticles((s.colRect.X + 16 + (int)(SightRay.X * s.laserDistance)), (s.colRect.Y + 16 + (int)(SightRay.Y * s.laserDistance)), -SightRay.X, -SightRay.Y, hitMaterial, ParticleSpray.Shot, s.gun.damage);
                    }
                    if (hitDivider.Damage(s.gun.damage))
                    {
                        CreateParticles(hitDivider.pos.X + hitDivider.pos.Width / 2, hitDivider.pos.Y + hitDivider.pos.Height / 2, 0, 0, hitMaterial, ParticleSpray.Burst, 0);
                    }
                }
                else if (rayHit == 2)
                {
                    CreateParticles((s.colRect.X + 16 + (int)(SightRay.X * s.laserDistance)), (s.colRect.Y + 16 + (int)(SightRay.Y * s.laserDistance)), -SightRay.X, -SightRay.Y, hitMaterial, ParticleSpray.Shot, s.gun.damage);
                }
            }
            else if (hitCell)
            {
                CreateParticles((s.colRect.X + 16 + (int)(SightRay.X * s.laserDistance)), (s.colRect.Y + 16 + (int)(SightRay.Y * s.laserDistance)), -SightRay.X, -SightRay.Y, hitMaterial, ParticleSpray.Shot, s.gun.damage);
            }
            // No hit leaves laserDistance at 0, which becomes the full 2000 pixels.
            if (s.laserDistance == 0)
            {
                s.laserDistance = rayDist;
            }
            // attack is not cleared here. While it stays set, shoot's fire-rate gate alone decides
            // when the next round fires.
            if (s.attack)
            {
                PlaySound(s.colRect.X, s.colRect.Y, "shot");
                genBullet(new Vector2(s.colRect.X + 16, s.colRect.Y + 16), new Vector2((s.colRect.X + 16 + (float)(SightRay.X * s.laserDistance)), (s.colRect.Y + 16 + (float)(SightRay.Y * s.laserDistance))));
            }
        }
    }
}
