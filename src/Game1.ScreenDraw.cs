/*
 * Draws the game's menu and overlay screens: the save-slot list, the options page and the pause
 * overlay. It also draws the command-mode view of the world and its particle and bullet passes.
 * Every layout position is worked out each frame from the viewport centre, so the screens recentre
 * at any resolution. The screen methods each open and close their own SpriteBatch batch. They
 * share spriteBatch, the one-pixel `pixel` texture, segoeFont and buttonHighlight. DrawParticles
 * and DrawBullets start no batch, so they must run inside one that is already open, as
 * DrawCommandMode arranges.
 */
#region Using Statements
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
#endregion

namespace Garsato
{
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Shows one 600x100 panel per entry of profile, stacked 110 pixels apart, then the LOAD,
        /// BACK and DELETE buttons. A filled slot shows its kill count, the size of its world file,
        /// its leader and its squad; a null slot shows a grey "-NO DATA-" panel.
        /// </summary>
        private void DrawLoadSave()
        {
            spriteBatch.Begin();
            // The opaque green fill clears the whole screen first, so every later draw in this
            // batch sits on top of it.
            spriteBatch.Draw(pixel, new Rectangle(0, 0, viewport.Width, viewport.Height), new Color(85, 125, 70, 255));
            for (int i = 0; i < profile.Length; i++)
            {
                int offsetX = (viewport.Width / 2) - 320;
                // The first panel's top edge sits 310 pixels above the centre. Each slot moves 100
                // pixels of panel plus a 10 pixel gap, so slot 2's panel starts at centre-90.
                int offsetY = (viewport.Height / 2) - 310 + (i * 110);
                // The selection tint is drawn before the slot's own panel, which is then painted
                // over it, and its alpha is only 10.
                if (i == saveSelected)
                    spriteBatch.Draw(pixel, new Rectangle((viewport.Width / 2) - 300, (viewport.Height / 2) - 310 + (i * 110), 600, 100), new Color(100, 100, 100, 10));
                if (profile[i] != null)
                {
                    spriteBatch.Draw(pixel, new Rectangle((viewport.Width / 2) - 300, offsetY, 600, 100), new Color(10, 10, 10, 100));
                    // The "Save N" label is numbered from 1 while i starts at 0.
                    spriteBatch.DrawString(segoeFont, "Save " + (i + 1), new Vector2((viewport.Width / 2) + 245, offsetY + 5), Color.White);
                    string s = "Kills: " + profile[i].zKills;
                    // The kill line is right-aligned by guessing 8 pixels per character. "Kills:
                    // 12" is 9 characters, so it starts at centre+295-72 = centre+223.
                    spriteBatch.DrawString(segoeFont, s, new Vector2((viewport.Width / 2) + 295 - (s.Length * 8), offsetY + 30), Color.White);

                    // World Save Data Size
                    if (File.Exists("Saves/Save" + (i + 1) + "/Save" + (i + 1) + "_World.sav"))
                    {
                        // FileInfo.Length is in bytes. Integer division by 1048576 (1024*1024)
                        // gives whole megabytes, rounded down, so a 3,500,000-byte file shows
                        // "Size: 3MB" and anything under one megabyte shows "0MB".
                        FileInfo fi = new FileInfo("Saves/Save" + (i + 1) + "/Save" + (i + 1) + "_World.sav");
                        spriteBatch.DrawString(segoeFont, "Size: " + (fi.Length / 1048576) + "MB", new Vector2((viewport.Width / 2) + 297 - ("Size: " + (fi.Length / 1048576) + "MB").Length * 8, offsetY + 85), Color.White);
                    }
                    else
                    {
                        // This text is right-aligned the same way, with about 8 pixels per
                        // character against the centre+297 edge.
                        string s2 = "No World Data";
                        spriteBatch.DrawString(segoeFont, s2, new Vector2((viewport.Width / 2) + 297 - s2.Length * 8, offsetY + 85), Color.White);
                    }

                    // Leader Data
                    if (profile[i].saveSquad[profile[i].sq[0]] != null)
                    {
                        // Char 0
                        spriteBatch.Draw(charSprite, new Rectangle(offsetX + 32, offsetY + 24, 32, 32),
                            profile[i].saveSquad[profile[i].sq[0]].spriteBody, Color.White, 0.0f, new Vector2(), SpriteEffects.None, 0);

                        // Char Char_Legs
                        spriteBatch.Draw(charSprite, new Rectangle(offsetX + 32, offsetY + 53, 32, 32),
                            new Rectangle(0, profile[i].saveSquad[profile[i].sq[0]].spriteLegs.Y, 32, 32), Color.White, 0.0f, new Vector2(), SpriteEffects.None, 0);

                        // Char_0_Eyes
                        spriteBatch.Draw(charSprite, new Rectangle(offsetX + 32 + 16, offsetY + 32, 16, 16),
                            profile[i].saveSquad[profile[i].sq[0]].spriteHead, Color.White, 0.0f, new Vector2(14, 28), SpriteEffects.None, 0);

                        // Weapons
                        if (profile[i].saveSquad[profile[i].sq[0]].gun != null)
                        {
                            // The leader is the squad member at saveSquad[sq[0]], drawn at
                            // offsetX+32. The layer order is body, then legs (always column 0 of
                            // the legs row), then head around origin (14,28), then the held
                            // weapons. This branch covers a leader with a gun: the gun icon goes
                            // first, the melee icon after it, and the upper body last, so the body
                            // covers both weapons.
                            spriteBatch.Draw(gunTextures, new Rectangle(offsetX + 32 + 16, offsetY + 36, 40, 40), profile[i].saveSquad[profile[i].sq[0]].gun.iconFrame,
                                Color.White, 0, new Vector2(-3, 32), SpriteEffects.None, 0);
                            // When a gun is also held, the melee icon is turned 1.6 radians about
                            // its top-left corner.
                            if (profile[i].saveSquad[profile[i].sq[0]].melee != null)
                                spriteBatch.Draw(meleeTextures,
                                    new Rectangle(offsetX + 32 + 24, offsetY + 25, 32, 32),
                                        profile[i].saveSquad[profile[i].sq[0]].melee.iconFrame,
                                            Color.White, 1.6f, new Vector2(), SpriteEffects.None, 0);
                            // Char_0_Body
                            spriteBatch.Draw(charSprite, new Rectangle(offsetX + 32 + 16, offsetY + 36, 32, 32),
                                new Rectangle(profile[i].saveSquad[profile[i].sq[0]].spriteBody.X + 32 * 2, profile[i].saveSquad[profile[i].sq[0]].spriteBody.Y, 32, 32),
                                    Color.White, 0.0f, new Vector2(3, 16), SpriteEffects.None, 0);
                        }
                        else
                        {
                            // Without a gun the pose depends on melee alone. With a melee weapon
                            // it is drawn at -1.3 radians and the body tilts 0.4. With no weapon
                            // the body tilts 1.3 instead.
                            if (profile[i].saveSquad[profile[i].sq[0]].melee != null)
                            {
                                spriteBatch.Draw(meleeTextures, new Rectangle(offsetX + 32 + 14, offsetY + 46, 32, 32),
                                          profile[i].saveSquad[profile[i].sq[0]].melee.iconFrame,
                                              Color.White, -1.3f, new Vector2(), SpriteEffects.None, 0);
                                // The body source rectangle is moved 64 pixels, two 32-pixel
                                // frames, to the right of spriteBody. This picks a different frame
                                // from the same sprite row.
                                spriteBatch.Draw(charSprite, new Rectangle(offsetX + 32 + 16, offsetY + 36, 32, 32),
                                  new Rectangle(profile[i].saveSquad[profile[i].sq[0]].spriteBody.X + 32 * 2, profile[i].saveSquad[profile[i].sq[0]].spriteBody.Y, 32, 32),
                                      Color.White, 0.4f, new Vector2(3, 16), SpriteEffects.None, 0);
                            }
                            else spriteBatch.Draw(charSprite, new Rectangle(offsetX + 32 + 16, offsetY + 36, 32, 32),
                                  new Rectangle(profile[i].saveSquad[profile[i].sq[0]].spriteBody.X + 32 * 2, profile[i].saveSquad[profile[i].sq[0]].spriteBody.Y, 32, 32),
                                      Color.White, 1.3f, new Vector2(3, 16), SpriteEffects.None, 0);
                        }
                    }

                    // Squad Data
                    int offsetX2 = 64;
                    // squadIndex starts at 1. The first drawn member therefore lands at
                    // offsetX+32+64+64 = offsetX+160, which is 128 pixels to the right of the
                    // leader.
                    int squadIndex = 1;
                    // This loop indexes saveSquad by o, the slot's position, while the leader
                    // above was looked up through the value sq[0].
                    for (int o = 0; o < profile[i].sq.Length; o++)
                    {
                        // Entries whose sq value is 0 or -1 are passed over and leave no icon.
                        if (profile[i].sq[o] == 0 || profile[i].sq[o] == -1) continue;

                        // Char 0
                        spriteBatch.Draw(charSprite, new Rectangle(offsetX + 32 + offsetX2 + squadIndex * 64, offsetY + 24, 32, 32),
                            profile[i].saveSquad[o].spriteBody, Color.White, 0.0f, new Vector2(), SpriteEffects.None, 0);

                        // Char Char_Legs
                        spriteBatch.Draw(charSprite, new Rectangle(offsetX + 32 + offsetX2 + squadIndex * 64, offsetY + 53, 32, 32),
                            new Rectangle(0, profile[i].saveSquad[o].spriteLegs.Y, 32, 32), Color.White, 0.0f, new Vector2(), SpriteEffects.None, 0);

                        // Char_0_Eyes
                        spriteBatch.Draw(charSprite, new Rectangle(offsetX + 32 + 16 + offsetX2 + squadIndex * 64, offsetY + 32, 16, 16),
                            profile[i].saveSquad[o].spriteHead, Color.White, 0.0f, new Vector2(14, 28), SpriteEffects.None, 0);

                        // Weapons
                        if (profile[i].saveSquad[o].gun != null)
                        {
                            // The weapon and body poses repeat the leader's rules, with every x
                            // position shifted by offsetX2 + squadIndex*64.
                            spriteBatch.Draw(gunTextures, new Rectangle(offsetX + 32 + 16 + offsetX2 + squadIndex * 64, offsetY + 36, 40, 40),
                                profile[i].saveSquad[o].gun.iconFrame, Color.White, 0.0f, new Vector2(-3, 32), SpriteEffects.None, 0);

                            if (profile[i].saveSquad[o].melee != null)
                                spriteBatch.Draw(meleeTextures,
                                    new Rectangle(offsetX + 32 + 24 + offsetX2 + squadIndex * 64, offsetY + 25, 32, 32),
                                        profile[i].saveSquad[o].melee.iconFrame,
                                            Color.White, 1.6f, new Vector2(), SpriteEffects.None, 0);

                            // Char_0_Body
                            spriteBatch.Draw(charSprite, new Rectangle(offsetX + 32 + 16 + offsetX2 + squadIndex * 64, offsetY + 36, 32, 32),
                                new Rectangle(profile[i].saveSquad[o].spriteBody.X + 32 * 2, profile[i].saveSquad[o].spriteBody.Y, 32, 32),
                                    Color.White, 0.0f, new Vector2(3, 16), SpriteEffects.None, 0);
                        }
                        else
                        {
                            if (profile[i].saveSquad[o].melee != null)
                            {
                                spriteBatch.Draw(meleeTextures, new Rectangle(offsetX + 32 + 14 + offsetX2 + squadIndex * 64, offsetY + 46, 32, 32),
                                          profile[i].saveSquad[o].melee.iconFrame,
                                              Color.White, -1.3f, new Vector2(), SpriteEffects.None, 0);

                                spriteBatch.Draw(charSprite, new Rectangle(offsetX + 32 + 16 + offsetX2 + squadIndex * 64, offsetY + 36, 32, 32),
                                  new Rectangle(profile[i].saveSquad[o].spriteBody.X + 32 * 2, profile[i].saveSquad[o].spriteBody.Y, 32, 32),
                                      Color.White, 0.4f, new Vector2(3, 16), SpriteEffects.None, 0);
                            }
                            else spriteBatch.Draw(charSprite, new Rectangle(offsetX + 32 + 16 + offsetX2 + squadIndex * 64, offsetY + 36, 32, 32),
                                  new Rectangle(profile[i].saveSquad[o].spriteBody.X + 32 * 2, profile[i].saveSquad[o].spriteBody.Y, 32, 32),
                                      Color.White, 1.3f, new Vector2(3, 16), SpriteEffects.None, 0);
                        }
                        // squadIndex only advances after a member has been drawn, so skipped
                        // entries leave no gaps. Drawn members pack left to right at a 64-pixel
                        // pitch.
                        squadIndex++;
                    }
                }
                else
                {
                    // An empty slot gets a darker, more opaque panel and grey labels in place of
                    // the character data.
                    spriteBatch.Draw(pixel, new Rectangle((viewport.Width / 2) - 300, offsetY, 600, 100), new Color(0, 0, 0, 150));
                    spriteBatch.DrawString(segoeFont, "Save " + (i + 1), new Vector2((viewport.Width / 2) + 245, offsetY + 5), Color.Gray);
                    spriteBatch.DrawString(segoeFont, "-NO DATA-", new Vector2((viewport.Width / 2) - 30, offsetY + 40), Color.Gray);
                }
            }

            // The three 187x70 buttons share one row 250 pixels below the centre. LOAD starts at
            // centre-300, BACK at centre-94 and DELETE ends at centre+300, which leaves about 19
            // pixels between neighbours.
            spriteBatch.Draw(pixel, new Rectangle((viewport.Width / 2) - 300, (viewport.Height / 2) + 250, 187, 70), new Color(200, 200, 200, 255));
            spriteBatch.DrawString(segoeFont, "LOAD", new Vector2((viewport.Width / 2) - 300 + 83, (viewport.Height / 2) + 250 + 27), Color.Black);

            spriteBatch.Draw(pixel, new Rectangle((viewport.Width / 2) - 94, (viewport.Height / 2) + 250, 187, 70), new Color(200, 200, 200, 255));
            spriteBatch.DrawString(segoeFont, "BACK", new Vector2((viewport.Width / 2) - 94 + 80, (viewport.Height / 2) + 250 + 27), Color.Black);

            spriteBatch.Draw(pixel, new Rectangle((viewport.Width / 2) + 300 - 187, (viewport.Height / 2) + 250, 187, 70), new Color(200, 200, 200, 255));
            spriteBatch.DrawString(segoeFont, "DELETE", new Vector2((viewport.Width / 2) + 300 - 117, (viewport.Height / 2) + 250 + 27), Color.Black);

            // buttonHighlight is drawn last, so its translucent grey covers whichever button
            // rectangle it currently holds.
            spriteBatch.Draw(pixel, buttonHighlight, new Color(50, 50, 50, 100));

            spriteBatch.End();
        }

