/*
 * Draws the zombies and ground items using the shared world, spriteBatch, textures and segoeFont
 * fields of Game1. DrawZombies skips zombies that are dead or off screen, then layers body, legs,
 * head and arm, mirrored by facing direction, and can add a debug overlay. DrawItems goes through
 * every item slot, draws an icon and a green marker chosen by item type, then an outlined quantity
 * label. Neither method calls Begin or End, so both must run between a Begin and End call on
 * spriteBatch.
 */
using System;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;


namespace Garsato
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Game1 : Game
    {
        #region EntityDrawing
        private void DrawZombies()
        {
            foreach(Zombie zomb in world.zombie)
            {
                // Culling: a zombie is drawn only when it is alive and its colRect overlaps
                // screenBounds.
                if (zomb.colRect.Intersects(screenBounds) && zomb.isAlive)
                {
                    // The left-facing branch mirrors body and legs with FlipHorizontally, but its
                    // head and arm use FlipVertically with different destination offsets and a
                    // different head origin than the right-facing branch. Edit both branches
                    // together so the parts stay aligned.
                    if (zomb.facingLeft)
                    {
                        // Body and legs are placed from different rectangles: the body sits 8 px
                        // left of and 10 px above bodRect, and the legs sit 33 px below the top of
                        // colRect.
                        spriteBatch.Draw(zombSprite, new Rectangle(zomb.bodRect.X-8, zomb.bodRect.Y-10, 32, 32), zomb.spriteBody, Color.White, 0, Vector2.Zero, SpriteEffects.FlipHorizontally, 0);
                        spriteBatch.Draw(zombSprite, new Rectangle(zomb.colRect.X, zomb.colRect.Y+33, 32, 32), zomb.spriteLegs, Color.White, 0, Vector2.Zero, SpriteEffects.FlipHorizontally, 0);

                        // zombie Parts
                        spriteBatch.Draw(zombSprite, new Rectangle(zomb.headRect.X + 6, zomb.headRect.Y + 8, 16, 16), zomb.spriteHead, Color.White, zomb.headRotation, new Vector2(5, 2), SpriteEffects.FlipVertically, 0);
                        // The arm frame is the 32x32 tile directly below spriteBody in the sheet
                        // (Y + 32). It rotates by armRotation around source pixel (3,16).
                        spriteBatch.Draw(zombSprite, new Rectangle(zomb.bodRect.X + 10, zomb.bodRect.Y + 5, 32, 32), new Rectangle(zomb.spriteBody.X, zomb.spriteBody.Y + 32, 32, 32), Color.White, zomb.armRotation, new Vector2(3, 16), SpriteEffects.FlipVertically, 0);

                    }
                    else
                    {
                        spriteBatch.Draw(zombSprite, new Rectangle(zomb.bodRect.X-8, zomb.bodRect.Y-10, 32, 32), zomb.spriteBody, Color.White, 0, Vector2.Zero, SpriteEffects.None, 0);
                        spriteBatch.Draw(zombSprite, new Rectangle(zomb.colRect.X, zomb.colRect.Y+33, 32, 32), zomb.spriteLegs, Color.White, 0, Vector2.Zero, SpriteEffects.None, 0);

                        // zombie Parts
                        spriteBatch.Draw(zombSprite, new Rectangle(zomb.headRect.X + 3, zomb.headRect.Y + 8, 16, 16), zomb.spriteHead, Color.White, zomb.headRotation, new Vector2(6, 14), SpriteEffects.None, 0);
                        spriteBatch.Draw(zombSprite, new Rectangle(zomb.bodRect.X+6, zomb.bodRect.Y + 5, 32, 32), new Rectangle(zomb.spriteBody.X, zomb.spriteBody.Y + 32, 32, 32), Color.White, zomb.armRotation, new Vector2(3, 16), SpriteEffects.None, 0);

                    }

                    // The debug view tints colRect, headRect and bodRect with translucent red and
                    // adds a text label.
                    if (debugOverlay)
                    {
                        spriteBatch.Draw(pixel, zomb.colRect, new Color(255, 100, 100, 170));
                        spriteBatch.Draw(pixel, zomb.headRect, new Color(255, 100, 100, 170));
                        spriteBatch.Draw(pixel, zomb.bodRect, new Color(255, 100, 100, 170));
                        // Cell coordinates come from integer division by World.cellSize.
                        // `following` goes on the second line, and charType comes after several
                        // blank lines so it appears below the sprite.
                        string label = String.Format("  ({0},{1}) \r\n{3} \r\n \r\n \r\n \r\n \r\n {2}", zomb.colRect.X / World.cellSize, zomb.colRect.Y / World.cellSize, zomb.charType, zomb.following);
                        // Four black copies one pixel off the base point (-20,-15) form an
                        // outline, and the red copy drawn last sits on top.
                        spriteBatch.DrawString(segoeFont, label, new Vector2(zomb.colRect.X - 19, zomb.colRect.Y - 15), Color.Black);
                        spriteBatch.DrawString(segoeFont, label, new Vector2(zomb.colRect.X - 21, zomb.colRect.Y - 15), Color.Black);
                        spriteBatch.DrawString(segoeFont, label, new Vector2(zomb.colRect.X - 20, zomb.colRect.Y - 14), Color.Black);
                        spriteBatch.DrawString(segoeFont, label, new Vector2(zomb.colRect.X - 20, zomb.colRect.Y - 16), Color.Black);
                        spriteBatch.DrawString(segoeFont, label, new Vector2(zomb.colRect.X - 20, zomb.colRect.Y - 15), Color.Red);
                    }
                }
            }
        }

        private void DrawItems()
        {
            // Every slot is visited. A slot of type None draws no icon, but its quantity label is
            // still checked below.
            for (int i = 0; i < world.item.Length; i++)
            {
                // Guns are drawn 64x64, melee items 48x48 and 8 px lower, and other items at their
                // iconFrame size offset by (8,16). The 16 px marker is centred on pos by pos.X +
                // Width/2 - 8.
                if (world.item[i].itemType == World.ItemType.Gun)
                {
                    spriteBatch.Draw(gunTextures, new Rectangle(world.item[i].pos.X, world.item[i].pos.Y, 64, 64), world.item[i].iconFrame, Color.White, 0, Vector2.Zero, SpriteEffects.None, 0);
                    spriteBatch.Draw(marker, new Rectangle(world.item[i].pos.X + world.item[i].pos.Width / 2 - 8, world.item[i].pos.Y, 16, 16), null, new Color(0, 255, 0, 175), 0, Vector2.Zero, SpriteEffects.None, 0);
                }
                else if (world.item[i].itemType == World.ItemType.Melee)
                {
                    spriteBatch.Draw(meleeTextures, new Rectangle(world.item[i].pos.X, world.item[i].pos.Y + 8, 48, 48), world.item[i].iconFrame, Color.White, 0, Vector2.Zero, SpriteEffects.None, 0);
                    spriteBatch.Draw(marker, new Rectangle(world.item[i].pos.X + world.item[i].pos.Width / 2 - 8, world.item[i].pos.Y, 16, 16), null, new Color(0, 255, 0, 175), 0, Vector2.Zero, SpriteEffects.None, 0);
                }
                else if (world.item[i].itemType != World.ItemType.None)
                {
                    spriteBatch.Draw(itemTexture, new Rectangle(world.item[i].pos.X + 8, world.item[i].pos.Y + 16, world.item[i].iconFrame.Width, world.item[i].iconFrame.Height), world.item[i].iconFrame, Color.White, 0, Vector2.Zero, SpriteEffects.None, 0);
                    spriteBatch.Draw(marker, new Rectangle(world.item[i].pos.X + world.item[i].pos.Width / 2 - 8, world.item[i].pos.Y, 16, 16), null, new Color(0, 255, 0, 175), 0, Vector2.Zero, SpriteEffects.None, 0);
                }

                // ammo numbers
                if (world.item[i].quantity > 1)
                {

                    string label = "(" + world.item[i].quantity + ")";
                    // Each digit is treated as 7 px wide around a centre 23 px in. Example:
                    // quantity 12 gives "(12)", length 4, so (4-2)*7/2 = 7 and centerOffset = 16;
                    // the white text then lands at pos.X + 8.
                    int centerOffset = 23 - ((label.Length - 2) * 7) / 2;
                    // Four black copies offset diagonally by one pixel around (-8,-10) outline the
                    // white text, which is drawn last.
                    spriteBatch.DrawString(segoeFont, label, new Vector2(world.item[i].pos.X + centerOffset - 7, world.item[i].pos.Y - 11), Color.Black);
                    spriteBatch.DrawString(segoeFont, label, new Vector2(world.item[i].pos.X + centerOffset - 9, world.item[i].pos.Y - 11), Color.Black);
                    spriteBatch.DrawString(segoeFont, label, new Vector2(world.item[i].pos.X + centerOffset - 7, world.item[i].pos.Y - 9), Color.Black);
                    spriteBatch.DrawString(segoeFont, label, new Vector2(world.item[i].pos.X + centerOffset - 9, world.item[i].pos.Y - 9), Color.Black);
                    spriteBatch.DrawString(segoeFont, label, new Vector2(world.item[i].pos.X + centerOffset - 8, world.item[i].pos.Y - 10), Color.White);
                }
            }
        }
        #endregion
    }
}
