/*
 * Runs Play-state behaviour through UpdatePlay, holding keys through GameRun.Keys and aiming
 * through mousePos, with a fixed frame time on each Update. PressE spends one frame pointing
 * before the E frame. Furnished walks the map for a cell whose prop, once created, meets a given
 * test. The tests cover walking and jumping, aiming and the camera, reloading, doors, containers,
 * beds and sleep, and the formation keys.
 */
using System;
using System.Linq;
using Garsato;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Garsato.Tests
{
    public class PlayTests
    {
        /// <summary>
        /// Leaves the game in Play, after the first frame that GameRun already ran.
        /// </summary>
        static GameRun Playing()
        {
            var run = new GameRun();
            run.Call("ChangeState", Game1.GameState.Play);
            return run;
        }

        /// <summary>
        /// Points at a world position for a frame, then presses E there: UpdatePlay acts on the
        /// highlight and range that the frame before left.
        /// </summary>
        static void PressE(GameRun run, int x, int y)
        {
            // Keys() with no arguments empties the held keys, so on the second frame lastKeys is
            // empty and E counts as a fresh press.
            run.Keys();
            run.Aim(x, y);
            run.Update("UpdatePlay");
            // mousePos is set again before the E frame, because UpdatePlay rewrites it for the
            // next frame.
            run.Aim(x, y);
            run.Keys(Keys.E);
            run.Update("UpdatePlay");
        }

        /// <summary>The first cell in a house or office whose furniture, once made, passes the check.</summary>
        static Cell Furnished(World world, Func<Cell, bool> check)
        {
            // Skips two columns at each side and row 0. Cells that have a prop type and lie
            // outside the safe house get CreateProp before the check, so the check sees real
            // furniture. CreateProp runs on every such cell visited, including the ones that fail
            // the check.
            for (int x = 2; x < World.worldWidth - 2; x++)
                for (int y = 1; y < World.worldHeight; y++)
                {
                    Cell c = world.cell[x, y];
                    if (c.cpt != World.PropType.None && world.building[c.buildingID].bTheme != World.BuildingTheme.SafeHouse)
                    {
                        world.CreateProp(c);
                        if (check(c))
                            return c;
                    }
                }
            throw new InvalidOperationException("the generated world has no such furniture");
        }

        [Fact]
        public void DWalksRightAndWJumps()
        {
            using (var run = Playing())
            {
                Survivor p = run.Player;
                // Killing all clouds makes the 20 frames respawn them, and the assert checks the
                // speed of the new ones.
                Game1.Cloud[] clouds = run.Get<Game1.Cloud[]>("cloud");
                for (int i = 0; i < clouds.Length; i++)
                    clouds[i].isAlive = false;
                // The 20 frames let the player fall and come to rest on the ground before walking.
                run.Update("UpdatePlay", 20);
                Assert.True(p.onGround);
                Assert.All(clouds, c => Assert.True(c.speed < 0)); // respawned clouds drift left
                int x = p.colRect.X, y = p.colRect.Y;
                run.Keys(Keys.D);
                run.Update("UpdatePlay", 10);
                Assert.True(p.colRect.X > x + 20);
                // legType picks a 32-pixel band below the walk row at 128, so legType 1 expects
                // spriteLegs.Y to be 160.
                Assert.Equal(128 + p.legType * 32, p.spriteLegs.Y); // the walk row, not the idle one
                run.Keys(Keys.W);
                run.Update("UpdatePlay");
                // One frame of W makes colRect.Y smaller, and a smaller Y is higher on screen.
                Assert.True(p.colRect.Y < y);
            }
        }

        [Fact]
        public void TheArmAimsAtTheMouseAndTheCameraFollows()
        {
            using (var run = Playing())
            {
                Survivor p = run.Player;
                Camera2d cam = run.Get<Camera2d>("cam");
                // The camera is moved 1000 pixels left of where it was. After one frame it must
                // have moved right by exactly cam.speed.
                cam.pos.X -= 1000;
                float before = cam.pos.X;
                // Aiming 300 pixels left of the player gives facingLeft and an arm angle between
                // 3.0 and 3.2 radians, close to pi, which points left.
                run.Aim(p.colRect.X - 300, p.colRect.Y + 16);
                run.Update("UpdatePlay");
                Assert.True(p.facingLeft);
                Assert.InRange(p.armRotation, 3.0f, 3.2f);
                Assert.Equal(before + cam.speed, cam.pos.X);
            }
        }

        [Fact]
        public void RStartsAReloadThatFillsTheClipFromTheSurvivorsOwnAmmo()
        {
            using (var run = Playing())
            {
                Survivor p = run.Player;
                // The player has 12 own rounds and a clip that is 5 short. After the reload 7
                // rounds remain and the shared stock is unchanged.
                Item own = p.inv[0] = new Item(run.World.ammo[0], 12);
                int shared = run.World.sharedItems[0].quantity;
                p.gun.clip = p.gun.clipSize - 5;
                run.Keys(Keys.R);
                run.Update("UpdatePlay");
                Assert.True(p.reloadTime > TimeSpan.Zero);
                run.Keys();
                // Twelve frames of 0.1 s give the reload 1.2 s to finish.
                run.Update("UpdatePlay", 12, 0.1);
                Assert.Equal(p.gun.clipSize, p.gun.clip);
                Assert.Equal(7, own.quantity);
                Assert.Equal(shared, run.World.sharedItems[0].quantity);
            }
        }

        [Fact]
        public void EOpensADoorInRangeAndSaysOutOfRangeOtherwise()
        {
            using (var run = Playing())
            {
                Survivor p = run.Player;
                run.Update("UpdatePlay", 5);
                // After 5 settling frames, the divider in the player's column, taken from X + 16,
                // and in the player's row is expected to be a door.
                int col = (p.colRect.X + 16) / 128, row = p.colRect.Y / 128;
                Divider door = run.World.divider[col, row];
                Assert.Equal(World.DivType.Door, door.divType);
                bool open = door.open;

                // Pointing 10 pixels into the door's column and half a cell down, E toggles the
                // door.
                PressE(run, col * 128 + 10, row * 128 + 64);
                Assert.NotEqual(open, door.open);

                // Five columns to the left is past reach, so E only sets the out-of-range message.
                PressE(run, (col - 5) * 128 + 10, row * 128 + 64);
                Assert.Equal("Out of range", run.World.systemMessage);
            }
        }

        [Fact]
        public void ESearchesAContainerAndDropsItsItems()
        {
            using (var run = Playing())
            {
                World world = run.World;
                // Picks a container whose CheckContents is false. The search must turn it true and
                // raise the count of loose items.
                Cell c = Furnished(world, f => f.contNum != -1 && !world.container[f.contNum].CheckContents());
                Container box = world.container[c.contNum];
                // Puts the player 40 pixels right of and 56 pixels down from the cell's corner,
                // near enough to the furniture for E to reach it.
                GameRun.Put(run.Player, c.pos.X + 40, c.pos.Y + 56);
                int loose = world.item.Count(i => i.itemType != World.ItemType.None);

                Point at = box.colRect.Center;
                PressE(run, at.X, at.Y);

                Assert.True(box.CheckContents());
                Assert.True(world.item.Count(i => i.itemType != World.ItemType.None) > loose);
            }
        }

        [Fact]
        public void EOnABedSleepsOnlyInASecuredBuilding()
        {
            using (var run = Playing())
            {
                World world = run.World;
                Cell c = Furnished(world, f => f.cpt == World.PropType.Bed);
                Prop bed = world.prop[c.propNum];
                GameRun.Put(run.Player, c.pos.X + 40, c.pos.Y + 56);
                Point at = bed.colRect.Center;

                // The first E comes before the building is secured, so it only produces the
                // message.
                PressE(run, at.X, at.Y);
                Assert.Equal("Building must be completely secured before sleeping", world.systemMessage);

                // Sleep needs the building marked secured. Every zombie is also killed before a
                // single live one is placed on a street cell.
                world.building[c.buildingID].secured = true;
                foreach (Zombie z in world.zombie)
                    z.isAlive = false; // the room is cleared; one zombie stays out on the street
                Zombie outside = world.zombie[0] = new Zombie(WorldTests.Street(world) * 128, 6328, 0, 0, 0, false);
                TimeSpan clock = world.inGameTime;
                PressE(run, at.X, at.Y);
                Assert.True(world.sleepTime > TimeSpan.Zero);
                run.Keys();
                // Sixteen frames of 0.2 s must move the in-game clock at least 8 hours on, and the
                // street zombie must not survive the night.
                run.Update("UpdatePlay", 16, 0.2);
                Assert.True(world.inGameTime >= clock + TimeSpan.FromHours(8));
                Assert.False(outside.isAlive);
            }
        }

        [Fact]
        public void ZBreaksFormationAndQFormsItAgain()
        {
            using (var run = Playing())
            {
                World world = run.World;
                // Z clears inFormation for every squad entry that is not -1, and Q sets it again.
                run.Keys(Keys.Z);
                run.Update("UpdatePlay");
                Assert.All(world.squad.Where(i => i != -1), i => Assert.False(world.survivor[i].inFormation));
                run.Keys(Keys.Q);
                run.Update("UpdatePlay");
                Assert.All(world.squad.Where(i => i != -1), i => Assert.True(world.survivor[i].inFormation));
            }
        }
    }
}