        /// <summary>
        /// The options page draws three rows, each with a value box and a marker on both sides:
        /// sound effects at centre-104, music at centre-50 and resolution at centre+20. It also
        /// draws an Apply box, a fullscreen hint and a BACK box.
        /// </summary>
        private void DrawOptions()
        {
            spriteBatch.Begin();
            spriteBatch.Draw(pixel, new Rectangle(0, 0, viewport.Width, viewport.Height), new Color(85, 125, 70, 255));
            // Here the highlight is drawn straight after the background, so the panels and text
            // drawn later sit on top of it.
            spriteBatch.Draw(pixel, buttonHighlight, new Color(100, 100, 100, 100));
            spriteBatch.DrawString(segoeFont, "OPTIONS", new Vector2((viewport.Width / 2) - 32, 100), Color.White);

            // Screen Resolution
            spriteBatch.Draw(pixel, new Rectangle((viewport.Width / 2) - 100, (viewport.Height / 2) + 20, 200, 50), new Color(10, 10, 10, 100));
            spriteBatch.DrawString(segoeFont, "Screen Resolution:", new Vector2((viewport.Width / 2) - 250, (viewport.Height / 2) + 38), Color.White);
            // The value shown is the resolution option at currentRes, so currentRes must be a
            // valid index into screenResOption.
            spriteBatch.DrawString(segoeFont, screenResOption[currentRes].Width + "x" + screenResOption[currentRes].Height, new Vector2((viewport.Width / 2) - 30, (viewport.Height / 2) + 38), Color.White);

            // Both markers of a row are turned a quarter turn about their rectangle's top-left
            // corner. The right-hand one is also flipped vertically, so the two face opposite
            // ways.
            spriteBatch.Draw(marker, new Rectangle((viewport.Width / 2) - 50, (viewport.Height / 2) + 20, 50, 50), null, Color.White, MathHelper.PiOver2, new Vector2(), SpriteEffects.None, 0);
            spriteBatch.Draw(marker, new Rectangle((viewport.Width / 2) + 100, (viewport.Height / 2) + 20, 50, 50), null, Color.White, MathHelper.PiOver2, new Vector2(), SpriteEffects.FlipVertically, 0);

            spriteBatch.DrawString(segoeFont, "Press 'F' to toggle Fullscreen", new Vector2((viewport.Width / 2) - 120, (viewport.Height / 2) + 85), Color.White);

            spriteBatch.Draw(pixel, new Rectangle((viewport.Width / 2) + 110, (viewport.Height / 2) + 20, 100, 50), new Color(10, 10, 10, 100));
            spriteBatch.DrawString(segoeFont, "Apply", new Vector2((viewport.Width / 2) + 140, (viewport.Height / 2) + 38), Color.White);

            // Sound Effects
            spriteBatch.Draw(pixel, new Rectangle((viewport.Width / 2) - 100, (viewport.Height / 2) - 104, 200, 50), new Color(10, 10, 10, 100));
            spriteBatch.DrawString(segoeFont, "Sound Effects:", new Vector2((viewport.Width / 2) - 220, (viewport.Height / 2) - 86), Color.White);
            // The cast to int truncates the volume, so 72.9 shows as "72%".
            spriteBatch.DrawString(segoeFont, (int)world.SFX_Volume + "%", new Vector2((viewport.Width / 2) - 10, (viewport.Height / 2) - 86), Color.White);

            spriteBatch.Draw(marker, new Rectangle((viewport.Width / 2) - 50, (viewport.Height / 2) - 104, 50, 50), null, Color.White, MathHelper.PiOver2, new Vector2(), SpriteEffects.None, 0);
            spriteBatch.Draw(marker, new Rectangle((viewport.Width / 2) + 100, (viewport.Height / 2) - 104, 50, 50), null, Color.White, MathHelper.PiOver2, new Vector2(), SpriteEffects.FlipVertically, 0);

            // Music Volume
            spriteBatch.Draw(pixel, new Rectangle((viewport.Width / 2) - 100, (viewport.Height / 2) - 50, 200, 50), new Color(10, 10, 10, 100));
            spriteBatch.DrawString(segoeFont, "Music Volume:", new Vector2((viewport.Width / 2) - 220, (viewport.Height / 2) - 32), Color.White);
            spriteBatch.DrawString(segoeFont, (int)world.Music_Volume + "%", new Vector2((viewport.Width / 2) - 10, (viewport.Height / 2) - 32), Color.White);

            spriteBatch.Draw(marker, new Rectangle((viewport.Width / 2) - 50, (viewport.Height / 2) - 50, 50, 50), null, Color.White, MathHelper.PiOver2, new Vector2(), SpriteEffects.None, 0);
            spriteBatch.Draw(marker, new Rectangle((viewport.Width / 2) + 100, (viewport.Height / 2) - 50, 50, 50), null, Color.White, MathHelper.PiOver2, new Vector2(), SpriteEffects.FlipVertically, 0);

            // Back
            spriteBatch.Draw(pixel, new Rectangle((viewport.Width / 2) + -50, (viewport.Height / 2) + 130, 100, 50), new Color(10, 10, 10, 100));
            spriteBatch.DrawString(segoeFont, "BACK", new Vector2((viewport.Width / 2) - 16, (viewport.Height / 2) + 150), Color.White);
            // One Begin/End pair covers this page, so every draw above shares default sorting and
            // blending.
            spriteBatch.End();
        }

