/*
 * Drives a survivor's behaviour and sprite state each frame. AI first sets the destination and
 * leash from formation or follow state. It then aims at a zombie and swings or steps aside when
 * one is within 50 pixels. It also edges away from a standing neighbour and opens a shut divider
 * ahead through Interact. CalcArmRotation turns a target point, or a point ahead when given
 * Vector2.Zero, into arm and head angles, facing and distance. Animate then steps the leg cycle
 * and sets arm frame, arm angle and melee offset from the swing and reload timers.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace Garsato
{
    public class Survivor : Entity
    {

        /// <summary>
        /// Radians; CalcArmRotation sets it from Math.Atan2, and Animate overwrites it with fixed
        /// poses while swinging or reloading.
        /// </summary>
        public float armRotation;
        /// <summary>
        /// Pixel distance from the point (colRect.X + 16, colRect.Y + 16) to target, truncated to a
        /// whole number by CalcArmRotation.
        /// </summary>
        public double targetDistance = 0;
        public double laserDistance = 0;
        public Gun gun = null;
        public Melee melee = null;
        public int mfFrames = 0;

        public int pistolAmmo = 0;
        public int rifleAmmo = 0;
        public int shotgunAmmo = 0;
        public int sniperAmmo = 0;

        public Vector2 target;
        public bool rescued = false;
        public int squadPosition = -1;

        /// <summary>
        /// Fourteen slots, which each constructor fills with an empty Item so that no slot starts
        /// null.
        /// </summary>
        public Item[] inv = new Item[14];

        public TimeSpan lastShot;
        public bool meleeAttack;
        /// <summary>
        /// Elapsed time in the current swing; Animate treats any value above zero and below
        /// melee.attackTime as a swing in progress.
        /// </summary>
        public TimeSpan meleeTime = TimeSpan.Zero;
        /// <summary>
        /// While this is set, AI starts no new melee attack when the zombie is to one side.
        /// </summary>
        public bool swung;
        /// <summary>
        /// Above zero while reloading; Animate compares its share of gun.reloadSpeed against
        /// 20-percent steps to pick arm frames.
        /// </summary>
        public TimeSpan reloadTime = TimeSpan.Zero;

        public bool inCombat;

        public bool noAmmo = false;

        public Survivor()
        {
            isAlive = false;
            for (int i = 0; i < inv.Length; i++)
            {
                inv[i] = new Item();
            }
        }

        /// <summary>
        /// h, b and l select the head, body and leg sprites; speed starts at 1 with a cap of 4, and
        /// the arm at 3.6 radians.
        /// </summary>
        public Survivor(int x, int y, int h, int b, int l)
        {
            charType = World.CharType.Survivor;
            colRect = new Rectangle(x, y, 32, 64);
            pos = new Vector2(x, y);
            destination = new Vector2(colRect.X, colRect.Y);
            armRotation = 3.6f;
            speed = 1f;
            maxSpeed = 4;

            headType = h;
            bodyType = b;
            legType = l;
            // Head column is h % 32 * 32 and the row h / 32 * 32, so h = 33 gives X = 32 and
            // Y = 32.
            spriteHead = new Rectangle(h % 32 * 32, h / 32 * 32, 32, 32);
            // Body rows start at Y 64 and leg rows at Y 128, so b = 1 gives Y 96 and l = 2 gives Y
            // 192.
            spriteBody = new Rectangle(0, b * 32 + 64, 32, 32);
            spriteLegs = new Rectangle(0, 128 + l * 32, 32, 32);
            lastShot = TimeSpan.Zero;

            for (int i = 0; i < inv.Length; i++)
            {
                inv[i] = new Item();
            }

            isAlive = true;
        }

        #region AI
        /// <summary>
        /// Runs one decision step. zom, surv and div may each be null. dest is taken as the
        /// destination only in formation or while following.
        /// </summary>
        public override void AI(Zombie zom, Survivor surv, Vector2 dest, Divider div)
        {
            if (inFormation)
            {
                leash = 10;
                destination.X = dest.X;
                destination.Y = dest.Y;
            }
            else
            {
                if (following != -1)
                {
                    leash = 64;
                    destination.X = dest.X;
                    destination.Y = dest.Y;
                }
                else
                {
                    leash = 10;
                    // inCombat is read here before being reset below, so the leash of 100 reflects
                    // combat in the previous call.
                    if (this.inCombat == true)
                    {
                        leash = 100;
                    }
                }
            }
            // This is reset on every call, and only the zombie branch sets it back to true.
            this.inCombat = false;
            if (zom != null)
            {
                // Aims at the top of the zombie's body rectangle, 16 pixels in from its left edge.
                CalcArmRotation(new Vector2(zom.bodRect.X + 16, zom.bodRect.Y));
                attack = true;
                inCombat = true;

                // Within 50 pixels on either side, the survivor swings if it holds a melee weapon
                // and hasn't swung; otherwise it steps away. Example: a zombie at X 100 and the
                // survivor at X 130 are 30 pixels apart with the zombie on the left, so Move(1, 0)
                // is called.
                if (zom.colRect.X < this.colRect.X && this.colRect.X - zom.colRect.X < 50)
                {
                    if (melee != null && !swung)
                    {
                        meleeAttack = true;
                    }
                    else
                    {
                        Move(new Vector2(1, 0));
                    }
                }
                else if (zom.colRect.X > this.colRect.X && zom.colRect.X - this.colRect.X < 50)
                {
                    if (melee != null && !swung)
                    {
                        meleeAttack = true;
                    }
                    else
                    {
                        Move(new Vector2(-1, 0));
                    }
                }
                else if (zom.colRect.X == this.colRect.X)
                {
                    if (melee != null)
                    {
                        meleeAttack = true;
                        Move(new Vector2(-1, 0));
                    }
                    else
                    {
                        Move(new Vector2(-1, 0));
                    }
                }
                else
                {
                    // Beyond 50 pixels only the melee flag is cleared; attack stays true.
                    meleeAttack = false;
                }


            }
            else
            {
                // Passing zero makes CalcArmRotation aim ahead, in the direction of movement or
                // facing.
                CalcArmRotation(Vector2.Zero);
                attack = false;
                meleeAttack = false;
                inCombat = false;
            }

            // Only when both survivors are standing still does a neighbour closer than 16 pixels
            // push this one a step away.
            if (surv != null && surv.velocity.X == 0 && velocity.X == 0)
            {
                if (surv.colRect.X < this.colRect.X && this.colRect.X - surv.colRect.X < 16)
                {
                    Move(new Vector2(1, 0));
                }
                else if (surv.colRect.X > this.colRect.X && surv.colRect.X - this.colRect.X < 16)
                {
                    Move(new Vector2(-1, 0));
                }
            }

            if (div != null)
            {
                // A divider at least 5 pixels ahead on the right while moving right is opened with
                // openLeft false; the mirrored case on the left sets openLeft true. Dividers that
                // are already open are skipped, so AI only ever opens them.
                if (this.colRect.Right + 5 <= div.colRect.X && this.velocity.X > 0)
                {
                    if (!div.open)
                    {
                        div.openLeft = false;
                        div.Interact();
                    }

                }
                else if (this.colRect.X - 5 >= div.colRect.Right && this.velocity.X < 0)
                {
                    if (!div.open)
                    {
                        div.openLeft = true;
                        div.Interact();
                    }
                }
            }
        }

        /// <summary>
        /// Points the arm from (colRect.X + 16, colRect.Y + 16) toward tg, then records facing and
        /// the truncated distance.
        /// </summary>
        public void CalcArmRotation(Vector2 tg)
        {
            this.target = tg;
            // With no target, it aims 32 pixels to the left of colRect.X or 64 to the right, 64
            // pixels down. The side follows the direction of movement or, if standing, the current
            // facing. Head angle 3.15 means left and 0 means right.
            if (target == Vector2.Zero)
            {
                if (velocity.X < 0)
                {
                    target.X = colRect.X - 32;
                    target.Y = colRect.Y + 64;
                    headRotation = 3.15f;
                }
                else if (velocity.X > 0)
                {
                    target.X = colRect.X + 64;
                    target.Y = colRect.Y + 64;
                    headRotation = 0f;
                }
                else
                {
                    if (facingLeft)
                    {
                        target.X = colRect.X - 32;
                        target.Y = colRect.Y + 64;
                        headRotation = 3.15f;
                    }
                    else
                    {
                        target.X = colRect.X + 64;
                        target.Y = colRect.Y + 64;
                        headRotation = 0f;
                    }
                }
            }
            // Worked example: a survivor at (100, 200) aiming left at (68, 264) gives dir (−48,
            // 48). That normalises to about (−0.707, 0.707), giving an arm angle of about 2.36
            // radians.
            Vector2 dir = new Vector2(target.X - (colRect.X + 16),
                                  target.Y - (colRect.Y + 16));

            dir.Normalize();
            armRotation = (float)Math.Atan2(dir.Y, dir.X);
            // The head follows the arm only for a real target; the default aim keeps the fixed
            // head angles set above.
            if (tg != Vector2.Zero)
                headRotation = armRotation;

            // Facing comes from which side the target lies on, so a standing survivor's default
            // aim keeps its current facing.
            if (colRect.X + 16 > target.X)
            {
                facingLeft = true;
            }
            else
            {
                facingLeft = false;
            }

            // The result is truncated to a whole number: the offsets (−48, 48) above give √4608 ≈
            // 67.9, stored as 67.
            targetDistance = (int)Math.Sqrt((colRect.X + 16 - target.X) * (colRect.X + 16 - target.X) + (colRect.Y + 16 - target.Y) * (colRect.Y + 16 - target.Y));
        }
        #endregion

        #region animate
        /// <summary>
        /// Advances leg, body and head sprites and sets the arm pose for one frame. lastFrameTime
        /// accumulates elapsed time, and leg frames step each time it passes 0.15 seconds.
        /// </summary>
        public override void Animate(GameTime gameTime)
        {
            lastFrameTime += gameTime.ElapsedGameTime;

            // animLock keeps a scripted animation such as spawn from being replaced by walk or
            // idle until that animation unlocks itself.
            if (!animLock)
            {
                if (velocity.X != 0 && onGround)
                    anim = Animation.walk;
                else
                    anim = Animation.idle;
            }

            // Any change of animation restarts the leg cycle, so a new animation never begins
            // partway through.
            if (lastAnim != anim)
            {
                legFrame = 0;
            }

            #region animationSwitchBlock
            switch (anim)
            {
                case Animation.idle:
                    legFrame = 0;
                    //head frame is always the same type of idle action so no need to set
                    spriteBody.X = 0;

                    spriteLegs.X = 0;
                    // Idle legs use their own rows, starting at Y 448.
                    spriteLegs.Y = 448 + legType * 32;
                    break;
                case Animation.walk:
                    // Walk legs use the constructor's row; idle moves them to the rows from 448.
                    spriteLegs.Y = 128 + legType * 32;
                    if (lastFrameTime > TimeSpan.FromSeconds(.15))
                    {
                        lastFrameTime = TimeSpan.Zero;
                        // Walking toward the facing side steps frames up and walking backwards
                        // steps them down, wrapping within 0 to 2, so the legs play in reverse
                        // while backpedalling.
                        if ((velocity.X > 0 && !facingLeft) || (velocity.X < 0 && facingLeft))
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
                        // With 32-pixel legs, frame 2 reads X 64.
                        spriteLegs.X = spriteLegs.Width * legFrame;
                    }
                    break;
                case Animation.spawn:
                    // Spawn uses legFrame as a stage counter. Stages 0 to 3 place the head and
                    // body rectangles at fixed offsets from colRect and tilt the head. Stage 4
                    // unlocks the animation and hands over to idle.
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
                            if (!facingLeft)
                                headRotation = 3.6f;
                            else
                                headRotation = -.5f;
                            break;
                        case 2:
                            spriteLegs.X = 160;
                            // From stage 2 the body sprite switches to this survivor's own body
                            // column.
                            spriteBody.X = this.bodyType * 32;
                            headRect.X = colRect.X + 12;
                            headRect.Y = colRect.Y + 32;
                            bodRect.X = colRect.X + 8;
                            bodRect.Y = colRect.Y + 40;
                            if (!facingLeft)
                                headRotation = 2.5f;
                            else
                                headRotation = .5f;
                            break;
                        case 3:
                            spriteLegs.X = 192;
                            headRect.X = colRect.X + 12;
                            headRect.Y = colRect.Y + 20;
                            bodRect.X = colRect.X + 6;
                            bodRect.Y = colRect.Y + 28;
                            if (!facingLeft)
                                headRotation = 2.6f;
                            else
                                headRotation = .6f;
                            break;
                        case 4:
                            spriteLegs.X = 0;
                            animLock = false;
                            anim = Animation.idle;
                            break;
                    }

                    // Stages advance on the same 0.15-second timer, so stage 4 runs a little over
                    // 0.6 seconds after spawn begins.
                    if (lastFrameTime > TimeSpan.FromSeconds(.15))
                    {
                        lastFrameTime = TimeSpan.Zero;
                        legFrame++;
                    }
                    break;
            }
            #endregion
            if (melee != null)
            {
                // A swing is drawn while meleeAttack is set and meleeTime is below attackTime. It
                // is also drawn while meleeTime is still mid-swing after the flag drops.
                if ((meleeAttack && meleeTime < TimeSpan.FromSeconds(melee.attackTime)) ||
                    (meleeTime > TimeSpan.Zero && meleeTime < TimeSpan.FromSeconds(melee.attackTime)))
                {
                    //Animate Weapon
                    float per = (((meleeTime.Milliseconds / 1000f) + meleeTime.Seconds) / melee.attackTime);
                    // per is the completed fraction of the swing. The arm starts at −1.6 radians
                    // and sweeps 3 radians, in a direction set by facing. Example: 0.25 s into a
                    // 0.5 s swing gives per 0.5, an arm angle of −0.1 facing right, and arm frame
                    // 1.
                    armRotation = -1.5f - .1f;
                    if (facingLeft)
                    {
                        armRotation += per * -3f;
                    }
                    else
                    {
                        armRotation += per * 3f;
                    }
                    // Left-facing Y offsets are 64 plus the right-facing lift; that lift is 0, 3
                    // or 4 pixels across the three arm stages.
                    if (per > .6f)
                    {
                        armFrame = 2;
                        if (facingLeft)
                        {
                            melee.offset.Y = 64 + 4;
                        }
                        else
                        {
                            melee.offset.Y = -4;
                        }
                    }
                    else if (per > .3f)
                    {
                        armFrame = 1;
                        if (facingLeft)
                        {
                            melee.offset.Y = 64 + 3;
                        }
                        else
                        {
                            melee.offset.Y = -3;
                        }
                    }
                    else if (per > 0f)
                    {
                        armFrame = 0;
                        if (facingLeft)
                        {
                            melee.offset.Y = 64;
                        }
                        else
                        {
                            melee.offset.Y = 0;
                        }
                    }
                }
                else if (gun == null)
                {
                    if (facingLeft)
                    {
                        melee.offset.Y = 64 + 2;
                        melee.offset.X = 5;
                    }
                    else
                    {
                        melee.offset.Y = -2;
                        melee.offset.X = 5;
                    }
                }
            }
            // Reload poses show only when no swing is flagged or timed. The fraction of
            // gun.reloadSpeed elapsed picks arm frames 2, 1, 0, 1, 2 across five 20-percent
            // slices. Example: 1.5 s of a 2 s reload is 0.75, which gives frame 1.
            if (gun != null && !meleeAttack && meleeTime <= TimeSpan.Zero)
            {
                //Animate Reload
                if (reloadTime > TimeSpan.Zero)
                {
                    if ((reloadTime.Milliseconds / 1000f + reloadTime.Seconds) / gun.reloadSpeed > .8f)
                    {
                        armFrame = 2;
                        if (facingLeft)
                        { armRotation = 2f; headRotation = 2.1f; }
                        else
                        { armRotation = 1.1f; headRotation = 1f; }
                    }
                    else if ((reloadTime.Milliseconds / 1000f + reloadTime.Seconds) / gun.reloadSpeed > .6f)
                    {
                        armFrame = 1;
                        if (facingLeft)
                        { armRotation = 2f; headRotation = 2.1f; }
                        else
                        { armRotation = 1.1f; headRotation = 1f; }
                    }
                    else if ((reloadTime.Milliseconds / 1000f + reloadTime.Seconds) / gun.reloadSpeed > .4f)
                    {
                        armFrame = 0;
                        if (facingLeft)
                        { armRotation = 2f; headRotation = 2.1f; }
                        else
                        { armRotation = 1.1f; headRotation = 1f; }
                    }
                    else if ((reloadTime.Milliseconds / 1000f + reloadTime.Seconds) / gun.reloadSpeed > .2f)
                    {
                        armFrame = 1;
                        if (facingLeft)
                        { armRotation = 2f; headRotation = 2.1f; }
                        else
                        { armRotation = 1.1f; headRotation = 1f; }
                    }
                    else if ((reloadTime.Milliseconds / 1000f + reloadTime.Seconds) / gun.reloadSpeed > 0)
                    {
                        armFrame = 2;
                        if (facingLeft)
                        { armRotation = 2f; headRotation = 2.1f; }
                        else
                        { armRotation = 1.1f; headRotation = 1f; }
                    }
                }
                else
                {
                    //Animate Idle
                    armFrame = 1;
                }
            }
            else
            {
                // This branch runs with no gun, or while a swing is flagged or still timed.
                armFrame = 1;
            }
            // Recorded last so that the next call can detect a change and reset legFrame.
            lastAnim = anim;
        }
        #endregion
    }
}
