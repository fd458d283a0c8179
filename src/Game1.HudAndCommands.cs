/*
 * Draws the in-game HUD and the sky and ground backdrop, switches game states, aims the camera
 * between the player and the mouse, counts frames, and carries out the squad commands: move, build
 * or repair, and join or leave the squad. DrawHUD opens and closes its own sprite batch.
 * DrawBackground has no Begin or End, so its caller must already have a batch open. The command
 * handlers share defMarker, leftPressed, the menu flags and world.selectedSurvivor. Each handler
 * acts only on a press while leftPressed is false and then sets it, which blocks further actions
 * until leftPressed is cleared. ChangeState writes the settings file whenever the Options state is
 * left, before the new state takes effect.
 */
#region

using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Xml.Serialization;

#endregion

namespace Garsato
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        #region Objects

        /// <summary>
        /// Plain data for a clickable element; CancelCommands clears isClicked and isVisible
        /// together on the three command buttons.
        /// </summary>
        public struct Button
        {
            public bool isVisible;
            public bool isClicked;
            public bool isHighlighted;
            public Rectangle pos;
            public Rectangle frame;
        }
        /// <summary>
        /// DrawBackground draws only clouds whose isAlive is set, places pos relative to
        /// screenBounds, and uses frame both as the source crop and as the on-screen size.
        /// </summary>
        public struct Cloud
        {
           public bool isAlive;
           public Vector2 pos;
           public Rectangle frame;
           public double speed;
        }
        public struct invSlot
        {
            public int surv;
            public int slotNum;
            public bool isVisible;
        }
        /// <summary>
        /// ChangeState gives each of these states its own entry rules; CommandMode always records
        /// Play as the state to return to.
        /// </summary>
        public enum GameState { MainMenu, LoadSave, Options, Play, CommandMode, Pause }

        /// <summary>
        /// menuSelected holds one of these values; buiComClicked sets it to BuildMenu when the
        /// pointer is over that menu and the button is up.
        /// </summary>
        private enum Menu { SquadMenu, InvMenu, BuildMenu }

        /// <summary>
        /// Each array is allocated at its full fixed length when an instance is created, so entries
        /// that are never filled keep their default value.
        /// </summary>
        public class SaveFile
        {
            public Cell[] saveCell = new Cell[25000];
            public Divider[] saveDiv = new Divider[25000];
            public World.Building[] saveBuildings = new World.Building[100];
            public Container[] saveCont = new Container[100];
            public Prop[] saveProp = new Prop[100];
            public Survivor[] saveSurv = new Survivor[100];
        }

        /// <summary>
        /// sq starts null, unlike saveSquad, which is allocated with ten slots.
        /// </summary>
        public class SaveProfile
        {
            public int[] sq;
            public Survivor[] saveSquad = new Survivor[10];
            public int zKills = 0;
        }

        #endregion

        #region Variables

        /// <summary>
        /// Draws, in this order, the player's ammo panel, the HP bar, the squad list, the open
        /// menus, the button highlight, the clock and kill count, and the system message, all in
        /// one sprite batch. The default deferred batch draws in call order, so later items appear
        /// on top of earlier ones.
        /// </summary>
        private void DrawHUD()
        {
            // One alpha is shared by the HUD. Some draws raise it (opac + 50, opac * 1.5) past
            // 255, and the int Color constructor clamps those to 255; opac / 2 gives 127.
            int opac = 255;
            spriteBatch.Begin();

            // The whole ammo panel depends on the player holding a gun; the HP bar and squad list
            // below are drawn either way.
            if (world.survivor[world.pcSurvivor].gun != null)
            {
                int totalAmmo = 0;
                int bulletSize;
                int a;
                string s;

                // Picks the reserve ammo pool that matches the gun type; any other type leaves
                // totalAmmo at 0.
                switch (world.survivor[world.pcSurvivor].gun.gunType)
                {
                    case World.GunType.Pistol:
                        totalAmmo = world.survivor[world.pcSurvivor].pistolAmmo;
                        break;
                    case World.GunType.ARifle:
                        totalAmmo = world.survivor[world.pcSurvivor].rifleAmmo;
                        break;
                    case World.GunType.Shotgun:
                        totalAmmo = world.survivor[world.pcSurvivor].shotgunAmmo;
                        break;
                    case World.GunType.Sniper:
                        totalAmmo = world.survivor[world.pcSurvivor].sniperAmmo;
                        break;
                }

                // Splits 200 px across the clip with integer division, capped at 10 px per round.
                // For example, clipSize 30 gives 6 px, and clipSize 8 gives 25, which is capped to
                // 10.
                bulletSize = 200 / (world.survivor[world.pcSurvivor].gun.clipSize);

                if (bulletSize > 10)
                {
                    bulletSize = 10;
                }

                // Black backing pips for the full clip, centred on x = width - 120. With width
                // 800, clipSize 8 and a 10 px pip, the row starts at 680 - 40 = 640. Each pip is
                // bulletSize - 1 wide, which leaves a 1 px gap between them.
                for (a = 0; a < (world.survivor[world.pcSurvivor].gun.clipSize); a++)
                {
                    spriteBatch.Draw(
                    pixel,
                    new Rectangle(((viewport.Bounds.Width - 120) - (bulletSize * world.survivor[world.pcSurvivor].gun.clipSize / 2)) + a * bulletSize, viewport.Bounds.Height - 51, bulletSize - 1, 22),
                    null,
                    new Color(0, 0, 0, opac));
                }
                // Yellow fill for the rounds left in the clip. It is 1 px narrower and 2 px
                // shorter than the backing and starts 1 px lower, so the black pip shows as an
                // outline.
                for (a = 0; a < world.survivor[world.pcSurvivor].gun.clip; a++)
                {
                    spriteBatch.Draw(
                    pixel,
                    new Rectangle(((viewport.Bounds.Width - 120) - (bulletSize * world.survivor[world.pcSurvivor].gun.clipSize / 2)) + a * bulletSize, viewport.Bounds.Height - 50, bulletSize - 2, 20),
                    null,
                    new Color(200, 200, 0, opac));
                }
                // Shows "clip / reserve". Here and below, text is drawn first in black 1 px left
                // and 1 px lower as a shadow, then in colour on top.
                s = String.Format("{0} / {1}", world.survivor[world.pcSurvivor].gun.clip, totalAmmo);
                spriteBatch.DrawString(segoeFont, s, new Vector2(viewport.Bounds.Width - 141, viewport.Bounds.Height - 29), new Color(0, 0, 0, opac + 50));
                spriteBatch.DrawString(segoeFont, s, new Vector2(viewport.Bounds.Width - 140, viewport.Bounds.Height - 30), new Color(255, 255, 0, opac));

                // While a reload runs, dark red pips are drawn over every slot after the ammo
                // fill, hiding it, and a label appears above the row.
                if (world.survivor[world.pcSurvivor].reloadTime > TimeSpan.Zero)
                {
                    for (a = 0; a < (world.survivor[world.pcSurvivor].gun.clipSize); a++)
                    {
                        spriteBatch.Draw(
                        pixel,
                        new Rectangle(((viewport.Bounds.Width - 120) - (bulletSize * world.survivor[world.pcSurvivor].gun.clipSize / 2)) + a * bulletSize, viewport.Bounds.Height - 50, bulletSize - 2, 20),
                        null,
                        new Color(100, 0, 0, opac));
                    }
                    s = String.Format("*Reloading*");
                    spriteBatch.DrawString(segoeFont, s, new Vector2(viewport.Bounds.Width - 161, viewport.Bounds.Height - 62), new Color(0, 0, 0, opac + 50));
                    spriteBatch.DrawString(segoeFont, s, new Vector2(viewport.Bounds.Width - 160, viewport.Bounds.Height - 63), new Color(255, 0, 0, opac));
                }

            }
            // Only blue and alpha from this starting colour survive, because red and green are
            // recomputed from the HP fraction below.
            Color hpColor = new Color(150,100,0,opac);
            float percent;

            // The float cast keeps this from being integer division. Red falls and green rises
            // with HP: HP 75 of 100 gives 0.75, so R = 63 and G = 191, and the bar is 150 px wide.
            percent = (float)world.survivor[world.pcSurvivor].HP / world.survivor[world.pcSurvivor].maxHP;
            hpColor.R = (byte)(255 - (percent * 255));
            hpColor.G = (byte)(percent * 255);
            // A 204x20 black frame leaves a 2 px border around the fill, which is at most 200 px
            // wide.
            spriteBatch.Draw(
            pixel,
            new Rectangle(20, viewport.Bounds.Height - 50, 204, 20),
            null,
            new Color(0, 0, 0, opac));
            spriteBatch.Draw(
            pixel,
            new Rectangle(22, viewport.Bounds.Height - 48, (int)(percent * 200), 16),
            null,
            hpColor);

            // Vertical offset for the squad list; only occupied slots advance it, so empty slots
            // leave no gap.
            int squadY = 0;

            // world.squad holds survivor indices, with -1 marking an empty slot.
            for (int a = 0; a < world.squad.Length; a++)
            {
                if (world.squad[a] != -1)
                {
                    //full thing
                    spriteBatch.Draw(
                        squadBG,                                      // target
                        new Rectangle(16, 190 + squadY, 148, 32),        // where it goes exactly
                        null,
                        new Color(255, 255, 255, opac));      // for blending stuff
                    //head
                    spriteBatch.Draw(
                        charSprite,                                   // picture to draw
                        new Rectangle(16, 186 + squadY, 32, 32),         // where it goes exactly
                        world.survivor[world.squad[a]].spriteHead,          // cropping rectangle
                        new Color(255, 255, 255, (int)(opac * 1.5)));      // for blending stuff

                    //HP
                    percent = (float)world.survivor[world.squad[a]].HP / world.survivor[world.squad[a]].maxHP;
                    // Per-member HP bar: a 102 px black frame around a fill of up to 100 px,
                    // scaled by that member's HP fraction.
                    spriteBatch.Draw(
                        pixel,                                   // picture to draw
                        new Rectangle(50, 194 + squadY, 102, 5),         // where it goes exactly
                        null,
                        new Color(0, 0, 0, opac));
                    spriteBatch.Draw(
                        pixel,                                   // picture to draw
                        new Rectangle(51, 195 + squadY, (int)(percent * 100), 3),         // where it goes exactly
                        null,
                        new Color(0, 255, 0, opac / 2));

                    //Gun
                    if (world.survivor[world.squad[a]].gun != null)
                    {
                        // percent is reused for the clip fraction, so 6 rounds of 12 gives a 50 px
                        // yellow bar under the HP bar.
                        percent = (float)world.survivor[world.squad[a]].gun.clip / world.survivor[world.squad[a]].gun.clipSize;
                        spriteBatch.Draw(
                        gunTextures,                                // picture to draw
                        new Rectangle(50, 196 + squadY, 32, 32),    // where it goes exactly
                        world.survivor[world.squad[a]].gun.iconFrame,
                        new Color(255, 255, 255, (int)(opac * 1.5)));      // for blending stuff
                        //full thing
                        spriteBatch.Draw(
                            pixel,                                  // target
                            new Rectangle(50, 200 + squadY, 102, 5),   // where it goes exactly
                            null,
                            new Color(0, 0, 0, opac));      // for blending stuff
                        //percent
                        spriteBatch.Draw(
                            pixel,                                  // target
                            new Rectangle(51, 201 + squadY, (int)(percent * 100), 3),   // where it goes exactly
                            null,
                            new Color(255, 255, 0, opac / 2));      // for blending stuff
                        // While that member reloads, a full-width red strip covers the clip bar.
                        if (world.survivor[world.squad[a]].reloadTime > TimeSpan.Zero)
                        {
                            spriteBatch.Draw(
                                pixel,                                  // target
                                new Rectangle(51, 201 + squadY, 100, 3),   // where it goes exactly
                                null,
                                new Color(255, 0, 0, opac));      // for blending stuff
                        }
                    }

                    squadY += 50;
                }
            }
            // The menus are drawn after the squad list so they sit on top of it.
            DrawSqMenu();
            DrawInventory();
            DrawBuiMenu();

            // Translucent grey box over whichever control the input handlers last stored in
            // buttonHighlight, drawn after the menus so it shows above them.
            spriteBatch.Draw(pixel, buttonHighlight, new Color(100, 100, 100, 100));
            
            // In devMode the clock and kill counter are not drawn.
            if (!devMode)
            {
                string timeOfDay = "";
                // Minutes below 10 get a leading zero, so the clock shows 7:05 rather than 7:5;
                // world.daytime is appended as is.
                if (world.minutes < 10)
                {
                    timeOfDay = "Time: " + world.hours + ":0" + world.minutes + world.daytime;
                }
                else
                {
                    timeOfDay = "Time: " + world.hours + ":" + world.minutes + world.daytime;
                }
                spriteBatch.DrawString(segoeFont, timeOfDay, new Vector2(5, 5), Color.Black);
                spriteBatch.DrawString(segoeFont, timeOfDay, new Vector2(4, 4), Color.Yellow);
                string zombiesKilled = String.Format("Zombies killed: {0}", world.zKills);
                spriteBatch.DrawString(segoeFont, zombiesKilled, new Vector2(5, 20), Color.Black);
                spriteBatch.DrawString(segoeFont, zombiesKilled, new Vector2(4, 19), Color.Yellow);
            }
            // The message box is sized at 8 px per character plus 5 px padding on each side and
            // centred horizontally at one fifth of the screen height. For example, 20 characters
            // give a 170 px box. Its alpha is the message alpha plus 10.
            if (world.smDispTime > TimeSpan.Zero)
            {
                spriteBatch.Draw(pixel, new Rectangle(viewport.Width / 2 - (world.systemMessage.Length * 8) / 2 - 5, viewport.Height / 5 - 3, (world.systemMessage.Length * 8) + 10, 20), new Color(0, 0, 0, world.smColor.A + 10));
                spriteBatch.DrawString(segoeFont, world.systemMessage, new Vector2(viewport.Width / 2 - (world.systemMessage.Length * 8) / 2, viewport.Height / 5), world.smColor);
            }

            spriteBatch.End();
        }
        /// <summary>
        /// Issues the backdrop draws from back to front: stars, sky gradient, live clouds, skyline,
        /// a tree strip, then rows of ground tiles, with positions built from screenBounds.
        /// </summary>
        private void DrawBackground()
        {
            // The star map's alpha follows world.darkness.A, so the stars fade in as darkness
            // rises.
            spriteBatch.Draw(
                starMap,				// target
                screenBounds,		// where it goes exactly
                null,
                new Color(255, 255, 255, (int)world.darkness.A));      // for blending stuff

            // The 256 px source window slides up the gradient texture as darkness grows. For
            // example, darkness.A 0 crops from y = 512, and darkness.A 100 crops from y = 212.
            spriteBatch.Draw(
                skyGradient,				// target
                screenBounds,		// where it goes exactly
                new Rectangle(0, 512 - world.darkness.A * 3, 128, 256),							// cropping rectangle
                Color.White);      // for blending stuff

            // Cloud positions are added to screenBounds, so clouds keep their place relative to
            // the view.
            for (int a = 0; a < cloud.Length; a++)
            {
                if (cloud[a].isAlive)
                {
                    spriteBatch.Draw(
                        cloudTexture,						// picture to draw
                        new Rectangle((int)(screenBounds.X + cloud[a].pos.X), (int)(screenBounds.Y + cloud[a].pos.Y), cloud[a].frame.Width, cloud[a].frame.Height),	// where it goes exactly
                        cloud[a].frame,				// cropping rectangle
                        Color.White);			// for blending stuff
                }
            }
            spriteBatch.Draw(
                skyline,				// target
                screenBounds,		// where it goes exactly
                null,
                new Color(255, 255, 255, 255));      // for blending stuff

            //treesbackground
            for (int a = screenBounds.X/512 - (screenBounds.X / 2); a < screenBounds.X + screenBounds.Right + 1; a++)
            {
                // Tree tiles are 512 px wide, and only indices below 125 (64000 / 512) are drawn.
                // Adding screenBounds.X / 2 makes the strip move at half the camera's speed on
                // screen, and it sits at y = 48 * 128 - 8.
                if (a < 64000 / 512)
                    spriteBatch.Draw(				//image for the trees
                        treesbackground,				// picture to draw
                        new Rectangle(a * 512 + screenBounds.X / 2, 48 * 128 - 8, 512, 256),	// where it goes exactly
                        Color.White);			// for blending stuff
            }
            
            // Ground columns 0 to 499 each get five 128 px tiles from row 50 down, starting at y =
            // 50 * 128 - 8.
            for (int a = screenBounds.X / World.cellSize; a < screenBounds.X + screenBounds.Width + 1; a++)
            {
                for (int s = 0; s < 5; s++)
                {
                    if (a < 500 && a >= 0)
                    {
                        // The top ground tile uses the pavement crop (source y 256) when cell row
                        // 49 in that column is Pavement, and source y 0 otherwise; the rows below
                        // always use source y 128.
                        if (s == 0)
                        {
                            if (world.cell[a, 49].cellType == World.CellType.Pavement)
                                spriteBatch.Draw(
                                    groundTexture,				// picture to draw
                                    new Rectangle(a * 128, (50 + s) * 128 - 8, 128, 128),	// where it goes exactly
                                    new Rectangle(0, 256, 128, 128),							// cropping rectangle
                                    Color.White);			// for blending stuff
                            else
                                spriteBatch.Draw(
                                    groundTexture,				// picture to draw
                                    new Rectangle(a * 128, (50 + s) * 128 - 8, 128, 128),	// where it goes exactly
                                    new Rectangle(0, 0, 128, 128),							// cropping rectangle
                                    Color.White);			// for blending stuff
                        }
                        else
                        {
                            spriteBatch.Draw(
                                    groundTexture,				// picture to draw
                                    new Rectangle(a * 128, (50 + s) * 128 - 8, 128, 128),	// where it goes exactly
                                    new Rectangle(0, 128, 128, 128),							// cropping rectangle
                                    Color.White);			// for blending stuff
                        }
                    }
                }
            }
        }
        #endregion
        
        #region Method

        /// <summary>
        /// Switches gameState and does the entry work each target state needs. lastGameState
        /// records where Pause and Options should return to, and Play, MainMenu and LoadSave leave
        /// it untouched.
        /// </summary>
        private void ChangeState(GameState gs)
        {
            // Leaving Options for any other state rewrites Settings/settings.ini, one KEY=value
            // line each for the volumes (cut to int), the chosen resolution and the fullscreen
            // flag. FileMode.Create replaces any existing file, and CreateDirectory does nothing
            // if the folder exists.
            if (gameState == GameState.Options && gs != GameState.Options)
            {
                FileStream fs;
                StreamWriter output;
                Directory.CreateDirectory("Settings");
                fs = new FileStream("Settings/settings.ini", FileMode.Create);
                output = new StreamWriter(fs);
                    output.WriteLine("SFX_VOLUME=" + (int)world.SFX_Volume);
                    output.WriteLine("MUSIC_VOLUME=" + (int)world.Music_Volume);
                    output.WriteLine("SCREEN_RES_WIDTH=" + screenResOption[currentRes].Width);
                    output.WriteLine("SCREEN_RES_HEIGHT=" + screenResOption[currentRes].Height);
                    output.WriteLine("FULLSCREEN=" + graphics.IsFullScreen);
                    // Closing the writer flushes its buffered lines before the stream is closed.
                    output.Close();
                fs.Close();
            }
            switch(gs)
            {
                // Entering Play clears any pending command UI and gives the selection back to the
                // player's own survivor.
                case GameState.Play:
                    gameState = gs;
                    CancelCommands();
                    world.selectedSurvivor = world.pcSurvivor;
                    break;
                case GameState.Pause:
                    // When Pause is opened from Options, lastGameState is not overwritten, so the
                    // return target set before Options is kept.
                    if (gameState != GameState.Options)
                        lastGameState = gameState;
                    gameState = gs;
                    // The buttons are recentred on the current viewport as 200x100 boxes, one 100
                    // px above the centre and one 100 px below it.
                    startButton = new Rectangle(viewport.Width / 2 - 100, viewport.Height / 2 - 100, 200, 100);
                    exitButton = new Rectangle(viewport.Width / 2 - 100, viewport.Height / 2 + 100, 200, 100);
                    break;
                case GameState.CommandMode:
                    lastGameState = GameState.Play;
                    gameState = gs;
                    break;
                case GameState.Options:
                    // The mirror of the Pause rule, so moving between Pause and Options still
                    // returns to the state that was active before either one.
                    if (gameState != GameState.Pause)
                        lastGameState = gameState;
                    gameState = gs;
                    break;
                case GameState.MainMenu:
                    gameState = gs;
                    startButton = new Rectangle(viewport.Width / 2 - 100, viewport.Height / 2 - 100, 200, 100);
                    exitButton = new Rectangle(viewport.Width / 2 - 100, viewport.Height / 2 + 100, 200, 100);
                    break;
                case GameState.LoadSave:
                    gameState = gs;
                    // Profiles are loaded after the state switch, each time LoadSave is entered.
                    LoadProfiles();
                    break;
            }
        }
        /// <summary>
        /// Aims the camera at the player while the mouse stays within a quarter screen of the
        /// player on an axis. Beyond that range, it aims at the midpoint of the player and the
        /// mouse, pulled back by a quarter screen so the view moves on smoothly from the edge of
        /// that range. With width 800, player x 1000 and mouse x 1400, the centre is (1000 + 1200)
        /// / 2 = 1100, so middle.X = 700. Subtracting half the screen turns the centre into a
        /// top-left point, which then goes to cam.Follow and is clamped by CheckLimits.
        /// </summary>
        private void CamFollowPlayer()
        {
            Vector2 middle = Vector2.Zero;
            if (mousePos.X > world.survivor[world.pcSurvivor].colRect.X + screenBounds.Width / 4)
            {
                middle.X = ((world.survivor[world.pcSurvivor].colRect.X + (mousePos.X - screenBounds.Width / 4)) / 2) - screenBounds.Width / 2;
            }
            else if (mousePos.X < world.survivor[world.pcSurvivor].colRect.X - screenBounds.Width / 4)
            {
                middle.X = ((world.survivor[world.pcSurvivor].colRect.X + (mousePos.X + screenBounds.Width / 4)) / 2) - screenBounds.Width / 2;
            }
            else
            {
                middle.X = world.survivor[world.pcSurvivor].colRect.X - screenBounds.Width / 2;
            }

            if (mousePos.Y > world.survivor[world.pcSurvivor].colRect.Y + screenBounds.Height / 4)
            {
                middle.Y = ((world.survivor[world.pcSurvivor].colRect.Y + (mousePos.Y - screenBounds.Height / 4)) / 2) - screenBounds.Height / 2;
            }
            else if (mousePos.Y < world.survivor[world.pcSurvivor].colRect.Y - screenBounds.Height / 4)
            {
                middle.Y = ((world.survivor[world.pcSurvivor].colRect.Y + (mousePos.Y + screenBounds.Height / 4)) / 2) - screenBounds.Height / 2;
            }
            else
            {
                middle.Y = world.survivor[world.pcSurvivor].colRect.Y - screenBounds.Height / 2;
            }
            cam.Follow(middle);
            cam.CheckLimits();
        }
        private void FPS(GameTime gameTime)
        {
            // Once more than one second has built up, the frames counted so far become frameRate
            // and both counters restart. Time past one second is dropped, not carried over.
            elapsedTimeFPS += gameTime.ElapsedGameTime;

            if (elapsedTimeFPS > TimeSpan.FromSeconds(1))
            {
                elapsedTimeFPS = TimeSpan.Zero;
                frameRate = frameCount;
                frameCount = 0;
            }
        }
        /// <summary>
        /// Hides the three command buttons and all three menus; the selection and any destinations
        /// already given are left as they are.
        /// </summary>
        private void CancelCommands()
        {
            showCommands = false;

            defCom.isClicked = false;
            defCom.isVisible = false;
            conCom.isClicked = false;
            conCom.isVisible = false;
            buiCom.isClicked = false;
            buiCom.isVisible = false;
            showSqMenu = false;
            showInventory = false;
            showBuiMenu = false;
        }
        /// <summary>
        /// Runs while the move command is armed. Each call places defMarker under the mouse,
        /// dropped down to a blocked cell, and a fresh left click sends the selected survivor there
        /// and closes the command UI.
        /// </summary>
        private void defComClicked()
        {
            if (world.survivorHighlight(mousePos))
            {
                defMarker.X = world.survivor[world.selectedSurvivor].colRect.X;
                defMarker.Y = world.survivor[world.selectedSurvivor].colRect.Y;
            }
            else
            {
                // The marker's X sits 16 px left of the mouse; the cell lookup below adds the 16
                // back. Y snaps to the top of the mouse's cell row plus 56, so mouse Y 300 with
                // 128 px cells gives 256 + 56 = 312. If the mouse is outside the world, the
                // previous marker value is kept for that axis.
                if (mousePos.X > 0 && (mousePos.X < (World.worldWidth * World.cellSize)))
                {
                    defMarker.X = mousePos.X - 16;
                }
                if (mousePos.Y > 0 && (mousePos.Y < (World.worldHeight * World.cellSize - 1)))
                {
                    defMarker.Y = (mousePos.Y / World.cellSize) * World.cellSize + 56;
                }
                // The marker steps down one cell at a time until it reaches a blocked cell, or
                // reaches row 99 as a bottom limit.
                while (world.cell[(defMarker.X + 16) / World.cellSize, defMarker.Y / World.cellSize].blocked == false && defMarker.Y < (99 * World.cellSize))
                {
                    defMarker.Y += World.cellSize;
                }
            }

            // If a survivor is highlighted, the selected one follows it; otherwise following is
            // set to -1. The survivor leaves formation and gets the marker as its destination.
            // When it is the player's own survivor, pControl is also cleared.
            if (ms.LeftButton == ButtonState.Pressed && !leftPressed)
            {
                if (world.survHighlight)
                {
                    world.survivor[world.selectedSurvivor].following = world.highlightedSurvivor;
                }
                else
                {
                    world.survivor[world.selectedSurvivor].following = -1;
                }
                world.survivor[world.selectedSurvivor].inFormation = false;
                world.survivor[world.selectedSurvivor].destination.X = defMarker.X;
                world.survivor[world.selectedSurvivor].destination.Y = defMarker.Y;
                if (world.pcSurvivor == world.selectedSurvivor)
                {
                    world.pControl = false;
                }
                CancelCommands();
                leftPressed = true;
            }
        }
        /// <summary>
        /// Works in two phases. Before the build menu opens, hovering a cell edge next to a blocked
        /// cell highlights it, and a click sends the selected survivor there and opens the menu at
        /// screen centre. Once the menu is open, calls handle dragging it, closing it, and the
        /// repair button, which calls Repair(25) on the chosen divider and returns to
        /// lastGameState.
        /// </summary>
        private void buiComClicked()
        {
            if (!showBuiMenu)
            {
                // Reset on each call, so a highlight lasts only while a valid edge is under the
                // mouse.
                world.highlightDivider = Vector2.Zero;

                if (mousePos.X >= 64 && mousePos.Y > 0 && mousePos.X < (World.worldWidth * World.cellSize - 64) && mousePos.Y < (World.worldHeight * World.cellSize))
                {
                    // Clicks snap to the nearest cell edge. The left half of a cell looks at that
                    // cell and the one to its left, and the right half looks at that cell and the
                    // one to its right, so a divider is highlighted only next to a blocked cell.
                    // The bounds check above leaves out the outer halves of the first and last
                    // columns, which keeps X / 128 ± 1 inside the array.
                    int divX = mousePos.X % World.cellSize;

                    if ((divX < 64 && (world.cell[mousePos.X / World.cellSize, mousePos.Y / World.cellSize].blocked || world.cell[mousePos.X / World.cellSize - 1, mousePos.Y / World.cellSize].blocked)) || (divX >= 64 && (world.cell[mousePos.X / World.cellSize + 1, mousePos.Y / World.cellSize].blocked || world.cell[mousePos.X / World.cellSize, mousePos.Y / World.cellSize].blocked)))
                    {
                        // Index of the nearest cell edge. With 128 px cells, x = 300 gives (300 +
                        // 64) / 128 = 2, the edge at 256. x = 330 gives 3, the edge at 384.
                        world.highlightDivider.X = (mousePos.X + 64) / World.cellSize;
                        world.highlightDivider.Y = (mousePos.Y) / World.cellSize;
                        world.hlObjCol = new Color(200, 200, 200, 100);

                        // Uses the same marker layout as defComClicked: 16 px left of the edge,
                        // row top plus 56. A zero index leaves that axis of the marker unchanged.
                        if (world.highlightDivider.X != 0)
                            defMarker.X = (int)world.highlightDivider.X * World.cellSize - 16;
                        if (world.highlightDivider.Y != 0)
                            defMarker.Y = (int)world.highlightDivider.Y * World.cellSize + 56;

                        if (ms.LeftButton == ButtonState.Pressed && !leftPressed)
                        {
                            if (world.survHighlight)
                            {
                                world.survivor[world.selectedSurvivor].following = world.highlightedSurvivor;
                            }
                            else
                            {
                                world.survivor[world.selectedSurvivor].following = -1;
                            }
                            world.survivor[world.selectedSurvivor].inFormation = false;
                            world.survivor[world.selectedSurvivor].destination.X = defMarker.X;
                            world.survivor[world.selectedSurvivor].destination.Y = defMarker.Y;
                            if (world.pcSurvivor == world.selectedSurvivor)
                            {
                                world.pControl = false;
                            }
                            // DivSelected keeps the chosen divider for the repair button.
                            DivSelected = world.highlightDivider;
                            buiMenuRect.X = viewport.Width / 2 - buiMenuRect.Width / 2;
                            buiMenuRect.Y = viewport.Height / 2 - buiMenuRect.Height / 2;
                            showBuiMenu = true;
                            leftPressed = true;
                        }
                    }
                }
            }
            else
            {
                // The menu is in screen space, so it is hit-tested with the raw mouse state (ms)
                // rather than mousePos, which the world picks above use.
                Rectangle mouseRect = new Rectangle(ms.X, ms.Y, 1, 1);

                // While dragging, the menu follows the mouse and keeps the offset taken when the
                // header was grabbed.
                if (leftPressed && menuDrag && menuSelected == Menu.BuildMenu)
                {
                    buiMenuRect.X = (int)(ms.X - MenuDragOffset.X);
                    buiMenuRect.Y = (int)(ms.Y - MenuDragOffset.Y);
                }
                if (mouseRect.Intersects(buiMenuRect))
                {
                    mouseOnMenu = true;
                    if (!leftPressed)
                    {
                        menuSelected = Menu.BuildMenu;
                    }
                }
                //header
                if (mouseRect.Intersects(new Rectangle(buiMenuRect.X + 5, buiMenuRect.Y + 4, buiMenuRect.Width - 26, 16)))
                {
                    // The header strip stops 21 px short of the right edge, which is where the 16
                    // px close box sits.
                    buttonHighlight = new Rectangle(buiMenuRect.X + 5, buiMenuRect.Y + 4, buiMenuRect.Width - 26, 16);
                    if (ms.LeftButton == ButtonState.Pressed && !leftPressed)
                    {
                        world.PlaySound("ClickDrag");
                        menuDrag = true;
                        // The grab point inside the menu is stored so the menu does not jump to
                        // the cursor when dragging starts.
                        MenuDragOffset.X = ms.X - buiMenuRect.X;
                        MenuDragOffset.Y = ms.Y - buiMenuRect.Y;
                        leftPressed = true;
                    }
                }
                //x
                else if (mouseRect.Intersects(new Rectangle(buiMenuRect.X + buiMenuRect.Width - 21, buiMenuRect.Y + 4, 16, 16)))
                {
                    buttonHighlight = new Rectangle(buiMenuRect.X + buiMenuRect.Width - 21, buiMenuRect.Y + 4, 16, 16);
                    if (ms.LeftButton == ButtonState.Pressed && !leftPressed)
                    {
                        world.PlaySound("ClickDrop");
                        leftPressed = true;
                        // Closing returns to lastGameState; when that is Play, ChangeState also
                        // cancels the command UI.
                        ChangeState(lastGameState);
                    }
                }
                else if (mouseRect.Intersects(new Rectangle(buiMenuRect.X + 20, buiMenuRect.Y + 40, 32, 32)))
                {
                    // Repair button: adds 25 to the divider chosen when the menu opened, then
                    // leaves the menu the same way as the close box.
                    buttonHighlight = new Rectangle(buiMenuRect.X + 20, buiMenuRect.Y + 40, 32, 32);
                    if (ms.LeftButton == ButtonState.Pressed && !leftPressed)
                    {
                        leftPressed = true;
                        world.divider[(int)DivSelected.X, (int)DivSelected.Y].Repair(25);
                        ChangeState(lastGameState);
                    }
                }
            }
        }
        /// <summary>
        /// Toggles squad membership for the selected survivor, then always clears the command UI.
        /// To join, it takes the first empty squad slot and the lowest formation position from 0 to
        /// 7 that no current member uses; if there is no free slot or no free position, nothing
        /// changes. To leave, every squad entry holding the survivor is cleared and its squad
        /// fields are reset, except for survivor index 0, which is never removed.
        /// </summary>
        private void conComClicked()
        {
            //If they aren't in the squad, add them
            if (world.survivor[world.selectedSurvivor].squadPosition == -1)
            {
                bool finished = false;
                for (int a = 0; a < world.squad.Length; a++)
                {
                    if (world.squad[a] == -1)
                    {
                        // For example, if members hold positions 0, 1 and 3, the new member gets
                        // position 2.
                        for (int b = 0; b < 8; b++)
                        {
                            bool isEmpty = true;
                            for (int c = 0; c < world.squad.Length; c++)
                            {
                                if (world.squad[c] != -1)
                                {
                                    if (world.survivor[world.squad[c]].squadPosition == b)
                                    {
                                        isEmpty = false;
                                        break;
                                    }
                                }
                            }
                            if (isEmpty)
                            {
                                world.survivor[world.selectedSurvivor].inFormation = true;
                                world.survivor[world.selectedSurvivor].squadPosition = b;
                                world.survivor[world.selectedSurvivor].rescued = true;
                                world.squad[a] = world.selectedSurvivor;
                                finished = true;
                                break;
                            }
                        }
                        if (finished)
                        {
                            break;
                        }
                    }
                }
            }
            else
            {
                // Survivor index 0 is kept in the squad, so only the closing CancelCommands runs
                // for it.
                if (world.selectedSurvivor != 0)
                {
                    for (int a = 0; a < world.squad.Length; a++)
                    {
                        if (world.squad[a] == world.selectedSurvivor)
                        {
                            world.squad[a] = -1;
                        }
                    }
                    world.survivor[world.selectedSurvivor].inFormation = false;
                    world.survivor[world.selectedSurvivor].squadPosition = -1;
                    world.survivor[world.selectedSurvivor].rescued = false;
                    // Clears squadSelected as well when a member leaves.
                    squadSelected = -1;
                }
            }
            CancelCommands();
        }
        #endregion

    }
}
