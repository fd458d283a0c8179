/*
 * Runs game state through SaveGame, LoadGame, LoadProfiles and the Options screen inside GameRun's
 * temporary folder, so Saves and Settings start empty for each test. Values are saved, changed in
 * memory and then loaded back for comparison. The delete and options tests click screen buttons at
 * positions measured from the screen center.
 */
using System.IO;
using Garsato;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Garsato.Tests
{
    public class SaveTests
    {
        [Fact]
        public void SaveThenLoadBringsBackSquadKillsAndPositions()
        {
            using (var run = new GameRun())
            {
                World world = run.World;
                // squad[1], zKills and one survivor's X get marker values, are saved and zeroed,
                // and must come back after LoadGame. The slot name Save2 names both the folder and
                // its two .sav files.
                world.squad[1] = 3;
                world.zKills = 42;
                world.survivor[3].colRect.X = 12345;
                run.Call("SaveGame", "Save2");
                Assert.True(File.Exists(Path.Combine("Saves", "Save2", "Save2_World.sav")));
                Assert.True(File.Exists(Path.Combine("Saves", "Save2", "Save2_Profile.sav")));

                world.squad[1] = -1;
                world.zKills = 0;
                world.survivor[3].colRect.X = 0;
                run.Call("LoadGame", "Save2");

                // The asserts read run.World again rather than the local world, so they also hold
                // if loading replaced the World.
                Assert.Equal(3, run.World.squad[1]);
                Assert.Equal(42, run.World.zKills);
                Assert.Equal(12345, run.World.survivor[3].colRect.X);
            }
        }

        [Fact]
        public void DeleteOnTheLoadScreenRemovesTheSlotsFiles()
        {
            using (var run = new GameRun())
            {
                run.Call("SaveGame", "Save1");
                run.Call("ChangeState", Game1.GameState.LoadSave);
                // Entering LoadSave fills profile, and Save1 appears at index 0.
                Assert.NotNull(run.Get<Game1.SaveProfile[]>("profile")[0]);

                // The point W/2 + 200, H/2 + 280 is the delete button, which removes the slot's
                // folder and every .sav file in the run folder.
                run.Click("UpdateLoadSave", run.W / 2 + 300 - 100, run.H / 2 + 280);

                Assert.False(Directory.Exists(Path.Combine("Saves", "Save1")));
                Assert.Empty(Directory.GetFileSystemEntries(run.Folder, "*.sav", SearchOption.AllDirectories));
                // Reloading the profiles confirms that slot 0 is now empty.
                run.Call("LoadProfiles");
                Assert.Null(run.Get<Game1.SaveProfile[]>("profile")[0]);
            }
        }

        [Fact]
        public void SettingsWrittenOnLeavingOptionsAreReadBack()
        {
            using (var run = new GameRun())
            {
                run.Call("ChangeState", Game1.GameState.Options);
                // The read-back values of 95 and 35 mean SFX started at 100 and music at 30 before
                // the two clicks.
                run.Click("UpdateOptions", run.W / 2 - 75, run.H / 2 - 80); // SFX -5
                run.Click("UpdateOptions", run.W / 2 + 75, run.H / 2 - 25); // music +5
                run.Keys(Keys.Escape);
                run.Update("UpdateOptions");
                Assert.Equal(Game1.GameState.MainMenu, run.Get<Game1.GameState>("gameState"));
                Assert.True(File.Exists(Path.Combine("Settings", "settings.ini")));

                // Zeroing both volumes before LoadSettings shows that the values come from the
                // written file.
                run.World.SFX_Volume = 0;
                run.World.Music_Volume = 0;
                run.Call("LoadSettings");
                Assert.Equal(95, run.World.SFX_Volume);
                Assert.Equal(35, run.World.Music_Volume);
            }
        }
    }
}
