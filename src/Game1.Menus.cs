/*
 * Runs the per-frame input handling for the main menu, save-slot, options and pause screens, and
 * draws the in-game world and the main menu. Each Update method copies the shared mouse state ms
 * into mousePos and hit-tests rectangles laid out from the viewport centre. It stores the hovered
 * rectangle in buttonHighlight so the draw step can shade it, and it acts on a left click. A
 * shared leftPressed flag is set by most click handlers and cleared only when the button is seen
 * released, which keeps a held click from repeating in later frames. Screens switch through
 * ChangeState, and the options and pause screens go back using lastGameState. DrawPlay layers the
 * world in three camera-transformed sprite batches, and their call order is their stacking order.
 */
using System;
using System.IO;
using System.Diagnostics;
using Microsoft.Xna.Framework;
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
        /// Tests the start, options and exit buttons in that order inside an else-if chain, so only
        /// the first hovered button is highlighted and can act in a frame.
        /// </summary>
        private void UpdateMainMenu(GameTime gameTime)// Main Menu (Outside)
        {

            // screenBounds becomes the visible world area: its origin is the camera position and
            // its size is the viewport divided by zoom. For example, a 1280x720 viewport at zoom 2
            // gives a 640x360 area.
            screenBounds.X = (int)cam.pos.X;
            screenBounds.Y = (int)cam.pos.Y;
            screenBounds.Width = (int)(viewport.Width * (1f / cam.zoom));
            screenBounds.Height = (int)(viewport.Height * (1f / cam.zoom));

            // Set to true on every frame a menu screen updates.
            mouseOnMenu = true;

            // Only the position of mousePos is moved to the cursor, so that Intersects can test it
            // against each button rectangle.
            mousePos.X = ms.X;
            mousePos.Y = ms.Y;

            if (mousePos.Intersects(startButton))
            {
                buttonHighlight = startButton;

                // Acts only on the first frame of a press; leftPressed then blocks repeats until
                // the release check at the end of the method.
                if (ms.LeftButton == ButtonState.Pressed && !leftPressed)
                {
                    ChangeState(GameState.LoadSave);
                    leftPressed = true;
                }

            }
            else if (mousePos.Intersects(exitButton))
            {
                buttonHighlight = exitButton;

                if (ms.LeftButton == ButtonState.Pressed && !leftPressed)
                {
                    Exit();
                }
            }
            else if (mousePos.Intersects(new Rectangle(viewport.Width / 2 - 100, viewport.Height / 2, 200, 100)))
            {
                // The options button is built inline from the viewport. At 1280x720 it is 200x100
                // at (540,360), between the start and exit buttons, and it matches the options
                // text drawn in DrawMainMenu.
                buttonHighlight = new Rectangle(viewport.Width / 2 - 100, viewport.Height / 2, 200, 100);


                if (ms.LeftButton == ButtonState.Pressed && !leftPressed)
                {
                    ChangeState(GameState.Options);
                    leftPressed = true;
                }
            }
            else
            {
                // An empty rectangle means nothing is hovered; drawing it shows nothing.
                buttonHighlight = new Rectangle(0, 0, 0, 0);
            }

            // Clearing the flag only on release lets the next press register once.
            if (ms.LeftButton == ButtonState.Released)
            {
                leftPressed = false;
            }

            
        }

        /// <summary>
        /// Shows five save-slot rows above three bottom buttons (load, back and delete). Clicking a
        /// row only records saveSelected, and the bottom buttons act on that slot through folder
        /// names "Save1" to "Save5".
        /// </summary>
        private void UpdateLoadSave(GameTime gameTime)
        {

            screenBounds.X = (int)cam.pos.X;
            screenBounds.Y = (int)cam.pos.Y;
            screenBounds.Width = (int)(viewport.Width * (1f / cam.zoom));
            screenBounds.Height = (int)(viewport.Height * (1f / cam.zoom));

            mouseOnMenu = true;

            mousePos.X = ms.X;
            mousePos.Y = ms.Y;
            // Reset before the loop, because the loop only sets the highlight on a hit and never
            // clears it.
            buttonHighlight = new Rectangle(0, 0, 0, 0);

            // Rows are 100 high at 110-pixel steps, so the 10-pixel gaps keep them from
            // overlapping and at most one row matches. At a height of 720 the rows start at y 50,
            // 160, 270, 380 and 490.
            for (int i = 0; i < 5; i++) // Save Game Profiles(x5)
            {
                if (mousePos.Intersects(new Rectangle(viewport.Width / 2 - 300, viewport.Height / 2 - 310 + i * 110, 600, 100)))
                {
                    buttonHighlight = new Rectangle(viewport.Width / 2 - 300, viewport.Height / 2 - 310 + i * 110, 600, 100);

                    if (ms.LeftButton == ButtonState.Pressed && !leftPressed)
                    {
                        // This is a 0-based index; the handlers below add 1 to build the folder
                        // name, so slot 0 maps to "Save1".
                        saveSelected = i;
                    }
                }
            }
            // The three bottom buttons are each 187 wide and spread across the 600-wide panel at y
            // centre+250. At a width of 1280 they start at x 340, 546 and 753.
            if (mousePos.Intersects(new Rectangle(viewport.Width / 2 - 300, viewport.Height / 2 + 250, 187, 70))) // Load
            {
                buttonHighlight = new Rectangle(viewport.Width / 2 - 300, viewport.Height / 2 + 250, 187, 70);

                if (ms.LeftButton == ButtonState.Pressed && !leftPressed)
                {
                    // Loads the selected slot's data first, then enters Play.
                    LoadGame("Save" + (saveSelected + 1));
                    ChangeState(GameState.Play);
                }
            }
            else if (mousePos.Intersects(new Rectangle(viewport.Width / 2 - 94, viewport.Height / 2 + 250, 187, 70)))
            {
                buttonHighlight = new Rectangle(viewport.Width / 2 - 94, viewport.Height / 2 + 250, 187, 70);

                if (ms.LeftButton == ButtonState.Pressed && !leftPressed)
                {
                    ChangeState(GameState.MainMenu); //Main Menu
                }
            }
            else if (mousePos.Intersects(new Rectangle(viewport.Width / 2 + 300 - 187, viewport.Height / 2 + 250, 187, 70)))
            {
                buttonHighlight = new Rectangle(viewport.Width / 2 + 300 - 187, viewport.Height / 2 + 250, 187, 70);

                if (ms.LeftButton == ButtonState.Pressed && !leftPressed)
                {
                    // The Exists check avoids the exception Directory.Delete throws for a missing
                    // folder; the true argument removes the folder with all its contents. The path
                    // is relative to the working directory.
                    if (Directory.Exists("Saves/Save" + (saveSelected + 1)))
                    {
                        Directory.Delete("Saves/Save" + (saveSelected + 1), true);
                    }

                    // Also clears the in-memory profile entry for the slot, keeping it in step
                    // with the folder removed on disk.
                    profile[saveSelected] = null;
                }
            }
            if (ms.LeftButton == ButtonState.Released)
            {
                leftPressed = false;
            }

        }

        /// <summary>
        /// Unlike the other menus, this does not recompute screenBounds from the camera. Escape and
        /// the save button both leave: to MainMenu if that was the previous state, otherwise to
        /// Pause.
        /// </summary>
        private void UpdateOptions(GameTime gameTime)
        {
            mouseOnMenu = true;

            // Comparing the current keyboard with lastKeys fires the action only on the frame the
            // key goes down.
            if (keyboard.IsKeyDown(Keys.Escape) && !lastKeys.IsKeyDown(Keys.Escape))
            {
                if (lastGameState == GameState.MainMenu)
                    ChangeState(lastGameState);
                else
                    ChangeState(GameState.Pause);
            }

            // After ApplyChanges the viewport is read again. screenBounds and the stored
            // startButton and exitButton fields are then rebuilt, because they depend on viewport
            // size and are not recomputed each frame like the inline rectangles.
            if (keyboard.IsKeyDown(Keys.F) && !lastKeys.IsKeyDown(Keys.F))
            {
                graphics.ToggleFullScreen();
                graphics.ApplyChanges();
                viewport = graphics.GraphicsDevice.Viewport;
                screenBounds = new Rectangle(0, 0, viewport.Width, viewport.Height);

                startButton = new Rectangle(viewport.Width / 2 - 100, viewport.Height / 2 - 100, 200, 100);
                exitButton = new Rectangle(viewport.Width / 2 - 100, viewport.Height / 2 + 100, 200, 100);
                
            }

            mousePos.X = ms.X;
            mousePos.Y = ms.Y;

            // The volume arrows are 50x50. Each left arrow is at centre-100 and each right arrow
            // at centre+50, with the SFX row at centre-104 and the music row at centre-50.
            if (mousePos.Intersects(new Rectangle(viewport.Width / 2 - 100, viewport.Height / 2 - 104, 50, 50))) // Lower SFX
            {
                buttonHighlight = new Rectangle(viewport.Width / 2 - 100, viewport.Height / 2 - 104, 50, 50);

                if (ms.LeftButton == ButtonState.Pressed && !leftPressed)
                {
                    // Volume moves in steps of 5 and is clamped to 0..100. For example, a click at
                    // 0 gives -5, which is reset to 0.
                    world.SFX_Volume -= 5;
                    if (world.SFX_Volume < 0)
                        world.SFX_Volume = 0;

                    // Plays a sample sound so the new SFX level is heard; the music buttons play
                    // nothing.
                    world.PlaySound("shot");
                    leftPressed = true;
                }
            }
            else if (mousePos.Intersects(new Rectangle(viewport.Width / 2 + 50, viewport.Height / 2 - 104, 50, 50))) // Upper SFX
            {
                buttonHighlight = new Rectangle(viewport.Width / 2 + 50, viewport.Height / 2 - 104, 50, 50);

                if (ms.LeftButton == ButtonState.Pressed && !leftPressed)
                {
                    world.SFX_Volume += 5;
                    if (world.SFX_Volume > 100)
                        world.SFX_Volume = 100;

                    world.PlaySound("shot");
                    leftPressed = true;
                }
            }
            else if (mousePos.Intersects(new Rectangle(viewport.Width / 2 - 100, viewport.Height / 2 - 50, 50, 50))) // Lower Music
            {
                buttonHighlight = new Rectangle(viewport.Width / 2 - 100, viewport.Height / 2 - 50, 50, 50);

                if (ms.LeftButton == ButtonState.Pressed && !leftPressed)
                {
                    world.Music_Volume -= 5;
                    if (world.Music_Volume < 0)
                        world.Music_Volume = 0;

                    leftPressed = true;
                }
            }
            else if (mousePos.Intersects(new Rectangle(viewport.Width / 2 + 50, viewport.Height / 2 - 50, 50, 50))) // Upper Music
            {
                buttonHighlight = new Rectangle(viewport.Width / 2 + 50, viewport.Height / 2 - 50, 50, 50);

                if (ms.LeftButton == ButtonState.Pressed && !leftPressed)
                {
                    world.Music_Volume += 5;
                    if (world.Music_Volume > 100)
                        world.Music_Volume = 100;

                    leftPressed = true;
                }
            }
            else if (mousePos.Intersects(new Rectangle((viewport.Width / 2) + (-50), viewport.Height / 2 + 130, 100, 50))) // Save
            {
                buttonHighlight = new Rectangle((viewport.Width / 2) + (-50), viewport.Height / 2 + 130, 100, 50);

                if (ms.LeftButton == ButtonState.Pressed && !leftPressed)
                {

                    // The volume and resolution values were already stored when their buttons were
                    // clicked, so this button only leaves the screen.
                    if (lastGameState == GameState.MainMenu)
                        ChangeState(lastGameState);
                    else
                        ChangeState(GameState.Pause);

                    leftPressed = true;
                }
            }
            else if (mousePos.Intersects(new Rectangle(viewport.Width / 2 - 100, viewport.Height / 2 + 20, 50, 50))) // Lower Res
            {

                buttonHighlight = new Rectangle(viewport.Width / 2 - 100, viewport.Height / 2 + 20, 50, 50);

                if (ms.LeftButton == ButtonState.Pressed && !leftPressed)
                {
                    // The index wraps around: with dispModes equal to 4, stepping down from 0
                    // gives 3.
                    currentRes--;
                    if (currentRes < 0)
                        currentRes = dispModes - 1;
                    leftPressed = true;
                }
            }
            else if (mousePos.Intersects(new Rectangle(viewport.Width / 2 + 50, viewport.Height / 2 + 20, 50, 50))) // Upper Res
            {
                buttonHighlight = new Rectangle(viewport.Width / 2 + 50, viewport.Height / 2 + 20, 50, 50);


                if (ms.LeftButton == ButtonState.Pressed && !leftPressed)
                {
                    // Stepping up from the last index wraps back to 0; for example, 3 becomes 0
                    // when dispModes is 4.
                    currentRes++;
                    if (currentRes > dispModes - 1)
                        currentRes = 0;
                    leftPressed = true;
                }
            }
            else if (mousePos.Intersects(new Rectangle(viewport.Width / 2 + 110, viewport.Height / 2 + 20, 100, 50))) // Apply Resolution
            {
                buttonHighlight = new Rectangle(viewport.Width / 2 + 110, viewport.Height / 2 + 20, 100, 50);


                if (ms.LeftButton == ButtonState.Pressed && !leftPressed)
                {
                    // The arrows only move currentRes; this button is what resizes the back
                    // buffer, to the size in screenResOption at that index. The viewport and
                    // screenBounds are then refreshed to match.
                    graphics.PreferredBackBufferWidth = screenResOption[currentRes].Width;
                    graphics.PreferredBackBufferHeight = screenResOption[currentRes].Height;
                    graphics.ApplyChanges();
                    viewport = graphics.GraphicsDevice.Viewport;
                    screenBounds = new Rectangle(0, 0, viewport.Width, viewport.Height);
                    leftPressed = true;

                }
            }
            else
            {
                buttonHighlight = new Rectangle(0, 0, 0, 0);
            }

            if (ms.LeftButton == ButtonState.Released)
            {
                leftPressed = false;
            }
        }

        /// <summary>
        /// Lays out four stacked 200x100 buttons at offsets -150, -50, +50 and +150 from the screen
        /// centre: resume, save, options and main menu. A small 160x25 link sits 205 pixels from
        /// the right edge and 55 from the bottom. Escape also returns to lastGameState.
        /// </summary>
        private void UpdatePause(GameTime gameTime)
        {
            screenBounds.X = (int)cam.pos.X;
            screenBounds.Y = (int)cam.pos.Y;
            screenBounds.Width = (int)(viewport.Width * (1f / cam.zoom));
            screenBounds.Height = (int)(viewport.Height * (1f / cam.zoom));

            mouseOnMenu = true;

            if (keyboard.IsKeyDown(Keys.Escape) && !lastKeys.IsKeyDown(Keys.Escape))
            {
                ChangeState(lastGameState);
            }

            mousePos.X = ms.X;
            mousePos.Y = ms.Y;

            if (mousePos.Intersects(new Rectangle(viewport.Width / 2 - 100, viewport.Height / 2 - 150, 200, 100)))
            {
                buttonHighlight = new Rectangle(viewport.Width / 2 - 100, viewport.Height / 2 - 150, 200, 100);

                if (ms.LeftButton == ButtonState.Pressed && !leftPressed)
                {
                    ChangeState(lastGameState);
                    leftPressed = true;
                }
            }
            else if (mousePos.Intersects(new Rectangle(viewport.Width / 2 - 100, viewport.Height / 2 - 50, 200, 100)))
            {
                buttonHighlight = new Rectangle(viewport.Width / 2 - 100, viewport.Height / 2 - 50, 200, 100);

                if (ms.LeftButton == ButtonState.Pressed && !leftPressed)
                {
                    // Writes the game to the folder for the slot chosen on the load screen.
                    SaveGame("Save" + (saveSelected + 1));
                    leftPressed = true;
                }
            }
            else if (mousePos.Intersects(new Rectangle(viewport.Width / 2 - 100, viewport.Height / 2 + 50, 200, 100)))
            {
                buttonHighlight = new Rectangle(viewport.Width / 2 - 100, viewport.Height / 2 + 50, 200, 100);

                if (ms.LeftButton == ButtonState.Pressed && !leftPressed)
                {
                    ChangeState(GameState.Options);
                    leftPressed = true;
                }
            }
            else if (mousePos.Intersects(new Rectangle(viewport.Width / 2 - 100, viewport.Height / 2 + 150, 200, 100)))
            {
                buttonHighlight = new Rectangle(viewport.Width / 2 - 100, viewport.Height / 2 + 150, 200, 100);

                if (ms.LeftButton == ButtonState.Pressed && !leftPressed)
                {
                    ChangeState(GameState.MainMenu);
                    leftPressed = true;
                }

            }
            else if (mousePos.Intersects(new Rectangle(viewport.Width - 205, viewport.Height - 55, 160, 25)))
            {
                buttonHighlight = new Rectangle(viewport.Width - 205, viewport.Height - 55, 160, 25);

                if (ms.LeftButton == ButtonState.Pressed && !leftPressed)
                {
                    try
                    {
                        // UseShellExecute set to true hands the address to the operating system's
                        // default handler. The empty catch ignores any failure to open it, so the
                        // pause menu keeps running.
                        Process.Start(new ProcessStartInfo("https://docs.google.com/forms/d/FEEDBACK_FORM_ID/viewform") { UseShellExecute = true });
                    }
                    catch
                    {

                    }
                    leftPressed = true;
                }
            }
            else
            {
                buttonHighlight = new Rectangle(0, 0, 0, 0);
            }

            if (ms.LeftButton == ButtonState.Released)
            {
                leftPressed = false;
            }
            
        }
        private void DrawPlay()
        {
            // Integer division turns the world-space origin of screenBounds into cell offsets. For
            // example, if cellSize were 32, an X of 650 would give 20.
            drawOffsetX = screenBounds.X / World.cellSize;
            drawOffsetY = screenBounds.Y / World.cellSize;

            // The camera transform maps world coordinates to the screen. Because screenBounds is
            // in world space, the full-area overlays below cover exactly the visible region.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, null, cam.get_transformation(GraphicsDevice));

            DrawBackground();
            DrawBuildings(true);
            DrawProps();
            DrawDividers();
            spriteBatch.End();

            // Blend state is fixed for each Begin, so the particles need their own batch to use
            // NonPremultiplied.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, null, null, null, null, cam.get_transformation(GraphicsDevice));

            DrawParticles();

            spriteBatch.End();

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, null, cam.get_transformation(GraphicsDevice));

            DrawItems();
            DrawSurvivors();
            DrawBullets();
            DrawZombies();

            // Buildings are drawn a second time after the actors, so whatever this pass draws
            // covers survivors and zombies.
            DrawBuildings(false);

            // The darkness tint covers the whole visible area and is drawn before the inventory,
            // so the inventory is not darkened.
            spriteBatch.Draw(pixel, screenBounds, null, world.darkness, 0, Vector2.Zero, SpriteEffects.None, 0);

            // The extra transition overlay is added only while sleepTime is positive.
            if (world.sleepTime > TimeSpan.Zero)
            {
                spriteBatch.Draw(pixel, screenBounds, null, world.transitionDarkness, 0, Vector2.Zero, SpriteEffects.None, 0);
            }

            DrawInventory();
            spriteBatch.End();

            // Counts one for each call to DrawPlay.
            frameCount++;

        }

        private void DrawMainMenu()
        {
            // Begin with no transform draws in screen pixels, unaffected by the camera. In
            // Deferred mode, later draws land on top of earlier ones.
            spriteBatch.Begin();
            spriteBatch.Draw(pixel, new Rectangle(0, 0, viewport.Width, viewport.Height), new Color(85, 125, 70, 255)); // Green Background
            spriteBatch.Draw(skyline, new Rectangle(0, 0, viewport.Width, viewport.Height), new Color(255, 255, 255, 255));
            // Drawn before the button backings so they layer over the highlight; the empty
            // rectangle set when nothing is hovered draws nothing.
            spriteBatch.Draw(pixel, buttonHighlight, new Color(100, 100, 100, 100));

            // Centres the title horizontally by subtracting half the texture width from half the
            // viewport width, using integer division.
            spriteBatch.Draw(titleText, new Vector2(viewport.Width / 2 - titleText.Width / 2, 50), Color.White);
            spriteBatch.DrawString(segoeFont, versionNumber, new Vector2(viewport.Width / 2 - 50, 200), Color.White);
            
            
            spriteBatch.Draw(pixel, startButton, new Color(10, 10, 10, 100));//Start
            // The options backing is inset by 2 pixels at the top and bottom (height 96), while
            // the text below it fills the full 200x100 rectangle that UpdateMainMenu tests.
            spriteBatch.Draw(pixel, new Rectangle(viewport.Width / 2 - 100, viewport.Height / 2 + 2, 200, 96), new Color(10, 10, 10, 100));//Options
            spriteBatch.Draw(pixel, exitButton, new Color(10, 10, 10, 100));//Exit

            spriteBatch.Draw(startText, startButton, Color.White);
            spriteBatch.Draw(optionsText, new Rectangle(viewport.Width / 2 - 100, viewport.Height / 2, 200, 100), Color.White);
            spriteBatch.Draw(exitText, exitButton, Color.White);
            spriteBatch.End();

        }
    }
}
