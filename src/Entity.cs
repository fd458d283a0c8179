/*
 * Defines the shared character body: position, velocity and collision boxes, plus the sprite-frame
 * state used for drawing. Each update is expected to call Move and then CheckCollision. Move turns
 * an input direction into velocity with friction, jumping, ladder climbing and gravity, then
 * clears onGround and onLadder. CheckCollision pushes the body out of a divider and a cell, sets
 * those flags again and applies fall damage. Because Move reads the flags at its start, they
 * reflect the collision checks made since the previous Move. Animate picks idle, walk or the
 * locked spawn sequence from the same velocity and ground state and steps sprite source rectangles
 * on a timer, while AI and Hit are empty hooks for subclasses.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;

namespace Garsato
{
    /// <summary>
    /// All state is in public fields that Move, CheckCollision, Animate and subclasses such as
    /// Zombie read and write directly.
    /// </summary>
    public class Entity
    {
        /// <summary>
        /// Neither Animate switch has a case for melee, so while anim is melee the sprite
        /// rectangles keep whatever frame was last set.
        /// </summary>
        public enum Animation { idle, walk, spawn, melee };
        public World.CharType charType;
        public Vector2 pos;
        public const int maxWidth = 32;
        /// <summary>
        /// Collision box in world pixels; Move and CheckCollision copy pos into its X and Y
        /// truncated to int, and its 32x64 size is the width and height used by all collision
        /// maths.
        /// </summary>
        public Rectangle colRect = new Rectangle(0, 0, 32, 64);
        /// <summary>
        /// Head and body boxes; CheckCollision places them at fixed offsets from colRect (+12,+4
        /// and +8,+14), and the spawn stages in Animate move them to other offsets.
        /// </summary>
        public Rectangle headRect = new Rectangle(0, 0, 10, 10);
        public Rectangle bodRect = new Rectangle(0, 0, 16, 50);
        public Vector2 velocity = Vector2.Zero;
        public float speed = 4f;
        /// <summary>
        /// Move caps input-driven horizontal speed at plus or minus this value; faster speeds set
        /// elsewhere only decay through friction.
        /// </summary>
        public float maxSpeed = 4f;
        /// <summary>
        /// Vertical travel since the last reset: a jump adds -7, each frame falling faster than 1
        /// adds that frame's velocity.Y, and CheckCollision turns values over 200 into fall damage.
        /// </summary>
        public double jumpHeight = 0;
        public float headRotation;
        public bool onLadder = false;
        public bool onGround = false;
        /// <summary>
        /// Set by Move whenever the input points down; CheckCollision then skips standing on a cell
        /// that has a ladder below, so the entity falls through.
        /// </summary>
        public bool dropDown = false;
        public bool facingLeft = false;
        public bool highlighted = false;
        /// <summary>
        /// Set true by Zombie.AI and cleared only by Zombie.Animate when its swing finishes.
        /// </summary>
        public bool attack = false;
        public int following = -1;
        public int leash = 10;
        /// <summary>
        /// Zombie.AI clamps alertedTime to 0..5 seconds and flips alerted only at those two ends.
        /// </summary>
        public TimeSpan alertedTime;
        public bool alerted = false;
        public bool isAlive;
        public Vector2 destination = Vector2.Zero;
        public bool inFormation;
        public int HP = 100;
        public int maxHP = 100;
        public Animation anim = Animation.idle;
        public Animation lastAnim = Animation.idle;
        /// <summary>
        /// While true, Animate does not choose idle or walk from velocity, so a sequence such as
        /// spawn runs to its end.
        /// </summary>
        public bool animLock = false;
        /// <summary>
        /// Walk cycles this through 0..2; spawn uses it as a stage number 0..4.
        /// </summary>
        public int legFrame = 0;
        /// <summary>
        /// Counts Animate calls during a Zombie attack swing, from 0 up to 45.
        /// </summary>
        public int armFrame = 0;
        /// <summary>
        /// Game time since the last frame step; Animate adds elapsed time each call and resets it
        /// to zero when a frame advances.
        /// </summary>
        public TimeSpan lastFrameTime = TimeSpan.Zero;
        /// <summary>
        /// Sprite-sheet source rectangles; the type numbers pick the column or row, e.g. bodyType 3
        /// gives body X 96 and legType 2 gives legs Y 128 + 64 = 192.
        /// </summary>
        public Rectangle spriteHead;
        public int headType;
        public Rectangle spriteBody;
        public int bodyType;
        public Rectangle spriteLegs;
        public int legType;
        public TimeSpan inactive = TimeSpan.Zero;

        /// <summary>
        /// Starts as CharType.None with head, body and legs rows at Y 0, 64 and 128; Zombie's
        /// constructors run this implicitly first and then overwrite position, sprites and speeds.
        /// </summary>
        public Entity()
        {
            charType = World.CharType.None;
            colRect = new Rectangle(0, 0, 32, 64);
            headRect = new Rectangle(0, 0, 10, 10);
            bodRect = new Rectangle(0, 0, 16, 50);
            destination = Vector2.Zero;
            lastFrameTime = TimeSpan.Zero;

            //sprites
            spriteHead = new Rectangle(0, 0, 32, 32);
            spriteBody = new Rectangle(0, 64, 32, 32);
            spriteLegs = new Rectangle(0, 128, 32, 32);
        }

        /// <summary>
        /// No-op here; Zombie overrides it with targeting, separation and divider logic.
        /// </summary>
        public virtual void AI(Zombie zom, Survivor surv, Vector2 fol, Divider div)
        {

        }

        /// <summary>
        /// Entity moves in direction of velo, given velo % magnitude
        /// </summary>
        public void Move(Vector2 velo)
        {
            //when on ground, cap downward speed and reset jump height
            if (onGround)
            {
                // Landing can leave downward speed; capping it at 1 keeps the jump test below
                // (velocity.Y <= 1) satisfied while standing.
                if (velocity.Y > 1)
                    velocity.Y = 1;

                // Cleared here rather than in CheckCollision, so the fall-damage check there still
                // sees the whole fall on the landing frame.
                jumpHeight = 0;
            }

            // With no horizontal input, or when already faster than maxSpeed (e.g. Zombie.AI
            // pushing velocity.X to 3 with maxSpeed 1), friction decays speed toward zero.
            if (velo.X == 0 || velocity.X > maxSpeed || velocity.X < -maxSpeed)
            {
                if (velocity.X > 0)
                {
                    // Friction is subtracted only if that keeps the sign; otherwise speed snaps to
                    // zero instead of reversing.
                    if (velocity.X - World.Friction > 0)
                        velocity.X -= World.Friction;
                    else
                        velocity.X = 0;
                }
                else if (velocity.X < 0)
                {
                    if (velocity.X + World.Friction < 0)
                        velocity.X += World.Friction;
                    else
                        velocity.X = 0;
                }
            }
            else if (velo.X + velocity.X > maxSpeed)
            {
                // Adding the full input would pass maxSpeed, so only the remaining headroom is
                // added: maxSpeed 4, velocity.X 3 and input 2 give velo.X 1 and velocity.X 4.
                velo.X = maxSpeed - velocity.X;
                if (velo.X > 0)
                    velocity.X += velo.X;
            }
            else if (velo.X + velocity.X < -maxSpeed)
            {
                // Mirror of the case above for leftward input.
                velo.X = -maxSpeed - velocity.X;
                if (velo.X < 0)
                    velocity.X += velo.X;
            }
            else
            {
                velocity.X += velo.X;
            }

            // Any downward input counts as a drop request for CheckCollision's ladder-below
            // handling.
            if (velo.Y > 0)
                dropDown = true;
            else
                dropDown = false;

            if (onLadder)
            {
                // Climbing sets vertical speed directly to three times the input; with no vertical
                // input the previous velocity.Y is kept, and no gravity is applied on a ladder.
                if (velo.Y != 0)
                {
                    velocity.Y = velo.Y * 3;
                }
            }
            else
            {
                // A jump needs up input, no real fall (velocity.Y at most 1) and jumpHeight above
                // -5. The jump sets jumpHeight to -7, so it cannot repeat until Move clears
                // jumpHeight on the ground or CheckCollision does on a ladder.
                if ((velo.Y < 0 && velocity.Y <= 1) && jumpHeight > -5)
                {
                    velocity.Y = -7;
                    jumpHeight += velocity.Y;
                }
                else if (velocity.Y > 1)
                {
                    // Only falling faster than 1 per frame adds to the fall distance, so the
                    // rising part of a jump and the capped ground speed add nothing.
                    jumpHeight += velocity.Y;
                }

                // Gravity is added after the jump impulse, so it takes effect from the next
                // frame's position update.
                velocity.Y += World.Gravity;
            }

            pos.X += velocity.X;
            pos.Y += velocity.Y;

            // The collision box follows pos truncated to int before the bounds clamp below.
            colRect.X = (int)pos.X;
            colRect.Y = (int)pos.Y;

            //keep entities in world
            if (colRect.X < 128)
            {
                // Horizontal position is clamped to 128..63872 on both pos and colRect.
                colRect.X = 128;
                pos.X = 128;
            }
            else if (colRect.X > 63872)
            {
                colRect.X = 63872;
                pos.X = 63872;
            }

            // Cleared on every move; CheckCollision must run after Move to set them again,
            // otherwise the next Move treats the entity as airborne and off any ladder.
            onGround = false;
            onLadder = false;
        }

        /// <summary>
        /// Check collisions and correct the position if there is a collision
        /// </summary>
        /// <param name="cell">The world cell the char is on</param>
        /// <param name="div">The divider the char is colliding with</param>
        public void CheckCollision(Cell cell, Divider div)
        {
            // A divider of type None is skipped entirely.
            if (div.divType != World.DivType.None)
            {
                if (div.colRect.Intersects(colRect))
                {
                    // Each difference is the signed gap on one side and is negative while
                    // overlapping; the branch taken is the side with the largest (shallowest)
                    // value. Overlapping 3 px from the top and 20 px from the left gives -3
                    // against -20, so the entity lands on top. Ties go to the earlier branch.
                    if (div.colRect.Top - colRect.Bottom >= div.colRect.Left - colRect.Right &&
                        div.colRect.Top - colRect.Bottom >= colRect.Left - div.colRect.Right &&
                        div.colRect.Top - colRect.Bottom >= colRect.Top - div.colRect.Bottom)
                    {
                        // The +1 leaves a one-pixel overlap, so the next check still intersects
                        // and keeps onGround set; velocity.Y is left to Move's cap of 1.
                        pos.Y = div.colRect.Y - colRect.Height + 1;
                        onGround = true;
                    }
                    else if (div.colRect.Left - colRect.Right >= div.colRect.Top - colRect.Bottom &&
                            div.colRect.Left - colRect.Right >= colRect.Left - div.colRect.Right &&
                            div.colRect.Left - colRect.Right >= colRect.Top - div.colRect.Bottom)
                    {
                        // The entity came from the left, so it is placed flush against the
                        // divider's left edge and its horizontal speed stops.
                        pos.X = div.colRect.X - colRect.Width;
                        velocity.X = 0;
                    }
                    else if (colRect.Left - div.colRect.Right >= div.colRect.Left - colRect.Right &&
                            colRect.Left - div.colRect.Right >= div.colRect.Top - colRect.Bottom &&
                            colRect.Left - div.colRect.Right >= colRect.Top - div.colRect.Bottom)
                    {
                        // Mirror case: the entity is placed against the divider's right edge.
                        pos.X = div.colRect.X + div.colRect.Width;
                        velocity.X = 0;
                    }
                    else if (colRect.Top - div.colRect.Bottom >= div.colRect.Left - colRect.Right &&
                            colRect.Top - div.colRect.Bottom >= colRect.Left - div.colRect.Right &&
                            colRect.Top - div.colRect.Bottom >= div.colRect.Top - colRect.Bottom)
                    {
                        // Hitting the underside places the entity just below it and stops vertical
                        // motion.
                        pos.Y = div.colRect.Y + div.colRect.Height;
                        velocity.Y = 0;
                    }
                }
            }
            // colRect must follow the divider correction before the cell test uses it.
            colRect.X = (int)pos.X;
            colRect.Y = (int)pos.Y;

            // cell.pos is the cell's rectangle; only cells the box overlaps, that have a type and
            // are blocked, affect the entity.
            if (colRect.Intersects(cell.pos))
            {
                if (cell.cellType != World.CellType.None && cell.blocked)
                {
                    //when on ladder
                    if (cell.ladder && colRect.X > cell.pos.X + 16 && colRect.X < cell.pos.X + 80)
                    {
                        // A ladder counts only while colRect.X lies strictly between 16 and 80
                        // pixels right of the cell's left edge.
                        onLadder = true;
                    }

                    // Without a ladder below, the cell's floor always holds; with one, it holds
                    // only when the entity is not dropping.
                    if (!cell.ladderBelow)
                    {
                        //if on top of a platform
                        if (colRect.Intersects(cell.pos) && cell.pos.Bottom - colRect.Y < 20)
                        {
                            // When the top of colRect is within 20 px above the cell's bottom, the
                            // entity is pushed down so its top sits on that edge.
                            pos.Y = cell.pos.Bottom;
                        }

                        // The floor line is 8 px above the cell's bottom. Standing applies when
                        // the feet have passed it while colRect.Y + 32 is still above the bottom;
                        // this and the test above cannot both hold, since one needs colRect.Y
                        // above Bottom-32 and the other below Bottom-20. A bottom of 256 with
                        // height 64 gives pos.Y 184.
                        if (colRect.Bottom > cell.pos.Bottom - 8 && colRect.Y + 32 < cell.pos.Bottom)
                        {
                            pos.Y = cell.pos.Bottom - colRect.Height - 8;
                            onGround = true;
                        }
                    }

                    //hold down z when on ladder with ladder below to drop down
                    else if (!dropDown)
                    {
                        // Ladder-below cells catch feet only within the last 8 px above the
                        // bottom; any upward velocity is zeroed so the entity stays on that line.
                        if (colRect.Bottom > cell.pos.Bottom - 8 && colRect.Bottom < cell.pos.Bottom)
                        {
                            pos.Y = cell.pos.Bottom - colRect.Height - 8;
                            onGround = true;
                            if (velocity.Y < 0)
                                velocity.Y = 0;
                        }
                    }
                }
            }

            //check ground collision outside of world
            if(colRect.Y >= 6400 - colRect.Height - 8)
            {
                // Anything reaching Y 6400 - height - 8 is held there as ground.
                pos.Y = 6400 - colRect.Height - 8;
                onGround = true;
                velocity.Y = 0;
            }

            if (onLadder)
            {
                // Time on a ladder does not count as falling.
                jumpHeight = 0;
            }

            //hurt from fall damage
            if (jumpHeight > 200 && onGround)
            {
                // Damage is the share of maxHP for each 1000 units beyond 200: jumpHeight 450 with
                // maxHP 100 gives 100 * 0.25 = 25, truncated to int. Move clears jumpHeight on its
                // next call because onGround is now set.
                HP -= (int)(maxHP * ((jumpHeight - 200)/1000));
            }

            // Rectangles are resynced from the final pos, with the head and body boxes at fixed
            // offsets inside the 32x64 box.
            colRect.X = (int)pos.X;
            colRect.Y = (int)pos.Y;
            headRect.X = colRect.X + 12;
            headRect.Y = colRect.Y + 4;
            bodRect.X = colRect.X + 8;
            bodRect.Y = colRect.Y + 14;
        }

        /// <summary>
        /// No-op; Zombie overrides it to take damage and become alerted.
        /// </summary>
        public virtual void Hit(int dam, Entity s)
        {

        }

        public virtual void Animate(GameTime gameTime)
        {
            // Elapsed time accumulates on every call, even when no frame advances.
            lastFrameTime += gameTime.ElapsedGameTime;

            // Unless locked, anim follows movement: walk needs horizontal speed and onGround.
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

            // A change of animation restarts the frame count, so spawn always starts at stage 0.
            if (lastAnim != anim)
                legFrame = 0;

            switch (anim)
            {
                case Animation.idle:
                    {
                        legFrame = 0;
                        // Idle shows the first legs frame on the leg type's row and restores the
                        // body column that spawn stage 0 moves to X 480.
                        spriteBody.X = bodyType * 32;
                        spriteLegs.X = 0;
                        spriteLegs.Y = 128 + legType * 32;
                        break;
                    }
                case Animation.walk:
                    {

                        // Leg frames step every 0.15 s of game time.
                        if (lastFrameTime > TimeSpan.FromSeconds(0.15))
                        {
                            lastFrameTime = TimeSpan.Zero;

                            //if facing left, reverse animation
                            if ((velocity.X > 0 && !facingLeft)
                                || (velocity.X < 0 && facingLeft))
                            {
                                // Moving in the facing direction plays the cycle forward; moving
                                // the other way plays it in reverse.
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
                            // With 32-wide legs, frame 2 gives source X 64.
                            spriteLegs.X = spriteLegs.Width * legFrame;
                        }

                        break;
                    }
                case Animation.spawn:
                    {
                        // In spawn, legFrame is the stage; each stage sets legs and body frames
                        // and places the hit boxes lower than their normal offsets (body at +50,
                        // +64, +40, then +28).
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
                                // Stage 4 ends the sequence: unlocking and switching to idle lets
                                // the next call go back to choosing from movement.
                                animLock = false;
                                anim = Animation.idle;
                                break;
                        }
                        // Stages advance every 0.15 s, so stages 0 to 3 take about 0.6 s before
                        // stage 4 is reached.
                        if (lastFrameTime > TimeSpan.FromSeconds(0.15))
                        {
                            lastFrameTime = TimeSpan.Zero;
                            legFrame++;
                        }

                        break;
                    }
            }
            // Remembered so the next call can detect a change of animation.
            lastAnim = anim;
        }
    }
}
