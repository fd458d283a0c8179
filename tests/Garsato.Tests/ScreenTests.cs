/*
 * Drives the menu screens by calling each state's update method, with clicks placed relative to
 * the screen center (W/2, H/2). After each click the tests check gameState, the chosen slot or the
 * save files. Buttons are hit in press-then-release pairs through GameRun.Click, except where a
 * held press is tested across a change of state.
 */
using System;
using System.IO;
using Garsato;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Garsato.Tests
{
    public class ScreenTests
    {
        [Fact]
        public void StartOpensOnTheMainMenu()
        {
            using (var run = new GameRun())
            {
                // After GameRun's single frame the game is on the main menu, frameCount is 1 and a
                // World exists.
                Assert.Equal(Game1.GameState.MainMenu, run.Get<Game1.GameState>("gameState"));
                Assert.NotNull(run.World.survivor[0]);
                Assert.Equal(1, run.Get<int>("frameCount"));
                // LoadContent found every texture and the font; the HUD tints the 1x1 white pixel.
                Assert.Equal(new Rectangle(0, 0, 1, 1), run.Get<Texture2D>("pixel").Bounds);
                Assert.True(run.Get<SpriteFont>("segoeFont").MeasureString(run.Get<string>("versionNumber")).X > 0);
            }
        }
    
        [Fact]
        public void StartPressHeldIntoTheLoadScreenSelectsNoSlot()
        {
            using (var run = new GameRun())
            {
                // The held press at H/2 - 50 is the start button, and it switches to LoadSave in
                // that same frame.
                run.Mouse(run.W / 2, run.H / 2 - 50, left: true);
                run.Update("UpdateMainMenu");
                Assert.Equal(Game1.GameState.LoadSave, run.Get<Game1.GameState>("gameState"));
                run.Update("UpdateLoadSave"); // the same press, still held, over the third row
                // saveSelected staying at 0 shows that the carried-over press chose no row.
                Assert.Equal(0, run.Get<int>("saveSelected"));
            }
        }
    
        [Fact]
        public void MainMenuOptionsOpensOptionsAndExitEndsTheGame()
        {
            using (var run = new GameRun())
            {
                // H/2 + 50 is Options and H/2 + 150 is Exit.
                run.Click("UpdateMainMenu", run.W / 2, run.H / 2 + 50);
                Assert.Equal(Game1.GameState.Options, run.Get<Game1.GameState>("gameState"));

                bool exited = false;
                // The Exiting handler is checked only after one more RunOneFrame that follows the
                // Exit click.
                run.Game.Exiting += (s, e) => exited = true;
                run.Call("ChangeState", Game1.GameState.MainMenu);
                run.Click("UpdateMainMenu", run.W / 2, run.H / 2 + 150);
                run.Game.RunOneFrame();
                Assert.True(exited);
            }
        }

        [Fact]
        public void LoadRestoresASavedSlotAndStartsANewWorldOnAnEmptyOne()
        {
            using (var run = new GameRun())
            {
                run.World.zKills = 9;
                run.Call("SaveGame", "Save2");
                run.Call("ChangeState", Game1.GameState.LoadSave);
                run.Draw();
                run.Click("UpdateLoadSave", run.W / 2, run.H / 2 - 150); // slot 2
                run.Click("UpdateLoadSave", run.W / 2 - 200, run.H / 2 + 280); // LOAD
                Assert.Equal(Game1.GameState.Play, run.Get<Game1.GameState>("gameState"));
                // Slot 2 gives saveSelected 1, so the index is the slot number minus one.
                Assert.Equal(1, run.Get<int>("saveSelected"));
                Assert.Equal(9, run.World.zKills);

                World saved = run.World;
                run.Call("ChangeState", Game1.GameState.LoadSave);
                // Loading an empty slot starts a new World, whose zKills is 0.
                run.Click("UpdateLoadSave", run.W / 2, run.H / 2 - 40); // slot 3, empty
                run.Click("UpdateLoadSave", run.W / 2 - 200, run.H / 2 + 280);
                Assert.NotSame(saved, run.World);
                Assert.Equal(0, run.World.zKills);

                run.Call("ChangeState", Game1.GameState.LoadSave);
                run.Click("UpdateLoadSave", run.W / 2, run.H / 2 + 280); // BACK
                Assert.Equal(Game1.GameState.MainMenu, run.Get<Game1.GameState>("gameState"));
            }
        }

        [Fact]
        public void EscapePausesAndPauseSavesResumesAndExits()
        {
            using (var run = new GameRun())
            {
                // With saveSelected 3, Pause's Save button writes to Save4.
                run.Set("saveSelected", 3);
                run.Call("ChangeState", Game1.GameState.Play);
                run.Keys(Keys.Escape);
                run.Update("UpdatePlay");
                Assert.Equal(Game1.GameState.Pause, run.Get<Game1.GameState>("gameState"));
                // Escape is released and one frame is drawn before the pause buttons are clicked.
                run.Keys();
                run.Draw();

                run.Click("UpdatePause", run.W / 2, run.H / 2); // Save
                Assert.True(File.Exists(Path.Combine("Saves", "Save4", "Save4_World.sav")));
                run.Click("UpdatePause", run.W / 2, run.H / 2 - 100); // Resume
                Assert.Equal(Game1.GameState.Play, run.Get<Game1.GameState>("gameState"));

                // Each further button is reached by entering Pause directly through ChangeState.
                run.Call("ChangeState", Game1.GameState.Pause);
                run.Click("UpdatePause", run.W / 2, run.H / 2 + 100); // Options
                Assert.Equal(Game1.GameState.Options, run.Get<Game1.GameState>("gameState"));
                run.Call("ChangeState", Game1.GameState.Pause);
                run.Click("UpdatePause", run.W / 2, run.H / 2 + 200); // Exit to the main menu
                Assert.Equal(Game1.GameState.MainMenu, run.Get<Game1.GameState>("gameState"));
            }
        }
    }
}
