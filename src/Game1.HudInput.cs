/*
 * Reads the mouse each frame for the HUD: the command icons around a selected survivor, the
 * draggable inventory window with its rules for moving, stacking, splitting, using and throwing
 * items, the draggable squad formation menu, and survivor picking by left or right click. Click
 * handlers act only on a press edge, tested against the leftPressed and rightPressed latches. When
 * a handler takes a click it sets the latch, so later handlers and the catch-all at the end skip
 * it. While a command icon is clicked, its handler replaces the rest of the HUD handling. Item and
 * formation drops are read on the frame after release.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace Garsato
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Game1 : Game
    {
        /// <summary>
        /// Runs in three stages. First, a pending command-icon click takes over the frame.
        /// Otherwise it handles the command icons or the inventory window, then the squad menu,
        /// then survivor picking over the world. Last, the raw button states update the press
        /// latches, cancel commands on an unclaimed click and end any window drag.
        /// </summary>
        private void DoHUD(GameTime gameTime, Survivor s)
        {
            // Cleared every frame so that only a control under the cursor this frame is outlined.
            // Several controls may write it in one pass, and the last one written is what remains.
            buttonHighlight = new Microsoft.Xna.Framework.Rectangle(0, 0, 0, 0);
            // Set again below by any open window the cursor is over. While it is set, survivor
            // picking, item throwing and the command cancel in the catch-all at the end are all
            // skipped.
            mouseOnMenu = false;
            // A 1x1 rectangle at the cursor, so Intersects acts as a point-in-rectangle test: a
            // box is hit when its left edge is at or before the cursor and its right edge is past
            // it, and the same holds vertically.
            Rectangle mouseRect = new Rectangle(ms.X, ms.Y, 1, 1);

            // A clicked icon keeps its isClicked flag across frames, and its handler then owns the
            // whole HUD pass. The icons, the windows and survivor picking below are skipped until
            // the flag is cleared, but the latch updates at the end of the method still run.
            if (defCom.isClicked)
            {
                defComClicked();
            }
            else
                if (conCom.isClicked)
                {
                    conComClicked();
                }
                else
                    if (buiCom.isClicked)
                    {
                        buiComClicked();
                    }
                    else
                    {
                        // The command icons and the inventory window exclude each other here:
                        // while showCommands is set, the inventory code does not run even if
                        // showInventory is also set. The squad menu further down is handled in
                        // either case.
                        if (showCommands)
                        {

                            // Cleared before the hit tests so that only the icon under the cursor
                            // in this frame ends up highlighted.
                            defCom.isHighlighted = false;
                            conCom.isHighlighted = false;
                            buiCom.isHighlighted = false;

                            // The icons sit around the selected survivor. Members with a squad
                            // position get all three icons. Survivors outside the squad (position
                            // -1) get only the conCom icon above them, and defCom and buiCom are
                            // shrunk to zero size so they cannot be hit.
                            if (world.survivor[world.selectedSurvivor].squadPosition != -1)
                            {
                                // Worked example for a squad member whose colRect starts at (200,
                                // 300): conCom goes to (204, 370) below the survivor, defCom to
                                // (200, 260) above it, and buiCom to (236, 284) to its upper
                                // right.
                                conCom.pos.X = world.survivor[world.selectedSurvivor].colRect.X + 4;
                                conCom.pos.Y = world.survivor[world.selectedSurvivor].colRect.Y + 70;
                                conCom.pos.Width = 24;
                                conCom.pos.Height = 24;

                                defCom.pos.X = world.survivor[world.selectedSurvivor].colRect.X;
                                defCom.pos.Y = world.survivor[world.selectedSurvivor].colRect.Y - 40;
                                defCom.pos.Width = 32;
                                defCom.pos.Height = 32;

                                buiCom.pos.X = world.survivor[world.selectedSurvivor].colRect.X + 36;
                                buiCom.pos.Y = world.survivor[world.selectedSurvivor].colRect.Y - 16;
                                buiCom.pos.Width = 32;
                                buiCom.pos.Height = 32;
                            }
                            else
                            {
                                conCom.pos.X = world.survivor[world.selectedSurvivor].colRect.X;
                                conCom.pos.Y = world.survivor[world.selectedSurvivor].colRect.Y - 40;
                                conCom.pos.Width = 32;
                                conCom.pos.Height = 32;

                                defCom.pos.Width = 0;
                                defCom.pos.Height = 0;
                                buiCom.pos.Width = 0;
                                buiCom.pos.Height = 0;
                            }

                            // Tested in a fixed order, defCom then conCom then buiCom, and only
                            // the first icon under the cursor is highlighted or can be clicked.
                            // The squadPosition test repeats the membership rule next to the zero
                            // size.
                            if (mousePos.Intersects(defCom.pos) && world.survivor[world.selectedSurvivor].squadPosition != -1)
                            {
                                defCom.isHighlighted = true;
                                // Press edge: the button is down and the latch shows the press has
                                // not been taken. Setting leftPressed below also keeps the
                                // catch-all at the end from calling CancelCommands in this same
                                // frame.
                                if (ms.LeftButton == ButtonState.Pressed && !leftPressed)
                                {
                                    defCom.isClicked = true;
                                    // A darker highlight colour while the click is held. The
                                    // catch-all at the end restores the lighter shade when the
                                    // left button is released.
                                    hlCol = new Color(100, 100, 100, 100);
                                    leftPressed = true;

                                    // defCom's handler runs at once in this frame, and on the
                                    // following frames it runs again through the branch at the top
                                    // while isClicked stays set.
                                    defComClicked();
                                }
                            }
                            else
                                if (mousePos.Intersects(conCom.pos))
                                {
                                    conCom.isHighlighted = true;
                                    if (ms.LeftButton == ButtonState.Pressed && !leftPressed)
                                    {
                                        // For conCom, and for buiCom below, the click is only
                                        // flagged here; their handlers first run from the branch
                                        // at the top on the next frame.
                                        conCom.isClicked = true;
                                        hlCol = new Color(100, 100, 100, 100);
                                        leftPressed = true;

                                        conCom.isClicked = true;
                                    }
                                }
                                else
                                    if (mousePos.Intersects(buiCom.pos))
                                    {
                                        buiCom.isHighlighted = true;
                                        if (ms.LeftButton == ButtonState.Pressed && !leftPressed)
                                        {
                                            buiCom.isClicked = true;
                                            hlCol = new Color(100, 100, 100, 100);
                                            leftPressed = true;

                                            buiCom.isClicked = true;
                                        }
                                    }


                        }
                        else
                            if (showInventory)
                            {
                                // Recounted every frame while the window is open, because the
                                // panel positions and hit boxes below depend on it. The window's
                                // own size is set only when it is opened by a right click.
                                squadCount = 0;

                                // Starts fresh each frame. The slot hit tests below fill it in,
                                // and its isVisible flag is what the use, drag, drop and throw
                                // rules test.
                                hoverSlot = new invSlot();

                                for (int k = 0; k < world.squad.Length; k++)
                                {
                                    if (world.squad[k] != -1)
                                    {
                                        squadCount++;
                                    }
                                }

                                // Window drag in progress: the window follows the cursor while
                                // keeping the grab offset, so it does not jump. Example: grabbed
                                // 40 px right of its left edge with the cursor now at x = 500,
                                // invRect.X becomes 460.
                                if (leftPressed && menuDrag && menuSelected == Menu.InvMenu)
                                {
                                    invRect.X = (int)(ms.X - MenuDragOffset.X);
                                    invRect.Y = (int)(ms.Y - MenuDragOffset.Y);
                                }

                                // menuSelected changes only while the left button is up. A window
                                // being dragged therefore keeps its drag even if the cursor passes
                                // over the other window.
                                if (mouseRect.Intersects(invRect))
                                {
                                    mouseOnMenu = true;
                                    if (!leftPressed)
                                    {
                                        menuSelected = Menu.InvMenu;
                                    }
                                }

                                // Title bar: 5 px in from the left, ending 21 px before the right
                                // edge, where the close box starts. A press here records the grab
                                // offset and starts the drag that the block above carries out on
                                // later frames.
                                if (mouseRect.Intersects(new Rectangle(invRect.X + 5, invRect.Y + 4, invRect.Width - 26, 16)))
                                {
                                    buttonHighlight = new Rectangle(invRect.X + 5, invRect.Y + 4, invRect.Width - 26, 16);
                                    if (ms.LeftButton == ButtonState.Pressed && !leftPressed)
                                    {
                                        world.PlaySound("ClickDrag");
                                        menuDrag = true;
                                        // The offset is the cursor's distance from the window's
                                        // top-left corner. It is zeroed again when the left button
                                        // is released.
                                        MenuDragOffset.X = ms.X - invRect.X;
                                        MenuDragOffset.Y = ms.Y - invRect.Y;
                                        leftPressed = true;
                                    }
                                }
                                else if (mouseRect.Intersects(new Rectangle(invRect.X + invRect.Width - 21, invRect.Y + 4, 16, 16)))
                                {
                                    // The close box is a 16 px square at the top right. Closing
                                    // the window also restores lastGameState through ChangeState.
                                    buttonHighlight = new Rectangle(invRect.X + invRect.Width - 21, invRect.Y + 4, 16, 16);
                                    if (ms.LeftButton == ButtonState.Pressed && !leftPressed)
                                    {
                                        world.PlaySound("ClickDrop");
                                        showInventory = false;
                                        leftPressed = true;
                                        ChangeState(lastGameState);
                                    }
                                }

                                // panelX is reassigned for every squad member before it is used,
                                // so only panelY matters here. With survivor 0 alone, the shared
                                // grid sits 20 px down. With more members it moves to 283 px,
                                // between the other members' panels at 20 and survivor 0's panel
                                // at 337.
                                int panelX = 4, panelY = 20;

                                if (squadCount > 1)
                                    panelY = 283;

                                // Shared slots are 48 px squares on a 50 px pitch, starting 124 px
                                // left of the window centre, with a new 50 px row every five
                                // items. Example: k = 3 sits at centre + 26 in the first row; k =
                                // 7 gives 350 − 200 = 150, so also centre + 26, one row lower.
                                for (int k = 0; k < world.sharedItems.Length; k++)
                                {
                                    if (mouseRect.Intersects(new Rectangle((invRect.X + invRect.Width / 2) - 124 + k * 50 - (k / 5) * 200, (invRect.Y + panelY + 2) + (50 * (k / 5)), 48, 48)))
                                    {
                                        // surv = -2 marks a shared slot. Every drag, drop and
                                        // throw rule below tests for this value to choose
                                        // sharedItems over a survivor inventory.
                                        hoverSlot.surv = -2;
                                        hoverSlot.slotNum = k;
                                        hoverSlot.isVisible = true;
                                    }
                                }

                                // membersPlaced counts the members laid out so far, other than
                                // survivor 0, to give each one its own column.
                                int membersPlaced = 0;

                                // Lays out one panel per squad entry and hit-tests its slots.
                                // Entries of -1 are empty squad places and are skipped.
                                for (int k = 0; k < world.squad.Length; k++)
                                {
                                    if (world.squad[k] != -1)
                                    {
                                        // Survivor 0 gets a fixed panel 104 px left of centre: 74
                                        // px down when alone, and 337 px down, below the shared
                                        // grid, when others are present.
                                        if (world.squad[k] == 0)
                                        {
                                            if (squadCount == 1)
                                            {
                                                panelX = -104;
                                                panelY = 74;
                                            }
                                            else
                                            {
                                                panelX = -104;
                                                panelY = 337;
                                            }
                                        }
                                        else
                                        {
                                            // Other members are spread across 211-pixel columns
                                            // centred on the window. With squadCount = 3, the
                                            // first is at -210 and the second at +1.
                                            panelX = ((squadCount - 1) * -105) + (membersPlaced * 211);
                                            panelY = 20;
                                        }

                                        // Both branches hit-test the same slot boxes. They differ
                                        // only in that survivor 0 with company does not count
                                        // toward membersPlaced, so the other members fill columns
                                        // from the first one.
                                        if (world.squad[k] == 0 && squadCount > 1)
                                        {
                                            // Works on the survivor's own inventory length, so
                                            // panels for survivors with different slot counts stay
                                            // correct.
                                            for (int j = 0; j < world.survivor[world.squad[k]].inv.Length; j++)
                                            {
                                                // The second-last slot is the gun slot and the last
                                                // is the melee slot, as the use and drop rules below
                                                // treat them. Both are placed apart from the grid.
                                                // Example with 10 slots: j = 8 gives a gun box at
                                                // centre + panelX + 4 and y = invRect.Y + 51 +
                                                // panelY + 100 − 20, which is panelY + 131 below the
                                                // window top.
                                                if (j == world.survivor[world.squad[k]].inv.Length - 2)
                                                {
                                                    if (mouseRect.Intersects(new Rectangle((invRect.X + invRect.Width / 2) + panelX + 4, (invRect.Y + 51) + panelY + (50 * (j / 4)) - 20, 48, 48)))
                                                    {
                                                        hoverSlot.surv = world.squad[k];
                                                        hoverSlot.slotNum = j;
                                                        hoverSlot.isVisible = true;
                                                    }

                                                }
                                                else
                                                    if (j == world.survivor[world.squad[k]].inv.Length - 1)
                                                    {
                                                        // The melee box sits 150 px right of the gun box, on
                                                        // the same row.
                                                        if (mouseRect.Intersects(new Rectangle((invRect.X + invRect.Width / 2) + panelX + 154, (invRect.Y + 51) + panelY + (50 * (j / 4)) - 20, 48, 48)))
                                                        {
                                                            hoverSlot.surv = world.squad[k];
                                                            hoverSlot.slotNum = j;
                                                            hoverSlot.isVisible = true;
                                                        }

                                                    }
                                                    else
                                                    {
                                                        // Ordinary slots form rows of four, because j * 50 −
                                                        // (j / 4) * 200 equals (j mod 4) * 50. Example: j =
                                                        // 5 lands in column 1 of row 1, at centre + panelX +
                                                        // 55 and invRect.Y + panelY + 54.
                                                        if (mouseRect.Intersects(new Rectangle((invRect.X + invRect.Width / 2) + panelX + (j * 50) - (j / 4) * 200 + 5, invRect.Y + panelY + (50 * (j / 4)) + 4, 48, 48)))
                                                        {
                                                            hoverSlot.surv = world.squad[k];
                                                            hoverSlot.slotNum = j;
                                                            hoverSlot.isVisible = true;
                                                        }
                                                    }

                                            }
                                        }
                                        else
                                        {
                                            // The same gun, melee and grid boxes as above, here
                                            // for the other members and for survivor 0 when alone.
                                            if (world.squad[k] != -1)
                                                for (int j = 0; j < world.survivor[world.squad[k]].inv.Length; j++)
                                                {
                                                    if (j == world.survivor[world.squad[k]].inv.Length - 2)
                                                    {
                                                        if (mouseRect.Intersects(new Rectangle((invRect.X + invRect.Width / 2) + panelX + 4, (invRect.Y + 51) + panelY + (50 * (j / 4)) - 20, 48, 48)))
                                                        {
                                                            hoverSlot.surv = world.squad[k];
                                                            hoverSlot.slotNum = j;
                                                            hoverSlot.isVisible = true;
                                                        }

                                                    }
                                                    else
                                                        if (j == world.survivor[world.squad[k]].inv.Length - 1)
                                                        {
                                                            if (mouseRect.Intersects(new Rectangle((invRect.X + invRect.Width / 2) + panelX + 154, (invRect.Y + 51) + panelY + (50 * (j / 4)) - 20, 48, 48)))
                                                            {
                                                                hoverSlot.surv = world.squad[k];
                                                                hoverSlot.slotNum = j;
                                                                hoverSlot.isVisible = true;
                                                            }

                                                        }
                                                        else
                                                        {
                                                            if (mouseRect.Intersects(new Rectangle((invRect.X + invRect.Width / 2) + panelX + (j * 50) - (j / 4) * 200 + 5, invRect.Y + panelY + (50 * (j / 4)) + 4, 48, 48)))
                                                            {
                                                                hoverSlot.surv = world.squad[k];
                                                                hoverSlot.slotNum = j;
                                                                hoverSlot.isVisible = true;
                                                            }
                                                        }
                                                }

                                            // Example with squadCount = 4 including survivor 0:
                                            // the other three panels get panelX values of −315,
                                            // −104 and +107.
                                            membersPlaced++;
                                        }
                                    }

                                }


                                // Right-click use. It fires once per press through rightPressed,
                                // only while no item is being dragged, and only on survivor slots,
                                // because shared slots (-2) are excluded.
                                if (hoverSlot.isVisible && !rightPressed && !itemDrag && ms.RightButton == ButtonState.Pressed && hoverSlot.surv != -2)
                                {
                                    // A gun in any slot is exchanged with the gun slot (the
                                    // second-last entry), and SetWeapons is then called for that
                                    // survivor. Right-clicking the gun slot itself exchanges it
                                    // with itself.
                                    if (world.survivor[hoverSlot.surv].inv[hoverSlot.slotNum].itemType == World.ItemType.Gun)
                                    {
                                        dragee = world.survivor[hoverSlot.surv].inv[hoverSlot.slotNum];
                                        world.survivor[hoverSlot.surv].inv[hoverSlot.slotNum] = world.survivor[hoverSlot.surv].inv[world.survivor[hoverSlot.surv].inv.Length - 2];
                                        world.survivor[hoverSlot.surv].inv[world.survivor[hoverSlot.surv].inv.Length - 2] = dragee;

                                        world.SetWeapons(world.survivor[hoverSlot.surv]);
                                    }
                                    else
                                        if (world.survivor[hoverSlot.surv].inv[hoverSlot.slotNum].itemType == World.ItemType.Melee)
                                        {
                                            // The same exchange for a melee item, using the last
                                            // entry.
                                            dragee = world.survivor[hoverSlot.surv].inv[hoverSlot.slotNum];
                                            world.survivor[hoverSlot.surv].inv[hoverSlot.slotNum] = world.survivor[hoverSlot.surv].inv[world.survivor[hoverSlot.surv].inv.Length - 1];
                                            world.survivor[hoverSlot.surv].inv[world.survivor[hoverSlot.surv].inv.Length - 1] = dragee;

                                            world.SetWeapons(world.survivor[hoverSlot.surv]);
                                        }
                                        else
                                            if (world.survivor[hoverSlot.surv].inv[hoverSlot.slotNum].itemType == World.ItemType.Health)
                                            {
                                                // Healing items are used only below full HP. At full
                                                // health nothing is spent, though the right press is
                                                // still latched.
                                                if (world.survivor[hoverSlot.surv].HP < world.survivor[hoverSlot.surv].maxHP)
                                                {
                                                    // itemID sets the amount: 0 heals 10, 1 heals 25, 2
                                                    // heals 50 and 3 heals 100.
                                                    switch (world.survivor[hoverSlot.surv].inv[hoverSlot.slotNum].itemID)
                                                    {
                                                        case 0:
                                                            world.survivor[hoverSlot.surv].HP += 10;
                                                            break;
                                                        case 1:
                                                            world.survivor[hoverSlot.surv].HP += 25;
                                                            break;
                                                        case 2:
                                                            world.survivor[hoverSlot.surv].HP += 50;
                                                            break;
                                                        case 3:
                                                            world.survivor[hoverSlot.surv].HP += 100;
                                                            break;
                                                    }

                                                    // Clamp to maxHP. Example: HP 90 of 100 with itemID
                                                    // 2 gives 140, which is cut back to 100; one unit is
                                                    // still spent.
                                                    if (world.survivor[hoverSlot.surv].HP > world.survivor[hoverSlot.surv].maxHP)
                                                    {
                                                        world.survivor[hoverSlot.surv].HP = world.survivor[hoverSlot.surv].maxHP;
                                                    }

                                                    // One unit is spent. When the count reaches zero or
                                                    // below, the slot becomes a fresh empty Item.
                                                    world.survivor[hoverSlot.surv].inv[hoverSlot.slotNum].quantity--;
                                                    if (world.survivor[hoverSlot.surv].inv[hoverSlot.slotNum].quantity <= 0)
                                                    {
                                                        world.survivor[hoverSlot.surv].inv[hoverSlot.slotNum] = new Item();
                                                    }
                                                }
                                            }

                                    // Latched for any right-click on a survivor slot, whatever the
                                    // item type, so holding the button does not repeat the action.
                                    // The latch clears when the button is released at the end of
                                    // the method.
                                    rightPressed = true;
                                }
                                else

                                    if (hoverSlot.isVisible && leftPressed && !itemDrag)
                                    {
                                        // Drag start. leftPressed is true here only after a press
                                        // has been latched, which for a plain slot press happens
                                        // in the catch-all at the end. The drag therefore begins
                                        // on the next frame if the cursor is still over a slot.
                                        // originSlot and dragee keep the source for the drop.
                                        world.PlaySound("ClickDrag");
                                        originSlot = hoverSlot;

                                        // A shared source is read from sharedItems; any other
                                        // source is read from that survivor's inventory.
                                        if (originSlot.surv == -2)
                                            dragee = world.sharedItems[originSlot.slotNum];
                                        else
                                            dragee = world.survivor[originSlot.surv].inv[originSlot.slotNum];

                                        itemDrag = true;
                                    }
                                    else
                                        if (hoverSlot.isVisible && !leftPressed && itemDrag)
                                        {
                                            // Drop. It runs on the frame after release is first
                                            // seen, when the previous frame's catch-all has
                                            // cleared leftPressed, and only if the cursor is over
                                            // a slot. The four regions below cover every pairing
                                            // of shared (-2) and survivor slots.
                                            world.PlaySound("ClickDrop");
                                            destinationSlot = hoverSlot;

                                            #region Shared to Squad
                                            // Shared to survivor. The weapon slots accept only
                                            // their own weapon type or an empty slot on both
                                            // sides, and then swap; ordinary slots stack or swap
                                            // as described below.
                                            if (originSlot.surv == -2 && destinationSlot.surv != -2)
                                            {
                                                //GunSlot
                                                if (destinationSlot.slotNum == world.survivor[destinationSlot.surv].inv.Length - 2)
                                                {
                                                    // Both the shared item and the gun slot's current
                                                    // item must be a gun or empty, so only guns ever
                                                    // enter the gun slot. If either side fails the test,
                                                    // the drop changes nothing.
                                                    if ((world.sharedItems[originSlot.slotNum].itemType == World.ItemType.Gun || world.sharedItems[originSlot.slotNum].itemType == World.ItemType.None) && (world.survivor[destinationSlot.surv].inv[destinationSlot.slotNum].itemType == World.ItemType.Gun ||
                                                        world.survivor[destinationSlot.surv].inv[destinationSlot.slotNum].itemType == World.ItemType.None))
                                                    {
                                                        // The shared slot takes the gun slot's old content
                                                        // before dragee is written into the gun slot.
                                                        world.sharedItems[originSlot.slotNum] = world.survivor[destinationSlot.surv].inv[destinationSlot.slotNum];
                                                        world.survivor[destinationSlot.surv].inv[destinationSlot.slotNum] = dragee;

                                                        // Called after the swap, once the gun slot holds its
                                                        // new item.
                                                        world.SetWeapons(world.survivor[destinationSlot.surv]);

                                                    }
                                                }
                                                else
                                                    //MeleeSlot
                                                    if (destinationSlot.slotNum == world.survivor[destinationSlot.surv].inv.Length - 1)
                                                    {
                                                        // The same rule for the melee slot: both items must
                                                        // be melee or empty, otherwise nothing moves.
                                                        if ((world.sharedItems[originSlot.slotNum].itemType == World.ItemType.Melee || world.sharedItems[originSlot.slotNum].itemType == World.ItemType.None) && (world.survivor[destinationSlot.surv].inv[destinationSlot.slotNum].itemType == World.ItemType.Melee ||
                                                            world.survivor[destinationSlot.surv].inv[destinationSlot.slotNum].itemType == World.ItemType.None))
                                                        {
                                                            world.sharedItems[originSlot.slotNum] = world.survivor[destinationSlot.surv].inv[destinationSlot.slotNum];
                                                            world.survivor[destinationSlot.surv].inv[destinationSlot.slotNum] = dragee;

                                                            world.SetWeapons(world.survivor[destinationSlot.surv]);

                                                        }
                                                    }
                                                    else
                                                    {

                                                        // Stacking applies when both items share itemType
                                                        // and itemID and are not weapons, so weapons never
                                                        // stack. Two empty slots also match, and then
                                                        // nothing happens, because both stacking branches
                                                        // below need a non-empty destination.
                                                        if (world.sharedItems[originSlot.slotNum].itemType == world.survivor[destinationSlot.surv].inv[destinationSlot.slotNum].itemType
                                                            && world.sharedItems[originSlot.slotNum].itemID == world.survivor[destinationSlot.surv].inv[destinationSlot.slotNum].itemID
                                                            && world.sharedItems[originSlot.slotNum].itemType != World.ItemType.Gun
                                                            && world.sharedItems[originSlot.slotNum].itemType != World.ItemType.Melee)
                                                        {
                                                            if (destinationSlot.surv == originSlot.surv && destinationSlot.slotNum == originSlot.slotNum)//Same
                                                            {
                                                                if (world.survivor[destinationSlot.surv].inv[destinationSlot.slotNum].itemType != World.ItemType.None && ctrlDown)
                                                                {
                                                                    dragee.quantity /= 2;
                                                                    world.sharedItems[originSlot.slotNum] = new Item(dragee, dragee.quantity);
                                                                    world.survivor[destinationSlot.surv].inv[destinationSlot.slotNum].quantity += dragee.quantity;
                                                                }
                                                            }
                                                            else
                                                                if (world.survivor[destinationSlot.surv].inv[destinationSlot.slotNum].itemType != World.ItemType.None)
                                                                {//To a filled one
                                                                    // With ctrlDown set, half of the source, rounded
                                                                    // down, moves and the rest stays. Example: 7 dropped
                                                                    // onto a matching stack gives half = 3; the source
                                                                    // keeps 4 and the destination gains 3. Without
                                                                    // ctrlDown, or with a single unit, the whole amount
                                                                    // merges and the source is emptied.
                                                                    if (ctrlDown && dragee.quantity > 1)
                                                                    {
                                                                        int half = dragee.quantity / 2;
                                                                        dragee.quantity -= half;
                                                                        world.sharedItems[originSlot.slotNum] = new Item(dragee, dragee.quantity);
                                                                        world.survivor[destinationSlot.surv].inv[destinationSlot.slotNum].quantity += half;
                                                                    }
                                                                    else
                                                                    {
                                                                        // Full merge: the source becomes an empty Item and
                                                                        // its whole quantity is added to the destination.
                                                                        world.sharedItems[originSlot.slotNum] = new Item();
                                                                        world.survivor[destinationSlot.surv].inv[destinationSlot.slotNum].quantity += dragee.quantity;
                                                                    }
                                                                }

                                                        }
                                                        else
                                                        {//Swap
                                                            // Different items. With ctrlDown set, one side empty
                                                            // and a source that is not a weapon, a stack is
                                                            // split into the empty slot. Every other case swaps
                                                            // the two slots, including weapons dropped into
                                                            // ordinary slots.
                                                            if ((world.sharedItems[originSlot.slotNum].itemType == World.ItemType.None || world.survivor[destinationSlot.surv].inv[destinationSlot.slotNum].itemType == World.ItemType.None) && (world.sharedItems[originSlot.slotNum].itemType != World.ItemType.Gun && world.sharedItems[originSlot.slotNum].itemType != World.ItemType.Melee) && ctrlDown)
                                                            {//Split into an empty slot
                                                                if (ctrlDown && dragee.itemType != World.ItemType.None && dragee.quantity > 1)
                                                                {

                                                                    // Example: a stack of 5 gives half = 2. new
                                                                    // Item(dragee, 2) goes into the empty destination
                                                                    // and the source is set to 3. A single unit, or an
                                                                    // empty source, falls through to a plain swap
                                                                    // instead.
                                                                    int half = dragee.quantity / 2;
                                                                    dragee.quantity -= half;
                                                                    world.sharedItems[originSlot.slotNum].quantity = dragee.quantity;
                                                                    world.survivor[destinationSlot.surv].inv[destinationSlot.slotNum] = new Item(dragee, half);

                                                                }
                                                                else
                                                                {
                                                                    // Plain swap: the destination's old item goes to the
                                                                    // source slot, and new Item(dragee, dragee.quantity)
                                                                    // is written into the destination.
                                                                    world.sharedItems[originSlot.slotNum] = world.survivor[destinationSlot.surv].inv[destinationSlot.slotNum];
                                                                    world.survivor[destinationSlot.surv].inv[destinationSlot.slotNum] = new Item(dragee, dragee.quantity);
                                                                }
                                                            }
                                                            else
                                                            {
                                                                world.sharedItems[originSlot.slotNum] = world.survivor[destinationSlot.surv].inv[destinationSlot.slotNum];
                                                                world.survivor[destinationSlot.surv].inv[destinationSlot.slotNum] = new Item(dragee, dragee.quantity);
                                                            }
                                                        }


                                                    }


                                                // Runs for the receiving survivor after every
                                                // shared-to-survivor drop, whether or not the rules
                                                // let anything move.
                                                world.checkAmmo(world.survivor[destinationSlot.surv]);


                                            }
                                            #endregion
                                            else
                                            #region Squad to Shared
                                                if (originSlot.surv != -2 && destinationSlot.surv == -2)
                                                {
                                                    //GunSlot
                                                    if (originSlot.slotNum == world.survivor[originSlot.surv].inv.Length - 2)
                                                    {
                                                        // Survivor to shared, leaving the gun slot: the
                                                        // shared slot must hold a gun or nothing, so the gun
                                                        // slot never receives another item type in exchange.
                                                        if ((world.survivor[originSlot.surv].inv[originSlot.slotNum].itemType == World.ItemType.Gun || world.survivor[originSlot.surv].inv[originSlot.slotNum].itemType == World.ItemType.None) && (world.sharedItems[destinationSlot.slotNum].itemType == World.ItemType.Gun ||
                                                            world.sharedItems[destinationSlot.slotNum].itemType == World.ItemType.None))
                                                        {
                                                            // The gun slot takes the shared slot's content, then
                                                            // dragee is written into the shared slot, and
                                                            // SetWeapons updates that survivor.
                                                            world.survivor[originSlot.surv].inv[originSlot.slotNum] = world.sharedItems[destinationSlot.slotNum];
                                                            world.sharedItems[destinationSlot.slotNum] = dragee;

                                                            world.SetWeapons(world.survivor[originSlot.surv]);
                                                        }
                                                    }
                                                    else
                                                        //MeleeSlot
                                                        if (originSlot.slotNum == world.survivor[originSlot.surv].inv.Length - 1)
                                                        {
                                                            // The same rule when the drag starts from the melee
                                                            // slot.
                                                            if ((world.survivor[originSlot.surv].inv[originSlot.slotNum].itemType == World.ItemType.Melee || world.survivor[originSlot.surv].inv[originSlot.slotNum].itemType == World.ItemType.None) && (world.sharedItems[destinationSlot.slotNum].itemType == World.ItemType.Melee ||
                                                                world.sharedItems[destinationSlot.slotNum].itemType == World.ItemType.None))
                                                            {
                                                                world.survivor[originSlot.surv].inv[originSlot.slotNum] = world.sharedItems[destinationSlot.slotNum];
                                                                world.sharedItems[destinationSlot.slotNum] = dragee;

                                                                world.SetWeapons(world.survivor[originSlot.surv]);
                                                            }
                                                        }
                                                        else
                                                        {

                                                            // Stacking and swapping follow the
                                                            // shared-to-survivor rules, with sharedItems as the
                                                            // destination.
                                                            if (world.survivor[originSlot.surv].inv[originSlot.slotNum].itemType == world.sharedItems[destinationSlot.slotNum].itemType
                                                                && world.survivor[originSlot.surv].inv[originSlot.slotNum].itemID == world.sharedItems[destinationSlot.slotNum].itemID
                                                                && world.survivor[originSlot.surv].inv[originSlot.slotNum].itemType != World.ItemType.Gun
                                                                && world.survivor[originSlot.surv].inv[originSlot.slotNum].itemType != World.ItemType.Melee)
                                                            {
                                                                if (destinationSlot.surv == originSlot.surv && destinationSlot.slotNum == originSlot.slotNum)//Same
                                                                {
                                                                    if (world.sharedItems[destinationSlot.slotNum].itemType != World.ItemType.None && ctrlDown)
                                                                    {
                                                                        dragee.quantity /= 2;
                                                                        world.survivor[originSlot.surv].inv[originSlot.slotNum] = new Item(dragee, dragee.quantity);
                                                                        world.sharedItems[destinationSlot.slotNum].quantity += dragee.quantity;
                                                                    }
                                                                }
                                                                else
                                                                    if (world.sharedItems[destinationSlot.slotNum].itemType != World.ItemType.None)
                                                                    {//To a filled one
                                                                        // Example: a stack of 6 with ctrlDown set moves 3
                                                                        // into the shared stack and leaves 3 in the
                                                                        // inventory slot.
                                                                        if (ctrlDown && dragee.quantity > 1)
                                                                        {
                                                                            int half = dragee.quantity / 2;
                                                                            dragee.quantity -= half;
                                                                            world.survivor[originSlot.surv].inv[originSlot.slotNum] = new Item(dragee, dragee.quantity);
                                                                            world.sharedItems[destinationSlot.slotNum].quantity += half;
                                                                        }
                                                                        else
                                                                        {
                                                                            world.survivor[originSlot.surv].inv[originSlot.slotNum] = new Item();
                                                                            world.sharedItems[destinationSlot.slotNum].quantity += dragee.quantity;
                                                                        }
                                                                    }

                                                            }
                                                            else
                                                            {//Swap
                                                                // As before, a split needs ctrlDown, one empty side
                                                                // and a non-weapon source; otherwise the two slots
                                                                // swap.
                                                                if ((world.survivor[originSlot.surv].inv[originSlot.slotNum].itemType == World.ItemType.None || world.sharedItems[destinationSlot.slotNum].itemType == World.ItemType.None) && (world.survivor[originSlot.surv].inv[originSlot.slotNum].itemType != World.ItemType.Gun && world.survivor[originSlot.surv].inv[originSlot.slotNum].itemType != World.ItemType.Melee) && ctrlDown)
                                                                {//Split into an empty slot
                                                                    if (ctrlDown && dragee.itemType != World.ItemType.None && dragee.quantity > 1)
                                                                    {

                                                                        int half = dragee.quantity / 2;
                                                                        dragee.quantity -= half;
                                                                        world.survivor[originSlot.surv].inv[originSlot.slotNum].quantity = dragee.quantity;
                                                                        world.sharedItems[destinationSlot.slotNum] = new Item(dragee, half);

                                                                    }
                                                                    else
                                                                    {
                                                                        world.survivor[originSlot.surv].inv[originSlot.slotNum] = world.sharedItems[destinationSlot.slotNum];
                                                                        world.sharedItems[destinationSlot.slotNum] = new Item(dragee, dragee.quantity);
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    world.survivor[originSlot.surv].inv[originSlot.slotNum] = world.sharedItems[destinationSlot.slotNum];
                                                                    world.sharedItems[destinationSlot.slotNum] = new Item(dragee, dragee.quantity);

                                                                }
                                                            }


                                                        }


                                                    // Only the source survivor's ammo is rechecked,
                                                    // since the destination here is sharedItems.
                                                    world.checkAmmo(world.survivor[originSlot.surv]);


                                                }
                                            #endregion
                                                else
                                            #region Shared to Shared
                                                    if (originSlot.surv == -2 && destinationSlot.surv == -2)
                                                    {
                                                        // Shared to shared uses the same stacking and
                                                        // swapping rules. There are no weapon slots in
                                                        // sharedItems, so weapons only ever swap here.
                                                        if (world.sharedItems[originSlot.slotNum].itemType == world.sharedItems[destinationSlot.slotNum].itemType
                                                            && world.sharedItems[originSlot.slotNum].itemID == world.sharedItems[destinationSlot.slotNum].itemID
                                                            && world.sharedItems[originSlot.slotNum].itemType != World.ItemType.Gun
                                                            && world.sharedItems[originSlot.slotNum].itemType != World.ItemType.Melee)
                                                        {
                                                            if (destinationSlot.surv == originSlot.surv && destinationSlot.slotNum == originSlot.slotNum)//Same
                                                            {
                                                                if (world.sharedItems[destinationSlot.slotNum].itemType != World.ItemType.None && ctrlDown)
                                                                {
                                                                    int half = dragee.quantity / 2;
                                                                    dragee.quantity -= half;
                                                                    world.sharedItems[originSlot.slotNum] = new Item(dragee, dragee.quantity);
                                                                    world.sharedItems[destinationSlot.slotNum].quantity += half;
                                                                }
                                                            }
                                                            else
                                                                if (world.sharedItems[destinationSlot.slotNum].itemType != World.ItemType.None)
                                                                {//To a filled one
                                                                    // Example: a stack of 9 with ctrlDown set gives half
                                                                    // = 4; the source keeps 5 and the target gains 4.
                                                                    if (ctrlDown && dragee.quantity > 1)
                                                                    {
                                                                        int half = dragee.quantity / 2;
                                                                        dragee.quantity -= half;
                                                                        world.sharedItems[originSlot.slotNum] = new Item(dragee, dragee.quantity);
                                                                        world.sharedItems[destinationSlot.slotNum].quantity += half;
                                                                    }
                                                                    else
                                                                    {
                                                                        world.sharedItems[originSlot.slotNum] = new Item();
                                                                        world.sharedItems[destinationSlot.slotNum].quantity += dragee.quantity;
                                                                    }
                                                                }

                                                        }
                                                        else
                                                        {//Swap
                                                            // Split into an empty shared slot when ctrlDown is
                                                            // set and the source is not a weapon; any other case
                                                            // is a plain swap.
                                                            if ((world.sharedItems[originSlot.slotNum].itemType == World.ItemType.None || world.sharedItems[destinationSlot.slotNum].itemType == World.ItemType.None) && (world.sharedItems[originSlot.slotNum].itemType != World.ItemType.Gun && world.sharedItems[originSlot.slotNum].itemType != World.ItemType.Melee) && ctrlDown)
                                                            {//Split into an empty slot
                                                                if (ctrlDown && dragee.itemType != World.ItemType.None && dragee.quantity > 1)
                                                                {

                                                                    int half = dragee.quantity / 2;
                                                                    dragee.quantity -= half;
                                                                    world.sharedItems[originSlot.slotNum].quantity = dragee.quantity;
                                                                    world.sharedItems[destinationSlot.slotNum] = new Item(dragee, half);

                                                                }
                                                                else
                                                                {
                                                                    world.sharedItems[originSlot.slotNum] = world.sharedItems[destinationSlot.slotNum];
                                                                    world.sharedItems[destinationSlot.slotNum] = new Item(dragee, dragee.quantity);
                                                                }
                                                            }
                                                            else
                                                            {
                                                                world.sharedItems[originSlot.slotNum] = world.sharedItems[destinationSlot.slotNum];
                                                                world.sharedItems[destinationSlot.slotNum] = new Item(dragee, dragee.quantity);

                                                            }
                                                        }
                                                    }
                                            #endregion
                                                    else
                                            #region Squad to Squad
                                                        if (originSlot.surv != -2 && destinationSlot.surv != -2)
                                                        {

                                                            //GunSlot
                                                            if (originSlot.slotNum == world.survivor[originSlot.surv].inv.Length - 2 || destinationSlot.slotNum == world.survivor[destinationSlot.surv].inv.Length - 2)
                                                            {
                                                                // Between survivor slots, if either end is a gun
                                                                // slot, the drop goes ahead only when neither end is
                                                                // a melee slot. Dragging between a gun slot and a
                                                                // melee slot does nothing. Both items must also be a
                                                                // gun or empty.
                                                                if (originSlot.slotNum != world.survivor[originSlot.surv].inv.Length - 1 && destinationSlot.slotNum != world.survivor[destinationSlot.surv].inv.Length - 1)
                                                                {
                                                                    if ((world.survivor[originSlot.surv].inv[originSlot.slotNum].itemType == World.ItemType.Gun || world.survivor[originSlot.surv].inv[originSlot.slotNum].itemType == World.ItemType.None) && (world.survivor[destinationSlot.surv].inv[destinationSlot.slotNum].itemType == World.ItemType.Gun ||
                                                                        world.survivor[destinationSlot.surv].inv[destinationSlot.slotNum].itemType == World.ItemType.None))
                                                                    {
                                                                        // Both survivors get SetWeapons after the swap. When
                                                                        // the drag stays within one inventory, the same
                                                                        // survivor is set twice.
                                                                        world.survivor[originSlot.surv].inv[originSlot.slotNum] = world.survivor[destinationSlot.surv].inv[destinationSlot.slotNum];
                                                                        world.survivor[destinationSlot.surv].inv[destinationSlot.slotNum] = dragee;

                                                                        world.SetWeapons(world.survivor[originSlot.surv]);
                                                                        world.SetWeapons(world.survivor[destinationSlot.surv]);
                                                                    }
                                                                }
                                                            }
                                                            else
                                                                //MeleeSlot
                                                                if (originSlot.slotNum == world.survivor[originSlot.surv].inv.Length - 1 || destinationSlot.slotNum == world.survivor[destinationSlot.surv].inv.Length - 1)
                                                                {
                                                                    // Reached only when neither end is a gun slot, so
                                                                    // the other end here is a melee or ordinary slot.
                                                                    // Both items must be melee or empty.
                                                                    if ((world.survivor[originSlot.surv].inv[originSlot.slotNum].itemType == World.ItemType.Melee || world.survivor[originSlot.surv].inv[originSlot.slotNum].itemType == World.ItemType.None) && (world.survivor[destinationSlot.surv].inv[destinationSlot.slotNum].itemType == World.ItemType.Melee ||
                                                                        world.survivor[destinationSlot.surv].inv[destinationSlot.slotNum].itemType == World.ItemType.None))
                                                                    {
                                                                        world.survivor[originSlot.surv].inv[originSlot.slotNum] = world.survivor[destinationSlot.surv].inv[destinationSlot.slotNum];
                                                                        world.survivor[destinationSlot.surv].inv[destinationSlot.slotNum] = dragee;

                                                                        world.SetWeapons(world.survivor[originSlot.surv]);
                                                                        world.SetWeapons(world.survivor[destinationSlot.surv]);
                                                                    }
                                                                }
                                                                else
                                                                {

                                                                    // Drops between ordinary slots, within one inventory
                                                                    // or across two, stack and swap by the same rules as
                                                                    // the shared cases.
                                                                    if (world.survivor[originSlot.surv].inv[originSlot.slotNum].itemType == world.survivor[destinationSlot.surv].inv[destinationSlot.slotNum].itemType
                                                                        && world.survivor[originSlot.surv].inv[originSlot.slotNum].itemID == world.survivor[destinationSlot.surv].inv[destinationSlot.slotNum].itemID
                                                                        && world.survivor[originSlot.surv].inv[originSlot.slotNum].itemType != World.ItemType.Gun
                                                                        && world.survivor[originSlot.surv].inv[originSlot.slotNum].itemType != World.ItemType.Melee)
                                                                    {
                                                                        if (destinationSlot.surv == originSlot.surv && destinationSlot.slotNum == originSlot.slotNum)//Same
                                                                        {
                                                                            if (world.survivor[destinationSlot.surv].inv[destinationSlot.slotNum].itemType != World.ItemType.None && ctrlDown)
                                                                            {
                                                                                int half = dragee.quantity / 2;
                                                                                dragee.quantity -= half;
                                                                                world.survivor[originSlot.surv].inv[originSlot.slotNum] = new Item(dragee, dragee.quantity);
                                                                                world.survivor[destinationSlot.surv].inv[destinationSlot.slotNum].quantity += half;
                                                                            }
                                                                        }
                                                                        else
                                                                            if (world.survivor[destinationSlot.surv].inv[destinationSlot.slotNum].itemType != World.ItemType.None)
                                                                            {//To a filled one
                                                                                if (ctrlDown && dragee.quantity > 1)
                                                                                {
                                                                                    int half = dragee.quantity / 2;
                                                                                    dragee.quantity -= half;
                                                                                    world.survivor[originSlot.surv].inv[originSlot.slotNum] = new Item(dragee, dragee.quantity);
                                                                                    world.survivor[destinationSlot.surv].inv[destinationSlot.slotNum].quantity += half;
                                                                                }
                                                                                else
                                                                                {
                                                                                    // Full merge into a matching stack in another slot;
                                                                                    // the source slot is emptied.
                                                                                    world.survivor[originSlot.surv].inv[originSlot.slotNum] = new Item();
                                                                                    world.survivor[destinationSlot.surv].inv[destinationSlot.slotNum].quantity += dragee.quantity;
                                                                                }
                                                                            }

                                                                    }
                                                                    else
                                                                    {//Swap
                                                                        // Split into an empty slot only with ctrlDown set
                                                                        // and a non-weapon source; otherwise the two slots
                                                                        // swap.
                                                                        if ((world.survivor[originSlot.surv].inv[originSlot.slotNum].itemType == World.ItemType.None || world.survivor[destinationSlot.surv].inv[destinationSlot.slotNum].itemType == World.ItemType.None) && (world.survivor[originSlot.surv].inv[originSlot.slotNum].itemType != World.ItemType.Gun && world.survivor[originSlot.surv].inv[originSlot.slotNum].itemType != World.ItemType.Melee) && ctrlDown)
                                                                        {//Split into an empty slot
                                                                            if (ctrlDown && dragee.itemType != World.ItemType.None && dragee.quantity > 1)
                                                                            {

                                                                                int half = dragee.quantity / 2;
                                                                                dragee.quantity -= half;
                                                                                world.survivor[originSlot.surv].inv[originSlot.slotNum].quantity = dragee.quantity;
                                                                                world.survivor[destinationSlot.surv].inv[destinationSlot.slotNum] = new Item(dragee, half);

                                                                            }
                                                                            else
                                                                            {
                                                                                world.survivor[originSlot.surv].inv[originSlot.slotNum] = world.survivor[destinationSlot.surv].inv[destinationSlot.slotNum];
                                                                                world.survivor[destinationSlot.surv].inv[destinationSlot.slotNum] = new Item(dragee, dragee.quantity);
                                                                            }

                                                                        }
                                                                        else
                                                                        {
                                                                            world.survivor[originSlot.surv].inv[originSlot.slotNum] = world.survivor[destinationSlot.surv].inv[destinationSlot.slotNum];
                                                                            world.survivor[destinationSlot.surv].inv[destinationSlot.slotNum] = new Item(dragee, dragee.quantity);
                                                                        }
                                                                    }


                                                                }

                                                            // Both inventories are rechecked for ammo after any
                                                            // survivor-to-survivor drop.
                                                            world.checkAmmo(world.survivor[originSlot.surv]);
                                                            world.checkAmmo(world.survivor[destinationSlot.surv]);


                                                        }
                                            #endregion
                                            // The drag ends after every drop over a slot, whether
                                            // or not the rules let anything move. A rejected drop
                                            // therefore leaves both slots as they were.
                                            itemDrag = false;
                                            originSlot = new invSlot();
                                            destinationSlot = new invSlot();
                                            dragee = new Item();


                                        }
                                        else
                                            if (!hoverSlot.isVisible && !leftPressed && itemDrag && !mouseOnMenu)
                                            {
                                                // Throw: the button was released with the cursor off
                                                // every slot and off both windows. Only a real item
                                                // is thrown; an empty drag just ends.
                                                if (dragee.itemType != World.ItemType.None)
                                                {

                                                    // The first world.item entry of type None is reused
                                                    // for the thrown item. If no entry is free, the loop
                                                    // ends without a throw and the source slot keeps its
                                                    // item.
                                                    for (int k = 0; k < world.item.Length; k++)
                                                    {
                                                        if (world.item[k].itemType == World.ItemType.None)
                                                        {
                                                            // Direction and distance are measured from the
                                                            // middle of the inventory window's bottom edge to
                                                            // the cursor.
                                                            Vector2 throwDir = new Vector2(ms.X - (invRect.X + invRect.Width / 2), ms.Y - (invRect.Y + invRect.Height));
                                                            throwDir.Normalize();

                                                            // The distance is truncated to whole pixels, and
                                                            // dist / 50 is integer division, so speed rises in
                                                            // steps of one per 50 px and is zero under 50 px.
                                                            // Example: the cursor 120 px right of that point
                                                            // gives direction (1, 0), dist 120 and velocity (2,
                                                            // 0).
                                                            int dist = (int)Math.Sqrt(((ms.X - (invRect.X + invRect.Width / 2)) * (ms.X - (invRect.X + invRect.Width / 2)) + (ms.Y - (invRect.Y + invRect.Height)) * (ms.Y - (invRect.Y + invRect.Height))));

                                                            // A shared item is launched from survivor 0's
                                                            // colRect position; an inventory item is launched
                                                            // from its owner's position.
                                                            if (originSlot.surv == -2)
                                                            {

                                                                world.item[k] = new Item(dragee);
                                                                world.item[k].pos.X = world.survivor[0].colRect.X;
                                                                world.item[k].pos.Y = world.survivor[0].colRect.Y;
                                                                world.item[k].velocity.X = throwDir.X * (dist / 50);
                                                                world.item[k].velocity.Y = throwDir.Y * (dist / 50);

                                                                world.sharedItems[originSlot.slotNum] = new Item();
                                                            }
                                                            else
                                                            {

                                                                world.item[k] = new Item(dragee);
                                                                world.item[k].pos.X = world.survivor[originSlot.surv].colRect.X;
                                                                world.item[k].pos.Y = world.survivor[originSlot.surv].colRect.Y;
                                                                world.item[k].velocity.X = throwDir.X * (dist / 50);
                                                                world.item[k].velocity.Y = throwDir.Y * (dist / 50);

                                                                world.survivor[originSlot.surv].inv[originSlot.slotNum] = new Item();

                                                                // Emptying the gun or melee slot changes the owner's
                                                                // weapons, so SetWeapons is called for that owner.
                                                                if (originSlot.slotNum == world.survivor[originSlot.surv].inv.Length - 2 || originSlot.slotNum == world.survivor[originSlot.surv].inv.Length - 1)
                                                                {
                                                                    world.SetWeapons(world.survivor[originSlot.surv]);
                                                                }

                                                            }
                                                            // Stops at the first free entry so the item is
                                                            // placed only once.
                                                            break;
                                                        }
                                                    }


                                                }

                                                // The drag state is reset whether or not a free
                                                // entry was found.
                                                itemDrag = false;
                                                originSlot = new invSlot();
                                                destinationSlot = new invSlot();
                                                dragee = new Item();
                                            }
                                            else
                                                if (!hoverSlot.isVisible && !leftPressed && itemDrag && mouseOnMenu)
                                                {
                                                    // Released over a window but not over a slot: the
                                                    // drag ends and no slot is changed.
                                                    itemDrag = false;


                                                    dragee = new Item();
                                                }



                            }



                        // The squad menu drag works like the inventory one. This code runs whether
                        // the command icons or the inventory are shown, as long as no command icon
                        // is clicked.
                        if (leftPressed && menuDrag && menuSelected == Menu.SquadMenu)
                        {
                            sqMenuRect.X = (int)(ms.X - MenuDragOffset.X);
                            sqMenuRect.Y = (int)(ms.Y - MenuDragOffset.Y);
                        }

                        // Hit tests run only while the menu is shown and the cursor is inside it.
                        // The else-if chain gives each click to at most one control.
                        if (mouseRect.Intersects(sqMenuRect) && showSqMenu)
                        {
                            mouseOnMenu = true;
                            if (!leftPressed)
                            {
                                menuSelected = Menu.SquadMenu;
                            }

                            // The title bar is 480 px wide, with the close box right after it at
                            // +489.
                            if (mouseRect.Intersects(new Rectangle(sqMenuRect.X + 10, sqMenuRect.Y + 4, 480, 16)))
                            {
                                buttonHighlight = new Rectangle(sqMenuRect.X + 10, sqMenuRect.Y + 4, 480, 16);
                                if (ms.LeftButton == ButtonState.Pressed && !leftPressed)
                                {
                                    world.PlaySound("ClickDrag");
                                    // Records the grab offset for the drag block above, as the
                                    // inventory title bar does.
                                    menuDrag = true;
                                    MenuDragOffset.X = ms.X - sqMenuRect.X;
                                    MenuDragOffset.Y = ms.Y - sqMenuRect.Y;
                                    leftPressed = true;
                                }
                            }
                            else if (mouseRect.Intersects(new Rectangle(sqMenuRect.X + 489, sqMenuRect.Y + 4, 16, 16)))
                            {
                                buttonHighlight = new Rectangle(sqMenuRect.X + 489, sqMenuRect.Y + 4, 16, 16);
                                if (ms.LeftButton == ButtonState.Pressed && !leftPressed)
                                {
                                    world.PlaySound("ClickDrop");
                                    // Closing also restores lastGameState, like the inventory
                                    // close box.
                                    showSqMenu = false;
                                    leftPressed = true;
                                    ChangeState(lastGameState);
                                }
                            }
                            else if (mouseRect.Intersects(new Rectangle(sqMenuRect.X + 82, sqMenuRect.Y + 229, 148, 22)))
                            {
                                buttonHighlight = new Rectangle(sqMenuRect.X + 82, sqMenuRect.Y + 229, 148, 22);
                                if (ms.LeftButton == ButtonState.Pressed && !leftPressed)
                                {
                                    // This sends only the member chosen in the formation grid back
                                    // into formation. Opening the menu sets squadSelected to 0, the
                                    // player, until a slot is pressed.
                                    world.survivor[squadSelected].inFormation = true;
                                    leftPressed = true;
                                }
                            }
                            else if (mouseRect.Intersects(new Rectangle(sqMenuRect.X + 282, sqMenuRect.Y + 229, 149, 22)))
                            {
                                // Sends every squad member back into formation, not just the
                                // selected one.
                                buttonHighlight = new Rectangle(sqMenuRect.X + 282, sqMenuRect.Y + 229, 149, 22);
                                if (ms.LeftButton == ButtonState.Pressed && !leftPressed)
                                {
                                    for (int k = 0; k < world.squad.Length; k++)
                                    {
                                        if (world.squad[k] != -1)
                                            world.survivor[world.squad[k]].inFormation = true;
                                    }
                                    leftPressed = true;
                                }
                            }
                            else if (mouseRect.Intersects(new Rectangle(sqMenuRect.X + 81, sqMenuRect.Y + 130, 98, 19)))
                            {
                                // The four buttons along y + 130, set 100 px apart, each only hide
                                // the menu here; unlike the close box, they leave the game state
                                // unchanged.
                                buttonHighlight = new Rectangle(sqMenuRect.X + 81, sqMenuRect.Y + 130, 98, 19);
                                if (ms.LeftButton == ButtonState.Pressed && !leftPressed)
                                {
                                    showSqMenu = false;
                                    leftPressed = true;
                                }
                            }
                            else if (mouseRect.Intersects(new Rectangle(sqMenuRect.X + 181, sqMenuRect.Y + 130, 98, 19)))
                            {
                                buttonHighlight = new Rectangle(sqMenuRect.X + 181, sqMenuRect.Y + 130, 98, 19);
                                if (ms.LeftButton == ButtonState.Pressed && !leftPressed)
                                {
                                    showSqMenu = false;
                                    leftPressed = true;
                                }
                            }
                            else if (mouseRect.Intersects(new Rectangle(sqMenuRect.X + 281, sqMenuRect.Y + 130, 98, 19)))
                            {
                                buttonHighlight = new Rectangle(sqMenuRect.X + 281, sqMenuRect.Y + 130, 98, 19);
                                if (ms.LeftButton == ButtonState.Pressed && !leftPressed)
                                {
                                    showSqMenu = false;
                                    leftPressed = true;
                                }
                            }
                            else if (mouseRect.Intersects(new Rectangle(sqMenuRect.X + 381, sqMenuRect.Y + 130, 98, 19)))
                            {
                                buttonHighlight = new Rectangle(sqMenuRect.X + 381, sqMenuRect.Y + 130, 98, 19);
                                if (ms.LeftButton == ButtonState.Pressed && !leftPressed)
                                {
                                    showSqMenu = false;
                                    leftPressed = true;
                                }
                            }
                            else
                                for (int j = 0; j < 9; j++)
                                {
                                    // Nine formation slots, each 48 x 68 px on a 50 px pitch
                                    // starting at x + 32. Example: j = 3 starts at x + 182.
                                    if (mouseRect.Intersects(new Rectangle(sqMenuRect.X + 32 + (j * 50), sqMenuRect.Y + 155, 48, 68)))
                                    {
                                        buttonHighlight = new Rectangle(sqMenuRect.X + 32 + (j * 50), sqMenuRect.Y + 155, 48, 68);
                                        // Drop: squadDrag is set and the latch is clear, which
                                        // happens on the frame after release. The member holding
                                        // position j takes the dragged member's old position, and
                                        // the dragged member takes j, so the two swap. Example:
                                        // dragging the member at 2 onto 5, held by another member,
                                        // leaves them at 5 and 2.
                                        if (squadDrag)
                                        {
                                            if (!leftPressed)
                                            {
                                                world.PlaySound("ClickDrop");
                                                squadDrag = false;
                                                for (int k = 0; k < world.squad.Length; k++)
                                                {
                                                    if (world.squad[k] != -1)
                                                    {
                                                        if (j == world.survivor[world.squad[k]].squadPosition)
                                                        {
                                                            // This reads squadSelected's old position before it
                                                            // is overwritten below, so the order of the two
                                                            // writes is what makes the exchange a swap.
                                                            world.survivor[world.squad[k]].squadPosition = world.survivor[squadSelected].squadPosition;
                                                        }
                                                    }
                                                }
                                                // An empty slot j simply receives the dragged
                                                // member, because no one matched in the loop above.
                                                world.survivor[squadSelected].squadPosition = j;
                                            }
                                        }
                                        // Press: selects the member standing on slot j as
                                        // squadSelected and starts the drag. Pressing an empty
                                        // slot leaves squadSelected unchanged but still sets
                                        // squadDrag.
                                        if (ms.LeftButton == ButtonState.Pressed && !leftPressed)
                                        {
                                            world.PlaySound("ClickDrag");
                                            for (int k = 0; k < world.squad.Length; k++)
                                            {
                                                if (world.squad[k] != -1)
                                                {
                                                    if (j == world.survivor[world.squad[k]].squadPosition)
                                                    {
                                                        squadSelected = world.squad[k];
                                                    }
                                                }
                                            }
                                            squadDrag = true;
                                            leftPressed = true;
                                        }


                                        // Only the first slot under the cursor is handled.
                                        break;
                                    }
                                }
                        }
                        else
                            if (showSqMenu == false)
                            {
                                // The selection is cleared only once the menu is hidden; moving
                                // the cursor off a visible menu keeps it.
                                squadSelected = -1;
                            }

                        // Survivor picking runs only when the cursor is over neither window, so
                        // clicks on a window never select anything behind it.
                        if (!mouseOnMenu)
                        {
                            //Highlight

                            if (world.survivorHighlight(mousePos))
                            {
                                // When survivorHighlight reports a hit, highlightedSurvivor is the
                                // value taken as the new selection below.
                                hlCol = new Color(100, 100, 100, 100);
                                #region Right/Left Clicks
                                // Left press on a survivor: cancels any running command, shows the
                                // icons and selects the survivor. The icons are placed at once for
                                // this frame, and the showCommands block places all three again on
                                // every later frame.
                                if (ms.LeftButton == ButtonState.Pressed && !leftPressed && !mouseOnMenu)
                                {
                                    CancelCommands();
                                    showCommands = true;
                                    world.selectedSurvivor = world.highlightedSurvivor;

                                    if (world.survivor[world.selectedSurvivor].squadPosition != -1)
                                    {
                                        conCom.pos.X = world.survivor[world.selectedSurvivor].colRect.X + 4;
                                        conCom.pos.Y = world.survivor[world.selectedSurvivor].colRect.Y + 70;
                                        conCom.pos.Width = 24;
                                        conCom.pos.Height = 24;

                                        defCom.pos.X = world.survivor[world.selectedSurvivor].colRect.X;
                                        defCom.pos.Y = world.survivor[world.selectedSurvivor].colRect.Y - 40;
                                        defCom.pos.Width = 32;
                                        defCom.pos.Height = 32;
                                    }
                                    else
                                    {
                                        conCom.pos.X = world.survivor[world.selectedSurvivor].colRect.X;
                                        conCom.pos.Y = world.survivor[world.selectedSurvivor].colRect.Y - 40;
                                        conCom.pos.Width = 32;
                                        conCom.pos.Height = 32;

                                        defCom.pos.Width = 0;
                                        defCom.pos.Height = 0;
                                    }

                                    s = world.survivor[world.selectedSurvivor];


                                    // Latching the press here keeps the catch-all at the end from
                                    // calling CancelCommands and undoing this selection in the
                                    // same frame.
                                    leftPressed = true;
                                }
                                else
                                    if (ms.RightButton == ButtonState.Pressed && !rightPressed && !mouseOnMenu)
                                    {
                                        // Right press on a survivor: cancels commands, opens the
                                        // inventory and sizes it for the current squad.
                                        CancelCommands();
                                        showInventory = true;
                                        squadCount = 0;
                                        for (int k = 0; k < world.squad.Length; k++)
                                        {
                                            if (world.squad[k] != -1)
                                            {
                                                squadCount++;
                                            }
                                        }

                                        // Sizing examples: 4 members give 214 * 3 = 642 x 604; 2
                                        // members give 265 x 604; a lone survivor gets 265 x 340.
                                        if (squadCount > 2)
                                        {
                                            invRect.Width = 214 * (squadCount - 1);
                                            invRect.Height = 604;
                                        }
                                        else
                                        {
                                            invRect.Width = 265;
                                            invRect.Height = 340;
                                            if (squadCount == 2)
                                                invRect.Height = 604;
                                        }

                                        // Centred on the screen, so a window dragged earlier is
                                        // moved back to the centre each time it opens.
                                        invRect.X = screenBounds.Width / 2 - invRect.Width / 2;
                                        invRect.Y = screenBounds.Height / 2 - invRect.Height / 2;


                                        world.selectedSurvivor = world.highlightedSurvivor;
                                        // Latching rightPressed stops the right-press catch-all
                                        // below from cancelling. It also keeps the item-use rule
                                        // from firing on a slot under the cursor until the button
                                        // is released.
                                        rightPressed = true;

                                    }
                                #endregion
                            }
                        }
                    }

            // Catch-all for a left press that nothing above took. Off the windows it cancels
            // commands, and it always latches the press, which is what lets an inventory drag
            // start on the next frame.
            if (ms.LeftButton == ButtonState.Pressed && !leftPressed)
            {
                if (!mouseOnMenu)
                    CancelCommands();
                leftPressed = true;

            }

            // An unclaimed right press off the windows cancels commands as well.
            if (ms.RightButton == ButtonState.Pressed && !rightPressed)
            {
                if (!mouseOnMenu)
                    CancelCommands();
            }


            // Releasing the right button lets right-click handling act on the next press.
            if (ms.RightButton == ButtonState.Released)
            {
                rightPressed = false;
            }


            // On left release, the highlight returns to the lighter shade, any window drag ends
            // with its offset zeroed, and the latch is cleared.
            if (ms.LeftButton == ButtonState.Released)
            {
                hlCol = new Color(150, 150, 150, 100);

                // squadDrag survives the first release frame, when leftPressed is still true, so
                // the formation grid can see the drop on the next frame. If that frame finds no
                // slot under the cursor, squadDrag is cleared here and the drag is dropped.
                if (!leftPressed)
                {
                    squadDrag = false;
                }
                leftPressed = false;
                MenuDragOffset = Vector2.Zero;
                menuDrag = false;
            }

        }

    }
}
