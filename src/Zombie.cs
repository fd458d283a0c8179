/*
 * Specializes Entity into a zombie that targets a follow point, keeps apart from a nearby zombie,
 * attacks closed dividers in its way and swings at close targets. AI sets facing, destination,
 * alert state, speed cap and the attack flag from its arguments, and Entity's Move and
 * CheckCollision then apply the resulting velocity. Hit lowers HP and, if the zombie is not yet
 * alerted, alerts it toward the attacker. Animate matches Entity's version except that walk frames
 * step faster with speed, and it plays the attack swing that AI starts, clearing attack when the
 * swing ends.
 */
using System;
using Microsoft.Xna.Framework;

namespace Garsato
{
    public class Zombie : Entity
    {
        /// <summary>
        /// Arm angle, set by AI from facing and alert state and copied from headRotation during an
        /// attack swing.
        /// </summary>
        public float armRotation;
        public int dmg = 5;
        /// <summary>
        /// Three inventory slots, each filled with a new Item by both constructors.
        /// </summary>
        public Item[] inv = new Item[3];

        /// <summary>
        /// Only fills the inventory; the implicit Entity() call has already set the other defaults.
        /// </summary>
        public Zombie()
        {
            for (int i = 0; i < inv.Length; i++)
            {
                inv[i] = new Item();
            }
        }

        /// <summary>
        /// x and y place the 32x64 box, h, b and l pick head, body and legs sprites, and spawnAnim
        /// starts the locked spawn sequence. destination starts at the spawn point.
        /// </summary>
        public Zombie(int x, int y, int h, int b, int l, bool spawnAnim)
        {
            charType = World.CharType.BasicZombie;
            colRect = new Rectangle(x, y, 32, 64);
            pos = new Vector2(x, y);
            destination = new Vector2(colRect.X, colRect.Y);
            // Walking pace; AI raises maxSpeed to 2 while alerted.
            speed = 1;
            maxSpeed = 1;
            leash = 10;

            headType = h;
            bodyType = b;
            legType = l;

            // Head sprites are 16x16 cells, 32 to a row; the source X wraps at h % 32 and Y steps
            // a 16-pixel row every 32 heads, so for h 40 the source is (128, 16).
            spriteHead = new Rectangle((h % 32) * 16, h / 32 * 16, 16, 16);
            // Body uses column b*32 on row 64; legs start at column 0 on row 128 + l*32, so l 1
            // gives Y 160.
            spriteBody = new Rectangle(b * 32, 64, 32, 32);
            spriteLegs = new Rectangle(0, 128 + l * 32, 32, 32);

            isAlive = true;

            if (spawnAnim)
            {
                anim = Animation.spawn;
                // animLock keeps Animate from switching to idle or walk until spawn stage 4.
                animLock = true;
            }

            for (int i = 0; i < inv.Length; i++)
            {
                inv[i] = new Item();
            }
        }

