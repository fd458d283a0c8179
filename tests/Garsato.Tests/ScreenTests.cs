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
                run.Mouse(run.W / 2, run.H / 2 - 50, left: true);
                run.Update("UpdateMainMenu");
                Assert.Equal(Game1.GameState.LoadSave, run.Get<Game1.GameState>("gameState"));
                run.Update("UpdateLoadSave"); // the same press, still held, over the third row
                Assert.Equal(0, run.Get<int>("saveSelected"));
            }
        }
    }
}
