/*
 * Drives command mode through DoHUD, reaching the game's private fields and methods through
 * GameRun. Commanding leaves a run in CommandMode with survivor 1 standing 200 pixels right of the
 * player. Hud sets the raw mouse in screen coordinates and mousePos in world coordinates, then
 * runs one DoHUD frame. Click pairs a pressed frame with a released one, so every click costs two
 * DoHUD frames. The tests click survivors, the icons around them, the build and squad menus and
 * inventory slots, then check selection flags, orders, squad membership, repairs and item stacks.
 */
using System;
using System.Linq;
using Garsato;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Garsato.Tests
{
    public class CommandTests
    {
        /// <summary>
        /// ChangeState runs with Play first and then CommandMode, so the run is in CommandMode on
        /// return. Put moves pos and colRect together, which puts survivor 1 200 pixels right of
        /// the player at the same height.
        /// </summary>
        internal static GameRun Commanding()
        {
            var run = new GameRun();
            run.Call("ChangeState", Game1.GameState.Play);
            run.Call("ChangeState", Game1.GameState.CommandMode);
            Survivor p = run.Player, s1 = run.World.survivor[1];
            GameRun.Put(s1, p.colRect.X + 200, p.colRect.Y);
            return run;
        }

        /// <summary>One DoHUD frame with the cursor at a world position, as UpdateCommandMode maps it.</summary>
        internal static void Hud(GameRun run, int x, int y, bool left = false, bool right = false)
        {
            // screenBounds holds the view's top-left corner in world space. Subtracting it turns
            // the world point into the screen point that the mouse state holds, while Aim gets the
            // world point itself. For example, a view at (1000, 200) and a world point (1300, 400)
            // give the mouse (300, 200).
            Rectangle view = run.Get<Rectangle>("screenBounds");
            run.Mouse(x - view.X, y - view.Y, left, right);
            run.Aim(x, y);
            // Runs one 16 ms frame, with the player passed as DoHUD's second argument.
            run.Call("DoHUD", GameRun.Time(0.016), run.Player);
        }

        /// <summary>A press and a release at a world position.</summary>
        static void Click(GameRun run, int x, int y)
        {
            // The left button is down on the first frame and up on the second, so DoHUD sees a
            // press and then its release at the same spot.
            Hud(run, x, y, left: true);
            Hud(run, x, y);
        }

        /// <summary>A press and a release at a screen position, where the menus are.</summary>
        static void ClickScreen(GameRun run, int x, int y)
        {
            // Adds the view offset back so that the world-based Click lands on the given screen
            // pixel.
            Rectangle view = run.Get<Rectangle>("screenBounds");
            Click(run, x + view.X, y + view.Y);
        }

        [Fact]
        public void ClickingASurvivorSelectsItAndEmptyGroundCancels()
        {
            using (var run = Commanding())
            {
                Survivor s1 = run.World.survivor[1];
                // A click on the survivor's center selects index 1 and shows its command icons.
                Click(run, s1.colRect.Center.X, s1.colRect.Center.Y);
                Assert.Equal(1, run.World.selectedSurvivor);
                Assert.True(run.Get<bool>("showCommands"));

                // A point 600 right of and 300 above the survivor counts as open ground here, and
                // clicking it hides the icons.
                Click(run, s1.colRect.X + 600, s1.colRect.Y - 300);
                Assert.False(run.Get<bool>("showCommands"));
            }
        }

        [Fact]
        public void TheDefendIconOrdersASurvivorToTheClickedGround()
        {
            using (var run = Commanding())
            {
                Survivor s1 = run.World.survivor[1];
                Click(run, s1.colRect.Center.X, s1.colRect.Center.Y);
                Click(run, s1.colRect.X + 16, s1.colRect.Y - 24); // the defend icon above it
                Assert.True(run.Get<Game1.Button>("defCom").isClicked);

                // The assert expects destination.X to be the clicked x less 16, so x = 700 gives
                // 684. It also expects the defend button to be released once the order is given.
                int x = s1.colRect.X - 300, y = s1.colRect.Y + 10;
                Click(run, x, y);
                Assert.False(s1.inFormation);
                Assert.Equal(x - 16, s1.destination.X);
                Assert.False(run.Get<Game1.Button>("defCom").isClicked);
            }
        }

        [Fact]
        public void TheContactIconDismissesASquadMemberAndRecruitsItBack()
        {
            using (var run = Commanding())
            {
                World world = run.World;
                Survivor s1 = world.survivor[1];
                Click(run, s1.colRect.Center.X, s1.colRect.Center.Y);
                Click(run, s1.colRect.X + 16, s1.colRect.Y + 80); // the contact icon below it
                // One more DoHUD frame runs at the same spot after the click, and the dismissal is
                // checked only after it.
                Hud(run, s1.colRect.X + 16, s1.colRect.Y + 80);
                // A dismissal sets squadPosition to -1 and removes index 1 from world.squad.
                Assert.Equal(-1, s1.squadPosition);
                Assert.DoesNotContain(1, world.squad);

                Click(run, s1.colRect.Center.X, s1.colRect.Center.Y);
                Click(run, s1.colRect.X + 16, s1.colRect.Y - 24); // outside the squad it sits above
                // Recruiting puts index 1 back in the squad, marks the survivor rescued and gives
                // it a real squad position.
                Hud(run, s1.colRect.X + 16, s1.colRect.Y - 24);
                Assert.Contains(1, world.squad);
                Assert.True(s1.rescued);
                Assert.NotEqual(-1, s1.squadPosition);
            }
        }

        [Fact]
        public void TheBuildIconPicksAWindowAndTheMenusRepairMakesItWholeAndSolid()
        {
            using (var run = Commanding())
            {
                World world = run.World;
                // Finds a window whose cell, or the cell to its left, is blocked. Dividing by 128
                // gives the column and row in 128-pixel cells, so d.pos.Center.X / 128 is the
                // column under the window's center.
                Point p = WorldTests.Find(world, d => d is Window && (world.cell[d.pos.Center.X / 128, d.pos.Y / 128].blocked || world.cell[d.pos.Center.X / 128 - 1, d.pos.Y / 128].blocked));
                Divider window = world.divider[p.X, p.Y];
                // Damage of maxHP breaks the window, so the repair later has something to mend.
                window.Damage(window.maxHP);
                Assert.True(window.broken);

                Survivor s1 = world.survivor[1];
                Click(run, s1.colRect.Center.X, s1.colRect.Center.Y);
                Click(run, s1.colRect.X + 52, s1.colRect.Y); // the build icon beside it
                Hud(run, 10, p.Y * 128 + 64); // the map's edges have no cell beyond them
                // Also hovers the right edge, a point 40 pixels inside the world's full width.
                Hud(run, World.worldWidth * 128 - 40, p.Y * 128 + 64);
                // The click falls 10 pixels left of the window's column line and half a cell down.
                // It selects the divider at (p.X, p.Y), which DivSelected reports.
                Click(run, p.X * 128 - 10, p.Y * 128 + 64);
                Assert.True(run.Get<bool>("showBuiMenu"));
                Assert.Equal(new Vector2(p.X, p.Y), run.Get<Vector2>("DivSelected"));

                Rectangle menu = run.Get<Rectangle>("buiMenuRect");
                // The offset (30, 50) inside the menu is taken as the repair entry. ClickScreen
                // adds the view offset because the menu rectangle is held in screen space.
                ClickScreen(run, menu.X + 30, menu.Y + 50);

                // After the repair the window is whole, has 25 HP and has the full 128-pixel
                // collision height.
                Assert.False(window.broken);
                Assert.Equal(25, window.HP);
                Assert.Equal(128, window.colRect.Height);
            }
        }
    
        /// <summary>The world position of an inventory slot, found through DoHUD's own hover test.</summary>
        internal static Point Slot(GameRun run, int surv, int slot)
        {
            // Scans invRect in 8-pixel steps, column by column, and hovers each point for one
            // DoHUD frame until hoverSlot reports the wanted survivor and slot. The returned point
            // is 4 pixels further in, inside the same step. invRect holds screen coordinates, so
            // the view offset is added before each hover. The method throws if no scanned point
            // hits the slot.
            Rectangle view = run.Get<Rectangle>("screenBounds"), inv = run.Get<Rectangle>("invRect");
            for (int x = inv.X; x < inv.Right; x += 8)
                for (int y = inv.Y; y < inv.Bottom; y += 8)
                {
                    Hud(run, x + view.X, y + view.Y);
                    var hover = run.Get<Game1.invSlot>("hoverSlot");
                    if (hover.isVisible && hover.surv == surv && hover.slotNum == slot)
                        return new Point(x + view.X + 4, y + view.Y + 4);
                }
            throw new InvalidOperationException("no such slot on screen");
        }

        [Fact]
        public void InventoryCtrlDragSplitsTheSharedStackAndRightClickEquips()
        {
            using (var run = Commanding())
            {
                World world = run.World;
                Survivor p = run.Player;
                // A right press and release on the player opens the inventory.
                Hud(run, p.colRect.Center.X, p.colRect.Center.Y, right: true);
                Hud(run, p.colRect.Center.X, p.colRect.Center.Y);
                Assert.True(run.Get<bool>("showInventory"));
                run.Draw();

                // Slot -2, 0 is the shared stock whose stack is world.sharedItems[0]. Surv 0 is
                // the row that the p.inv asserts read.
                Point from = Slot(run, -2, 0), to = Slot(run, 0, 0);
                // With ctrlDown set, the drag takes half the stack. Two held frames on the source
                // pick it up and two released frames on the target drop it, so a 250 stack leaves
                // 125 in each place.
                run.Set("ctrlDown", true);
                Hud(run, from.X, from.Y, left: true);
                Hud(run, from.X, from.Y, left: true);
                Hud(run, to.X, to.Y);
                Hud(run, to.X, to.Y);
                Assert.Equal(125, world.sharedItems[0].quantity);
                Assert.Equal(World.ItemType.Ammo, p.inv[0].itemType);
                Assert.Equal(125, p.inv[0].quantity);

                // A right-click on slot 9 equips that item as the melee weapon, and the item
                // itself ends up in the last slot of p.inv.
                Item spare = p.inv[9];
                Point at = Slot(run, 0, 9);
                Hud(run, at.X, at.Y, right: true);
                Assert.Same(spare, p.inv[p.inv.Length - 1]);
                Assert.Equal(spare.itemID, p.melee.itemID);
            }
        }

        [Fact]
        public void SquadMenuSwapsFormationCellsByDragAndSendsAllToFormation()
        {
            using (var run = Commanding())
            {
                World world = run.World;
                Survivor p = run.Player, s1 = world.survivor[1];
                run.Call("ChangeState", Game1.GameState.Play);
                // T is held for one UpdatePlay frame, which opens the squad menu.
                run.Keys(Keys.T);
                run.Update("UpdatePlay");
                Assert.True(run.Get<bool>("showSqMenu"));
                run.Draw();

                Rectangle menu = run.Get<Rectangle>("sqMenuRect");
                Rectangle view = run.Get<Rectangle>("screenBounds");
                // Formation cells are 50 pixels apart, starting at menu.X + 32, and y is 190 below
                // the menu top. Cell 0 sits at menu.X + 56 and cell 4 at menu.X + 256, and both
                // are shifted by the view offset into world coordinates for Hud.
                int cell0 = menu.X + 32 + 24 + view.X, cell4 = menu.X + 32 + 4 * 50 + 24 + view.X, y = menu.Y + 190 + view.Y;
                // A press over cell 4 is followed by two released frames over cell 0, which drags
                // one formation cell onto the other.
                Hud(run, cell4, y, left: true);
                Hud(run, cell0, y);
                Hud(run, cell0, y);
                Assert.Equal(0, p.squadPosition);
                Assert.Equal(4, s1.squadPosition);

                // inFormation is cleared first so the button's effect can be seen. The button at
                // menu offset (352, 239) then sets it again.
                s1.inFormation = false;
                ClickScreen(run, menu.X + 282 + 70, menu.Y + 239);
                Assert.True(s1.inFormation);
            }
        }
    }
}
