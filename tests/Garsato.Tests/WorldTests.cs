/*
 * Each test builds a new World and drives it through its public and internal members: sound cues,
 * map generation, guns, melee, item pickup, messages, zombie spawning and chasing, survivor
 * spawning and squad following, the clock, building security and death. Three helpers set up
 * positions: Street picks a clear bottom-row column, Find returns the first matching divider, and
 * ZombieAt plants a zombie in slot 0. Actors are moved with GameRun.Put and time is advanced by
 * passing GameRun.Time values to World's update methods, after which the tests check the state
 * World leaves. Positions are in pixels with 128-pixel cells, so y 6328 is 56 pixels into the
 * bottom row, 49.
 */
using System;
using System.Linq;
using System.Reflection;
using Garsato;
using Microsoft.Xna.Framework;
using Xunit;

namespace Garsato.Tests
{
    public class WorldTests
    {
        /// <summary>A street column with open ground for some cells on either side.</summary>
        internal static int Street(World world)
        {
            // Returns the first column from 3 whose eight bottom-row cells, from two to its left
            // through five to its right, have no building and no divider, so actors placed a few
            // hundred pixels around it stand on open ground.
            for (int x = 3; x < World.worldWidth - 8; x++)
                if (Enumerable.Range(x - 2, 8).All(c => world.cell[c, 49].buildingID == 0 && world.divider[c, 49].divType == World.DivType.None))
                    return x;
            // Every test that calls Street depends on the generated map leaving such a gap.
            throw new InvalidOperationException("the generated world has no open street");
        }

        /// <summary>
        /// Scans column by column, top to bottom within each column, skipping the two edge columns
        /// on each side and row 0, and returns the grid position of the first divider that match
        /// accepts.
        /// </summary>
        internal static Point Find(World world, Func<Divider, bool> match)
        {
            for (int x = 2; x < World.worldWidth - 2; x++)
                for (int y = 1; y < World.worldHeight; y++)
                    if (match(world.divider[x, y]))
                        return new Point(x, y);
            throw new InvalidOperationException("the generated world has no such divider");
        }

        /// <summary>
        /// Replaces whatever is in zombie slot 0 with a new zombie at pixel (x, y) and resolves its
        /// collision against the cell and divider containing that point; calling it again in the
        /// same world overwrites the same slot.
        /// </summary>
        static Zombie ZombieAt(World world, int x, int y)
        {
            world.zombie[0] = new Zombie(x, y, 0, 0, 0, false);
            world.zombie[0].CheckCollision(world.cell[x / 128, y / 128], world.divider[x / 128, y / 128]);
            return world.zombie[0];
        }

        [Fact]
        public void EveryCuePlaysInBothFormsAndCategoriesTakeVolumes()
        {
            var world = new World();
            // Passes if no call throws; these are the same twelve cue names the audio generator
            // writes into the sound bank, and each is played through both PlaySound overloads.
            foreach (string cue in new[] { "FirstTrack", "ClickDrag", "ClickDrop", "shot", "Death", "Flesh_Hit", "Wood_Hit",
                "Ground_Hit", "Alert_Basic1", "Shotgun1", "sniper", "OpenContainer" })
            {
                world.PlaySound(cue);
                world.PlaySound(100, 200, cue);
            }
            world.PlayMusic(true);
            world.PlayMusic(false);
        }

