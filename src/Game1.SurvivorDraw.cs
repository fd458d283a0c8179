/*
 * Draws every on-screen survivor each frame by layering sprites from shared sheets onto the
 * already-open spriteBatch, and then in command mode draws the survivor under the mouse a second
 * time as a highlight. Each survivor is built around its collision rectangle from a body, legs, a
 * rotated head, an optional laser line, muzzle flash and gun, a held or slung melee weapon, and
 * rotated arms, with health and ammo bars above it. Left-facing survivors use the same offsets
 * with flipped sprite effects, and the rotated parts pivot near the shoulder point at colRect
 * X+16, Y+16. A debug flag adds collision boxes, melee hit boxes, outlined text and a target line.
 */
#region Using statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

#endregion

namespace Garsato
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Game1 : Game
    {
        /// <summary>
        /// Must be called between the spriteBatch's Begin and End, because it only issues Draw and
        /// DrawString calls. It reads the survivor array, screenBounds, the textures, mousePos and
        /// gameState, and it changes no game state apart from the highlight query made in command
        /// mode.
        /// </summary>
        void DrawSurvivors()
        {
            // The loop walks from the last index down to 0, so lower-indexed survivors are drawn
            // later and overlap the ones drawn before them. An empty array gives -1, and the loop
            // body never runs.
            int i = world.survivor.Length - 1;
            // A survivor is culled only when its collision rectangle misses screenBounds entirely,
            // so a survivor that is partly off-screen is still drawn in full.
            while (i >= 0)
            {
                //Are the survivors in bounds?
                if (world.survivor[i].colRect.Intersects(screenBounds))
                {
                    //Facing Left? Draw the survivor facing that way
                    if (world.survivor[i].facingLeft)
                    {
                        //Draw Survivor   
                        spriteBatch.Draw(charSprite, new Rectangle(world.survivor[i].colRect.X, world.survivor[i].colRect.Y + 4, 32, 32), world.survivor[i].spriteBody, Color.White, 0f, new Vector2(0, 0), SpriteEffects.FlipHorizontally, 0f);
                        // The legs go 33 pixels below the rectangle's top and the body 4 below it,
                        // so the 32-pixel body (rows 4 to 36) overlaps the legs by 3 pixels and
                        // leaves no seam.
                        spriteBatch.Draw(charSprite, new Rectangle(world.survivor[i].colRect.X, world.survivor[i].colRect.Y + 33, 32, 32), world.survivor[i].spriteLegs, Color.White, 0f, new Vector2(0, 0), SpriteEffects.FlipHorizontally, 0f);
                        // The head is a 16x16 destination rotated by headRotation about its
                        // origin. Facing left, the vertical flip and origin Y of 4 stand in for
                        // the right-facing origin Y of 28, so the rotated head stays upright when
                        // it points left.
                        spriteBatch.Draw(charSprite, new Rectangle(world.survivor[i].colRect.X + 16, world.survivor[i].colRect.Y + 12, 16, 16), world.survivor[i].spriteHead, Color.White, world.survivor[i].headRotation, new Vector2(14, 4), SpriteEffects.FlipVertically, 0f);

                        //Show Laser Sight
                        if (world.survivor[i].gun != null && !(world.survivor[i].meleeTime > TimeSpan.Zero && world.survivor[i].meleeTime <= TimeSpan.FromSeconds(world.survivor[i].melee.attackTime)))
                        {
                            // The laser is the 1-pixel texture stretched to laserDistance pixels
                            // wide and 1 tall, rotated by armRotation about its left end at the
                            // shoulder point, so it runs out along the aim direction.
                            if (world.survivor[i].gun.laserSight)
                                spriteBatch.Draw(pixel, new Rectangle(world.survivor[i].colRect.X + 16, world.survivor[i].colRect.Y + 16, (int)world.survivor[i].laserDistance, 1),
                                    null, Color.Red, world.survivor[i].armRotation, new Vector2(0, 0), SpriteEffects.None, 0);
                            // While mfFrames is positive, the muzzle flash is taken from the 64x64
                            // cell lying 64 pixels below the gun's icon frame. Its origin X of
                            // -24, against the gun's -3, sets it further out along the rotated
                            // arm, beyond the barrel.
                            if (world.survivor[i].mfFrames > 0)
                                spriteBatch.Draw(gunTextures, new Rectangle(world.survivor[i].colRect.X + 16, world.survivor[i].colRect.Y + 16, 40, 40), new Rectangle(world.survivor[i].gun.iconFrame.X, world.survivor[i].gun.iconFrame.Y + 64, 64, 64), Color.White, world.survivor[i].armRotation, new Vector2(-24, 32), SpriteEffects.FlipVertically, 0f);
                            // The gun and the whole laser block are skipped while 0 < meleeTime <=
                            // attackTime, so the firearm disappears during a melee swing. Under
                            // FlipVertically the rotated gun reads correctly when it points left.
                            spriteBatch.Draw(gunTextures, new Rectangle(world.survivor[i].colRect.X + 16, world.survivor[i].colRect.Y + 16, 40, 40), world.survivor[i].gun.iconFrame, Color.White, world.survivor[i].armRotation, new Vector2(-3, 32), SpriteEffects.FlipVertically, 0f);
                        }

                        //Draw Melee Weapon
                        if (world.survivor[i].melee != null)
                        {

                            // The weapon is held in the hand, rotated with the arm by +1.6 radians
                            // about melee.offset, when 0 < meleeTime < attackTime or when there is
                            // no gun. Otherwise it is drawn slung at a fixed angle and origin, and
                            // the Hammer sits lower (Y+45) than the other weapons.
                            if ((world.survivor[i].meleeTime > TimeSpan.Zero && world.survivor[i].meleeTime < TimeSpan.FromSeconds(world.survivor[i].melee.attackTime)) || world.survivor[i].gun == null)
                                spriteBatch.Draw(meleeTextures, new Rectangle(world.survivor[i].colRect.X + 16, world.survivor[i].colRect.Y + 20, 32, 32), world.survivor[i].melee.iconFrame, Color.White, world.survivor[i].armRotation + 1.6f, world.survivor[i].melee.offset, SpriteEffects.FlipVertically, 0f);
                            else if (world.survivor[i].melee.name == "Hammer")
                                spriteBatch.Draw(meleeTextures, new Rectangle(world.survivor[i].colRect.X + 22, world.survivor[i].colRect.Y + 45, 32, 32), world.survivor[i].melee.iconFrame, Color.White, 1.5f, new Vector2(32, 32), SpriteEffects.FlipVertically, 0f);
                            else
                                spriteBatch.Draw(meleeTextures, new Rectangle(world.survivor[i].colRect.X + 24, world.survivor[i].colRect.Y + 20, 32, 32), world.survivor[i].melee.iconFrame, Color.White, 1.5f, new Vector2(32, 32), SpriteEffects.FlipVertically, 0f);
                        }

                        //Draw Arms
                        spriteBatch.Draw(charSprite, new Rectangle(world.survivor[i].colRect.X + 16, world.survivor[i].colRect.Y + 16, 32, 32),
                            new Rectangle(world.survivor[i].spriteBody.X + 32 + 32 * world.survivor[i].armFrame, world.survivor[i].spriteBody.Y, 32, 32),
                            Color.White, world.survivor[i].armRotation, new Vector2(3, 16), SpriteEffects.FlipVertically, 0f);
                    }
                    else
                    //draw sprite normally
                    {
                        // The right-facing branch mirrors the left-facing one piece for piece,
                        // with SpriteEffects.None and its own fixed offsets. Changes made to one
                        // branch usually have to be repeated in the other.
                        spriteBatch.Draw(charSprite, new Rectangle(world.survivor[i].colRect.X, world.survivor[i].colRect.Y + 4, 32, 32), world.survivor[i].spriteBody, Color.White, 0f, new Vector2(0, 0), SpriteEffects.None, 0f);
                        // The legs have the same 33-pixel drop as in the left-facing branch, so
                        // the body overlaps them by 3 pixels here as well.
                        spriteBatch.Draw(charSprite, new Rectangle(world.survivor[i].colRect.X, world.survivor[i].colRect.Y + 33, 32, 32), world.survivor[i].spriteLegs, Color.White, 0f, new Vector2(0, 0), SpriteEffects.None, 0f);
                        // Unflipped, the head pivots about origin (14, 28) instead of (14, 4).
                        spriteBatch.Draw(charSprite, new Rectangle(world.survivor[i].colRect.X + 16, world.survivor[i].colRect.Y + 12, 16, 16), world.survivor[i].spriteHead, Color.White, world.survivor[i].headRotation, new Vector2(14, 28), SpriteEffects.None, 0f);


                        //Show Laser Sight
                        if (world.survivor[i].gun != null && !(world.survivor[i].meleeTime > TimeSpan.Zero && world.survivor[i].meleeTime <= TimeSpan.FromSeconds(world.survivor[i].melee.attackTime)))
                        {
                            // This laser line matches the left-facing one: it is stretched to
                            // laserDistance and rotated with the arm from the shoulder point.
                            if (world.survivor[i].gun.laserSight)
                                spriteBatch.Draw(pixel, new Rectangle(world.survivor[i].colRect.X + 16, world.survivor[i].colRect.Y + 16, (int)world.survivor[i].laserDistance, 1),
                                    null, Color.Red, world.survivor[i].armRotation, new Vector2(0, 0), SpriteEffects.None, 0);
                            // This muzzle-flash cell and origin match the left-facing branch, only
                            // unflipped.
                            if (world.survivor[i].mfFrames > 0)
                                spriteBatch.Draw(gunTextures, new Rectangle(world.survivor[i].colRect.X + 16, world.survivor[i].colRect.Y + 16, 40, 40), new Rectangle(world.survivor[i].gun.iconFrame.X, world.survivor[i].gun.iconFrame.Y + 64, 64, 64), Color.White, world.survivor[i].armRotation, new Vector2(-24, 32), SpriteEffects.None, 0f);
                            // The gun icon is drawn last in this block, so it covers the flash
                            // where the two overlap.
                            spriteBatch.Draw(gunTextures, new Rectangle(world.survivor[i].colRect.X + 16, world.survivor[i].colRect.Y + 16, 40, 40), world.survivor[i].gun.iconFrame, Color.White, world.survivor[i].armRotation, new Vector2(-3, 32), SpriteEffects.None, 0f);
                      }

                        //Draw Melee Weapon
                        if (world.survivor[i].melee != null)
                        {
                            // The held weapon rotates by armRotation - 1.6, the mirror of the
                            // left-facing +1.6. The slung positions move to X+10 for the Hammer
                            // and X+8 for other weapons, at a fixed 1.65 radians.
                            if ((world.survivor[i].meleeTime > TimeSpan.Zero && world.survivor[i].meleeTime < TimeSpan.FromSeconds(world.survivor[i].melee.attackTime)) || world.survivor[i].gun == null)
                                spriteBatch.Draw(meleeTextures, new Rectangle(world.survivor[i].colRect.X + 16, world.survivor[i].colRect.Y + 20, 32, 32), world.survivor[i].melee.iconFrame, Color.White, world.survivor[i].armRotation - 1.6f, world.survivor[i].melee.offset, SpriteEffects.None, 0f);
                            else if (world.survivor[i].melee.name == "Hammer")
                                spriteBatch.Draw(meleeTextures, new Rectangle(world.survivor[i].colRect.X + 10, world.survivor[i].colRect.Y + 45, 32, 32), world.survivor[i].melee.iconFrame, Color.White, 1.65f, new Vector2(32, 32), SpriteEffects.None, 0f);
                            else
                                spriteBatch.Draw(meleeTextures, new Rectangle(world.survivor[i].colRect.X + 8, world.survivor[i].colRect.Y + 20, 32, 32), world.survivor[i].melee.iconFrame, Color.White, 1.65f, new Vector2(32, 32), SpriteEffects.None, 0f);
                        }

                        //Draw Arms
                        spriteBatch.Draw(charSprite, new Rectangle(world.survivor[i].colRect.X + 16, world.survivor[i].colRect.Y + 16, 32, 32),
                            new Rectangle(world.survivor[i].spriteBody.X + 32 + 32 * world.survivor[i].armFrame, world.survivor[i].spriteBody.Y, 32, 32),
                            Color.White, world.survivor[i].armRotation, new Vector2(3, 16), SpriteEffects.None, 0f);
                    } 
                    // The bars sit in two 5-pixel strips above the rectangle, at Y-10 and Y-5.
                    // Each has a translucent black 32-pixel backing and a fill up to 30 pixels
                    // wide inset by one pixel.
                    float ratio = (float)world.survivor[i].HP / world.survivor[i].maxHP;
                    //Health Bar
                    spriteBatch.Draw(pixel, new Rectangle(world.survivor[i].colRect.X, world.survivor[i].colRect.Y - 10, 32, 5), new Color(0, 0, 0, 150));
                    // The fill width is the HP fraction times 30, truncated. For example, 50 of
                    // 100 HP gives 0.5 * 30 = 15 pixels, and 33 of 100 gives 9.9, which truncates
                    // to 9.
                    spriteBatch.Draw(pixel, new Rectangle(world.survivor[i].colRect.X + 1, world.survivor[i].colRect.Y - 9, (int)(ratio * 30), 3), new Color(0, 255, 0, 150));

                    // A survivor without a gun gets no ammo or reload bar, and the ratio variable
                    // is reused for the ammo fraction.
                    if (world.survivor[i].gun != null)
                    {
                        //Ammo Bar
                        ratio = (float)world.survivor[i].gun.clip / world.survivor[i].gun.clipSize;
                        // The ammo backing sits directly under the health bar's backing, starting
                        // at Y-5.
                        spriteBatch.Draw(pixel, new Rectangle(world.survivor[i].colRect.X, world.survivor[i].colRect.Y - 5, 32, 5), new Color(0, 0, 0, 150));
                        // The clip fraction scales the yellow fill the same way as health. For
                        // example, 6 rounds in a 12-round clip gives 15 pixels.
                        spriteBatch.Draw(pixel, new Rectangle(world.survivor[i].colRect.X + 1, world.survivor[i].colRect.Y - 4, (int)(ratio * 30), 3), new Color(255, 255, 0, 150));

                        //Reloading Bar
                        if (world.survivor[i].reloadTime > TimeSpan.Zero)
                            spriteBatch.Draw(pixel, new Rectangle(world.survivor[i].colRect.X + 1, world.survivor[i].colRect.Y - 4, 30, 3), new Color(255, 0, 0, 150));
                    }

                    // The debug overlay is drawn over the survivor and its bars. It is still
                    // subject to the on-screen check, so off-screen survivors show no debug data.
                    if (debugOverlay)
                    {
                        //Draw Collision Box
                        spriteBatch.Draw(pixel, world.survivor[i].colRect, new Color(100, 255, 100, 170));


                        // The melee hit box is shaded blue whenever a melee weapon is equipped,
                        // whether or not an attack is in progress.
                        if (world.survivor[i].melee != null)
                        spriteBatch.Draw(pixel, world.survivor[i].melee.hitBox, new Color(100, 100, 255, 170));


                        //Write Coordinates and Targets
                        string debugText = string.Format("({0},{1}) \r\n {3}/{4} \r\n \r\n \r\n \r\n \r\n {2},{5}", 
                        world.survivor[i].colRect.X / World.cellSize, world.survivor[i].colRect.Y / World.cellSize, world.survivor[i].squadPosition, world.survivor[i].gun != null ? world.survivor[i].gun.clip : 0, world.survivor[i].pistolAmmo, i);
                        // The text shows the cell coordinates (pixel position divided by
                        // World.cellSize), the gun's clip or 0 without a gun, and pistolAmmo. The
                        // blank lines push squadPosition and the array index well below. This
                        // first call is one of four black copies offset by one pixel left, right,
                        // up and down.
                        spriteBatch.DrawString(segoeFont, debugText, new Vector2(world.survivor[i].colRect.X + 1, world.survivor[i].colRect.Y - 15), Color.Black);
                        // Here the text is shifted one pixel left, continuing the outline.
                        spriteBatch.DrawString(segoeFont, debugText, new Vector2(world.survivor[i].colRect.X - 1, world.survivor[i].colRect.Y - 15), Color.Black);
                        // Here it is shifted one pixel down.
                        spriteBatch.DrawString(segoeFont, debugText, new Vector2(world.survivor[i].colRect.X, world.survivor[i].colRect.Y - 14), Color.Black);
                        // Here it is shifted one pixel up.
                        spriteBatch.DrawString(segoeFont, debugText, new Vector2(world.survivor[i].colRect.X, world.survivor[i].colRect.Y - 16), Color.Black);
                        // The lime copy at the unshifted position is drawn last, over the four
                        // black copies, so the text has a dark outline that keeps it readable on
                        // any background.
                        spriteBatch.DrawString(segoeFont, debugText, new Vector2(world.survivor[i].colRect.X, world.survivor[i].colRect.Y - 15), Color.LimeGreen);

                        // The lime line, like the laser, is the pixel texture stretched to
                        // targetDistance and rotated by armRotation from the shoulder.
                        spriteBatch.Draw(pixel, new Rectangle(world.survivor[i].colRect.X + 16, world.survivor[i].colRect.Y + 16, (int)world.survivor[i].targetDistance, 1),
                                    null, Color.LimeGreen, world.survivor[i].armRotation, new Vector2(0, 0), SpriteEffects.None, 0); 
                    }
                }
                // The index is decremented even for culled survivors, so each index from Length-1
                // to 0 is visited once.
                i--;
            }
            //Highlight selected survivor
            Color white = new Color(255,255,255,100);
            // The highlight pass runs only in command mode, after every survivor has been drawn,
            // so the hovered survivor's overlay lies on top of the rest.
            if (gameState == GameState.CommandMode)
            {
                // survivorHighlight decides from the mouse position whether a survivor is hovered,
                // and world.highlightedSurvivor then gives its index. The index is used directly
                // and needs to be within the survivor array.
                if (world.survivorHighlight(mousePos))
                {
                    // The hovered survivor is redrawn with the same layering and offsets as the
                    // main loop, but tinted with the translucent white colour, which lightens it
                    // over its normal image.
                    int hovered = world.highlightedSurvivor;
                    // A hovered survivor that is off-screen gets no highlight, since it was never
                    // drawn in the first place.
                    if (world.survivor[hovered].colRect.Intersects(screenBounds))
                    {
                        //Facing Left? Draw the survivor facing that way
                        if (world.survivor[hovered].facingLeft)
                        {
                            //Draw Survivor   
                            spriteBatch.Draw(charSprite, new Rectangle(world.survivor[hovered].colRect.X, world.survivor[hovered].colRect.Y + 4, 32, 32), world.survivor[hovered].spriteBody, white, 0f, new Vector2(0, 0), SpriteEffects.FlipHorizontally, 0f);
                            // The legs use the tinted colour with the same 33-pixel offset as in
                            // the main loop.
                            spriteBatch.Draw(charSprite, new Rectangle(world.survivor[hovered].colRect.X, world.survivor[hovered].colRect.Y + 33, 32, 32), world.survivor[hovered].spriteLegs, white, 0f, new Vector2(0, 0), SpriteEffects.FlipHorizontally, 0f);
                            // The head pivot (14, 4) with the vertical flip matches the main
                            // loop's left-facing head.
                            spriteBatch.Draw(charSprite, new Rectangle(world.survivor[hovered].colRect.X + 16, world.survivor[hovered].colRect.Y + 12, 16, 16), world.survivor[hovered].spriteHead, white, world.survivor[hovered].headRotation, new Vector2(14, 4), SpriteEffects.FlipVertically, 0f);

                            //Show Laser Sight
                            if (world.survivor[hovered].gun != null && !(world.survivor[hovered].meleeTime > TimeSpan.Zero && world.survivor[hovered].meleeTime <= TimeSpan.FromSeconds(world.survivor[hovered].melee.attackTime)))
                            {
                                // The laser keeps Color.Red instead of the white tint, so for a
                                // hovered survivor it is drawn again at full strength over the
                                // first laser.
                                if (world.survivor[hovered].gun.laserSight)
                                    spriteBatch.Draw(pixel, new Rectangle(world.survivor[hovered].colRect.X + 16, world.survivor[hovered].colRect.Y + 16, (int)world.survivor[hovered].laserDistance, 1),
                                        null, Color.Red, world.survivor[hovered].armRotation, new Vector2(0, 0), SpriteEffects.None, 0);
                                // The flash uses the same 64x64 cell below the icon frame as the
                                // main loop.
                                if (world.survivor[hovered].mfFrames > 0)
                                    spriteBatch.Draw(gunTextures, new Rectangle(world.survivor[hovered].colRect.X + 16, world.survivor[hovered].colRect.Y + 16, 40, 40), new Rectangle(world.survivor[hovered].gun.iconFrame.X, world.survivor[hovered].gun.iconFrame.Y + 64, 64, 64), white, world.survivor[hovered].armRotation, new Vector2(-24, 32), SpriteEffects.FlipVertically, 0f);
                                // The gun is redrawn with the white tint at the main loop's
                                // rotation and origin, so it lines up exactly with the first draw.
                                spriteBatch.Draw(gunTextures, new Rectangle(world.survivor[hovered].colRect.X + 16, world.survivor[hovered].colRect.Y + 16, 40, 40), world.survivor[hovered].gun.iconFrame, white, world.survivor[hovered].armRotation, new Vector2(-3, 32), SpriteEffects.FlipVertically, 0f);
                            }

                            //Draw Melee Weapon
                            if (world.survivor[hovered].melee != null)
                            {

                                // Hand-held and slung positions, the Hammer's included, match the
                                // main loop.
                                if ((world.survivor[hovered].meleeTime > TimeSpan.Zero && world.survivor[hovered].meleeTime < TimeSpan.FromSeconds(world.survivor[hovered].melee.attackTime)) || world.survivor[hovered].gun == null)
                                    spriteBatch.Draw(meleeTextures, new Rectangle(world.survivor[hovered].colRect.X + 16, world.survivor[hovered].colRect.Y + 20, 32, 32), world.survivor[hovered].melee.iconFrame, white, world.survivor[hovered].armRotation + 1.6f, world.survivor[hovered].melee.offset, SpriteEffects.FlipVertically, 0f);
                                else if (world.survivor[hovered].melee.name == "Hammer")
                                    spriteBatch.Draw(meleeTextures, new Rectangle(world.survivor[hovered].colRect.X + 22, world.survivor[hovered].colRect.Y + 45, 32, 32), world.survivor[hovered].melee.iconFrame, white, 1.5f, new Vector2(32, 32), SpriteEffects.FlipVertically, 0f);
                                else
                                    spriteBatch.Draw(meleeTextures, new Rectangle(world.survivor[hovered].colRect.X + 24, world.survivor[hovered].colRect.Y + 20, 32, 32), world.survivor[hovered].melee.iconFrame, white, 1.5f, new Vector2(32, 32), SpriteEffects.FlipVertically, 0f);
                            }

                            //Draw Arms
                            spriteBatch.Draw(charSprite, new Rectangle(world.survivor[hovered].colRect.X + 16, world.survivor[hovered].colRect.Y + 16, 32, 32),
                                new Rectangle(world.survivor[hovered].spriteBody.X + 32 + 32 * world.survivor[hovered].armFrame, world.survivor[hovered].spriteBody.Y, 32, 32),
                                white, world.survivor[hovered].armRotation, new Vector2(3, 16), SpriteEffects.FlipVertically, 0f);
                        }
                        else
                        //draw sprite normally
                        {
                            // The right-facing highlight repeats the main loop's unflipped offsets
                            // with the white tint.
                            spriteBatch.Draw(charSprite, new Rectangle(world.survivor[hovered].colRect.X, world.survivor[hovered].colRect.Y + 4, 32, 32), world.survivor[hovered].spriteBody, white, 0f, new Vector2(0, 0), SpriteEffects.None, 0f);
                            // The legs are tinted the same way at the same 33-pixel drop.
                            spriteBatch.Draw(charSprite, new Rectangle(world.survivor[hovered].colRect.X, world.survivor[hovered].colRect.Y + 33, 32, 32), world.survivor[hovered].spriteLegs, white, 0f, new Vector2(0, 0), SpriteEffects.None, 0f);
                            // The head uses the unflipped origin (14, 28), as in the main loop.
                            spriteBatch.Draw(charSprite, new Rectangle(world.survivor[hovered].colRect.X + 16, world.survivor[hovered].colRect.Y + 12, 16, 16), world.survivor[hovered].spriteHead, white, world.survivor[hovered].headRotation, new Vector2(14, 28), SpriteEffects.None, 0f);


                            //Show Laser Sight
                            if (world.survivor[hovered].gun != null && !(world.survivor[hovered].meleeTime > TimeSpan.Zero && world.survivor[hovered].meleeTime <= TimeSpan.FromSeconds(world.survivor[hovered].melee.attackTime)))
                            {
                                // Here too the laser stays full red instead of taking the tint.
                                if (world.survivor[hovered].gun.laserSight)
                                    spriteBatch.Draw(pixel, new Rectangle(world.survivor[hovered].colRect.X + 16, world.survivor[hovered].colRect.Y + 16, (int)world.survivor[hovered].laserDistance, 1),
                                        null, Color.Red, world.survivor[hovered].armRotation, new Vector2(0, 0), SpriteEffects.None, 0);
                                // Flash cell 64 below the icon frame, sized 64x64, as in the
                                // left-facing highlight.
                                if (world.survivor[hovered].mfFrames > 0)
                                    spriteBatch.Draw(gunTextures, new Rectangle(world.survivor[hovered].colRect.X + 16, world.survivor[hovered].colRect.Y + 16, 40, 40), new Rectangle(world.survivor[hovered].gun.iconFrame.X, world.survivor[hovered].gun.iconFrame.Y + 64, 64, 64), white, world.survivor[hovered].armRotation, new Vector2(-24, 32), SpriteEffects.None, 0f);
                                // The gun is drawn tinted, unflipped, with origin (-3, 32), as in
                                // the main loop.
                                spriteBatch.Draw(gunTextures, new Rectangle(world.survivor[hovered].colRect.X + 16, world.survivor[hovered].colRect.Y + 16, 40, 40), world.survivor[hovered].gun.iconFrame, white, world.survivor[hovered].armRotation, new Vector2(-3, 32), SpriteEffects.None, 0f);
                            }

                            //Draw Melee Weapon
                            if (world.survivor[hovered].melee != null)
                            {
                                // The held-versus-slung rule and all the positions match the main
                                // loop's right-facing branch, with the colour swapped for the
                                // white tint.
                                if ((world.survivor[hovered].meleeTime > TimeSpan.Zero && world.survivor[hovered].meleeTime < TimeSpan.FromSeconds(world.survivor[hovered].melee.attackTime)) || world.survivor[hovered].gun == null)
                                    spriteBatch.Draw(meleeTextures, new Rectangle(world.survivor[hovered].colRect.X + 16, world.survivor[hovered].colRect.Y + 20, 32, 32), world.survivor[hovered].melee.iconFrame, white, world.survivor[hovered].armRotation - 1.6f, world.survivor[hovered].melee.offset, SpriteEffects.None, 0f);
                                else if (world.survivor[hovered].melee.name == "Hammer")
                                    spriteBatch.Draw(meleeTextures, new Rectangle(world.survivor[hovered].colRect.X + 10, world.survivor[hovered].colRect.Y + 45, 32, 32), world.survivor[hovered].melee.iconFrame, white, 1.65f, new Vector2(32, 32), SpriteEffects.None, 0f);
                                else
                                    spriteBatch.Draw(meleeTextures, new Rectangle(world.survivor[hovered].colRect.X + 8, world.survivor[hovered].colRect.Y + 20, 32, 32), world.survivor[hovered].melee.iconFrame, white, 1.65f, new Vector2(32, 32), SpriteEffects.None, 0f);
                            }

                            //Draw Arms
                            spriteBatch.Draw(charSprite, new Rectangle(world.survivor[hovered].colRect.X + 16, world.survivor[hovered].colRect.Y + 16, 32, 32),
                                new Rectangle(world.survivor[hovered].spriteBody.X + 32 + 32 * world.survivor[hovered].armFrame, world.survivor[hovered].spriteBody.Y, 32, 32),
                                white, world.survivor[hovered].armRotation, new Vector2(3, 16), SpriteEffects.None, 0f);
                        }
                    }
                }
            }
        }
    }
}
