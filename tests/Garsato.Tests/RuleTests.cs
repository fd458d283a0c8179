/*
 * Checks game rules on a fresh World where no running game is needed. The rules covered are
 * reloading from own and shared ammo, door and window damage stages, darkness by hour and the
 * AM/PM switch. The last two tests need a GameRun. One reuses the CommandTests helpers for an
 * inventory drag, and the other reads a hand-written settings.ini through LoadSettings.
 */
using System;
using System.IO;
using System.Linq;
using Garsato;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Garsato.Tests
{
    public class RuleTests
    {
        [Fact]
        public void ReloadTakesOwnAmmoFirstThenTheSharedStockOnlyForTheSquad()
        {
            var world = new World();
            Survivor s = world.survivor[1];
            Item shared = world.sharedItems[0];
            // With the clip at 2, the reload uses up the 3 own rounds and takes the rest from the
            // shared stock. That leaves shared at 245, and pistolAmmo shows the same number.
            s.gun.clip = 2;
            s.inv[0] = new Item(world.ammo[0], 3);
            world.reload(s);
            Assert.Equal(s.gun.clipSize, s.gun.clip);
            Assert.Equal(World.ItemType.None, s.inv[0].itemType);
            Assert.Equal(245, shared.quantity);
            Assert.Equal(245, s.pistolAmmo);
            Assert.False(s.noAmmo);

            // With 8 own rounds the slot is emptied and shared stays at 245, so 8 own rounds fill
            // the clip from 2 without drawing on shared.
            s.gun.clip = 2;
            s.inv[0] = new Item(world.ammo[0], 8);
            world.reload(s);
            Assert.Equal(World.ItemType.None, s.inv[0].itemType);
            Assert.Equal(245, shared.quantity);

            // A survivor who is not rescued gets no reserve from checkAmmo, so pistolAmmo becomes
            // 0 and noAmmo becomes true.
            s.rescued = false;
            world.checkAmmo(s);
            Assert.Equal(0, s.pistolAmmo);
            Assert.True(s.noAmmo);

            // Outside the squad only own rounds count, so 2 + 3 gives a clip of 5 and shared stays
            // at 245.
            s.squadPosition = -1;
            s.gun.clip = 2;
            s.inv[0] = new Item(world.ammo[0], 3);
            world.reload(s);
            Assert.Equal(5, s.gun.clip);
            Assert.Equal(245, shared.quantity);
        }

        [Fact]
        public void DoorsPassThroughDamageStagesOnceEachAndRepairRestoresThem()
        {
            var world = new World();
            Point p = WorldTests.Find(world, d => d is Door && !d.open);
            Divider door = world.divider[p.X, p.Y];
            int max = door.maxHP;
            // Damage returns true only when the door moves to a new stage. Each stage shows as one
            // 128-pixel row of insideFrame.Y and as a smaller colRect.Height.
            Assert.False(door.Damage(max * 20 / 100));        // 80%: whole
            Assert.Equal(0, door.insideFrame.Y);
            Assert.Equal(96, door.colRect.Height);
            Assert.True(door.Damage(max * 20 / 100));         // 60%: damaged
            Assert.Equal(128, door.insideFrame.Y);
            Assert.False(door.Damage(max * 5 / 100));         // 55%: same stage
            Assert.True(door.Damage(max * 25 / 100));         // 30%: broken
            Assert.True(door.broken);
            Assert.Equal(256, door.insideFrame.Y);
            Assert.Equal(56, door.colRect.Height);
            Assert.True(door.Damage(max));                    // 0: destroyed, no longer blocks
            Assert.Equal(0, door.HP);
            Assert.Equal(384, door.insideFrame.Y);
            Assert.Equal(0, door.colRect.Height);
            // Once the door is destroyed, more damage changes nothing and returns false.
            Assert.False(door.Damage(1));

            // Repairing 60% of max from 0 HP lands in the damaged stage, no longer broken and with
            // the 96-pixel height back. A larger repair stops at maxHP.
            door.Repair(max * 60 / 100);
            Assert.False(door.broken);
            Assert.Equal(128, door.insideFrame.Y);
            Assert.Equal(96, door.colRect.Height);
            door.Repair(max * 2);
            Assert.Equal(max, door.HP);
        }

        [Fact]
        public void WindowsBreakOnlyAtZeroKeepingASillAndAnyRepairMendsThem()
        {
            var world = new World();
            Point p = WorldTests.Find(world, d => d is Window && !d.open);
            Divider window = world.divider[p.X, p.Y];
            // One HP short of zero still leaves a window whole. It breaks only at zero, keeping a
            // 16-pixel sill, and even 1 HP of repair mends it.
            Assert.False(window.Damage(window.maxHP - 1));
            Assert.False(window.broken);
            Assert.Equal(128, window.colRect.Height);
            Assert.True(window.Damage(5));
            Assert.True(window.broken);
            Assert.Equal(16, window.colRect.Height);
            Assert.False(window.Damage(5));

            window.Repair(1);
            Assert.False(window.broken);
            Assert.Equal(128, window.colRect.Height);

            // Interact opens the window. Damage still breaks it while it is open, and closing it
            // leaves the sill height.
            window.Interact();
            Assert.True(window.Damage(window.maxHP));       // broken while open
            window.Interact();
            Assert.Equal(16, window.colRect.Height);          // closing it leaves the sill
        }

        [Theory]
        [InlineData(19, 58, "PM", 0)]    // 7:59 PM, still light
        [InlineData(23, 58, "PM", 150)]  // 11:59 PM, capped
        [InlineData(0, 59, "AM", 150)]   // 1:00 AM
        [InlineData(3, 59, "AM", 90)]    // 4:00 AM, dawn
        [InlineData(5, 29, "AM", 0)]     // 5:30 AM, light again
        public void DarknessRampsUpFromEightPMAndDownFromThreeAM(int hour, int minute, string daytime, int alpha)
        {
            var world = new World();
            world.inGameTime = new TimeSpan(hour, minute, 0);
            world.daytime = daytime;
            world.UpdateTOD(GameRun.Time(1.1));
            Assert.Equal(alpha, world.darkness.A);
        }

        [Fact]
        public void TheClockTurnsToAMAtMidnightAndPMAtNoon()
        {
            var world = new World();
            // Starting from 23:59, one update crosses midnight, so the clock reads AM with hours
            // shown as 12.
            world.inGameTime = new TimeSpan(23, 59, 0);
            world.UpdateTOD(GameRun.Time(1.1));
            Assert.Equal("AM", world.daytime);
            Assert.Equal(12, world.hours);
            // A TimeSpan of 1 day and 11:59 reaches noon on the next update, which turns the clock
            // to PM.
            world.inGameTime = new TimeSpan(1, 11, 59, 0);
            world.UpdateTOD(GameRun.Time(1.1));
            Assert.Equal("PM", world.daytime);
        }

        [Fact]
        public void ACtrlDropBackOntoItsOwnSlotKeepsAnOddStackWhole()
        {
            using (var run = CommandTests.Commanding())
            {
                World world = run.World;
                Survivor p = run.Player;
                CommandTests.Hud(run, p.colRect.Center.X, p.colRect.Center.Y, right: true);
                CommandTests.Hud(run, p.colRect.Center.X, p.colRect.Center.Y);
                run.Draw();
                // The shared stack is an odd 109 and the player holds 7 rounds. Each ctrl-drag
                // picks a slot up and drops it back on itself, and neither stack may lose its odd
                // unit.
                world.sharedItems[0].quantity = 109;
                p.inv[0] = new Item(world.ammo[0], 7);
                run.Set("ctrlDown", true);
                foreach (Point at in new[] { CommandTests.Slot(run, -2, 0), CommandTests.Slot(run, 0, 0) })
                {
                    CommandTests.Hud(run, at.X, at.Y, left: true);
                    CommandTests.Hud(run, at.X, at.Y, left: true);
                    CommandTests.Hud(run, at.X, at.Y);
                    CommandTests.Hud(run, at.X, at.Y);
                }
                Assert.Equal(109, world.sharedItems[0].quantity);
                Assert.Equal(7, p.inv[0].quantity);
            }
        }

        [Fact]
        public void SettingsSkipTheKeyAfterARowWithoutEqualsAndTakeFullScreenOnlyOnTrue()
        {
            using (var run = new GameRun())
            {
                // The ini is written into the run's temporary folder, which is the working
                // directory that GameRun set. The NOTE line has no '=', and the MUSIC_VOLUME line
                // after it is skipped, so Music_Volume stays at 30.
                Directory.CreateDirectory("Settings");
                File.WriteAllText(Path.Combine("Settings", "settings.ini"), "FULLSCREEN=true\nSFX_VOLUME=40\nNOTE\nMUSIC_VOLUME=70\n");
                run.Call("LoadSettings");
                Assert.Equal(40, run.World.SFX_Volume);
                Assert.Equal(30, run.World.Music_Volume);
                // FULLSCREEN=true in lower case leaves full screen off, while True in the next
                // file turns it on.
                Assert.False(run.Get<GraphicsDeviceManager>("graphics").IsFullScreen);

                File.WriteAllText(Path.Combine("Settings", "settings.ini"), "FULLSCREEN=True\n");
                run.Call("LoadSettings");
                Assert.True(run.Get<GraphicsDeviceManager>("graphics").IsFullScreen);
            }
        }
    }
}