        [Fact]
        public void TheGeneratedStreetHasBuildingsASafeHouseAtTheSpawnAndTheirParts()
        {
            var world = new World();
            // The grid is 500 columns by 50 rows of 128-pixel cells.
            Assert.Equal(500, world.cell.GetLength(0));
            Assert.Equal(50, world.cell.GetLength(1));
            var themes = world.building.Where(b => b.W > 0).Select(b => b.bTheme).ToList();
            Assert.Contains(World.BuildingTheme.Office, themes);
            Assert.Contains(World.BuildingTheme.House, themes);
            // Exactly one safe house is generated.
            Assert.Equal(1, themes.Count(t => t == World.BuildingTheme.SafeHouse));

            // The spawn point lies inside that safe house, and the player starts on it.
            Cell spawn = world.cell[(int)world.spawnPoint.X / 128, (int)world.spawnPoint.Y / 128];
            Assert.Equal(World.BuildingTheme.SafeHouse, world.building[spawn.buildingID].bTheme);
            Assert.Equal(world.spawnPoint, world.survivor[0].pos);

            var dividers = world.divider.Cast<Divider>().ToList();
            Assert.Contains(dividers, d => d is Door);
            Assert.Contains(dividers, d => d is Window);
            Assert.Contains(world.cell.Cast<Cell>(), c => c.ladder);
            Assert.Contains(world.cell.Cast<Cell>(), c => c.cpt != World.PropType.None);
        }