        /// <summary>
        /// zom and div may be null, which skips their parts; a fol of Vector2.Zero means there is
        /// no follow point.
        /// </summary>
        public override void AI(Zombie zom, Survivor surv, Vector2 fol, Divider div)
        {
            // alertedTime is clamped to 0..5 s; alerted turns on only at 5 s and off only at 0, so
            // any value in between keeps the current state. Hit sets it to 5 s.
            if (alertedTime >= TimeSpan.FromSeconds(5))
            {
                alertedTime = TimeSpan.FromSeconds(5);
                alerted = true;
            }
            else if (alertedTime <= TimeSpan.Zero)
            {
                alertedTime = TimeSpan.Zero;
                alerted = false;
            }

            if (alerted)
            {
                // Alert doubles the speed cap that Move enforces.
                maxSpeed = 2;
            }
            else
            {
                maxSpeed = 1;
            }

            if (fol != Vector2.Zero)
            {
                // A non-zero follow point becomes the destination. Facing compares the two left
                // edges, since both +16 terms cancel, and an equal X leaves facing unchanged.
                destination.X = fol.X;
                destination.Y = fol.Y;
                //facing direction
                if (fol.X + 16 < colRect.X + 16)
                {
                    facingLeft = true;

                    // Attack starts when the target is less than 32 px away on the facing side:
                    // fol.X 100 and colRect.X 120 give 120 < 132.
                    if (colRect.X < fol.X + 32)
                    {
                        attack = true;
                    }
                }
                else if (fol.X + 16 > colRect.X + 16)
                {
                    facingLeft = false;

                    if (colRect.X > fol.X - 32)
                    {
                        attack = true;
                    }
                }
            }
            else
            {
                // Without a follow point, Y is compared in 128-px bands: on the destination's band
                // the zombie faces toward it, otherwise it faces the way it is moving.
                if ((int)(destination.Y / 128) == (int)(colRect.Y / 128))
                {
                    if (destination.X < colRect.X)
                    {
                        facingLeft = true;
                    }
                    else if (destination.X > colRect.X)
                    {
                        facingLeft = false;
                    }
                }
                else
                {
                    //ai will move in direction they prefer at destinations
                    if (velocity.X < 0)
                    {
                        facingLeft = true;
                    }
                    else if (velocity.X > 0)
                    {
                        facingLeft = false;
                    }
                }
            }

            if (zom != null)
            {
                // Separation runs only when both zombies are still or both move the same way;
                // opposite or one-sided motion skips it.
                if (!((zom.velocity.X != 0 || velocity.X != 0) && !(zom.velocity.X < 0 && velocity.X < 0) && !(zom.velocity.X > 0 && velocity.X > 0)))
                {
                    // A neighbour closer than 16 px pushes this zombie away at speed 3; because 3
                    // is above maxSpeed, Move applies only friction to it, so the push decays
                    // instead of being clamped.
                    if (zom.colRect.X < colRect.X && colRect.X - zom.colRect.X < 16)
                    {
                        velocity.X = 3;
                    }
                    else if (zom.colRect.X > colRect.X && zom.colRect.X - colRect.X < 16)
                    {
                        velocity.X = -3;
                    }
                    else if (zom.colRect.X == colRect.X)
                    {
                        //if test div exists
                        if (div != null)
                        {
                            // On the same X, the zombie moves away from the divider if one is
                            // given, otherwise to the left.
                            if (div.colRect.X < colRect.X)
                            {
                                velocity.X = 3;
                            }
                            else
                            {
                                velocity.X = -3;
                            }
                        }
                        else
                        {
                            velocity.X = -3;
                        }
                    }
                }
            }

            // Alerted zombies hold head and arm at 3.15 (left) or 0 (right); calm ones use a
            // tilted pair for each side.
            if (facingLeft)
            {
                if (alerted)
                {
                    headRotation = 3.15f;
                    armRotation = 3.15f;
                }
                else
                {
                    headRotation = 2.75f;
                    armRotation = 2.2f;
                }
            }
            else
            {
                if (alerted)
                {
                    headRotation = 0;
                    armRotation = 0;
                }
                else
                {
                    headRotation = 0.5f;
                    armRotation = 1f;
                }
            }

            if (div != null)
            {
                // A divider is attacked when the zombie is within 5 px of its near side, the
                // destination lies past it, and it is closed with HP left. AI never clears attack,
                // so it stays set until Animate finishes the swing.
                if (colRect.Right + 5 > div.colRect.X && colRect.X < div.colRect.X && destination.X > div.colRect.X)
                {
                    if (!div.open && div.HP > 0)
                    {
                        attack = true;
                    }
                }
                else if (colRect.X - 5 < div.colRect.Right && colRect.Right > div.colRect.Right && destination.X < div.colRect.X)
                {
                    if (!div.open && div.HP > 0)
                    {
                        attack = true;
                    }
                }
            }
        }
        public override void Hit(int dam, Entity s)
        {
            // Damage always applies. Alerting and the redirect toward s.pos happen only when the
            // zombie is not yet alerted, so hits while alerted keep the current destination.
            HP -= dam;
            if (!alerted)
            {
                alertedTime = TimeSpan.FromSeconds(5);
                alerted = true;
                destination = s.pos;
            }
        }