        /// <summary>
        /// Draws the pause menu as an overlay on the live game view. A translucent reddish wash
        /// dims the scene, and a title and four 200x100 button images are stacked 100 pixels apart
        /// from centre-150 down to centre+150.
        /// </summary>
        void DrawPause()
        {
            // DrawPlay runs first so the paused scene stays visible underneath. It has to finish
            // its own batches before the Begin below, because a SpriteBatch cannot be begun twice.
            DrawPlay();
            spriteBatch.Begin();
            // An alpha of 200 out of 255 dims the scene while still letting it show through.
            spriteBatch.Draw(pixel, new Rectangle(0, 0, viewport.Width, viewport.Height), new Color(50, 20, 20, 200));
            spriteBatch.Draw(pixel, new Rectangle(viewport.Width - 205, viewport.Height - 55, 160, 25), new Color(10, 10, 10, 100));
            spriteBatch.DrawString(segoeFont, "Feedback/Bug Report", new Vector2(viewport.Width - 200,
                viewport.Height - 50), Color.White);
            // The highlight goes down before the button images, so the images are drawn over the
            // tint.
            spriteBatch.Draw(pixel, buttonHighlight, new Color(100, 100, 100, 100));

            spriteBatch.Draw(pauseText, new Rectangle(viewport.Width / 2 - 200, 30, 400, 200), Color.White);
            spriteBatch.Draw(resumeText, new Rectangle(viewport.Width / 2 - 100, viewport.Height / 2 - 150,
                200, 100), Color.White);
            spriteBatch.Draw(saveText, new Rectangle(viewport.Width / 2 - 100, viewport.Height / 2 - 50,
                200, 100), Color.White);
            spriteBatch.Draw(optionsText, new Rectangle(viewport.Width / 2 - 100, viewport.Height / 2 + 50,
                200, 100), Color.White);
            spriteBatch.Draw(exitText, new Rectangle(viewport.Width / 2 - 100, viewport.Height / 2 + 150,
                200, 100), Color.White);
            spriteBatch.End();
        }

