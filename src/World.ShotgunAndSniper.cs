/*
 * Traces hitscan shots for a Survivor against the World's zombies, dividers and blocked cells. It
 * casts an XNA Ray from the survivor's center (colRect corner plus 16,16) toward s.target and
 * keeps the nearest box the ray enters. shootShotgun repeats that trace for ten spread pellets,
 * shootSniper pierces through up to five successive targets along one spread line, and getLaser
 * runs the same search with no spread or effects just to set s.laserDistance. All three overwrite
 * the shared visionRange, ray and rayBounds fields, so those hold the most recent trace. The two
 * shooting methods apply hits through Zombie.Hit, Divider.Damage, CreateParticles, PlaySound and
 * genBullet, then clear s.attack.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Garsato
{
    public partial class World
    {
        /// <summary>
        /// Fires ten independent pellets. Each pellet rebuilds its own spread direction, ray and
        /// search box, finds its own nearest hit and applies its own effects. One call can
        /// therefore hit the same zombie several times and play the shotgun sound up to ten times.
        /// s.laserDistance ends up holding the last pellet's length.
        /// </summary>
        public void shootShotgun(Survivor s)
        {
            for (int i = 0; i < 10; i++)
            {
                // Reset per pellet; zero marks that this pellet has found no hit yet, and is
                // turned into full range after the search.
                s.laserDistance = 0;
                // Centers visionRange on the point 16 right of and 32 below the survivor's colRect
                // corner; nothing else in this method reads it.
                visionRange.X = s.colRect.X + 16 - visionRange.Width / 2;
                visionRange.Y = s.colRect.Y + 32 - visionRange.Height / 2;
                // shotDistance is the nearest accepted hit so far, measured as ray distance times
                // s.targetDistance; starting at 2000 means a hit counts only if that product is
                // below 2000. range is the ray's length in pixels.
                float shotDistance = 2000;
                int range = 2000;
                BoundingBox bounding;
                Zombie hitZombie = null;
                Divider hitDivider = null;
                bool hitCell = false;
                Material hitMat = Material.None;
                // Aim vector from the survivor's center to the target, turned into a unit vector.
                Vector2 shot = new Vector2((s.target.X - (s.colRect.X + 16)), (s.target.Y - (s.colRect.Y + 16)));
                shot.Normalize();
                // Spread: rand.Next(-1, 2) returns -1, 0 or 1 and rand.NextDouble() returns a
                // value in [0,1), so each axis moves by less than s.gun.accuracy in either
                // direction, or not at all. E.g. accuracy 0.1, direction (1,0), a -1 draw and 0.5
                // give X = 0.95 before the vector is normalized again.
                shot.X += (float)(rand.NextDouble() * (rand.Next(-1, 2) * s.gun.accuracy));
                shot.Y += (float)(rand.NextDouble() * (rand.Next(-1, 2) * s.gun.accuracy));
                shot.Normalize();

                // The ray's direction has length range, not 1, so Intersects results are treated
                // as fractions of 2000 pixels. They are turned into pixels by multiplying by
                // range, e.g. 0.25 becomes a laserDistance of 500.
                ray = new Ray(new Vector3(s.colRect.X + 16, s.colRect.Y + 16, 0), new Vector3(shot.X * range, shot.Y * range, 0));
                // rayBounds is a range-by-range square with one corner at the survivor's center,
                // placed on the target's side on each axis, and limits which grid cells are
                // tested. It follows s.target, not the spread direction. E.g. a center x of 116
                // with a target x of 50 gives X = -1884 and Width = 2000, covering -1884 to 116.
                if (s.colRect.X + 16 < s.target.X)
                {
                    rayBounds.X = s.colRect.X + 16;
                    rayBounds.Width = range;
                }
                else
                {
                    rayBounds.X = s.colRect.X + 16 - range;
                    rayBounds.Width = range;
                }
                if (s.colRect.Y + 16 < s.target.Y)
                {
                    rayBounds.Y = s.colRect.Y + 16;
                    rayBounds.Height = range;
                }
                else
                {
                    rayBounds.Y = s.colRect.Y + 16 - range;
                    rayBounds.Height = range;
                }

                // 0 means no zombie or divider hit yet; 1 is a head or divider panel, 2 is a body
                // or divider frame. A blocked-cell hit leaves it unchanged.
                int shotType = 0;
                for (int j = 0; j < zombie.Length; j++) // Zombie check
                {
                    // Only living zombies with HP above zero are tested. Each one is tested only
                    // when rand.Next(0, 100) lands on 21 to 99, which is 79 of the 100 values, so
                    // a pellet can pass through a zombie in its path.
                    if (zombie[j].isAlive && zombie[j].HP > 0 && rand.Next(0, 100) > 20)
                    {
                        // The whole collision rectangle is a cheap first test; head and body boxes
                        // are tested only when the ray enters it closer than the best hit so far.
                        bounding = new BoundingBox(new Vector3(zombie[j].colRect.X, zombie[j].colRect.Y, 0), new Vector3(zombie[j].colRect.X + zombie[j].colRect.Width, zombie[j].colRect.Y + zombie[j].colRect.Height, 0));
                        Nullable<float> distance = ray.Intersects(bounding);
                        if (distance != null) // BOUNDING BOX
                        {
                            if (distance * s.targetDistance < shotDistance) // Speed check
                            {
                                // Head is tested before body. The body test compares against the
                                // shotDistance the head may just have set, so the body replaces a
                                // head hit only when its box is entered strictly nearer.
                                bounding = new BoundingBox(new Vector3(zombie[j].headRect.X, zombie[j].headRect.Y, 0), new Vector3(zombie[j].headRect.X + zombie[j].headRect.Width, zombie[j].headRect.Y + zombie[j].headRect.Height, 0));
                                distance = ray.Intersects(bounding);
                                if (distance != null) // BOUNDING BOX - Head
                                {
                                    if (distance * s.targetDistance < shotDistance)
                                    {
                                        shotDistance = (float)(distance * s.targetDistance);
                                        s.laserDistance = (float)distance * range;
                                        shotType = 1;
                                        hitZombie = zombie[j];
                                        hitMat = Material.Flesh;
                                    }
                                    distance = null;
                                }
                                bounding = new BoundingBox(new Vector3(zombie[j].bodRect.X, zombie[j].bodRect.Y, 0), new Vector3(zombie[j].bodRect.X + zombie[j].bodRect.Width, zombie[j].bodRect.Y + zombie[j].bodRect.Height, 0));
                                distance = ray.Intersects(bounding);
                                if (distance != null) // BOUNDING BOX - Body
                                {
                                    if (distance * s.targetDistance < shotDistance)
                                    {
                                        shotDistance = (float)(distance * s.targetDistance);
                                        s.laserDistance = (float)distance * range;
                                        shotType = 2;
                                        hitZombie = zombie[j];
                                        hitMat = Material.Flesh;
                                    }
                                }
                            }
                        }
                    }
                }

                // Walks every grid cell whose index falls inside rayBounds, inclusive at both
                // ends. Dividers and cells are tested after zombies, so a nearer wall clears
                // hitZombie and the zombie takes no damage. As a result hitZombie and hitDivider
                // are never both set.
                for (int x = rayBounds.X / cellSize; x <= rayBounds.Right / cellSize; x++)
                {
                    for (int y = rayBounds.Y / cellSize; y <= rayBounds.Bottom / cellSize; y++)
                    {
                        // Index 0 on either axis, and indices at or past worldWidth or
                        // worldHeight, are skipped. This also drops the negative indices produced
                        // when rayBounds extends left of or above the origin.
                        if (x > 0 && y > 0 && x < worldWidth && y < worldHeight)
                        {
                            // Dividers with a Fence frame are left out of the shot tests, so
                            // pellets pass through them.
                            if (divider[x, y].divType != DivType.None && divider[x, y].frameMat != Material.Fence)
                            {
                                bounding = new BoundingBox(new Vector3(divider[x, y].colRect.X, divider[x, y].colRect.Y, 0), new Vector3(divider[x, y].colRect.X + divider[x, y].colRect.Width, divider[x, y].colRect.Y + divider[x, y].colRect.Height, 0));
                                Nullable<float> distance = ray.Intersects(bounding);
                                if (distance != null)
                                {
                                    if (distance * s.targetDistance < shotDistance)
                                    {
                                        shotDistance = (float)(distance * s.targetDistance);
                                        s.laserDistance = (float)distance * range;
                                        hitDivider = divider[x, y];
                                        hitZombie = null;
                                        hitMat = hitDivider.divMat;
                                        shotType = 1;
                                    }
                                }
                                distance = null;
                                // Second box: a 16 by 32 frame at the divider's pos, scored as
                                // shotType 2 with the frame material. It overrides a panel hit on
                                // the same divider when entered nearer.
                                bounding = new BoundingBox(new Vector3(divider[x, y].pos.X, divider[x, y].pos.Y, 0), new Vector3(divider[x, y].pos.X + 16, divider[x, y].pos.Y + 32, 0));
                                distance = ray.Intersects(bounding);
                                if (distance != null)
                                {
                                    if (distance * s.targetDistance < shotDistance)
                                    {
                                        shotDistance = (float)(distance * s.targetDistance);
                                        s.laserDistance = (float)distance * range;
                                        hitDivider = divider[x, y];
                                        hitZombie = null;
                                        hitMat = hitDivider.frameMat;
                                        shotType = 2;
                                    }
                                }
                            }
                            if (cell[x, y].blocked)
                            {
                                // The blocking box starts 120 below the cell's top edge and ends
                                // at its bottom edge, so only that lower part of a blocked cell
                                // stops a shot.
                                bounding = new BoundingBox(new Vector3(cell[x, y].pos.X, cell[x, y].pos.Y + 120, 0), new Vector3(cell[x, y].pos.X + cellSize, cell[x, y].pos.Y + cellSize, 0));
                                Nullable<float> distance = ray.Intersects(bounding);
                                if (distance != null)
                                {
                                    if (distance * s.targetDistance < shotDistance)
                                    {
                                        shotDistance = (float)(distance * s.targetDistance);
                                        s.laserDistance = (float)distance * range;
                                        hitZombie = null;
                                        hitDivider = null;
                                        hitMat = cell[x, y].cellMat;
                                        // hitCell is not cleared again within this pellet. A
                                        // divider found nearer later leaves it true, but the
                                        // divider branch is checked first and wins.
                                        hitCell = true;
                                    }
                                }
                            }
                        }
                    }
                }

                // Effects depend on what was nearest. Zombie damage needs s.attack, while the
                // divider and cell branches below run whatever s.attack holds.
                if (hitZombie != null && s.attack)
                {
                    if (shotType == 1)
                    {
                        // A head hit deals double gun damage and sprays flesh forward at a third
                        // of the knockback along the shot. The hit point is the center plus shot
                        // times laserDistance.
                        hitZombie.Hit(s.gun.damage * 2, s);
                        CreateParticles((int)s.colRect.X + 16 + (int)((shot.X) * s.laserDistance), (int)s.colRect.Y + 16 + (int)((shot.Y) * s.laserDistance), shot.X * (s.gun.knockback / 3), shot.Y * (s.gun.knockback / 3), hitMat, ParticleSpray.Shot, s.gun.damage);
                    }
                    else if (shotType == 2)
                    {
                        hitZombie.Hit(s.gun.damage, s);
                        // Only body hits push the zombie: its velocity is replaced, not added to,
                        // with the shot direction times the full knockback.
                        hitZombie.velocity = shot * (float)s.gun.knockback;
                        CreateParticles((int)s.colRect.X + 16 + (int)((shot.X) * s.laserDistance), (int)s.colRect.Y + 16 + (int)((shot.Y) * s.laserDistance), shot.X * (s.gun.knockback / 3), shot.Y * (s.gun.knockback / 3), hitMat, ParticleSpray.Shot, s.gun.damage);
                    }
                }
                else if (hitDivider != null)
                {
                    // Panel hit: glass particles fly onward along the shot, while other materials
                    // spray back toward the shooter along -shot.
                    if (shotType == 1)
                    {
                        if (hitMat == Material.Glass)
                        {
                            CreateParticles((int)s.colRect.X + 16 + (int)((shot.X) * s.laserDistance), (int)s.colRect.Y + 16 + (int)((shot.Y) * s.laserDistance), shot.X * (s.gun.knockback / 3), shot.Y * (s.gun.knockback / 3), hitMat, ParticleSpray.Shot, s.gun.damage);
                        }
                        else
                        {
                            CreateParticles((int)s.colRect.X + 16 + (int)((shot.X) * s.laserDistance), (int)s.colRect.Y + 16 + (int)((shot.Y) * s.laserDistance), -shot.X, -shot.Y, hitMat, ParticleSpray.Shot, s.gun.damage);
                        }
                        // Only panel hits damage a divider. When Damage returns true, a burst of
                        // the panel material is spawned at the center of the divider's pos
                        // rectangle.
                        if (hitDivider.Damage(s.gun.damage))
                        {
                            CreateParticles(hitDivider.pos.X + hitDivider.pos.Width / 2, hitDivider.pos.Y + hitDivider.pos.Height / 2, 0, 0, hitMat, ParticleSpray.Burst, 0);
                        }
                    }
                    else if (shotType == 2)
                    {
                        // A frame hit only sprays particles and deals no damage.
                        CreateParticles((int)s.colRect.X + 16 + (int)((shot.X) * s.laserDistance), (int)s.colRect.Y + 16 + (int)((shot.Y) * s.laserDistance), -shot.X, -shot.Y, hitMat, ParticleSpray.Shot, s.gun.damage);
                    }
                }
                else if (hitCell)
                {
                    // Blocked cells take no damage; the particles use the cell's material.
                    CreateParticles((int)s.colRect.X + 16 + (int)((shot.X) * s.laserDistance), (int)s.colRect.Y + 16 + (int)((shot.Y) * s.laserDistance), -shot.X, -shot.Y, hitMat, ParticleSpray.Shot, s.gun.damage);
                }
                // No hit found: the pellet is drawn to full range. A hit at exactly zero distance
                // is treated the same way.
                if (s.laserDistance == 0)
                {
                    s.laserDistance = range;
                }

                // Sound and trail come once per pellet, running from the center to that pellet's
                // end point.
                if (s.attack)
                {
                    PlaySound(s.colRect.X, s.colRect.Y, "Shotgun1");
                    genBullet(new Vector2(s.colRect.X + 16, s.colRect.Y + 16), new Vector2(s.colRect.X + 16 + (float)(shot.X * s.laserDistance), s.colRect.Y + 16 + (float)(shot.Y * s.laserDistance)));
                }
            }
            // Cleared only after all ten pellets, so the whole spread is fired within one call.
            s.attack = false;
        }

        /// <summary>
        /// Fires one spread line that can pierce: up to five passes along the same ray, each
        /// finding the nearest hit beyond the previous one. Damage is divided by the pass number
        /// and body knockback multiplied by it. A divider, a blocked cell or a pass with no hit
        /// ends piercing. Spread, ray and rayBounds are computed once, so every pass follows the
        /// same line.
        /// </summary>
        public void shootSniper(Survivor s)
        {
            // Reset only once, not per pass. A pass that finds nothing keeps the previous pass's
            // value, so its bullet trail reuses that end point.
            s.laserDistance = 0;
            visionRange.X = s.colRect.X + 16 - visionRange.Width / 2;
            visionRange.Y = s.colRect.Y + 32 - visionRange.Height / 2;
            float shotDistance = 2000;
            int range = 2000;
            BoundingBox bounding;
            Zombie hitZombie = null;
            Divider hitDivider = null;
            bool hitCell = false;
            Material hitMat = Material.None;
            Vector2 shot = new Vector2((s.target.X - (s.colRect.X + 16)), (s.target.Y - (s.colRect.Y + 16)));
            shot.Normalize();
            shot.X += (float)(rand.NextDouble() * (rand.Next(-1, 2) * s.gun.accuracy));
            shot.Y += (float)(rand.NextDouble() * (rand.Next(-1, 2) * s.gun.accuracy));
            shot.Normalize();

            ray = new Ray(new Vector3(s.colRect.X + 16, s.colRect.Y + 16, 0), new Vector3(shot.X * range, shot.Y * range, 0));
            if (s.colRect.X + 16 < s.target.X)
            {
                rayBounds.X = s.colRect.X + 16;
                rayBounds.Width = range;
            }
            else
            {
                rayBounds.X = s.colRect.X + 16 - range;
                rayBounds.Width = range;
            }
            if (s.colRect.Y + 16 < s.target.Y)
            {
                rayBounds.Y = s.colRect.Y + 16;
                rayBounds.Height = range;
            }
            else
            {
                rayBounds.Y = s.colRect.Y + 16 - range;
                rayBounds.Height = range;
            }

            // dist is the scaled distance of the last accepted hit. Each pass accepts only hits
            // strictly beyond it, which is what carries the shot past targets already hit.
            float dist = 0;

            // Passes run for d = 1 to 5; d also scales damage and knockback below.
            for (int d = 1; d < 6; d++)
            {
                // Per-pass results are reset so each pass picks its own nearest target.
                int shotType = 0;
                shotDistance = 2000;
                hitZombie = null;
                hitDivider = null;
                hitCell = false;
                hitMat = Material.None;

                for (int i = 0; i < zombie.Length; i++) // Zombie check
                {
                    // Unlike the shotgun, every living zombie is tested, with no HP check and no
                    // random skip.
                    if (zombie[i].isAlive)
                    {
                        bounding = new BoundingBox(new Vector3(zombie[i].colRect.X, zombie[i].colRect.Y, 0), new Vector3(zombie[i].colRect.X + zombie[i].colRect.Width, zombie[i].colRect.Y + zombie[i].colRect.Height, 0));
                        Nullable<float> distance = ray.Intersects(bounding);
                        if (distance != null) // BOUNDING BOX
                        {
                            // The outer colRect must also be entered beyond dist, so a zombie
                            // whose rectangle the ray entered at or before the previous hit is
                            // skipped on later passes. E.g. after a hit at scaled 300, only
                            // entries between 300 and 2000 count.
                            if (distance * s.targetDistance < shotDistance && (distance * s.targetDistance > dist)) // Speed check
                            {
                                bounding = new BoundingBox(new Vector3(zombie[i].headRect.X, zombie[i].headRect.Y, 0), new Vector3(zombie[i].headRect.X + zombie[i].headRect.Width, zombie[i].headRect.Y + zombie[i].headRect.Height, 0));
                                distance = ray.Intersects(bounding);
                                if (distance != null) // BOUNDING BOX - Head
                                {
                                    if (distance * s.targetDistance < shotDistance && (distance * s.targetDistance > dist))
                                    {
                                        shotDistance = (float)(distance * s.targetDistance);
                                        s.laserDistance = (float)distance * range;
                                        shotType = 1;
                                        hitZombie = zombie[i];
                                        hitMat = Material.Flesh;
                                    }
                                    distance = null;
                                }
                                bounding = new BoundingBox(new Vector3(zombie[i].bodRect.X, zombie[i].bodRect.Y, 0), new Vector3(zombie[i].bodRect.X + zombie[i].bodRect.Width, zombie[i].bodRect.Y + zombie[i].bodRect.Height, 0));
                                distance = ray.Intersects(bounding);
                                if (distance != null) // BOUNDING BOX - Body
                                {
                                    if (distance * s.targetDistance < shotDistance && (distance * s.targetDistance > dist))
                                    {
                                        shotDistance = (float)(distance * s.targetDistance);
                                        s.laserDistance = (float)distance * range;
                                        shotType = 2;
                                        hitZombie = zombie[i];
                                        hitMat = Material.Flesh;
                                    }
                                }
                            }
                        }
                    }
                }

                for (int x = rayBounds.X / cellSize; x <= rayBounds.Right / cellSize; x++)
                {
                    for (int y = rayBounds.Y / cellSize; y <= rayBounds.Bottom / cellSize; y++)
                    {
                        if (x > 0 && y > 0 && x < worldWidth && y < worldHeight)
                        {
                            // Fence-framed dividers are passed through here as well.
                            if (divider[x, y].divType != DivType.None && divider[x, y].frameMat != Material.Fence)
                            {
                                bounding = new BoundingBox(new Vector3(divider[x, y].colRect.X, divider[x, y].colRect.Y, 0), new Vector3(divider[x, y].colRect.X + divider[x, y].colRect.Width, divider[x, y].colRect.Y + divider[x, y].colRect.Height, 0));
                                Nullable<float> distance = ray.Intersects(bounding);
                                if (distance != null)
                                {
                                    if (distance * s.targetDistance < shotDistance && (distance * s.targetDistance > dist))
                                    {
                                        shotDistance = (float)(distance * s.targetDistance);
                                        s.laserDistance = (float)distance * range;
                                        hitDivider = divider[x, y];
                                        hitZombie = null;
                                        hitMat = hitDivider.divMat;
                                        shotType = 1;
                                    }
                                }
                                distance = null;
                                bounding = new BoundingBox(new Vector3(divider[x, y].pos.X, divider[x, y].pos.Y, 0), new Vector3(divider[x, y].pos.X + 16, divider[x, y].pos.Y + 32, 0));
                                distance = ray.Intersects(bounding);
                                if (distance != null)
                                {
                                    if (distance * s.targetDistance < shotDistance && (distance * s.targetDistance > dist))
                                    {
                                        shotDistance = (float)(distance * s.targetDistance);
                                        s.laserDistance = (float)distance * range;
                                        hitDivider = divider[x, y];
                                        hitZombie = null;
                                        hitMat = hitDivider.frameMat;
                                        shotType = 2;
                                    }
                                }
                            }
                            if (cell[x, y].blocked)
                            {
                                bounding = new BoundingBox(new Vector3(cell[x, y].pos.X, cell[x, y].pos.Y + 120, 0), new Vector3(cell[x, y].pos.X + cellSize, cell[x, y].pos.Y + cellSize, 0));
                                Nullable<float> distance = ray.Intersects(bounding);
                                if (distance != null)
                                {
                                    if (distance * s.targetDistance < shotDistance && (distance * s.targetDistance > dist))
                                    {
                                        shotDistance = (float)(distance * s.targetDistance);
                                        s.laserDistance = (float)distance * range;
                                        hitZombie = null;
                                        hitDivider = null;
                                        hitMat = cell[x, y].cellMat;
                                        hitCell = true;
                                    }
                                }
                            }
                        }
                    }
                }

                // As in the shotgun, zombie effects need s.attack while divider and cell effects
                // do not.
                if (hitZombie != null && s.attack)
                {
                    if (shotType == 1)
                    {
                        // Head damage is five times gun damage divided by the pass number: with
                        // damage 10 that is 50 on pass 1 and 25 on pass 2.
                        hitZombie.Hit((s.gun.damage * 5) / d, s);
                        CreateParticles((int)s.colRect.X + 16 + (int)((shot.X) * s.laserDistance), (int)s.colRect.Y + 16 + (int)((shot.Y) * s.laserDistance), shot.X * (s.gun.knockback / 3), shot.Y * (s.gun.knockback / 3), hitMat, ParticleSpray.Shot, s.gun.damage);
                    }
                    else if (shotType == 2)
                    {
                        hitZombie.Hit((s.gun.damage) / d, s);
                        // Body knockback grows with the pass instead: shot times knockback times
                        // d, replacing the zombie's velocity.
                        hitZombie.velocity = shot * (float)(s.gun.knockback * d);
                        CreateParticles((int)s.colRect.X + 16 + (int)((shot.X) * s.laserDistance), (int)s.colRect.Y + 16 + (int)((shot.Y) * s.laserDistance), shot.X * (s.gun.knockback / 3), shot.Y * (s.gun.knockback / 3), hitMat, ParticleSpray.Shot, s.gun.damage);
                    }
                }
                else if (hitDivider != null)
                {
                    // Setting `dist` to 2000 ends piercing at a divider. No later pass can find a
                    // hit that is both above 2000 and below `shotDistance`, which starts at 2000.
                    // A blocked cell does the same below.
                    dist = 2000;
                    if (shotType == 1)
                    {
                        if (hitMat == Material.Glass)
                        {
                            CreateParticles((int)s.colRect.X + 16 + (int)((shot.X) * s.laserDistance), (int)s.colRect.Y + 16 + (int)((shot.Y) * s.laserDistance), shot.X * (s.gun.knockback / 3), shot.Y * (s.gun.knockback / 3), hitMat, ParticleSpray.Shot, s.gun.damage);
                        }
                        else
                        {
                            CreateParticles((int)s.colRect.X + 16 + (int)((shot.X) * s.laserDistance), (int)s.colRect.Y + 16 + (int)((shot.Y) * s.laserDistance), -shot.X, -shot.Y, hitMat, ParticleSpray.Shot, s.gun.damage);
                        }
                        // Divider damage is the gun's full damage, not divided by the pass number.
                        if (hitDivider.Damage(s.gun.damage))
                        {
                            CreateParticles(hitDivider.pos.X + hitDivider.pos.Width / 2, hitDivider.pos.Y + hitDivider.pos.Height / 2, 0, 0, hitMat, ParticleSpray.Burst, 0);
                        }
                    }
                    else if (shotType == 2)
                    {
                        CreateParticles((int)s.colRect.X + 16 + (int)((shot.X) * s.laserDistance), (int)s.colRect.Y + 16 + (int)((shot.Y) * s.laserDistance), -shot.X, -shot.Y, hitMat, ParticleSpray.Shot, s.gun.damage);
                    }
                }
                else if (hitCell)
                {
                    // A blocked cell ends piercing just like a divider.
                    dist = 2000;
                    CreateParticles((int)s.colRect.X + 16 + (int)((shot.X) * s.laserDistance), (int)s.colRect.Y + 16 + (int)((shot.Y) * s.laserDistance), -shot.X, -shot.Y, hitMat, ParticleSpray.Shot, s.gun.damage);
                }
                // laserDistance is set only once before the loop, so this applies only while no
                // pass has hit yet; after that it keeps the last hit's length.
                if (s.laserDistance == 0)
                {
                    s.laserDistance = range;
                }

                // Sound and bullet trail repeat on every pass while s.attack is set, up to five
                // times per call, including passes that found nothing.
                if (s.attack)
                {
                    PlaySound(s.colRect.X, s.colRect.Y, "sniper");
                    genBullet(new Vector2(s.colRect.X + 16, s.colRect.Y + 16), new Vector2(s.colRect.X + 16 + (float)(shot.X * s.laserDistance), s.colRect.Y + 16 + (float)(shot.Y * s.laserDistance)));
                }

                // Advances dist to this pass's hit. A pass with no hit leaves shotDistance at
                // 2000, which lifts dist to 2000 and leaves every later pass with nothing to find.
                // After a divider or cell hit, dist is already 2000 and stays there.
                if (shotDistance > dist)
                {
                    dist = shotDistance;
                }
            }
            // Cleared only after all five passes.
            s.attack = false;
        }

        /// <summary>
        /// Measures the aiming line with the same nearest-hit search as the shots, but with no
        /// spread, no random skips and no effects. It leaves the line's length in pixels in
        /// s.laserDistance, or range when nothing is hit. It changes no other survivor field and
        /// does not read s.attack.
        /// </summary>
        public void getLaser(Survivor s)
        {
            s.laserDistance = 0;
            visionRange.X = s.colRect.X + 16 - visionRange.Width / 2;
            visionRange.Y = s.colRect.Y + 32 - visionRange.Height / 2;
            float shotDistance = 2000;
            int range = 2000;
            BoundingBox bounding;
            Vector2 shot = new Vector2((s.target.X - (s.colRect.X + 16)), (s.target.Y - (s.colRect.Y + 16)));
            shot.Normalize();
            // The second Normalize leaves the unit vector as it is; no spread is added, so the
            // line points straight at s.target.
            shot.Normalize();

            ray = new Ray(new Vector3(s.colRect.X + 16, s.colRect.Y + 16, 0), new Vector3(shot.X * range, shot.Y * range, 0));
            if (s.colRect.X + 16 < s.target.X)
            {
                rayBounds.X = s.colRect.X + 16;
                rayBounds.Width = range;
            }
            else
            {
                rayBounds.X = s.colRect.X + 16 - range;
                rayBounds.Width = range;
            }
            if (s.colRect.Y + 16 < s.target.Y)
            {
                rayBounds.Y = s.colRect.Y + 16;
                rayBounds.Height = range;
            }
            else
            {
                rayBounds.Y = s.colRect.Y + 16 - range;
                rayBounds.Height = range;
            }

            for (int i = 0; i < zombie.Length; i++) // Zombie check
            {
                // Every living zombie blocks the line. Head and body are checked only to shorten
                // the distance; which part is hit is not recorded.
                if (zombie[i].isAlive)
                {
                    bounding = new BoundingBox(new Vector3(zombie[i].colRect.X, zombie[i].colRect.Y, 0), new Vector3(zombie[i].colRect.X + zombie[i].colRect.Width, zombie[i].colRect.Y + zombie[i].colRect.Height, 0));
                    Nullable<float> distance = ray.Intersects(bounding);
                    if (distance != null) // BOUNDING BOX
                    {
                        if (distance * s.targetDistance < shotDistance) // Speed check
                        {
                            bounding = new BoundingBox(new Vector3(zombie[i].headRect.X, zombie[i].headRect.Y, 0), new Vector3(zombie[i].headRect.X + zombie[i].headRect.Width, zombie[i].headRect.Y + zombie[i].headRect.Height, 0));
                            distance = ray.Intersects(bounding);
                            if (distance != null) // BOUNDING BOX - Head
                            {
                                if (distance * s.targetDistance < shotDistance)
                                {
                                    shotDistance = (float)(distance * s.targetDistance);
                                    s.laserDistance = (float)distance * range;
                                }
                                distance = null;
                            }
                            bounding = new BoundingBox(new Vector3(zombie[i].bodRect.X, zombie[i].bodRect.Y, 0), new Vector3(zombie[i].bodRect.X + zombie[i].bodRect.Width, zombie[i].bodRect.Y + zombie[i].bodRect.Height, 0));
                            distance = ray.Intersects(bounding);
                            if (distance != null) // BOUNDING BOX - Body
                            {
                                if (distance * s.targetDistance < shotDistance)
                                {
                                    shotDistance = (float)(distance * s.targetDistance);
                                    s.laserDistance = (float)distance * range;
                                }
                            }
                        }
                    }
                }
            }

            for (int x = rayBounds.X / cellSize; x <= rayBounds.Right / cellSize; x++)
            {
                for (int y = rayBounds.Y / cellSize; y <= rayBounds.Bottom / cellSize; y++)
                {
                    if (x > 0 && y > 0 && x < worldWidth && y < worldHeight)
                    {
                        // Dividers of every frame material are tested here, including the
                        // Fence-framed ones both shots pass through, so the line can stop at a
                        // fence a bullet would cross.
                        if (divider[x, y].divType != DivType.None)
                        {
                            bounding = new BoundingBox(new Vector3(divider[x, y].colRect.X, divider[x, y].colRect.Y, 0), new Vector3(divider[x, y].colRect.X + divider[x, y].colRect.Width, divider[x, y].colRect.Y + divider[x, y].colRect.Height, 0));
                            Nullable<float> distance = ray.Intersects(bounding);
                            if (distance != null)
                            {
                                if (distance * s.targetDistance < shotDistance)
                                {
                                    shotDistance = (float)(distance * s.targetDistance);
                                    s.laserDistance = (float)distance * range;
                                }
                            }
                            distance = null;
                            bounding = new BoundingBox(new Vector3(divider[x, y].pos.X, divider[x, y].pos.Y, 0), new Vector3(divider[x, y].pos.X + 16, divider[x, y].pos.Y + 32, 0));
                            distance = ray.Intersects(bounding);
                            if (distance != null)
                            {
                                if (distance * s.targetDistance < shotDistance)
                                {
                                    shotDistance = (float)(distance * s.targetDistance);
                                    s.laserDistance = (float)distance * range;
                                }
                            }
                        }
                        if (cell[x, y].blocked)
                        {
                            // Same lower-part box for blocked cells as in the shots.
                            bounding = new BoundingBox(new Vector3(cell[x, y].pos.X, cell[x, y].pos.Y + 120, 0), new Vector3(cell[x, y].pos.X + cellSize, cell[x, y].pos.Y + cellSize, 0));
                            Nullable<float> distance = ray.Intersects(bounding);
                            if (distance != null)
                            {
                                if (distance * s.targetDistance < shotDistance)
                                {
                                    shotDistance = (float)(distance * s.targetDistance);
                                    s.laserDistance = (float)distance * range;
                                }
                            }
                        }
                    }
                }
            }
            // No hit leaves the line at full range, 2000 pixels.
            if (s.laserDistance == 0)
            {
                s.laserDistance = range;
            }
        }
    }
}