        public override void Animate(GameTime gameTime)
        {
            lastFrameTime += gameTime.ElapsedGameTime;

            if (!animLock)
            {
                if (velocity.X != 0 && onGround)
                {
                    anim = Animation.walk;
                }
                else
                {
                    anim = Animation.idle;
                }
            }

            if (lastAnim != anim)
                legFrame = 0;

            switch (anim)
            {
                case Animation.idle:
                    {
                        legFrame = 0;
                        spriteBody.X = bodyType * 32;
                        spriteLegs.X = 0;
                        spriteLegs.Y = 128 + legType * 32;
                        break;
                    }
                case Animation.walk:
                    {
                        // Walk frames step every 0.1 / |velocity.X| s: speed 1 gives 0.1 s,
                        // alerted speed 2 gives 0.05 s.
                        if ((velocity.X < 0 && lastFrameTime > TimeSpan.FromSeconds(0.1 / -velocity.X))
                            || (velocity.X > 0 && lastFrameTime > TimeSpan.FromSeconds(0.1 / velocity.X)))
                        {
                            lastFrameTime = TimeSpan.Zero;

                            //if facing left, reverse animation
                            if ((velocity.X > 0 && !facingLeft)
                                || (velocity.X < 0 && facingLeft))
                            {
                                legFrame++;
                            }
                            else
                            {
                                legFrame--;
                            }

                            if (legFrame > 2)
                            {
                                legFrame = 0;
                            }
                            else if (legFrame < 0)
                            {
                                legFrame = 2;
                            }
                            spriteLegs.X = spriteLegs.Width * legFrame;
                        }

                        break;
                    }
                case Animation.spawn:
                    {
                        // Same stage table as Entity.Animate.
                        switch (legFrame)
                        {
                            case 0:
                                spriteLegs.X = 96;
                                spriteBody.X = 480;
                                headRect.X = 0;
                                headRect.Y = 0;
                                bodRect.X = colRect.X + 8;
                                bodRect.Y = colRect.Y + 50;
                                break;
                            case 1:
                                spriteLegs.X = 128;
                                headRect.X = colRect.X + 12;
                                headRect.Y = colRect.Y + 53;
                                bodRect.X = colRect.X + 8;
                                bodRect.Y = colRect.Y + 64;
                                if (facingLeft) headRotation = 3.6f; else headRotation = -0.5f;
                                break;
                            case 2:
                                spriteLegs.X = 160;
                                spriteBody.X = bodyType * 32;
                                headRect.X = colRect.X + 12;
                                headRect.Y = colRect.Y + 32;
                                bodRect.X = colRect.X + 8;
                                bodRect.Y = colRect.Y + 40;
                                if (facingLeft) headRotation = 2.5f; else headRotation = 0.5f;
                                break;
                            case 3:
                                spriteLegs.X = 192;
                                headRect.X = colRect.X + 12;
                                headRect.Y = colRect.Y + 20;
                                bodRect.X = colRect.X + 6;
                                bodRect.Y = colRect.Y + 28;
                                if (facingLeft) headRotation = 2.6f; else headRotation = 0.6f;
                                break;
                            case 4:
                                spriteLegs.X = 0;
                                animLock = false;
                                anim = Animation.idle;
                                break;
                        }
                        if (lastFrameTime > TimeSpan.FromSeconds(0.15))
                        {
                            lastFrameTime = TimeSpan.Zero;
                            legFrame++;
                        }

                        break;
                    }
            }

            // The swing counts calls, not time: calls 0 to 9 turn the head 0.05 per call, 10 to 14
            // swing back 0.2 per call, 15 to 44 ease 0.02 per call, and the call with armFrame 45
            // ends it. Left-facing angles are 3.15 minus the right-facing ones, e.g. 3.65 against
            // -0.5.
            if (attack)
            {
                if (armFrame < 10)
                {
                    if (facingLeft)
                        headRotation = 3.15f + 0.05f * armFrame;
                    else
                        headRotation = 0f - 0.05f * armFrame;
                    armFrame++;
                }
                else if (armFrame < 15)
                {
                    if (facingLeft)
                        headRotation = 3.65f - 0.2f * (armFrame - 10);
                    else
                        headRotation = -0.5f + 0.2f * (armFrame - 10);
                    armFrame++;
                }
                else if (armFrame < 45)
                {
                    if (facingLeft)
                        headRotation = 2.65f + 0.02f * (armFrame - 15);
                    else
                        headRotation = 0.5f - 0.02f * (armFrame - 15);
                    armFrame++;
                }
                else
                {
                    attack = false;
                    armFrame = 0;
                }

                // During the swing the arm follows the head, replacing the angles AI set.
                armRotation = headRotation;
            }

            // Remembered so the next call can detect a change of animation.
            lastAnim = anim;
        }
    }
}
