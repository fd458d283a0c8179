/*
 * Draws the squad menu each frame while showSqMenu is set. It draws the panel texture, a row of
 * squad slots, a detail section for the selected survivor, and a copy of that survivor that
 * follows the mouse while squadDrag is set. All data comes from world.squad, world.survivor and
 * the panel rectangle sqMenuRect, and no state is changed. squadSelected and squadDrag are set
 * outside this method and decide which survivor the detail and drag sections show. Every call goes
 * through spriteBatch, so the method must run between that batch's Begin and End.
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
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Each survivor figure is layered back to front: body, legs, head, weapon icons, then a
        /// second body frame on top. The same layering is repeated for a squad slot, the detail
        /// panel and the mouse cursor, each with its own anchor offsets, so a change to the figure
        /// layout has to be made in all three places.
        /// </summary>
        private void DrawSqMenu()
        {
            // opacity stays at 255 and only feeds alpha values. opacity / 2 gives 127 for the bar
            // fills, while opacity + 50 (305) and opacity * 1.5 (382) go past 255 and are clamped
            // to 255 by the integer Color constructor.
            int opacity = 255;
            if (showSqMenu)
            {
                spriteBatch.Draw(squadMenuTex, sqMenuRect, new Color(255, 255, 255, opacity));
                // Highlights the selected survivor's slot before any figure is drawn, so the
                // figures appear over it. Slots start 32 pixels into the panel and are 50 pixels
                // apart: squadPosition 2 puts the 48-pixel-wide box at sqMenuRect.X + 132, leaving
                // 2 pixels before the next slot.
                if (squadSelected != -1) spriteBatch.Draw(pixel, new Rectangle(sqMenuRect.X + 32 + world.survivor[squadSelected].squadPosition * 50, sqMenuRect.Y + 155, 48, 68), new Color(50, 100, 50, 25));
                // A member's slot comes from its squadPosition, not from i, so the order of
                // entries in world.squad does not decide where a member is drawn.
                for (int i = 0; i < world.squad.Length; i++)
                {
                    // -1 marks an empty squad entry; any other value is an index into
                    // world.survivor.
                    if (world.squad[i] != -1)
                    {
                        Color color = Color.White;
                        // Members not in formation get a gray tint. The tint is passed to the
                        // body, legs, head, gun and top body frame, while the melee icons below
                        // are drawn with Color.White.
                        if (!world.survivor[world.squad[i]].inFormation)
                        {
                            color = new Color(100, 100, 100, 255);
                        }

                        // The body fills a 32x32 box 4 pixels below the slot top, and the legs
                        // follow 29 pixels lower, so the two frames overlap by 3 pixels.
                        spriteBatch.Draw(charSprite, new Rectangle(sqMenuRect.X + 32 + world.survivor[world.squad[i]].squadPosition * 50, sqMenuRect.Y + 155 + 4, 32, 32), world.survivor[world.squad[i]].spriteBody, color);
                        // Legs always use the first column (X = 0) of the row given by
                        // spriteLegs.Y, so any horizontal frame offset in spriteLegs is not used
                        // here.
                        spriteBatch.Draw(charSprite, new Rectangle(sqMenuRect.X + 32 + world.survivor[world.squad[i]].squadPosition * 50, sqMenuRect.Y + 155 + 33, 32, 32), new Rectangle(0, world.survivor[world.squad[i]].spriteLegs.Y, 32, 32), color);

                        // The head goes into a 16x16 rectangle at the slot's horizontal middle.
                        // The origin (14, 28) is given in source-texture pixels and moves the head
                        // up and left of that rectangle instead of pinning its top-left corner.
                        spriteBatch.Draw(charSprite, new Rectangle(sqMenuRect.X + 32 + world.survivor[world.squad[i]].squadPosition * 50 + 16, sqMenuRect.Y + 155 + 12, 16, 16), world.survivor[world.squad[i]].spriteHead, color, 0, new Vector2(14, 28), SpriteEffects.None, 0);

                        // There are three weapon layouts: gun (with or without melee), melee only,
                        // and empty-handed. Each one changes only the weapon icons and the
                        // rotation of the final body frame.
                        if (world.survivor[world.squad[i]].gun != null)
                        {
                            spriteBatch.Draw(gunTextures, new Rectangle(sqMenuRect.X + 32 + world.survivor[world.squad[i]].squadPosition * 50 + 16, sqMenuRect.Y + 155 + 16, 40, 40), world.survivor[world.squad[i]].gun.iconFrame, color, 0, new Vector2(-3, 32), SpriteEffects.None, 0);
                            // With a gun equipped, the melee icon is rotated 1.6 radians and drawn
                            // after the gun icon, so it overlaps the gun.
                            if (world.survivor[world.squad[i]].melee != null)
                            {
                                spriteBatch.Draw(meleeTextures, new Rectangle(sqMenuRect.X + 32 + world.survivor[world.squad[i]].squadPosition * 50 + 24, sqMenuRect.Y + 155 + 5, 32, 32), world.survivor[world.squad[i]].melee.iconFrame, Color.White, 1.6f, new Vector2(0, 0), SpriteEffects.None, 0);
                            }
                            // The source frame lies two 32-pixel columns to the right of the body
                            // frame, in the same row. Drawing it last puts it over the weapon
                            // icons. Its rotation is 0 with a gun, 0.4 with only a melee weapon
                            // and 1.3 with no weapon, all around the origin (3, 16).
                            spriteBatch.Draw(charSprite, new Rectangle(sqMenuRect.X + 32 + world.survivor[world.squad[i]].squadPosition * 50 + 16, sqMenuRect.Y + 155 + 16, 32, 32), new Rectangle(world.survivor[world.squad[i]].spriteBody.X + 32 * 2, world.survivor[world.squad[i]].spriteBody.Y, 32, 32), color, 0, new Vector2(3, 16), SpriteEffects.None, 0);
                        }
                        else
                        {
                            if (world.survivor[world.squad[i]].melee != null)
                            {
                                // Without a gun, the melee icon is rotated -1.3 radians and placed
                                // 21 pixels lower and 10 pixels further left than in the gun
                                // layout.
                                spriteBatch.Draw(meleeTextures, new Rectangle(sqMenuRect.X + 32 + world.survivor[world.squad[i]].squadPosition * 50 + 14, sqMenuRect.Y + 155 + 26, 32, 32), world.survivor[world.squad[i]].melee.iconFrame, Color.White, -1.3f, new Vector2(0, 0), SpriteEffects.None, 0);
                                spriteBatch.Draw(charSprite, new Rectangle(sqMenuRect.X + 32 + world.survivor[world.squad[i]].squadPosition * 50 + 16, sqMenuRect.Y + 155 + 16, 32, 32), new Rectangle(world.survivor[world.squad[i]].spriteBody.X + 32 * 2, world.survivor[world.squad[i]].spriteBody.Y, 32, 32), color, 0.4f, new Vector2(3, 16), SpriteEffects.None, 0);
                            }
                            else
                            {
                                spriteBatch.Draw(charSprite, new Rectangle(sqMenuRect.X + 32 + world.survivor[world.squad[i]].squadPosition * 50 + 16, sqMenuRect.Y + 155 + 16, 32, 32), new Rectangle(world.survivor[world.squad[i]].spriteBody.X + 32 * 2, world.survivor[world.squad[i]].spriteBody.Y, 32, 32), color, 1.3f, new Vector2(3, 16), SpriteEffects.None, 0);
                            }
                        }
                    }
                }
                // The detail section reads world.survivor[squadSelected] directly, so
                // squadSelected must be a valid survivor index whenever it is not -1.
                if (squadSelected != -1)
                {
                    //Selected Info
                    spriteBatch.Draw(charSprite, new Rectangle(sqMenuRect.X - 16 + 64, sqMenuRect.Y + 4 + 24, 32, 32), world.survivor[squadSelected].spriteBody, Color.White);
                    // The detail figure uses the same 4 and 33 pixel body and leg offsets as a
                    // slot, shifted down by 24, with its horizontal middle at sqMenuRect.X + 64.
                    spriteBatch.Draw(charSprite, new Rectangle(sqMenuRect.X - 16 + 64, sqMenuRect.Y + 33 + 24, 32, 32), new Rectangle(0, world.survivor[squadSelected].spriteLegs.Y, 32, 32), Color.White);

                    spriteBatch.Draw(charSprite, new Rectangle(sqMenuRect.X + 64, sqMenuRect.Y + 12 + 24, 16, 16), world.survivor[squadSelected].spriteHead, Color.White, 0, new Vector2(14, 28), SpriteEffects.None, 0);

                    // This repeats the slot weapon layering at fixed panel offsets, always
                    // untinted, whether or not the survivor is in formation.
                    if (world.survivor[squadSelected].gun != null)
                    {
                        spriteBatch.Draw(gunTextures, new Rectangle(sqMenuRect.X + 64, sqMenuRect.Y + 16 + 24, 40, 40), world.survivor[squadSelected].gun.iconFrame, Color.White, 0, new Vector2(-3, 32), SpriteEffects.None, 0);
                        if (world.survivor[squadSelected].melee != null)
                        {
                            spriteBatch.Draw(meleeTextures, new Rectangle(sqMenuRect.X + 72, sqMenuRect.Y + 30, 32, 32), world.survivor[squadSelected].melee.iconFrame, Color.White, 1.6f, new Vector2(0, 0), SpriteEffects.None, 0);
                        }
                        spriteBatch.Draw(charSprite, new Rectangle(sqMenuRect.X + 64, sqMenuRect.Y + 16 + 24, 32, 32), new Rectangle(world.survivor[squadSelected].spriteBody.X + 32 * 2, world.survivor[squadSelected].spriteBody.Y, 32, 32), Color.White, 0, new Vector2(3, 16), SpriteEffects.None, 0);
                    }
                    else
                    {
                        if (world.survivor[squadSelected].melee != null)
                        {
                            spriteBatch.Draw(meleeTextures, new Rectangle(sqMenuRect.X + 64, sqMenuRect.Y + 16 + 32, 32, 32), world.survivor[squadSelected].melee.iconFrame, Color.White, -1.3f, new Vector2(0, 0), SpriteEffects.None, 0);
                            spriteBatch.Draw(charSprite, new Rectangle(sqMenuRect.X + 64, sqMenuRect.Y + 16 + 24, 32, 32), new Rectangle(world.survivor[squadSelected].spriteBody.X + 32 * 2, world.survivor[squadSelected].spriteBody.Y, 32, 32), Color.White, 0.4f, new Vector2(3, 16), SpriteEffects.None, 0);
                        }
                        else
                        {
                            spriteBatch.Draw(charSprite, new Rectangle(sqMenuRect.X + 64, sqMenuRect.Y + 16 + 24, 32, 32), new Rectangle(world.survivor[squadSelected].spriteBody.X + 32 * 2, world.survivor[squadSelected].spriteBody.Y, 32, 32), Color.White, 1.3f, new Vector2(3, 16), SpriteEffects.None, 0);
                        }
                    }

                    // HP ratio for the bar; the float cast keeps integer division from rounding it
                    // to 0 or 1. For example, HP 30 of maxHP 120 gives 0.25.
                    float percent = world.survivor[squadSelected].HP / (float)world.survivor[squadSelected].maxHP;
                    // A 102x14 black frame leaves a 1-pixel border around a fill area up to 100
                    // pixels wide.
                    spriteBatch.Draw(pixel, new Rectangle(sqMenuRect.X + 16, sqMenuRect.Y + 92, 102, 14), new Color(0, 0, 0, opacity));
                    // Fill width is the ratio times 100, truncated: 0.25 gives a 25-pixel green
                    // fill at half alpha.
                    spriteBatch.Draw(pixel, new Rectangle(sqMenuRect.X + 17, sqMenuRect.Y + 93, (int)(percent * 100f), 12), new Color(0, 255, 0, opacity / 2));

                    string easyRead = String.Format("{0} / {1}", world.survivor[squadSelected].HP, world.survivor[squadSelected].maxHP);
                    // The six black copies, each 1 pixel off the centre point (19, 92), build an
                    // outline behind the white text drawn last.
                    spriteBatch.DrawString(segoeFont, easyRead, new Vector2(sqMenuRect.X + 18, sqMenuRect.Y + 91), new Color(0, 0, 0, opacity + 50));
                    spriteBatch.DrawString(segoeFont, easyRead, new Vector2(sqMenuRect.X + 18, sqMenuRect.Y + 93), new Color(0, 0, 0, opacity + 50));
                    spriteBatch.DrawString(segoeFont, easyRead, new Vector2(sqMenuRect.X + 20, sqMenuRect.Y + 91), new Color(0, 0, 0, opacity + 50));
                    spriteBatch.DrawString(segoeFont, easyRead, new Vector2(sqMenuRect.X + 20, sqMenuRect.Y + 93), new Color(0, 0, 0, opacity + 50));
                    spriteBatch.DrawString(segoeFont, easyRead, new Vector2(sqMenuRect.X + 18, sqMenuRect.Y + 92), new Color(0, 0, 0, opacity + 50));
                    spriteBatch.DrawString(segoeFont, easyRead, new Vector2(sqMenuRect.X + 20, sqMenuRect.Y + 92), new Color(0, 0, 0, opacity + 50));
                    // The white copy at the centre point must come after the six black copies so
                    // it sits on top.
                    spriteBatch.DrawString(segoeFont, easyRead, new Vector2(sqMenuRect.X + 19, sqMenuRect.Y + 92), new Color(255, 255, 255, opacity));

                    if (world.survivor[squadSelected].gun != null)
                    {
                        // Clip fill ratio, built the same way as the HP ratio: clip 6 of clipSize
                        // 12 gives a 50-pixel yellow fill.
                        percent = world.survivor[squadSelected].gun.clip/(float)world.survivor[squadSelected].gun.clipSize;
                        spriteBatch.Draw(pixel, new Rectangle(sqMenuRect.X + 16, sqMenuRect.Y + 110, 102, 14), new Color(0, 0, 0, opacity));
                        spriteBatch.Draw(pixel, new Rectangle(sqMenuRect.X + 17, sqMenuRect.Y + 111, (int)(percent * 100f), 12), new Color(255, 255, 0, opacity / 2));
                        // While reloadTime is above zero, a full-width opaque red bar covers the
                        // yellow fill.
                        if (world.survivor[squadSelected].reloadTime > TimeSpan.Zero)
                        {
                            spriteBatch.Draw(pixel, new Rectangle(sqMenuRect.X + 17, sqMenuRect.Y + 111, 100, 12), new Color(255, 0, 0, opacity));
                        }
                        // Reserve ammo starts at 0 and stays 0 for any gun type not listed in the
                        // switch.
                        int reserveAmmo = 0;
                        // Each listed gun type reads its own per-survivor reserve counter, so the
                        // text below shows the reserve that matches the equipped gun.
                        switch (world.survivor[squadSelected].gun.gunType)
                        {
                            case World.GunType.Pistol:
                                reserveAmmo = world.survivor[squadSelected].pistolAmmo;
                                break;
                            case World.GunType.ARifle:
                                reserveAmmo = world.survivor[squadSelected].rifleAmmo;
                                break;
                            case World.GunType.Shotgun:
                                reserveAmmo = world.survivor[squadSelected].shotgunAmmo;
                                break;
                            case World.GunType.Sniper:
                                reserveAmmo = world.survivor[squadSelected].sniperAmmo;
                                break;
                        }
                        // Shows "clip / reserve", for example "6 / 48", with the same six-copy
                        // outline as the HP text, centred 18 pixels lower.
                        easyRead = String.Format("{0} / {1}", world.survivor[squadSelected].gun.clip, reserveAmmo);
                        spriteBatch.DrawString(segoeFont, easyRead, new Vector2(sqMenuRect.X + 18, sqMenuRect.Y + 109), new Color(0, 0, 0, opacity + 50));
                        spriteBatch.DrawString(segoeFont, easyRead, new Vector2(sqMenuRect.X + 18, sqMenuRect.Y + 111), new Color(0, 0, 0, opacity + 50));
                        spriteBatch.DrawString(segoeFont, easyRead, new Vector2(sqMenuRect.X + 20, sqMenuRect.Y + 109), new Color(0, 0, 0, opacity + 50));
                        spriteBatch.DrawString(segoeFont, easyRead, new Vector2(sqMenuRect.X + 20, sqMenuRect.Y + 111), new Color(0, 0, 0, opacity + 50));
                        spriteBatch.DrawString(segoeFont, easyRead, new Vector2(sqMenuRect.X + 18, sqMenuRect.Y + 110), new Color(0, 0, 0, opacity + 50));
                        spriteBatch.DrawString(segoeFont, easyRead, new Vector2(sqMenuRect.X + 20, sqMenuRect.Y + 110), new Color(0, 0, 0, opacity + 50));
                        spriteBatch.DrawString(segoeFont, easyRead, new Vector2(sqMenuRect.X + 19, sqMenuRect.Y + 110), new Color(255, 255, 255, opacity));

                        //Gun Tooltip
                        spriteBatch.Draw(gunTextures, new Rectangle(sqMenuRect.X + 200, sqMenuRect.Y - 12, 48, 48), world.survivor[squadSelected].gun.iconFrame, new Color(255, 255, 255, (int)(opacity*1.5)));
                        // The tooltip background is 20 pixels shorter than ttSize.Y and begins at
                        // Y + 24, under the 48x48 gun icon drawn just above at Y - 12.
                        spriteBatch.Draw(pixel, new Rectangle(sqMenuRect.X + 148, sqMenuRect.Y + 24, (int)world.survivor[squadSelected].gun.ttSize.X, (int)world.survivor[squadSelected].gun.ttSize.Y - 20), new Color(50, 50, 50, 200));
                        // This tooltip text uses a four-direction black outline at 1-pixel
                        // offsets, then white on top, instead of the six-copy outline used for the
                        // bars.
                        spriteBatch.DrawString(segoeFont, world.survivor[squadSelected].gun.tt, new Vector2(sqMenuRect.X + 154 + 1, sqMenuRect.Y + 30), Color.Black);
                        spriteBatch.DrawString(segoeFont, world.survivor[squadSelected].gun.tt, new Vector2(sqMenuRect.X + 154 - 1, sqMenuRect.Y + 30), Color.Black);
                        spriteBatch.DrawString(segoeFont, world.survivor[squadSelected].gun.tt, new Vector2(sqMenuRect.X + 154, sqMenuRect.Y + 31), Color.Black);
                        spriteBatch.DrawString(segoeFont, world.survivor[squadSelected].gun.tt, new Vector2(sqMenuRect.X + 154, sqMenuRect.Y + 29), Color.Black);
                        spriteBatch.DrawString(segoeFont, world.survivor[squadSelected].gun.tt, new Vector2(sqMenuRect.X + 154, sqMenuRect.Y + 30), Color.White);
                    }
                    // The melee tooltip sits 150 pixels to the right of the gun tooltip and is
                    // drawn even when no gun is equipped.
                    if (world.survivor[squadSelected].melee != null)
                    {
                        //Melee Tooltip
                        spriteBatch.Draw(meleeTextures, new Rectangle(sqMenuRect.X + 350, sqMenuRect.Y - 12, 48, 48), world.survivor[squadSelected].melee.iconFrame, new Color(255, 255, 255, (int)(opacity*1.5)));
                        // Only the width comes from ttSize; the height is fixed at 100 pixels
                        // whatever the text size.
                        spriteBatch.Draw(pixel, new Rectangle(sqMenuRect.X + 300, sqMenuRect.Y + 24, (int)world.survivor[squadSelected].melee.ttSize.X, 100), new Color(50, 50, 50, 200));
                        spriteBatch.DrawString(segoeFont, world.survivor[squadSelected].melee.tt, new Vector2(sqMenuRect.X + 306 + 1, sqMenuRect.Y + 30), Color.Black);
                        spriteBatch.DrawString(segoeFont, world.survivor[squadSelected].melee.tt, new Vector2(sqMenuRect.X + 306 - 1, sqMenuRect.Y + 30), Color.Black);
                        spriteBatch.DrawString(segoeFont, world.survivor[squadSelected].melee.tt, new Vector2(sqMenuRect.X + 306, sqMenuRect.Y + 31), Color.Black);
                        spriteBatch.DrawString(segoeFont, world.survivor[squadSelected].melee.tt, new Vector2(sqMenuRect.X + 306, sqMenuRect.Y + 29), Color.Black);
                        spriteBatch.DrawString(segoeFont, world.survivor[squadSelected].melee.tt, new Vector2(sqMenuRect.X + 306, sqMenuRect.Y + 30), Color.White);
                    }

                }
                // The drag figure also reads world.survivor[squadSelected], so squadSelected must
                // be a valid index whenever squadDrag is set. It is drawn last, so it appears
                // above the panel.
                if (squadDrag)
                {
                    // The figure is anchored to the mouse position ms. The same body and leg
                    // offsets as elsewhere are moved up by 32, so the figure's horizontal middle
                    // is at the cursor and its feet end near the cursor.
                    spriteBatch.Draw(charSprite, new Rectangle(ms.X - 16, ms.Y + 4 - 32, 32, 32), world.survivor[squadSelected].spriteBody, Color.White);
                    spriteBatch.Draw(charSprite, new Rectangle(ms.X - 16, ms.Y + 33 - 32, 32, 32), new Rectangle(0, world.survivor[squadSelected].spriteLegs.Y, 32, 32), Color.White);

                    spriteBatch.Draw(charSprite, new Rectangle(ms.X + 16 - 16, ms.Y + 12 - 32, 16, 16), world.survivor[squadSelected].spriteHead, Color.White, 0, new Vector2(14, 28), SpriteEffects.None, 0);

                    if (world.survivor[squadSelected].gun != null)
                    {
                        // With a gun, the gun icon sits at the cursor position and uses the same
                        // origin as in the slots, keeping the figure's layering the same under the
                        // mouse.
                        spriteBatch.Draw(gunTextures, new Rectangle(ms.X, ms.Y - 16, 40, 40), world.survivor[squadSelected].gun.iconFrame, Color.White, 0, new Vector2(-3, 32), SpriteEffects.None, 0);
                        if (world.survivor[squadSelected].melee != null)
                        {
                            spriteBatch.Draw(meleeTextures, new Rectangle(ms.X + 8, ms.Y - 26, 32, 32), world.survivor[squadSelected].melee.iconFrame, Color.White, 1.6f, new Vector2(0, 0), SpriteEffects.None, 0);
                        }
                        spriteBatch.Draw(charSprite, new Rectangle(ms.X + 16 - 16, ms.Y + 16 - 32, 32, 32), new Rectangle(world.survivor[squadSelected].spriteBody.X + 32 * 2, world.survivor[squadSelected].spriteBody.Y, 32, 32), Color.White, 0, new Vector2(3, 16), SpriteEffects.None, 0);
                    }
                    else
                    {
                        if (world.survivor[squadSelected].melee != null)
                        {
                            // Without a gun, the melee icon is placed 8 pixels lower than the body
                            // frame. This matches the melee-only layout used in the slots and the
                            // detail panel.
                            spriteBatch.Draw(meleeTextures, new Rectangle(ms.X + 16 - 16, ms.Y + 16 - 24, 32, 32), world.survivor[squadSelected].melee.iconFrame, Color.White, -1.3f, new Vector2(0, 0), SpriteEffects.None, 0);
                            spriteBatch.Draw(charSprite, new Rectangle(ms.X + 16 - 16, ms.Y + 16 - 32, 32, 32), new Rectangle(world.survivor[squadSelected].spriteBody.X + 32 * 2, world.survivor[squadSelected].spriteBody.Y, 32, 32), Color.White, 0.4f, new Vector2(3, 16), SpriteEffects.None, 0);
                        }
                        else
                        {
                            spriteBatch.Draw(charSprite, new Rectangle(ms.X + 16 - 16, ms.Y + 16 - 32, 32, 32), new Rectangle(world.survivor[squadSelected].spriteBody.X + 32 * 2, world.survivor[squadSelected].spriteBody.Y, 32, 32), Color.White, 1.3f, new Vector2(3, 16), SpriteEffects.None, 0);
                        }
                    }
                }
            }
        }
    }     
}
