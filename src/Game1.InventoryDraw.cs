/*
 * Draws the inventory overlay as part of the game class: a tinted backdrop, one panel per squad
 * member and a shared storage strip, with survivor 0's panel placed under the strip and the other
 * members laid out in a row above it. Each panel shows an item grid, a composed character
 * portrait, a health bar and a row of squad-position markers. It then draws the hover tooltip, the
 * item being dragged under the cursor, and the close icon. It reads the drag and hover state
 * (itemDrag, originSlot, dragee, hoverSlot, ms) and changes none of it. The only field it writes
 * is the scratch texture tempTexture.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Garsato{
    public partial class Game1 : Microsoft.Xna.Framework.Game{
		/// <summary>
		/// Every call is a SpriteBatch draw, so this has to run between spriteBatch.Begin and
		/// spriteBatch.End, as XNA requires. Nothing is drawn unless showInventory is set.
		/// </summary>
		private void DrawInventory()
		{
			if (showInventory)
            {
				// Counts only members other than survivor 0, so it gives each of them a column in
				// the top row no matter where they sit in the squad array.
				int membersPlaced = 0;
				// panelX is an offset from the horizontal centre of invRect, and panelY is an
				// offset from its top edge.
				int panelX = 0;
				int panelY = 0;
				// The tinted backdrop is drawn first, so everything after it is layered over it.
				spriteBatch.Draw(pixel, invRect, new Color(79,124,51,200));
				// A squad entry holds a survivor index, or -1 for an empty slot. Empty slots draw
				// nothing and leave membersPlaced unchanged.
				for(int numr = 0; numr < world.squad.Length; numr++)
				{
					if (world.squad[numr] != -1)
					{
						// Survivor 0's panel is drawn together with the shared storage strip. Its
						// panelX and panelY are set inside this branch, while every other member's
						// offsets come from the counter membersPlaced below.
						if (world.squad[numr] == 0)
						{
							// With one member, the storage strip goes at the top (panelY = 20) and
							// the member panel below it at panelY = 74. With panelX = -104, the
							// 207-wide panel sits roughly centred on the screen.
							if (squadCount == 1)
							{
								panelX = 0;
								panelY = 20;
							// The dark strip is 256 wide, centred on invRect, and 52 high, which
							// is one row of 48-pixel slots plus a 2-pixel margin.
							spriteBatch.Draw(pixel, new Rectangle(invRect.X + (invRect.Width / 2) - 128, invRect.Y + panelY, 256, 52), new Color(0, 0, 0, 100));
							// Slot sto sits 50 pixels to the right of slot sto - 1. For sto = 0 to
							// 4 the left edges are 124, 74, 24 pixels left of centre, then 26 and
							// 76 pixels right of centre.
							for (int sto = 0; sto < world.sharedItems.Length; ++sto)
							{
								spriteBatch.Draw(itemSlotTexture, new Rectangle(invRect.X + (invRect.Width / 2) - 124 + (sto * 50) - ((sto / 5) * (200)), invRect.Y + panelY + 2 + (50 * (sto / 5)), 48, 48), new Rectangle(0, 0, 64, 64), Color.White);
								// hoverSlot and originSlot use -2 as the surv value for shared
								// storage. While an item is being dragged out of this slot, only
								// the highlight is drawn here, because the item itself follows the
								// cursor.
								if (itemDrag && originSlot.surv == -2 && originSlot.slotNum == sto)
                                {
									spriteBatch.Draw(itemSlotHL, new Rectangle(invRect.X + (invRect.Width / 2) - 124 + (sto * 50) - ((sto / 5) * (200)), invRect.Y + panelY + 2 + (50 * (sto / 5)), 48, 48), hlCol);
								}
								else
								{
									// tempTexture is a shared field. An ItemType of None matches
									// no case and leaves the previous texture in place, which is
									// harmless only because the None check below skips the draw.
									switch (world.sharedItems[sto].itemType)
									{
										case World.ItemType.Gun:
											tempTexture = gunTextures;
											break;
										case World.ItemType.Melee:
											tempTexture = meleeTextures;
											break;
										case World.ItemType.Ammo:
											tempTexture = itemTexture;
											break;
										case World.ItemType.Health:
											tempTexture = itemTexture;
											break;
										case World.ItemType.Material:
											tempTexture = itemTexture;
											break;
									}
									if (world.sharedItems[sto].itemType != World.ItemType.None)
									{
										// The 40x40 icon is inset from the 48x48 slot. panelX is
										// still 0 at this point, so adding it does not move
										// anything.
										spriteBatch.Draw(tempTexture, new Rectangle(invRect.X + (invRect.Width / 2) - 124 + panelX + (sto * 50) - ((sto / 5) * (200)) + 9, invRect.Y + panelY + (50 * (sto / 5)) + 8, 40, 40), world.sharedItems[sto].iconFrame, Color.White);
									}
									// A count is shown only for stacks larger than one. PadLeft(4)
									// right-aligns up to four digits. The four black copies,
									// offset by one pixel, give the white text on top an outline.
									if(world.sharedItems[sto].quantity > 1)
                                    {
										string st = "" + world.sharedItems[sto].quantity;
										spriteBatch.DrawString(segoeFont, st.PadLeft(4), new Vector2(invRect.X + (invRect.Width / 2) - 124 + panelX + (sto * 50) - (((sto) / 5) * (200)) + 16, invRect.Y + panelY + (50 * ((sto) / 5)) + 35 + 2), Color.Black);
										spriteBatch.DrawString(segoeFont, st.PadLeft(4), new Vector2(invRect.X + (invRect.Width / 2) - 124 + panelX + (sto * 50) - (((sto) / 5) * (200)) + 14, invRect.Y + panelY + (50 * ((sto) / 5)) + 35 + 2), Color.Black);
										spriteBatch.DrawString(segoeFont, st.PadLeft(4), new Vector2(invRect.X + (invRect.Width / 2) - 124 + panelX + (sto * 50) - (((sto) / 5) * (200)) + 15, invRect.Y + panelY + (50 * ((sto) / 5)) + 36 + 2), Color.Black);
										spriteBatch.DrawString(segoeFont, st.PadLeft(4), new Vector2(invRect.X + (invRect.Width / 2) - 124 + panelX + (sto * 50) - (((sto) / 5) * (200)) + 15, invRect.Y + panelY + (50 * ((sto) / 5)) + 34 + 2), Color.Black);
										spriteBatch.DrawString(segoeFont, st.PadLeft(4), new Vector2(invRect.X + (invRect.Width / 2) - 124 + panelX + (sto * 50) - (((sto) / 5) * (200)) + 15, invRect.Y + panelY + (50 * ((sto) / 5)) + 35 + 2), Color.White);
									}
									// The hover highlight is drawn after the icon and the count,
									// so it tints over them.
									if (hoverSlot.surv == -2 && hoverSlot.slotNum == sto && hoverSlot.isVisible)
									{
										spriteBatch.Draw(itemSlotHL, new Rectangle(invRect.X + (invRect.Width / 2) - 124 + (sto * 50) - ((sto / 5) * (200)), invRect.Y + panelY + 2 + (50 * (sto / 5)), 48, 48), hlCol);
									}
                                }
                            }
							// After the strip, survivor 0's panel is placed at panelX = -104, 74 pixels
							// down, directly below the 52-high strip.
							panelX = -(104);
							panelY = 74;
							}
							else
							{
								// With more than one member, the member panels fill the top row,
								// so the storage strip goes below them at panelY = 283. Survivor
								// 0's panel goes under the strip at panelY = 337.
								panelX = 0;
								panelY = 283;
							// This is the same shared-storage strip as in the single-member case,
							// moved down to panelY = 283 to clear the 260-high member panels in
							// the top row.
							spriteBatch.Draw(pixel, new Rectangle(invRect.X + (invRect.Width / 2) - 128, invRect.Y + panelY, 256, 52), new Color(0, 0, 0, 100));
							for (int sto = 0; sto < world.sharedItems.Length; ++sto)
							{
								spriteBatch.Draw(itemSlotTexture, new Rectangle(invRect.X + (invRect.Width / 2) - 124 + (sto * 50) - ((sto / 5) * (200)), invRect.Y + panelY + 2 + (50 * (sto / 5)), 48, 48), new Rectangle(0, 0, 64, 64), Color.White);
								if (itemDrag && originSlot.surv == -2 && originSlot.slotNum == sto)
                                {
									spriteBatch.Draw(itemSlotHL, new Rectangle(invRect.X + (invRect.Width / 2) - 124 + (sto * 50) - ((sto / 5) * (200)), invRect.Y + panelY + 2 + (50 * (sto / 5)), 48, 48), hlCol);
								}
								else
								{
									switch (world.sharedItems[sto].itemType)
									{
										case World.ItemType.Gun:
											tempTexture = gunTextures;
											break;
										case World.ItemType.Melee:
											tempTexture = meleeTextures;
											break;
										case World.ItemType.Ammo:
											tempTexture = itemTexture;
											break;
										case World.ItemType.Health:
											tempTexture = itemTexture;
											break;
										case World.ItemType.Material:
											tempTexture = itemTexture;
											break;
									}
									if (world.sharedItems[sto].itemType != World.ItemType.None)
									{
										// The icon here sits 4 pixels in and 6 down from the
										// slot's origin. The single-member branch uses a +9/+8
										// offset from the strip edge instead.
										spriteBatch.Draw(tempTexture, new Rectangle(invRect.X + (invRect.Width / 2) - 124 + (sto * 50) - ((sto / 5) * (200)) + 4, invRect.Y + panelY + 2 + (50 * (sto / 5)) + 4, 40, 40), world.sharedItems[sto].iconFrame, Color.White);
									}
									if (world.sharedItems[sto].quantity > 1)
									{
										string st = "" + world.sharedItems[sto].quantity;
										spriteBatch.DrawString(segoeFont, st.PadLeft(4), new Vector2(invRect.X + (invRect.Width / 2) - 124 + (sto * 50) - (((sto) / 5) * (200)) + 16, invRect.Y + panelY + (50 * ((sto) / 5)) + 35 + 2), Color.Black);
										spriteBatch.DrawString(segoeFont, st.PadLeft(4), new Vector2(invRect.X + (invRect.Width / 2) - 124 + (sto * 50) - (((sto) / 5) * (200)) + 14, invRect.Y + panelY + (50 * ((sto) / 5)) + 35 + 2), Color.Black);
										spriteBatch.DrawString(segoeFont, st.PadLeft(4), new Vector2(invRect.X + (invRect.Width / 2) - 124 + (sto * 50) - (((sto) / 5) * (200)) + 15, invRect.Y + panelY + (50 * ((sto) / 5)) + 36 + 2), Color.Black);
										spriteBatch.DrawString(segoeFont, st.PadLeft(4), new Vector2(invRect.X + (invRect.Width / 2) - 124 + (sto * 50) - (((sto) / 5) * (200)) + 15, invRect.Y + panelY + (50 * ((sto) / 5)) + 34 + 2), Color.Black);
										spriteBatch.DrawString(segoeFont, st.PadLeft(4), new Vector2(invRect.X + (invRect.Width / 2) - 124 + (sto * 50) - (((sto) / 5) * (200)) + 15, invRect.Y + panelY + (50 * ((sto) / 5)) + 35 + 2), Color.White);
									}
									if (hoverSlot.surv == -2 && hoverSlot.slotNum == sto && hoverSlot.isVisible)
									{
										spriteBatch.Draw(itemSlotHL, new Rectangle(invRect.X + (invRect.Width / 2) - 124 + (sto * 50) - ((sto / 5) * (200)), invRect.Y + panelY + 2 + (50 * (sto / 5)), 48, 48), hlCol);
									}
                                }
                            }
							panelX = -(104);
							panelY = 337;
							}
						}
						else
						{
							// Panels are 207 wide with a 211 stride, centred as a row. For
							// squadCount = 3, the panels for membersPlaced = 0 and 1 get panelX =
							// -210 and 1. Only members other than survivor 0 advance membersPlaced.
							panelX = (squadCount - 1) * -105 + (membersPlaced * 211);
							panelY = 20;
							membersPlaced++;
						}
						// Member panel background, 207 by 260. With squadCount = 2, the single
						// non-zero member gets panelX = -105, so its panel spans -105 to 102
						// around the centre.
						spriteBatch.Draw(pixel, new Rectangle(invRect.X + (invRect.Width / 2) + panelX, invRect.Y + panelY, 207, 260), new Color(0, 0, 0, 100));
						// The last two inventory entries are drawn as separate slots under the
						// grid, at the panel's left and right edges beside the portrait. Every
						// other entry goes into a four-column grid. The grid slots show stack
						// counts, and the two separate slots do not.
						for (int i = 0; i < world.survivor[world.squad[numr]].inv.Length; i++)
						{
							// The second-to-last entry is the left-hand slot, 4 pixels in from the
							// panel edge. Its y is 31 + 50 × (i / 4) below panelY, so its row
							// depends on where the index falls in the grid.
							if(i == world.survivor[world.squad[numr]].inv.Length - 2)
							{
								spriteBatch.Draw(itemSlotTexture, new Rectangle(invRect.X + (invRect.Width / 2) + 4 + panelX, invRect.Y + 51 + panelY + (50 * (i / 4)) - 20, 48, 48), new Rectangle(0, 0, 64, 64), Color.White);
								// Same rule as the storage strip: the slot an item is dragged from
								// shows only the highlight. The comparison here is against the
								// real survivor index, not the squad position.
								if (itemDrag && originSlot.surv == world.squad[numr] && originSlot.slotNum == i)
								{
									spriteBatch.Draw(itemSlotHL, new Rectangle(invRect.X + (invRect.Width / 2) + 4 + panelX, invRect.Y + 51 + panelY + (50 * (i / 4)) - 20, 48, 48), hlCol);
								}
								else
								{
									switch (world.survivor[world.squad[numr]].inv[i].itemType)
									{
										case World.ItemType.Gun:
											tempTexture = gunTextures;
											break;
										case World.ItemType.Melee:
											tempTexture = meleeTextures;
											break;
										case World.ItemType.Ammo:
											tempTexture = itemTexture;
											break;
										case World.ItemType.Health:
											tempTexture = itemTexture;
											break;
										case World.ItemType.Material:
											tempTexture = itemTexture;
											break;
									}
									if (world.survivor[world.squad[numr]].inv[i].itemType != World.ItemType.None)
									{
										spriteBatch.Draw(tempTexture, new Rectangle(invRect.X + (invRect.Width / 2) + 8 + panelX, invRect.Y + 51 + panelY + (50 * (i / 4)) - 16, 40, 40), world.survivor[world.squad[numr]].inv[i].iconFrame, Color.White);
									}
									if (hoverSlot.surv == world.squad[numr] && hoverSlot.slotNum == i && hoverSlot.isVisible)
									{
										spriteBatch.Draw(itemSlotHL, new Rectangle(invRect.X + (invRect.Width / 2) + 4 + panelX, invRect.Y + 51 + panelY + (50 * (i / 4)) - 20, 48, 48), hlCol);
									}
                                }
                            }
							else if (i == world.survivor[world.squad[numr]].inv.Length-1)
							{
								// The last entry is the right-hand slot, 154 pixels in, on the
								// same row as the second-to-last slot when both indexes share the
								// same i / 4.
								spriteBatch.Draw(itemSlotTexture, new Rectangle(invRect.X + (invRect.Width / 2) + 154 + panelX, invRect.Y + 51 + panelY + (50 * (i / 4)) - 20, 48, 48), new Rectangle(0, 0, 64, 64), Color.White);
								if (itemDrag && originSlot.surv == world.squad[numr] && originSlot.slotNum == i)
								{
									spriteBatch.Draw(itemSlotHL, new Rectangle(invRect.X + (invRect.Width / 2) + 154 + panelX, invRect.Y + 51 + panelY + (50 * (i / 4)) - 20, 48, 48), hlCol);
								}
								else
								{
									switch (world.survivor[world.squad[numr]].inv[i].itemType)
									{
										case World.ItemType.Gun:
											tempTexture = gunTextures;
											break;
										case World.ItemType.Melee:
											tempTexture = meleeTextures;
											break;
										case World.ItemType.Ammo:
											tempTexture = itemTexture;
											break;
										case World.ItemType.Health:
											tempTexture = itemTexture;
											break;
										case World.ItemType.Material:
											tempTexture = itemTexture;
											break;
									}
									if (world.survivor[world.squad[numr]].inv[i].itemType != World.ItemType.None)
									{
										// This icon uses a +158/+55 offset, which puts it 4 pixels
										// inside its slot, the same inset as the left-hand slot.
										spriteBatch.Draw(tempTexture, new Rectangle(invRect.X + (invRect.Width / 2) + 158 + panelX, invRect.Y + 55 + panelY + (50 * (i / 4)) - 20, 40, 40), world.survivor[world.squad[numr]].inv[i].iconFrame, Color.White);
									}
									if (hoverSlot.surv == world.squad[numr] && hoverSlot.slotNum == i && hoverSlot.isVisible)
									{
										spriteBatch.Draw(itemSlotHL, new Rectangle(invRect.X + (invRect.Width / 2) + 154 + panelX, invRect.Y + 51 + panelY + (50 * (i / 4)) - 20, 48, 48), hlCol);
									}
                                }
                            }
							else{
								// i × 50 - (i / 4) × 200 equals (i % 4) × 50, so four slots fill
								// each row. For i = 5, the slot is at x = 55 and y = 54 relative
								// to the panel.
								spriteBatch.Draw(itemSlotTexture, new Rectangle(invRect.X + (invRect.Width / 2) + 5 + panelX + (i * 50) - ((i / 4) * (200)), invRect.Y + panelY + (50 * (i / 4)) + 4, 48, 48), new Rectangle(0, 0, 64, 64), Color.White);
								if (itemDrag && originSlot.surv == world.squad[numr] && originSlot.slotNum == i)
								{
									spriteBatch.Draw(itemSlotHL, new Rectangle(invRect.X + (invRect.Width / 2) + 5 + panelX + (i * 50) - ((i / 4) * (200)), invRect.Y + panelY + (50 * (i / 4)) + 4, 48, 48), hlCol);
								}
								else
								{
									switch (world.survivor[world.squad[numr]].inv[i].itemType)
									{
										case World.ItemType.Gun:
											tempTexture = gunTextures;
											break;
										case World.ItemType.Melee:
											tempTexture = meleeTextures;
											break;
										case World.ItemType.Ammo:
											tempTexture = itemTexture;
											break;
										case World.ItemType.Health:
											tempTexture = itemTexture;
											break;
										case World.ItemType.Material:
											tempTexture = itemTexture;
											break;
									}
									if (world.survivor[world.squad[numr]].inv[i].itemType != World.ItemType.None)
									{
										spriteBatch.Draw(tempTexture, new Rectangle(invRect.X + (invRect.Width / 2) + 9 + panelX + (i * 50) - ((i / 4) * (200)), invRect.Y + panelY + (50 * (i / 4)) + 8, 40, 40), world.survivor[world.squad[numr]].inv[i].iconFrame, Color.White);
									}
									// The stack count uses the same five-pass outline as the
									// storage strip, shifted 4 pixels to follow this grid's slot
									// inset.
									if (world.survivor[world.squad[numr]].inv[i].quantity > 1)
									{
										string st = "" + world.survivor[world.squad[numr]].inv[i].quantity;
										spriteBatch.DrawString(segoeFont, st.PadLeft(4), new Vector2(invRect.X + (invRect.Width / 2) + panelX + (i * 50) - ((i / 4) * (200)) + 16 + 4, invRect.Y + panelY + (50 * (i / 4)) + 35 + 4), Color.Black);
										spriteBatch.DrawString(segoeFont, st.PadLeft(4), new Vector2(invRect.X + (invRect.Width / 2) + panelX + (i * 50) - ((i / 4) * (200)) + 14 + 4, invRect.Y + panelY + (50 * (i / 4)) + 35 + 4), Color.Black);
										spriteBatch.DrawString(segoeFont, st.PadLeft(4), new Vector2(invRect.X + (invRect.Width / 2) + panelX + (i * 50) - ((i / 4) * (200)) + 15 + 4, invRect.Y + panelY + (50 * (i / 4)) + 36 + 4), Color.Black);
										spriteBatch.DrawString(segoeFont, st.PadLeft(4), new Vector2(invRect.X + (invRect.Width / 2) + panelX + (i * 50) - ((i / 4) * (200)) + 15 + 4, invRect.Y + panelY + (50 * (i / 4)) + 34 + 4), Color.Black);
										spriteBatch.DrawString(segoeFont, st.PadLeft(4), new Vector2(invRect.X + (invRect.Width / 2) + panelX + (i * 50) - ((i / 4) * (200)) + 15 + 4, invRect.Y + panelY + (50 * (i / 4)) + 35 + 4), Color.White);
									}
									if (hoverSlot.surv == world.squad[numr] && hoverSlot.slotNum == i && hoverSlot.isVisible)
									{
										spriteBatch.Draw(itemSlotHL, new Rectangle(invRect.X + (invRect.Width / 2) + 5 + panelX + (i * 50) - ((i / 4) * (200)), invRect.Y + panelY + (50 * (i / 4)) + 4, 48, 48), hlCol);
									}
								
                                }
                            }
						}
						// The portrait is built from layered parts of charSprite: the body frame
						// here, the legs 29 pixels below it, and the head on top.
						spriteBatch.Draw(charSprite, new Rectangle(invRect.X + (invRect.Width / 2) + 92 + panelX, invRect.Y + panelY + 178, 32, 32), world.survivor[world.squad[numr]].spriteBody, Color.White);
						// The legs always come from column 0 of the sheet. Only the row is taken
						// from spriteLegs.Y.
						spriteBatch.Draw(charSprite, new Rectangle(invRect.X + (invRect.Width / 2) + 92 + panelX, invRect.Y + panelY + 207, 32, 32), new Rectangle(0, world.survivor[world.squad[numr]].spriteLegs.Y, 32, 32), Color.White);
						// The (14, 28) origin shifts the 16x16 head up and left of its destination
						// point, so it sits on the shoulders.
						spriteBatch.Draw(charSprite, new Rectangle(invRect.X + (invRect.Width / 2) + 108 + panelX, invRect.Y + panelY + 186, 16, 16), world.survivor[world.squad[numr]].spriteHead, Color.White, 0f, new Vector2(14, 28), SpriteEffects.None, 0);
						// The pose depends on what is equipped. With a gun, the gun is drawn
						// first, then the melee weapon at 1.6 radians and the arm sprite (body
						// frame + 64 in x), in the same order as the other portraits.
						if (world.survivor[world.squad[numr]].gun != null)
						{
							// The gun icon is drawn unrotated, with a (-3, 32) origin that offsets
							// it from the hand position at (107, 192).
							spriteBatch.Draw(gunTextures, new Rectangle(invRect.X + (invRect.Width / 2) + 107 + panelX, invRect.Y + panelY + 192, 40,40), world.survivor[world.squad[numr]].gun.iconFrame, Color.White, 0f, new Vector2(-3, 32), SpriteEffects.None, 0);
							if (world.survivor[world.squad[numr]].melee != null)
							{
								spriteBatch.Draw(meleeTextures, new Rectangle(invRect.X + (invRect.Width / 2) + 117 + panelX, invRect.Y + panelY + 180, 32, 32), world.survivor[world.squad[numr]].melee.iconFrame, Color.White, 1.6f, new Vector2(0, 0), SpriteEffects.None, 0);
							}
							spriteBatch.Draw(charSprite, new Rectangle(invRect.X + (invRect.Width / 2) + 107 + panelX, invRect.Y + panelY + 192, 32, 32), new Rectangle(world.survivor[world.squad[numr]].spriteBody.X + 64, world.survivor[world.squad[numr]].spriteBody.Y, 32, 32), Color.White, 0f, new Vector2(3, 16), SpriteEffects.None, 0);
						}
						else if (world.survivor[world.squad[numr]].melee != null)
						{
							// With only a melee weapon, it is drawn at -1.3 radians, and the arm,
							// from the same +64 body column, is tilted 0.4 radians to meet it.
							spriteBatch.Draw(meleeTextures, new Rectangle(invRect.X + (invRect.Width / 2) + 107 + panelX, invRect.Y + panelY + 198, 32, 32), world.survivor[world.squad[numr]].melee.iconFrame, Color.White, -1.3f, new Vector2(0, 0), SpriteEffects.None, 0);
							spriteBatch.Draw(charSprite, new Rectangle(invRect.X + (invRect.Width / 2) + 107 + panelX, invRect.Y + panelY + 192, 32, 32), new Rectangle(world.survivor[world.squad[numr]].spriteBody.X + 64, world.survivor[world.squad[numr]].spriteBody.Y, 32, 32), Color.White, 0.4f, new Vector2(3, 16), SpriteEffects.None, 0);

						}
						else
						{
							// With neither weapon, the arm alone is drawn, rotated 1.3 radians
							// about the (3, 16) origin.
							spriteBatch.Draw(charSprite, new Rectangle(invRect.X + (invRect.Width / 2) + 107 + panelX, invRect.Y + panelY + 192, 32, 32), new Rectangle(world.survivor[world.squad[numr]].spriteBody.X+64, world.survivor[world.squad[numr]].spriteBody.Y, 32, 32), Color.White, 1.3f, new Vector2(3, 16), SpriteEffects.None, 0);
						}
						// Float division gives the fraction of health left. For HP 30 and maxHP 40
						// it is 0.75, and the fill is (int)(0.75 × 100) = 75 pixels inside the
						// 102-wide frame.
						float hp = (float)world.survivor[world.squad[numr]].HP / world.survivor[world.squad[numr]].maxHP;
						spriteBatch.Draw(pixel, new Rectangle(invRect.X + (invRect.Width / 2) + 54 + panelX, invRect.Y + panelY - 7 + 247, 102, 5), new Color(0, 0, 0, 100));
						spriteBatch.Draw(pixel, new Rectangle(invRect.X + (invRect.Width / 2) + 55 + panelX, invRect.Y + panelY - 6 + 247, (int)(hp*100), 3), new Color(0, 255, 0, 50));
						// Nine dark squares at a 12-pixel stride form the track of squad
						// positions, 247 pixels below the panel top.
						for (int i = 0; i < 9; i++)
						{
							spriteBatch.Draw(pixel, new Rectangle(invRect.X + (invRect.Width / 2) + 52 + panelX +(i * 12), invRect.Y + panelY + 247, 10, 10), new Color(5, 5, 5, 100));
						}
						// Each occupied squad slot marks its member's squadPosition on the track.
						// The panel's own member is light grey and the others darker. For
						// squadPosition 3, the marker lands 52 + 36 = 88 pixels in from the panel
						// edge.
						for (int i = 0; i < world.squad.Length; i++)
						{
							if (i == numr)
							{
								spriteBatch.Draw(pixel, new Rectangle(invRect.X + (invRect.Width / 2) + 52 + panelX + (world.survivor[world.squad[numr]].squadPosition * 12), invRect.Y + panelY + 247, 10, 10), new Color(200, 200, 200, 100));
							}
							else if (world.squad[i] != -1)
							{
								spriteBatch.Draw(pixel, new Rectangle(invRect.X + (invRect.Width / 2) + 52 + panelX + (world.survivor[world.squad[i]].squadPosition * 12), invRect.Y + panelY + 247, 10, 10), new Color(75, 75, 75, 100));
							}
						}
					}
				}
				// The && order matters. The survivor array is indexed only after surv is known not
				// to be shared storage and the hover is visible. An empty item (None) shows no
				// tooltip.
				if (hoverSlot.surv != -2 && hoverSlot.isVisible && world.survivor[hoverSlot.surv].inv[hoverSlot.slotNum].itemType != World.ItemType.None)
				{
					// The tooltip box starts 5 pixels below and right of the cursor. Its size
					// comes from the item's own ttSize, so this code does not measure any text.
					spriteBatch.Draw(pixel, new Rectangle(ms.X + 5, ms.Y + 5, (int)world.survivor[hoverSlot.surv].inv[hoverSlot.slotNum].ttSize.X, (int)world.survivor[hoverSlot.surv].inv[hoverSlot.slotNum].ttSize.Y), new Color(50, 50, 50, 200));
					// The name is drawn four times in black at one-pixel offsets, then in yellow,
					// giving outlined text.
					spriteBatch.DrawString(segoeFont, world.survivor[hoverSlot.surv].inv[hoverSlot.slotNum].name, new Vector2(ms.X + 10 + 1, ms.Y + 10), Color.Black);
					spriteBatch.DrawString(segoeFont, world.survivor[hoverSlot.surv].inv[hoverSlot.slotNum].name, new Vector2(ms.X + 10 - 1, ms.Y + 10), Color.Black);
					spriteBatch.DrawString(segoeFont, world.survivor[hoverSlot.surv].inv[hoverSlot.slotNum].name, new Vector2(ms.X + 10, ms.Y + 10 + 1), Color.Black);
					spriteBatch.DrawString(segoeFont, world.survivor[hoverSlot.surv].inv[hoverSlot.slotNum].name, new Vector2(ms.X + 10, ms.Y + 10 - 1), Color.Black);
					spriteBatch.DrawString(segoeFont, world.survivor[hoverSlot.surv].inv[hoverSlot.slotNum].name, new Vector2(ms.X + 10, ms.Y + 10), Color.Yellow);

					// The item's tt text goes 20 pixels under the name, with the same outline and
					// white on top.
					spriteBatch.DrawString(segoeFont, world.survivor[hoverSlot.surv].inv[hoverSlot.slotNum].tt, new Vector2(ms.X + 10 + 1, ms.Y + 10+20), Color.Black);
					spriteBatch.DrawString(segoeFont, world.survivor[hoverSlot.surv].inv[hoverSlot.slotNum].tt, new Vector2(ms.X + 10 - 1, ms.Y + 10+20), Color.Black);
					spriteBatch.DrawString(segoeFont, world.survivor[hoverSlot.surv].inv[hoverSlot.slotNum].tt, new Vector2(ms.X + 10, ms.Y + 10 + 1 + 20), Color.Black);
					spriteBatch.DrawString(segoeFont, world.survivor[hoverSlot.surv].inv[hoverSlot.slotNum].tt, new Vector2(ms.X + 10, ms.Y + 10 - 1 + 20), Color.Black);
					spriteBatch.DrawString(segoeFont, world.survivor[hoverSlot.surv].inv[hoverSlot.slotNum].tt, new Vector2(ms.X + 10, ms.Y + 10 + 20), Color.White);
				}
				else if (hoverSlot.surv == -2)
				{
					// Shared-storage hover. The isVisible check comes before the sharedItems
					// lookup, so slotNum is used only while the hover is showing.
					if (hoverSlot.isVisible && world.sharedItems[hoverSlot.slotNum].itemType != World.ItemType.None)
					{
						spriteBatch.Draw(pixel, new Rectangle(ms.X + 5, ms.Y + 5, (int)world.sharedItems[hoverSlot.slotNum].ttSize.X, (int)world.sharedItems[hoverSlot.slotNum].ttSize.Y), new Color(50, 50, 50, 200));
						spriteBatch.DrawString(segoeFont, world.sharedItems[hoverSlot.slotNum].name, new Vector2(ms.X + 10 + 1, ms.Y + 10), Color.Black);
						spriteBatch.DrawString(segoeFont, world.sharedItems[hoverSlot.slotNum].name, new Vector2(ms.X + 10 - 1, ms.Y + 10), Color.Black);
						spriteBatch.DrawString(segoeFont, world.sharedItems[hoverSlot.slotNum].name, new Vector2(ms.X + 10, ms.Y + 10 + 1), Color.Black);
						spriteBatch.DrawString(segoeFont, world.sharedItems[hoverSlot.slotNum].name, new Vector2(ms.X + 10, ms.Y + 10 - 1), Color.Black);
						spriteBatch.DrawString(segoeFont, world.sharedItems[hoverSlot.slotNum].name, new Vector2(ms.X + 10, ms.Y + 10), Color.Yellow);

						spriteBatch.DrawString(segoeFont, world.sharedItems[hoverSlot.slotNum].tt, new Vector2(ms.X + 10 + 1, ms.Y + 10 + 20), Color.Black);
						spriteBatch.DrawString(segoeFont, world.sharedItems[hoverSlot.slotNum].tt, new Vector2(ms.X + 10 - 1, ms.Y + 10 + 20), Color.Black);
						spriteBatch.DrawString(segoeFont, world.sharedItems[hoverSlot.slotNum].tt, new Vector2(ms.X + 10, ms.Y + 10 + 1 + 20), Color.Black);
						spriteBatch.DrawString(segoeFont, world.sharedItems[hoverSlot.slotNum].tt, new Vector2(ms.X + 10, ms.Y + 10 - 1 + 20), Color.Black);
						spriteBatch.DrawString(segoeFont, world.sharedItems[hoverSlot.slotNum].tt, new Vector2(ms.X + 10, ms.Y + 10 + 20), Color.White);
					}
				}
				// The dragged copy is drawn after the panels and the tooltip. At 64x64 it is
				// larger than a slot icon and centred on the cursor. The texture follows the same
				// type-to-sheet mapping as the slots, and None draws nothing.
				if (itemDrag)
				{
					if (dragee.itemType == World.ItemType.Gun)
					{
						spriteBatch.Draw(gunTextures, new Rectangle(ms.X - 32, ms.Y - 32, 64, 64), dragee.iconFrame, Color.White);
					}else if (dragee.itemType == World.ItemType.Melee)
					{
						spriteBatch.Draw(meleeTextures, new Rectangle(ms.X - 32, ms.Y - 32, 64, 64), dragee.iconFrame, Color.White);
					}
					else if (dragee.itemType != World.ItemType.None)
					{
						spriteBatch.Draw(itemTexture, new Rectangle(ms.X - 32, ms.Y - 32, 64, 64), dragee.iconFrame, Color.White);
					}
				}
				// The close icon is 16x16, inset 5 pixels from the right edge and 4 from the top
				// of invRect.
				spriteBatch.Draw(menuExit, new Rectangle(invRect.X + invRect.Width - 21, invRect.Y + 4, 16, 16), Color.White);
				// buttonHighlight is not computed in this method. Whatever rectangle it holds is
				// drawn last as a translucent grey overlay.
				spriteBatch.Draw(pixel, buttonHighlight, new Color(100,100,100,100));
			}
    }
    }
}