        [Fact]
        public void EachGunHitsAZombieInItsLineAndAPistolDamagesADoor()
        {
            var world = new World();
            Survivor s = world.survivor[0];
            // The gun table is private, so reflection reads it in order to equip each of the first
            // four gun types in turn.
            var guns = (Gun[])typeof(World).GetField("gun", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(world);
            int x = Street(world) * 128;
            var view = new Rectangle(x - 512, 5900, 1024, 768);
            for (int g = 0; g < 4; g++)
            {
                // Slot 0 gets matching ammo and the second-to-last slot gets the gun, which
                // SetWeapons then equips.
                s.inv[0] = new Item(world.ammo[g], 100);
                s.inv[s.inv.Length - 2] = new Item(guns[g], 1);
                world.SetWeapons(s);
                Assert.Equal(guns[g].gunType, s.gun.gunType);
                // The zombie 150 pixels to the right stays inside the clear stretch that Street
                // finds.
                GameRun.Put(s, x, 6328);
                Zombie z = ZombieAt(world, x + 150, 6328);
                int clip = s.gun.clip;
                s.attack = true;
                // One two-second frame with attack set and the aim at the zombie's body centre
                // must cost exactly one round and leave a live bullet.
                world.DoSurvivors(Vector2.Zero, new Vector2(z.bodRect.Center.X, z.bodRect.Center.Y), view, GameRun.Time(2));
                Assert.True(z.HP < 100, guns[g].gunType + " missed");
                Assert.Equal(clip - 1, s.gun.clip);
                Assert.Contains(world.bullet, b => b.isAlive);
            }

            s.inv[s.inv.Length - 2] = new Item(guns[0], 1);
            world.SetWeapons(s);
            // A closed bottom-row door, shot from 150 pixels to its left with the pistol, must
            // lose exactly one shot's damage.
            Point p = Find(world, d => d is Door && !d.open && d.pos.Y / 128 == 49);
            Divider door = world.divider[p.X, p.Y];
            GameRun.Put(s, door.pos.X - 150, 6328);
            s.attack = true;
            world.DoSurvivors(Vector2.Zero, new Vector2(door.colRect.Center.X, door.colRect.Center.Y), view, GameRun.Time(2));
            Assert.Equal(door.maxHP - s.gun.damage, door.HP);

            // Straight up through a floor: no gun reaches the door above it, though the door
            // comes first in the scan, and the sniper's later passes do not pierce the floor.
            int c = x / 128 + 2;
            // Column c is two past the street column, so walls at row 48 in columns c-1 and c form
            // a floor over the survivor, and the aim at y 6080 is the middle of row 47, where the
            // new door stands.
            world.cell[c - 1, 48].Change(World.CellType.Wall, World.Material.Wood);
            world.cell[c, 48].Change(World.CellType.Wall, World.Material.Wood);
            Divider above = world.divider[c, 47] = new Door(c, 47, World.Material.Wood);
            for (int g = 0; g < 4; g++)
            {
                s.inv[s.inv.Length - 2] = new Item(guns[g], 1);
                world.SetWeapons(s);
                GameRun.Put(s, c * 128 - 12, 6328);
                s.attack = true;
                world.DoSurvivors(Vector2.Zero, new Vector2(c * 128 + 4, 6080), view, GameRun.Time(2));
                Assert.True(above.maxHP == above.HP, guns[g].gunType + " hit the door above the floor");
            }
        }

        [Fact]
        public void MeleeHitsAZombieOncePerSwingAndAHammerRepairsADoor()
        {
            var world = new World();
            Survivor s = world.survivor[0];
            int x = Street(world) * 128;
            GameRun.Put(s, x, 6328);
            // At 24 pixels apart, the zombie is within reach of the default melee weapon.
            Zombie z = ZombieAt(world, x + 24, 6328);
            s.meleeAttack = true;
            // Six 0.05-second steps cover one swing, and the zombie must lose one damage's worth,
            // not one per step.
            for (int i = 0; i < 6; i++)
                world.survivorMelee(s, GameRun.Time(0.05));
            Assert.Equal(100 - s.melee.damage, z.HP);

            // Copying slot 9 into the last slot makes SetWeapons equip it as the melee weapon,
            // which the test expects to be the hammer.
            s.inv[s.inv.Length - 1] = s.inv[9];
            world.SetWeapons(s);
            Assert.Equal("Hammer", s.melee.name);
            Point p = Find(world, d => d is Door && !d.open && d.pos.Y / 128 == 49);
            Divider door = world.divider[p.X, p.Y];
            // Example: after 100 damage, one hammer swing should leave maxHP - 100 + hammer
            // damage.
            door.Damage(100);
            // The survivor stands 40 pixels left of the door column's edge and faces right, so the
            // swing goes into the door.
            GameRun.Put(s, p.X * 128 - 40, 6328);
            s.facingLeft = false;
            // Clearing the swing timer and the swung flag lets a fresh swing start after the
            // earlier loop.
            s.meleeTime = TimeSpan.Zero;
            s.swung = false;
            for (int i = 0; i < 6; i++)
                world.survivorMelee(s, GameRun.Time(0.05));
            Assert.Equal(door.maxHP - 100 + s.melee.damage, door.HP);
        }

        [Fact]
        public void WalkingOverItemsPutsAmmoInTheSharedStockAndOtherItemsInTheInventory()
        {
            var world = new World();
            Survivor s = world.survivor[0];
            int x = Street(world) * 128;
            GameRun.Put(s, x, 6328);
            int shared = world.sharedItems[0].quantity;
            // The drop mixes 20 rounds of ammo type 0, one copy of the slot 9 item and two empty
            // items.
            var drop = new[] { new Item(world.ammo[0], 20), new Item(s.inv[9], 1), new Item(), new Item() };
            world.DropItems(s.colRect.X, s.colRect.Y, drop, true);
            // A hundred 0.016-second steps advance the dropped items 1.6 seconds before the
            // survivor reaches them.
            for (int i = 0; i < 100; i++)
                world.DoItems(GameRun.Time(0.016));
            // ToList takes a snapshot of the loose items, so picking them up does not change the
            // sequence being walked.
            foreach (Item loose in world.item.Where(i => i.itemType != World.ItemType.None).ToList())
            {
                GameRun.Put(s, loose.pos.X, s.colRect.Y); // walks over it
                world.PickUpItems(s);
            }
            // Ammo goes to the shared stock, raising it by exactly the 20 dropped, while the melee
            // item goes into the inventory, so melee item 3 then appears twice.
            Assert.Equal(shared + 20, world.sharedItems[0].quantity);
            Assert.Equal(2, s.inv.Count(i => i.itemType == World.ItemType.Melee && i.itemID == 3));
            Assert.DoesNotContain(world.item, i => i.itemType != World.ItemType.None);
        }

        [Fact]
        public void AMessageShowsForTwoSecondsAndFadesInTheLast()
        {
            var world = new World();
            world.DisplayMessage("Hello");
            Assert.Equal("Hello", world.systemMessage);
            // Three half-second steps (1.5 s) leave alpha at 200; the fourth reaches two seconds,
            // with alpha at 100 and the display time run out.
            for (int i = 0; i < 3; i++)
                world.DoMessage(GameRun.Time(0.5));
            Assert.Equal(200, world.smColor.A);
            world.DoMessage(GameRun.Time(0.5));
            Assert.Equal(100, world.smColor.A);
            Assert.True(world.smDispTime <= TimeSpan.Zero);
        }

        [Fact]
        public void ZombiesSpawnOnTheStreetChaseASurvivorInSightAndClawIt()
        {
            var world = new World();
            Survivor s = world.survivor[0];
            int col = Street(world);
            world.zombiesPerSpawn = 1;
            // With one zombie per spawn, the call adds exactly one live zombie and starts a
            // cooldown on that street cell.
            world.spawnZombies(s, col, 49, GameRun.Time(0.016));
            Assert.Equal(1, world.zombie.Count(z => z.isAlive));
            Assert.True(world.cell[col, 49].spawnTime > TimeSpan.Zero);

            GameRun.Put(s, col * 128, 6328);
            world.DoSurvivors(Vector2.Zero, Vector2.Zero, new Rectangle(col * 128 - 512, 5900, 1024, 768), GameRun.Time(0.016));
            Zombie z = ZombieAt(world, col * 128 + 150, 6328);
            // Already alerted for two seconds, the zombie 150 pixels right of the player must
            // choose survivor 0 to follow and move left within ten 0.016-second steps.
            z.alertedTime = TimeSpan.FromSeconds(2);
            for (int i = 0; i < 10; i++)
                world.DoZombies(GameRun.Time(0.016));
            Assert.Equal(0, z.following);
            Assert.True(z.colRect.X < col * 128 + 150);

            // Placed 20 pixels right of the survivor, facing left with its arm at frame 15, the
            // zombie lands exactly one hit of dmg in a single zombieMelee call.
            GameRun.Put(z, s.colRect.X + 20, s.colRect.Y);
            z.facingLeft = true;
            z.attack = true;
            z.armFrame = 15;
            int hp = s.HP;
            world.zombieMelee(z);
            Assert.Equal(hp - z.dmg, s.HP);
        }

        [Fact]
        public void SurvivorsSpawnNearThePlayerAndTheSquadFollowsInFormation()
        {
            var world = new World();
            Survivor p = world.survivor[0], s1 = world.survivor[1];
            Assert.True(s1.inFormation);
            // Picks the first building index from 5 whose neighbours two below and two above also
            // exist, since new survivors are expected in exactly those two buildings.
            int home = Enumerable.Range(5, 80).First(b => world.building[b].W > 0 && world.building[b - 2].W > 0 && world.building[b + 2].W > 0);
            GameRun.Put(p, world.building[home].O * 128 + 40, 6328);
            var before = world.survivor.Where(s => s.isAlive).ToList();
            for (int i = 0; i < 20; i++)
                world.spawnSurvivor();
            var found = world.survivor.Where(s => s.isAlive && !before.Contains(s)).ToList();
            Assert.NotEmpty(found);
            // Each new survivor must stand in building home - 2 or home + 2, carry a gun and have
            // squad position -1.
            Assert.All(found, s => Assert.Contains(world.cell[s.colRect.X / 128, s.colRect.Y / 128].buildingID, new[] { home - 2, home + 2 }));
            Assert.All(found, s => Assert.NotNull(s.gun));
            Assert.All(found, s => Assert.Equal(-1, s.squadPosition));

            int x = Street(world) * 128;
            GameRun.Put(p, x, 6328);
            GameRun.Put(s1, x + 600, 6328);
            // Thirty 0.016-second steps, about half a second, must move the squad member, who
            // starts 600 pixels right of the player, at least 40 pixels toward the player.
            for (int i = 0; i < 30; i++)
                world.DoSurvivors(Vector2.Zero, Vector2.Zero, new Rectangle(x - 512, 5900, 1024, 768), GameRun.Time(0.016));
            Assert.True(s1.colRect.X < x + 560);
        }

        [Fact]
        public void TheClockRunsAMinuteASecondAndDarkensAtEightPM()
        {
            var world = new World();
            // Example: from 20:29, 1.1 seconds advance one minute to 20:30, shown as 8 in the
            // hours field with a darkness alpha of 30; the next 0.5 seconds add to the 0.1 left
            // over and stay below another minute.
            world.inGameTime = new TimeSpan(20, 29, 0);
            world.UpdateTOD(GameRun.Time(1.1));
            Assert.Equal(8, world.hours);
            Assert.Equal(30, world.minutes);
            Assert.Equal(30, world.darkness.A);
            world.UpdateTOD(GameRun.Time(0.5));
            Assert.Equal(30, world.minutes);
        }

        [Fact]
        public void RevealingEveryRoomSecuresABuildingAndLeavingItFiveSecondsLosesIt()
        {
            var world = new World();
            Survivor p = world.survivor[0];
            // Uses the first house from index 2; the loops below treat columns O+1 through O+W and
            // the bottom H rows as its interior.
            int b = Enumerable.Range(2, 98).First(i => world.building[i].bTheme == World.BuildingTheme.House);
            World.Building house = world.building[b];
            // One building update before any exploring shows that the house starts unsecured.
            world.DoBuildings(GameRun.Time(0.016));
            Assert.False(world.building[b].secured);
            // The player walks through every floor, opening the inner doors.
            for (int row = World.worldHeight - house.H; row < World.worldHeight; row++)
            {
                for (int c = house.O + 1; c <= house.O + house.W; c++)
                    if (world.divider[c, row] is Door && !world.divider[c, row].open)
                        world.divider[c, row].Interact();
                GameRun.Put(p, (house.O + 1) * 128 + 40, row * 128 + 56);
                // SpotCells is called from a spot on each floor after every closed inner door on
                // it has been opened, so every room gets revealed.
                world.SpotCells(p, GameRun.Time(0.016));
            }
            world.DoBuildings(GameRun.Time(0.016));
            Assert.True(world.building[b].secured);

            // With no survivor inside, six one-second updates pass the five-second limit, clearing
            // secured and leaving at least one of the house's cells not safe.
            world.building[b].survInside = false;
            for (int i = 0; i < 6; i++)
                world.DoBuildings(GameRun.Time(1));
            Assert.False(world.building[b].secured);
            Assert.Contains(house.part, c => !world.cell[(int)c.X, (int)c.Y].safe);
        }

        [Fact]
        public void DeadZombiesDropLootAndCountDeadSurvivorsLeaveTheSquadThePlayerRespawns()
        {
            var world = new World();
            int x = Street(world) * 128;
            var view = new Rectangle(x - 512, 5900, 1024, 768);
            // A zombie at zero HP holding 8 rounds of ammo type 2 dies on the next update, adds
            // one kill and drops that ammo.
            Zombie z = ZombieAt(world, x, 6328);
            z.inv[0] = new Item(world.ammo[2], 8);
            z.HP = 0;
            world.DoZombies(GameRun.Time(0.016));
            Assert.False(z.isAlive);
            Assert.Equal(1, world.zKills);
            Assert.Contains(world.item, i => i.itemType == World.ItemType.Ammo && i.itemID == 2);

            Survivor s1 = world.survivor[1];
            s1.HP = 0;
            Survivor p = world.survivor[0];
            GameRun.Put(p, x, 6328);
            p.HP = 0;
            // One survivor update handles both deaths: member 1 leaves the squad and drops a gun,
            // and the player returns to the spawn point at full HP.
            world.DoSurvivors(Vector2.Zero, Vector2.Zero, view, GameRun.Time(0.016));
            Assert.False(world.survivor[1].isAlive);
            Assert.DoesNotContain(1, world.squad);
            Assert.Contains(world.item, i => i.itemType == World.ItemType.Gun);
            Assert.Equal(world.spawnPoint, p.pos);
            Assert.Equal(p.maxHP, p.HP);
        }
    }
}