        /// <summary>
        /// Draws the world through the camera transform in three deferred batches. In each batch
        /// the order of calls decides what appears on top.
        /// </summary>
        void DrawCommandMode()
        {
            // These values turn the pixel position of screenBounds into cell units by dividing by
            // World.cellSize. They are stored in fields shared with the other Draw methods.
            drawOffsetX = screenBounds.X / World.cellSize;
            drawOffsetY = screenBounds.Y / World.cellSize;

            // The first batch holds the ground layers: the background, building parts drawn with
            // true, props and dividers.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null,
                null, null, cam.get_transformation(GraphicsDevice));

            DrawBackground();
            DrawBuildings(true); // Forzones
            DrawProps();
            DrawDividers();

            spriteBatch.End();

            // Indicate the order in which things are drawn
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, null, null,
                null, null, cam.get_transformation(GraphicsDevice));

            // Particles get their own batch with NonPremultiplied blending and are layered above
            // the ground and below the entities.
            DrawParticles();

            spriteBatch.End();

            // The last batch draws zombies, survivors, bullets and items, then the building parts
            // drawn with false above them.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null,
                null, null, cam.get_transformation(GraphicsDevice));

            DrawZombies();
            DrawSurvivors();
            DrawBullets();
            DrawItems();

            DrawBuildings(false); // Buildings

            // The darkness tint covers the whole screenBounds rectangle and dims everything drawn
            // before it in this batch.
            spriteBatch.Draw(pixel, screenBounds, null, world.darkness, 0, Vector2.Zero, SpriteEffects.None, 0);

            // Commands are drawn after the darkness tint, so it does not dim them.
            DrawCommands();
            spriteBatch.End();

            // frameCount goes up once for each command-mode frame drawn.
            ++frameCount;
        }

        /// <summary>
        /// Walks every slot of world.particle and draws only the live ones. Each live particle is
        /// the white circle texture stretched to its colRect and tinted with its own colour.
        /// </summary>
        void DrawParticles()
        {
            for (int index = 0; index < world.particle.Length; ++index)
            {
                if (world.particle[index].isAlive)
                {
                    spriteBatch.Draw(whiteCircle, world.particle[index].colRect,
                        null, world.particle[index].color, 0,
                        Vector2.Zero, SpriteEffects.None, 0);
                }
            }
        }

        /// <summary>
        /// Walks every slot of world.bullet and draws the live ones from bulletTexture, tinted with
        /// col.
        /// </summary>
        void DrawBullets()
        {
            for (int index = 0; index < world.bullet.Length; ++index)
            {
                if (world.bullet[index].isAlive)
                {
                    // The source strip is as wide as the bullet's rect and 3 pixels tall. Rotation
                    // by rot turns it about its top-left corner, because the origin is
                    // Vector2.Zero.
                    spriteBatch.Draw(bulletTexture, world.bullet[index].rect,
                        new Rectangle(0,0, world.bullet[index].rect.Width, 3), world.bullet[index].col, world.bullet[index].rot,
                        Vector2.Zero, SpriteEffects.None, 0);
                }
            }
        }
    }
}
