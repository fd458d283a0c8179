/*
 * Holds the world's nested data types and the per-update melee and bullet logic. survivorMelee and
 * zombieMelee find the divider near an attacker by dividing its colRect position by cellSize, look
 * first at the divider in the next column and otherwise at the current one, and damage or repair
 * only that one, with CreateParticles spraying debris or flesh for each hit. survivorMelee keeps a
 * per-survivor timer and swung flag so a swing lands once inside a time window and then cools
 * down; zombieMelee strikes on a single arm frame. genBullet builds a bullet and stores it in the
 * first free slot of the bullet pool.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using System.Xml.Serialization;

namespace Garsato
{
	public partial class World
	{
        /// <summary>
        /// Marked Serializable; being a struct, assigning it copies every field, though part still
        /// refers to the same list.
        /// </summary>
        [Serializable]
        public struct Building
        {
            public BuildingTheme bTheme;
            public bool survInside, secured;
            public TimeSpan securedTime;
            public List<Vector2> part;
            public int W, H, O;
        }
        public enum BuildingTheme
        {
            None, House, Office, Hospital, Store, SafeHouse
        }
        public enum CellType
        {
            None, Ground, Roof, RoofEdge, Wall, Pavement
        }
        public enum CharType
        {
            None, Player, Survivor, Civilian, BasicZombie
        }
        public enum DivType
        {
            None, Wall, Window, Door
        }
        public enum GunType
        {
            Pistol, ARifle, Shotgun, Sniper
        }
        public enum ItemType
        {
            None, Gun, Melee, Health, Material, Ammo
        }
        /// <summary>
        /// Passed to CreateParticles below: Flesh for bodies, and a divider's divMat or frameMat
        /// for dividers.
        /// </summary>
        public enum Material
        {
            None, Flesh, Ground, Wood, Brick, Concrete, Metal, Fence, Glass
        }
        public enum ParticleSpray
        {
            Burst, Spray, Shot
        }
        public enum PropType
        {
            None, Boxes, Dresser, FilingCabinet, FirstAid, MedCabinet, Desk, DiningTable, Fridge, TV, Toilet, Couch, Bed, Sink, WaterCooler
        }

        /// <summary>
        /// Pool element of the bullet array; as a value type, any change to a live bullet must be
        /// made through bullet[i] itself, not a copy.
        /// </summary>
        public struct Bullet
        {
            public bool isAlive;
            public Vector2 pos;
            public Rectangle rect;
            public Vector2 velocity, destination;
            public float rot;
            public Color col;
        }

        /// <summary>
        /// The elapsed time is added before any test, so the timer also runs between swings.
        /// </summary>
        public void survivorMelee(Survivor s, GameTime gameTime)
        {
            s.meleeTime += gameTime.ElapsedGameTime;
            if (s.melee != null)
            {
                // The hitbox starts 16 pixels right of the survivor's left edge; facing left it is
                // mirrored so its right edge sits at that same point.
                Rectangle hitBox = new Rectangle(s.colRect.X + 16, s.colRect.Y, s.melee.hitBox.Width, s.melee.hitBox.Height);
                if (s.facingLeft)
                    hitBox.X = s.colRect.X - s.melee.hitBox.Width + 16;
                // Active window from half the attack time up to the attack time. Example:
                // attackTime 0.4 and swingRate 0.2 give hits in [0.2, 0.4) seconds and a reset at
                // 0.6.
                if (s.meleeTime >= TimeSpan.FromSeconds(s.melee.attackTime / 2f) && s.meleeTime < TimeSpan.FromSeconds(s.melee.attackTime))
                {
                    // Divider hits happen only on the first update inside the window, since swung
                    // is set at the end of this block.
                    if (!s.swung)
                    {
                        // A weapon named Hammer repairs the divider instead of damaging it, and
                        // unlike the damage path it does not require HP above zero.
                        if (s.melee.name == "Hammer")
                        {
                            // Only one divider is touched per swing: the next column's is tried
                            // first, and the current column's only if that one is missed or open.
                            if (divider[s.colRect.X / cellSize + 1, s.colRect.Y / cellSize].pos.Intersects(hitBox) && !divider[s.colRect.X / cellSize + 1, s.colRect.Y / cellSize].open)
                            {
                                divider[s.colRect.X / cellSize + 1, s.colRect.Y / cellSize].Repair(s.melee.damage);
                                CreateParticles(divider[s.colRect.X / cellSize + 1, s.colRect.Y / cellSize].colRect.X, divider[s.colRect.X / cellSize + 1, s.colRect.Y / cellSize].pos.Y + 64, -1, 0, divider[s.colRect.X / cellSize + 1, s.colRect.Y / cellSize].divMat, ParticleSpray.Shot, s.melee.damage);
                            }
                            else if (divider[s.colRect.X / cellSize, s.colRect.Y / cellSize].pos.Intersects(hitBox) && !divider[s.colRect.X / cellSize, s.colRect.Y / cellSize].open)
                            {
                                divider[s.colRect.X / cellSize, s.colRect.Y / cellSize].Repair(s.melee.damage);
                                CreateParticles(divider[s.colRect.X / cellSize, s.colRect.Y / cellSize].colRect.X, divider[s.colRect.X / cellSize, s.colRect.Y / cellSize].pos.Y + 64, 1, 0, divider[s.colRect.X / cellSize, s.colRect.Y / cellSize].divMat, ParticleSpray.Shot, s.melee.damage);
                            }
                        }
                        else
                        {
                            if (divider[s.colRect.X / cellSize + 1, s.colRect.Y / cellSize].pos.Intersects(hitBox) && !divider[s.colRect.X / cellSize + 1, s.colRect.Y / cellSize].open && divider[s.colRect.X / cellSize + 1, s.colRect.Y / cellSize].HP > 0)
                            {
                                // When Damage returns true a Burst spawns at the divider's centre;
                                // otherwise a Shot carrying the weapon damage sprays from its
                                // colRect X, 64 pixels below its top.
                                if (divider[s.colRect.X / cellSize + 1, s.colRect.Y / cellSize].Damage(s.melee.damage))
                                {
                                    CreateParticles(divider[s.colRect.X / cellSize + 1, s.colRect.Y / cellSize].pos.X + divider[s.colRect.X / cellSize + 1, s.colRect.Y / cellSize].pos.Width / 2, divider[s.colRect.X / cellSize + 1, s.colRect.Y / cellSize].pos.Y + divider[s.colRect.X / cellSize + 1, s.colRect.Y / cellSize].pos.Height / 2, 0, 0, divider[s.colRect.X / cellSize + 1, s.colRect.Y / cellSize].divMat, ParticleSpray.Burst, 0);
                                }
                                else
                                {
                                    CreateParticles(divider[s.colRect.X / cellSize + 1, s.colRect.Y / cellSize].colRect.X, divider[s.colRect.X / cellSize + 1, s.colRect.Y / cellSize].pos.Y + 64, -1, 0, divider[s.colRect.X / cellSize + 1, s.colRect.Y / cellSize].divMat, ParticleSpray.Shot, s.melee.damage);
                                }
                            }
                            else if (divider[s.colRect.X / cellSize, s.colRect.Y / cellSize].pos.Intersects(hitBox) && !divider[s.colRect.X / cellSize, s.colRect.Y / cellSize].open && divider[s.colRect.X / cellSize, s.colRect.Y / cellSize].HP > 0)
                            {
                                if (divider[s.colRect.X / cellSize, s.colRect.Y / cellSize].Damage(s.melee.damage))
                                {
                                    CreateParticles(divider[s.colRect.X / cellSize, s.colRect.Y / cellSize].pos.X + divider[s.colRect.X / cellSize, s.colRect.Y / cellSize].pos.Width / 2, divider[s.colRect.X / cellSize, s.colRect.Y / cellSize].pos.Y + divider[s.colRect.X / cellSize, s.colRect.Y / cellSize].pos.Height / 2, 0, 0, divider[s.colRect.X / cellSize, s.colRect.Y / cellSize].divMat, ParticleSpray.Burst, 0);
                                }
                                else
                                {
                                    CreateParticles(divider[s.colRect.X / cellSize, s.colRect.Y / cellSize].colRect.X, divider[s.colRect.X / cellSize, s.colRect.Y / cellSize].pos.Y + 64, 1, 0, divider[s.colRect.X / cellSize, s.colRect.Y / cellSize].divMat, ParticleSpray.Shot, s.melee.damage);
                                }
                            }
                        }
                    }
                    // Every live zombie under the hitbox is hit, not only the first.
                    for (int i = 0; i < zombie.Length; i++)
                    {
                        if (hitBox.Intersects(zombie[i].colRect) && zombie[i].isAlive)
                        {
                            // HP loss needs meleeAttack and happens once per swing, but the
                            // knockback below is reapplied on every update of the window while the
                            // zombie overlaps.
                            if (s.meleeAttack && !s.swung)
                            {
                                zombie[i].HP -= s.melee.damage;
                                CreateParticles(zombie[i].colRect.X + 16, zombie[i].colRect.Y + 32, 0, 0, Material.Flesh, ParticleSpray.Shot, s.melee.damage);
                            }
                            if (s.facingLeft)
                            {
                                zombie[i].velocity.X = -s.melee.knockback;
                                zombie[i].velocity.Y = -1;
                            }
                            else
                            {
                                zombie[i].velocity.X = s.melee.knockback;
                                zombie[i].velocity.Y = -1;
                            }
                        }
                    }
                    // Set after the loop so every zombie overlapping on the first update of the
                    // window takes damage.
                    s.swung = true;
                }
                // The cycle ends after attackTime plus swingRate; clearing swung here arms the
                // next swing.
                if (s.meleeTime >= TimeSpan.FromSeconds(s.melee.attackTime) + TimeSpan.FromSeconds(s.melee.swingRate))
                {
                    s.meleeTime = TimeSpan.Zero;
                    s.swung = false;
                }
                // Only the weapon hitBox's width and height feed the tests above; its position is
                // refreshed here each update.
                s.melee.hitBox.X = hitBox.X;
                s.melee.hitBox.Y = hitBox.Y;
            }
            else
            {
                // With no weapon the timer is held at zero, so equipping one starts a full cycle.
                s.meleeTime = TimeSpan.Zero;
                s.swung = false;
            }
        }
        /// <summary>
        /// Strikes only while attacking and on arm frame 15.
        /// </summary>
        public void zombieMelee(Zombie z)
        {
            if (z.attack && z.armFrame == 15)
            {
                // A 32x32 hitbox 16 pixels down; facing right it starts at the zombie's X plus 16,
                // facing left at X minus 16, spanning X-16 to X+16.
                Rectangle hitBox = new Rectangle(z.colRect.X + 16, z.colRect.Y + 16, 32, 32);
                if (z.facingLeft)
                    hitBox.X = z.colRect.X - 16;
                // The next column's divider is chosen when the zombie's right edge plus 16 passes
                // its X, otherwise the current column's when its right edge is within 16 pixels of
                // the zombie's X; either way it must still intersect the hitbox.
                if (z.colRect.Right + 16 > divider[z.colRect.X / cellSize + 1, z.colRect.Y / cellSize].colRect.X)
                {
                    if (divider[z.colRect.X / cellSize + 1, z.colRect.Y / cellSize].colRect.Intersects(hitBox))
                    {
                        // Debris uses the divider's frameMat, and this Shot spawns before Damage,
                        // so it appears even when the hit breaks the divider and adds a Burst.
                        CreateParticles(divider[z.colRect.X / cellSize + 1, z.colRect.Y / cellSize].colRect.X, divider[z.colRect.X / cellSize + 1, z.colRect.Y / cellSize].pos.Y + 64, -1, 0, divider[z.colRect.X / cellSize + 1, z.colRect.Y / cellSize].frameMat, ParticleSpray.Shot, z.dmg);
                        if (divider[z.colRect.X / cellSize + 1, z.colRect.Y / cellSize].Damage(z.dmg))
                            CreateParticles(divider[z.colRect.X / cellSize + 1, z.colRect.Y / cellSize].pos.X + divider[z.colRect.X / cellSize + 1, z.colRect.Y / cellSize].pos.Width / 2, divider[z.colRect.X / cellSize + 1, z.colRect.Y / cellSize].pos.Y + divider[z.colRect.X / cellSize + 1, z.colRect.Y / cellSize].pos.Height / 2, 0, 0, divider[z.colRect.X / cellSize + 1, z.colRect.Y / cellSize].frameMat, ParticleSpray.Burst, 0);
                    }
                }
                else if (z.colRect.X - 16 < divider[z.colRect.X / cellSize, z.colRect.Y / cellSize].colRect.Right)
                {
                    if (divider[z.colRect.X / cellSize, z.colRect.Y / cellSize].colRect.Intersects(hitBox))
                    {
                        CreateParticles(divider[z.colRect.X / cellSize, z.colRect.Y / cellSize].colRect.X, divider[z.colRect.X / cellSize, z.colRect.Y / cellSize].pos.Y + 64, 1, 0, divider[z.colRect.X / cellSize, z.colRect.Y / cellSize].frameMat, ParticleSpray.Shot, z.dmg);
                        if (divider[z.colRect.X / cellSize, z.colRect.Y / cellSize].Damage(z.dmg))
                        {
                            CreateParticles(divider[z.colRect.X / cellSize, z.colRect.Y / cellSize].pos.X + divider[z.colRect.X / cellSize, z.colRect.Y / cellSize].pos.Width / 2, divider[z.colRect.X / cellSize, z.colRect.Y / cellSize].pos.Y + divider[z.colRect.X / cellSize, z.colRect.Y / cellSize].pos.Height / 2, 0, 0, divider[z.colRect.X / cellSize, z.colRect.Y / cellSize].frameMat, ParticleSpray.Burst, 0);
                        }
                    }
                }
                // Every live survivor whose bodRect overlaps loses dmg HP and stops moving
                // sideways.
                for (int i = 0; i < survivor.Length; i++)
                {
                    if (survivor[i].isAlive)
                    {
                        if (hitBox.Intersects(survivor[i].bodRect))
                        {
                            survivor[i].HP -= z.dmg;
                            survivor[i].velocity.X = 0;
                            if (z.facingLeft)
                            {
                                CreateParticles(survivor[i].colRect.X + 16, survivor[i].colRect.Y + 32, 1, -1, Material.Flesh, ParticleSpray.Shot, z.dmg);
                            }
                            else
                            {
                                CreateParticles(survivor[i].colRect.X + 16, survivor[i].colRect.Y + 32, -1, -1, Material.Flesh, ParticleSpray.Shot, z.dmg);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a bullet from origin toward destination and drops it into the first dead slot of
        /// the pool; if every slot is alive the new bullet is discarded. If destination equals
        /// origin, the zero direction normalizes to NaN components.
        /// </summary>
        public void genBullet(Vector2 origin, Vector2 destination)
        {
            Bullet newBullet = new Bullet();
            newBullet.col = new Color(255, 255, 100);
            newBullet.isAlive = true;
            Vector2 dir = new Vector2(destination.X - origin.X, destination.Y - origin.Y);
            dir.Normalize();
            // The position starts 70 units behind origin along the direction, while rect is placed
            // at origin. Example: origin (0, 0) and destination (30, 40) give a direction of (0.6,
            // 0.8), pos (-42, -56), velocity (60, 80) and rot about 0.93 radians.
            newBullet.pos.X = origin.X - dir.X * 70;
            newBullet.pos.Y = origin.Y - dir.Y * 70;
            newBullet.rect = new Rectangle((int)origin.X, (int)origin.Y, 100, 3);
            newBullet.velocity.X = dir.X * 100;
            newBullet.velocity.Y = dir.Y * 100;
            newBullet.destination = destination;
            newBullet.rot = (float)Math.Atan2(dir.Y, dir.X);

            // Linear scan; the struct is copied into the slot, and break stops it filling more
            // than one.
            for (int i = 0; i < bullet.Length; i++)
            {
                if (!bullet[i].isAlive)
                {
                    bullet[i] = newBullet;
                    break;
                }
            }
        }
    }
}
