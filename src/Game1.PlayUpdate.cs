/*
 * Advances one frame of the two in-game states: normal play, where the world is simulated, and
 * command mode, where it is not. UpdatePlay moves the world clock and any sleep, drifts the
 * clouds, handles one-press keys for menus, formation and pausing, and resolves what the mouse is
 * over and what E does to it. It then runs every World simulation pass, moves the camera, rebuilds
 * the visible rectangle and the world-space mouse position, handles mouse buttons and draws the
 * HUD. UpdateCommandMode handles only menus, the developer camera, view and mouse refresh and the
 * HUD. Both compare keyboard with lastKeys so a key fires only on the frame it goes down, and they
 * share showSqMenu, showInventory and lastGameState with ChangeState to decide which state a
 * closed menu returns to.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;

namespace Garsato
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        #region Other Players Housekeeping
        
        #region UpdatePlay
        private void UpdatePlay(GameTime gameTime)
        {
            // The clock advances before anything else, so all the passes below see this frame's
            // time of day.
            world.UpdateTOD(gameTime);

            // While a sleep is running, World.Sleep is driven every frame here; the bed branch
            // further down starts a sleep only when sleepTime has run out.
            if (world.sleepTime > TimeSpan.Zero)
            {
                world.Sleep(gameTime);
            }

            // Clouds, we do them right
            #region Cloudness
            for (int i = 0; i < cloud.Length; i++)
            {
                // A retired cloud respawns to the right of the visible width, between 0 and 999
                // units beyond it, at a height from 0 to 499.
                if (!cloud[i].isAlive)
                {
                    cloud[i].pos = new Vector2(screenBounds.Width + rand.Next(0,1000),rand.Next(0,500));
                    // Picks one of two 256x128 frames stacked in the sheet: rand.Next(0,2) gives 0
                    // or 1, so the source row starts at 0 or 128.
                    cloud[i].frame = new Rectangle(0, 128 * rand.Next(0,2), 256, 128);
                    // Gives a speed between -0.6 and -0.1, as at the start, so every cloud drifts
                    // left until the check below retires it.
                    cloud[i].speed = -.6 + (rand.NextDouble() / 2);
                    // The respawned cloud does not move this frame; it starts drifting on the next
                    // update.
                    cloud[i].isAlive = true;
                }
                else
                {
                    // speed is stored as a double and cast to float for the position.
                    cloud[i].pos.X += (float)cloud[i].speed;
                }

                // Rechecking if cloud is dead
                if (cloud[i].pos.X + screenBounds.X < screenBounds.X - cloud[i].frame.Width) cloud[i].isAlive = false;
            }
            #endregion
            // End Clouds

            world.survHighlight = false;

            // Squad Menu
            if (keyboard.IsKeyDown(Keys.T) && !lastKeys.IsKeyDown(Keys.T))
            {
                // The squad menu toggles: when open, T closes it and returns to the state saved in
                // lastGameState.
                if (showSqMenu)
                {
                    showSqMenu = false;
                    ChangeState(lastGameState);
                }
                else
                {
                    // The state change comes before showSqMenu is set, and the rectangle is
                    // centred horizontally, with its top edge at mid-screen.
                    ChangeState(GameState.CommandMode);
                    showSqMenu = true;
                    sqMenuRect.X = screenBounds.Width / 2 - sqMenuRect.Width / 2;
                    sqMenuRect.Y = screenBounds.Height / 2;
                    squadSelected = 0;
                }
            }

            // Inventory Menu
            if (keyboard.IsKeyDown(Keys.I) && !lastKeys.IsKeyDown(Keys.I))
            {
                if (showInventory)
                {
                    showInventory = false;
                    ChangeState(lastGameState);
                }
                else
                {
                    ChangeState(GameState.CommandMode);

                    // Count squad members
                    squadCount = 0;
                    // Slots holding -1 are empty, so squadCount counts only filled squad slots.
                    for (int i = 0; i < world.squad.Length; i++)
                    {
                        if (world.squad[i] == -1) continue;
                        squadCount++;
                    }


                    // See if we have enough room for everyone
                    if (squadCount > 2)
                    {
                        // Width grows with the squad beyond the first member, e.g. 4 members gives
                        // 214 * 3 = 642.
                        invRect.Width = 214 * (squadCount - 1);
                        invRect.Height = 604;
                    }
                    else
                    {
                        // One or no member keeps the 265x340 panel; exactly two keeps the width
                        // but uses the taller 604 height.
                        invRect.Width = 265;
                        invRect.Height = 340;
                        if (squadCount == 2) invRect.Height = 604;
                    }

                    // Centres the panel on both axes using the current visible size.
                    invRect.X = screenBounds.Width / 2 - invRect.Width / 2;
                    invRect.Y = screenBounds.Height / 2 - invRect.Height / 2;

                    showInventory = true;
                }
            }

            // Spread
            if (keyboard.IsKeyDown(Keys.Q) && !lastKeys.IsKeyDown(Keys.Q))
            {
                // Q sets inFormation on every filled squad slot; Z below clears it, so the two
                // keys are opposites rather than a toggle.
                for (int i = 0; i < world.squad.Length; i++)
                {
                    if (world.squad[i] == -1) continue;
                    world.survivor[world.squad[i]].inFormation = true;
                }
            }

            // Cluster
            if (keyboard.IsKeyDown(Keys.Z) && !lastKeys.IsKeyDown(Keys.Z))
            {
                for (int i = 0; i < world.squad.Length; i++)
                {
                    if (world.squad[i] == -1) continue;
                    world.survivor[world.squad[i]].inFormation = false;
                }
            }


            // Escape in play always pauses; in command mode it first closes an open menu instead.
            if (keyboard.IsKeyDown(Keys.Escape) && !lastKeys.IsKeyDown(Keys.Escape))
            {
                ChangeState(GameState.Pause);
            }

            // If the player hits SPACE, turn pauseMode on (It toggles anyway, don't worry!)
            if (keyboard.IsKeyDown(Keys.Space) && !lastKeys.IsKeyDown(Keys.Space))
            {
                // Space enters command mode; UpdateCommandMode uses Space to go back to Play.
                ChangeState(GameState.CommandMode);
            }

            // Every building's survInside is overwritten with globalInside each frame, so that
            // flag is the only thing deciding it during play.
            for (int i = 0; i < world.building.Length; i++)
            {
                if (globalInside) world.building[i].survInside = true;
                else world.building[i].survInside = false;
            }

            // Development shortcuts
            #region Dev Toolkit
            if (devMode)
            {
                // Developer-only: P flips globalInside, which the loop above copies to all
                // buildings on the next frame.
                if (keyboard.IsKeyDown(Keys.P) && !lastKeys.IsKeyDown(Keys.P))
                {
                    if(globalInside) globalInside = false;
                    else globalInside = true;
                }

                // O flips debugOverlay.
                if (keyboard.IsKeyDown(Keys.O) && !lastKeys.IsKeyDown(Keys.O))
                {
                    if (debugOverlay)
                        debugOverlay = false;
                    else
                        debugOverlay = true;
                }

                //Zoom Zoom
                if (keyboard.IsKeyDown(Keys.Up))
                    cam.zoom *= 1.01f;

                // Zoom and time speed change by 1% per frame while the arrow key is held, not once
                // per press, so holding compounds, e.g. 10 frames of Up gives 1.01^10, about
                // 1.105.
                if (keyboard.IsKeyDown(Keys.Down))
                    cam.zoom *= .99f;

                if(keyboard.IsKeyDown(Keys.Right))
                    world.timeSpeed *= 1.01f;

                if(keyboard.IsKeyDown(Keys.Left))
                    world.timeSpeed *= .99f;

                // NumPad0 resets both zoom and time speed to 1.
                if(keyboard.IsKeyDown(Keys.NumPad0))
                {
                    cam.zoom = 1f;
                    world.timeSpeed = 1f;
                }
            }
            #endregion

            #region Player Character Input

            // Builds a direction from WASD with components of -1, 0 or 1; opposite keys cancel,
            // and a diagonal gives (1, 1), which DoSurvivors receives as is.
            Vector2 speed = Vector2.Zero;
            float pcAccel = 1;

            if (keyboard.IsKeyDown(Keys.W))
                speed.Y -= pcAccel;

            if (keyboard.IsKeyDown(Keys.A))
                speed.X -= pcAccel;

            if (keyboard.IsKeyDown(Keys.S))
                speed.Y += pcAccel;

            if (keyboard.IsKeyDown(Keys.D))
                speed.X += pcAccel;

            // Reload starts only when the player has a gun and its clip is not full, setting
            // reloadTime to reloadSpeed seconds.
            if (keyboard.IsKeyDown(Keys.R) && !lastKeys.IsKeyDown(Keys.R))
            {
                if (world.survivor[world.pcSurvivor].gun != null)
                    if (world.survivor[world.pcSurvivor].gun.clip != world.survivor[world.pcSurvivor].gun.clipSize)
                    world.survivor[world.pcSurvivor].reloadTime = TimeSpan.FromSeconds(world.survivor[world.pcSurvivor].gun.reloadSpeed);
            }

            // Highlight Door / Window
            world.highlightDivider = Vector2.Zero;
            // Highlights are cleared each frame with -1 as "nothing", and are set again below only
            // if the mouse is over something.
            world.highlightContainer = -1;
            world.highlightProp = -1;
            // mousePos still holds the world position computed at the end of the previous update,
            // so hovering lags the camera by one frame.
            int mouseInCellX = mousePos.X % World.cellSize;
            // Only positions strictly inside these limits are used as indices into the divider and
            // cell arrays.
            if (mousePos.X > 0 && mousePos.Y > 0 && mousePos.X < 63968 && mousePos.Y < 6400)
            {
                // The offset within the cell decides the target: under 32 checks the divider of
                // this cell, over 96 checks the divider of the next cell to the right, and
                // anything between checks the cell's own container or prop.
                if (mouseInCellX < 32)
                {
                    // Only doors and windows highlight; other divider types are ignored.
                    if (world.divider[mousePos.X / World.cellSize, mousePos.Y / World.cellSize].divType == World.DivType.Door ||
                        world.divider[mousePos.X / World.cellSize, mousePos.Y / World.cellSize].divType == World.DivType.Window)
                    {
                        world.highlightDivider.X = (mousePos.X / World.cellSize);
                        world.highlightDivider.Y = (mousePos.Y / World.cellSize);

                        if (keyboard.IsKeyDown(Keys.E) && !lastKeys.IsKeyDown(Keys.E))
                        {
                            // Interaction needs the highlight colour's red component below its
                            // green; otherwise the player gets "Out of range". The same test
                            // guards the container and bed actions below.
                            if (world.hlObjCol.R < world.hlObjCol.G)
                            {
                                world.divider[mousePos.X / World.cellSize, mousePos.Y / World.cellSize].Interact();
                            }
                            else
                            {
                                world.DisplayMessage("Out of range");
                            }
                        }
                    }
                }
                else if (mouseInCellX > 96)
                {
                    // Same as the branch above but with the column index plus one, so the divider
                    // on the cell's right edge is used.
                    if (world.divider[mousePos.X / World.cellSize + 1, mousePos.Y / World.cellSize].divType == World.DivType.Door ||
                        world.divider[mousePos.X / World.cellSize + 1, mousePos.Y / World.cellSize].divType == World.DivType.Window)
                    {
                        world.highlightDivider.X = (mousePos.X / World.cellSize + 1);
                        world.highlightDivider.Y = (mousePos.Y / World.cellSize);

                        if (keyboard.IsKeyDown(Keys.E) && !lastKeys.IsKeyDown(Keys.E))
                        {
                            if (world.hlObjCol.R < world.hlObjCol.G)
                            {
                                world.divider[mousePos.X / World.cellSize + 1, mousePos.Y / World.cellSize].Interact();
                            }
                            else
                            {
                                world.DisplayMessage("Out of range");
                            }
                        }
                    }
                }
                else
                {
                    // Highlight Container / Prop
                    if (world.cell[mousePos.X / World.cellSize, mousePos.Y / World.cellSize].contNum != -1)  // If this cell contains a container
                    {
                        // A container takes priority over a prop in the same cell.
                        world.highlightContainer = world.cell[mousePos.X / World.cellSize, mousePos.Y / World.cellSize].contNum;      // Highlight that container
                    }
                    else if (world.cell[mousePos.X / World.cellSize, mousePos.Y / World.cellSize].propNum != -1)
                    {
                        world.highlightProp = world.cell[mousePos.X / World.cellSize, mousePos.Y / World.cellSize].propNum;           // Highlight that prop
                    }

                    // E acts on the cell under the mouse whether or not the highlight was set, but
                    // the container and prop actions also need the mouse rectangle to touch the
                    // object's collision rectangle.
                    if (keyboard.IsKeyDown(Keys.E) && !lastKeys.IsKeyDown(Keys.E))   // If the player hits E
                    {
                        if (world.cell[mousePos.X / World.cellSize, mousePos.Y / World.cellSize].contNum != -1) // If the current cell is a container
                        {
                            if (world.hlObjCol.R < world.hlObjCol.G)
                            {


                                // The range test comes before the intersection test, so a
                                // container out of range reports "Out of range" even when the
                                // mouse misses its rectangle.
                                if (mousePos.Intersects(world.container[world.cell[mousePos.X / World.cellSize, mousePos.Y / World.cellSize].contNum].colRect))
                                {
                                    // If the container has no items
                                    if (!world.container[world.cell[mousePos.X / World.cellSize, mousePos.Y / World.cellSize].contNum].CheckContents())
                                    {
                                        // Play Container Sound
                                        world.PlaySound(world.container[world.cell[mousePos.X / World.cellSize, mousePos.Y / World.cellSize].contNum].colRect.X,
                                        world.container[world.cell[mousePos.X / World.cellSize, mousePos.Y / World.cellSize].contNum].colRect.Y, "OpenContainer");
                                    }

                                    // Drop all items
                                    world.DropItems(world.container[world.cell[mousePos.X / World.cellSize, mousePos.Y / World.cellSize].contNum].colRect.X + 64, world.container[world.cell[mousePos.X / World.cellSize, mousePos.Y / World.cellSize].contNum].colRect.Y + 64, world.container[world.cell[mousePos.X / World.cellSize, mousePos.Y / World.cellSize].contNum].inv, true);

                                    // CheckContents is called again after the drop; its result is
                                    // not used.
                                    world.container[world.cell[mousePos.X / World.cellSize, mousePos.Y / World.cellSize].contNum].CheckContents();
                                }
                            }
                            else
                            {
                                world.DisplayMessage("Out of range");
                            }

                        }
                        else if (world.cell[mousePos.X / World.cellSize, mousePos.Y / World.cellSize].propNum != -1) // If the current cell is a prop
                        {
                            // Props have no range test at this level; the bed case checks it
                            // inside.
                            if (mousePos.Intersects(world.prop[world.cell[mousePos.X / World.cellSize, mousePos.Y / World.cellSize].propNum].colRect))
                            {

                                // The prop type is read from the cell's cpt, not from the prop
                                // object.
                                if (world.cell[mousePos.X / World.cellSize, mousePos.Y / World.cellSize].cpt == World.PropType.Bed)  // If that cell is a bed
                                {
                                    // A bed is ignored while a sleep is already running.
                                    if (world.sleepTime <= TimeSpan.Zero)  // And if we're not goin' nightnight
                                    {
                                        if (world.hlObjCol.R < world.hlObjCol.G)
                                        {
                                            // Starts a sleep for the building recorded on the
                                            // bed's cell.
                                            world.Sleep(world.cell[mousePos.X / World.cellSize, mousePos.Y / World.cellSize].buildingID, gameTime);
                                        }
                                        else
                                        {
                                            world.DisplayMessage("Building must be completely secured before sleeping");
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
            }

            // Run all the functions in World.cs
            world.DoSurvivors(speed, new Vector2(mousePos.X, mousePos.Y), screenBounds, gameTime);
            // World passes run in a fixed order after player input, with survivors first so they
            // use this frame's speed and mouse.
            world.DoZombies(gameTime);
            world.DoItems(gameTime);
            world.DoProps(gameTime);
            world.DoParticles(gameTime);
            world.DoBuildings(gameTime);
            #endregion

            // The camera follows the player after the simulation, so it tracks the position just
            // computed.
            CamFollowPlayer();
            
            // The visible rectangle is the camera position plus the viewport scaled by 1/zoom,
            // e.g. a 1280-wide viewport at zoom 2 shows 640 world units.
            screenBounds.X = (int)cam.pos.X;
            screenBounds.Y = (int)cam.pos.Y;
            screenBounds.Width = (int)(viewport.Width * (1 / cam.zoom));
            screenBounds.Height = (int)(viewport.Height * (1 / cam.zoom));

            ms = Mouse.GetState();

            // Converts screen pixels to world units, e.g. mouse X 100 at zoom 2 with the view at X
            // 500 gives 550.
            mousePos.X = (int)((ms.X * (1 / cam.zoom)) + screenBounds.X);
            mousePos.Y = (int)((ms.Y * (1 / cam.zoom)) + screenBounds.Y);

            // leftPressed makes the press act once: a gun gets attack, otherwise a melee weapon
            // gets meleeAttack, and pControl is set even with neither.
            if (ms.LeftButton == ButtonState.Pressed && !leftPressed && !mouseOnMenu)
            {
                if (world.survivor[world.pcSurvivor].gun != null)
                {
                    world.survivor[world.pcSurvivor].attack = true;
                }
                else if (world.survivor[world.pcSurvivor].melee != null)
                {
                    world.survivor[world.pcSurvivor].meleeAttack = true;
                }
                world.pControl = true;
                leftPressed = true;
            }
            else if (ms.LeftButton != ButtonState.Pressed && leftPressed)
            {
                // On release the flag the press set is cleared; a press made over a menu still
                // clears here, since mouseOnMenu is not checked on release.
                leftPressed = false;
                if (world.survivor[world.pcSurvivor].gun != null)
                {
                    world.survivor[world.pcSurvivor].attack = false;
                }
                else if (world.survivor[world.pcSurvivor].melee != null)
                {
                    world.survivor[world.pcSurvivor].meleeAttack = false;
                }
            }

            if (ms.RightButton == ButtonState.Pressed && !rightPressed && !mouseOnMenu)
            {
                // The right button sets meleeAttack without checking that a melee weapon is
                // equipped.
                world.survivor[world.pcSurvivor].meleeAttack = true;
                rightPressed = true;
            }
            else if (ms.RightButton != ButtonState.Pressed && rightPressed)
            {
                world.survivor[world.pcSurvivor].meleeAttack = false;
                rightPressed = false;
            }

            // The HUD is updated last, after the mouse and the player's flags are final for this
            // frame.
            DoHUD(gameTime, world.survivor[world.pcSurvivor]);
        }

        /// <summary>
        /// Runs in command mode: only menus, the developer camera and view refresh are processed,
        /// and no World simulation pass is called, so survivors, zombies, items and particles stay
        /// where they are.
        /// </summary>
        private void UpdateCommandMode(GameTime gameTime)
        {
            // Just so we don't have to type out world.survivor's name...
            #region Housekeeping
            Survivor plr = world.survivor[world.pcSurvivor];
            #endregion

            // Open squad menu
            if (keyboard.IsKeyDown(Keys.T) && !lastKeys.IsKeyDown(Keys.T))
            {

                // Unlike in play, opening the squad menu here does not call ChangeState;
                // CancelCommands runs first and lastGameState is set to CommandMode, so closing
                // the menu stays in command mode.
                if (showSqMenu)
                {
                    showSqMenu = false;
                    ChangeState(lastGameState);
                }
                else
                {
                    CancelCommands();
                    sqMenuRect.X = screenBounds.Width / 2 - sqMenuRect.Width / 2;
                    sqMenuRect.Y = screenBounds.Height / 2;
                    showSqMenu = true;
                    squadSelected = 0;
                    lastGameState = GameState.CommandMode;
                }
            }

            // Inventory Menu
            if (keyboard.IsKeyDown(Keys.I) && !lastKeys.IsKeyDown(Keys.I))
            {
                if (showInventory)
                {
                    showInventory = false;
                    ChangeState(lastGameState);
                }
                else
                {
                    // Clears pending commands before the inventory opens; the sizing below is the
                    // same as in play.
                    CancelCommands();
                    // Count squad members
                    squadCount = 0;
                    for (int i = 0; i < world.squad.Length; i++)
                    {
                        if (world.squad[i] == -1) continue;
                        squadCount++;
                    }

                    // See if we have enough room for everyone
                    if (squadCount > 2)
                    {
                        invRect.Width = 214 * (squadCount - 1);
                        invRect.Height = 604;
                    }
                    else
                    {
                        invRect.Width = 265;
                        invRect.Height = 340;
                        if (squadCount == 2) invRect.Height = 604;
                    }

                    invRect.X = screenBounds.Width / 2 - invRect.Width / 2;
                    invRect.Y = screenBounds.Height / 2 - invRect.Height / 2;

                    showInventory = true;
                    // Recording CommandMode makes closing the inventory return here rather than to
                    // play.
                    lastGameState = GameState.CommandMode;
                }
            }

            if (keyboard.IsKeyDown(Keys.Escape) && !lastKeys.IsKeyDown(Keys.Escape))
            {
                // With a menu open, Escape cancels commands, hides the inventory and restores
                // lastGameState; only with no menu shown does it pause.
                if (showInventory || showSqMenu)
                {
                    CancelCommands();
                    showInventory = false;
                    ChangeState(lastGameState);
                }
                else
                {
                    ChangeState(GameState.Pause);
                }
            }

            // If the player hits SPACE, turn pauseMode off, continuing normal play
            if (keyboard.IsKeyDown(Keys.Space) && !lastKeys.IsKeyDown(Keys.Space))
            {
                // Space returns to normal play.
                ChangeState(GameState.Play);
            }

            if (keyboard.IsKeyDown(Keys.LeftControl))
            {
                // ctrlDown follows the key level every frame rather than a press edge.
                ctrlDown = true;
            }
            else
            {
                ctrlDown = false;
            }

            // Same copy of globalInside into every building as in play.
            for (int i = 0; i < world.building.Length; i++)
            {
                if (globalInside) world.building[i].survInside = true;
                else world.building[i].survInside = false;
            }

            // Development shortcuts
            #region Dev Toolkit
            if (devMode)
            {
                // Developer toggles match the play ones, but here the Right arrow resets zoom to 1
                // and time speed is not touched.
                if (keyboard.IsKeyDown(Keys.P) && !lastKeys.IsKeyDown(Keys.P))
                {
                    if (globalInside) globalInside = false;
                    else globalInside = true;
                }

                if (keyboard.IsKeyDown(Keys.O) && !lastKeys.IsKeyDown(Keys.O))
                {
                    if (debugOverlay)
                        debugOverlay = false;
                    else
                        debugOverlay = true;
                }

                // Zoom Zoom
                if (keyboard.IsKeyDown(Keys.Up))
                    cam.zoom *= 1.01f;

                if (keyboard.IsKeyDown(Keys.Down))
                    cam.zoom *= .99f;

                if (keyboard.IsKeyDown(Keys.Right))
                    cam.zoom = 1f;

                // WASD camera movement
                Vector2 cameraSpeed = Vector2.Zero;
                // Free camera step of 10 units per frame, or 100 with LeftShift held.
                int amt = 10;

                if (keyboard.IsKeyDown(Keys.LeftShift))
                {
                    amt *= 10;
                }

                if (keyboard.IsKeyDown(Keys.W))
                    cameraSpeed.Y -= amt;

                if (keyboard.IsKeyDown(Keys.A))
                    cameraSpeed.X -= amt;

                if (keyboard.IsKeyDown(Keys.S))
                    cameraSpeed.Y += amt;

                if (keyboard.IsKeyDown(Keys.D))
                    cameraSpeed.X += amt;
                // The camera moves only in developer mode; command mode never calls
                // CamFollowPlayer.
                cam.Move(cameraSpeed);
            }

            #endregion

            // The visible rectangle and mouse position are refreshed the same way as in play, so a
            // menu opened here uses current bounds.
            screenBounds.X = (int)cam.pos.X;
            screenBounds.Y = (int)cam.pos.Y;
            screenBounds.Width = (int)(viewport.Width * (1 / cam.zoom));
            screenBounds.Height = (int)(viewport.Height * (1 / cam.zoom));

            ms = Mouse.GetState();

            mousePos.X = (int)((ms.X * (1 / cam.zoom)) + screenBounds.X);
            mousePos.Y = (int)((ms.Y * (1 / cam.zoom)) + screenBounds.Y);

            // The HUD receives the player survivor captured at the start of the method.
            DoHUD(gameTime, plr);

        }
        #endregion
        #endregion
    }
}
