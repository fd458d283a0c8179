/*
 * Draws the command overlay: the three command symbols with a highlight circle, movement lines and
 * destination markers for survivors, coloured markers above survivors, and the build menu with a
 * health bar for the selected divider. DrawCommands reads the world's survivor array, its
 * selected, highlighted and pc indexes, the squad list and the conCom, defCom and buiCom command
 * objects. DrawBuiMenu reads showBuiMenu, buiMenuRect and DivSelected. Both only issue
 * spriteBatch.Draw calls, so they must run between Begin and End on that batch.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Xml.Serialization;

namespace Garsato
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        void DrawCommands() //Draw PC's communication options
        {
            // Starts as the selected survivor, but the highlight branch below can reassign it,
            // which changes who gets the green marker at the end.
            Survivor pcSurvivor = world.survivor[world.selectedSurvivor];

            if (showCommands)
            {
                spriteBatch.Draw(commandSymbols, conCom.pos, conCom.frame, Color.White);
                spriteBatch.Draw(commandSymbols, defCom.pos, defCom.frame, Color.White);
                spriteBatch.Draw(commandSymbols, buiCom.pos, buiCom.frame, Color.White);

                // Only one circle is drawn, and defCom wins over conCom, which wins over buiCom,
                // if more than one is flagged.
                if (defCom.isHighlighted)
                    spriteBatch.Draw(whiteCircle, defCom.pos, hlCol);
                else if (conCom.isHighlighted)
                    spriteBatch.Draw(whiteCircle, conCom.pos, hlCol);
                else if (buiCom.isHighlighted)
                    spriteBatch.Draw(whiteCircle, buiCom.pos, hlCol);
            }

            if (defCom.isClicked)
            {
                if (world.survHighlight) //if the mouse has highlighted another survivor we will be drawing their destination marker onto theirs instead of the ground
                    spriteBatch.Draw(commandSymbols, new Rectangle(world.survivor[world.highlightedSurvivor].colRect.X,
                        world.survivor[world.highlightedSurvivor].colRect.Y + 16, 32, 32), new Rectangle(0, 32, 32, 32), new Color(255, 255, 255, 200));
                else
                    spriteBatch.Draw(defMarkerTexture, defMarker, new Color(255, 255, 255, 255)); //The location of the moving survivor's destination marker


                // Both ends are shifted by 16 pixels on each axis, so the line joins those offset
                // points rather than the rectangles' top-left corners.
                Vector2 moveVec = new Vector2(defMarker.X + 16 - (pcSurvivor.colRect.X + 16), defMarker.Y + 16 - (pcSurvivor.colRect.Y + 16));//line from the survivor to the destination marker
                moveVec.Normalize();
                float angle = (float)Math.Atan2(moveVec.Y, moveVec.X);
                // Euclidean distance truncated to int, for example dx 30 and dy 40 give a length
                // of 50.
                int length = (int)Math.Sqrt(((pcSurvivor.colRect.X + 16 - (defMarker.X + 16)) * (pcSurvivor.colRect.X + 16 - (defMarker.X + 16)))
                    + ((pcSurvivor.colRect.Y + 16 - (defMarker.Y + 16)) * (pcSurvivor.colRect.Y + 16 - (defMarker.Y + 16))));

                // The pixel texture is stretched to length by 2 and rotated by angle about its
                // top-left origin, which turns it into a two-pixel line from the survivor toward
                // the marker.
                spriteBatch.Draw(pixel, new Rectangle(pcSurvivor.colRect.X + 16, pcSurvivor.colRect.Y + 16,
                    length, 2), null, Color.LimeGreen, angle, Vector2.Zero, SpriteEffects.None, 0);
            }
            else if (world.survHighlight) //if someone is highlighted but not commanding
            {
                // Nothing is drawn here when the highlighted survivor is the pc survivor.
                if (world.highlightedSurvivor != world.pcSurvivor)
                {
                    pcSurvivor = world.survivor[world.highlightedSurvivor]; //show where the highlighted survivor is heading
                    // A following value of -1 means no follow target, so the marker goes at the
                    // destination; otherwise the follow symbol sits on the followed survivor.
                    if (pcSurvivor.following == -1)
                        spriteBatch.Draw(defMarkerTexture, pcSurvivor.destination, new Color(255, 255, 255, 200));
                    else
                        spriteBatch.Draw(commandSymbols, new Rectangle(world.survivor[pcSurvivor.following].colRect.X,
                            world.survivor[pcSurvivor.following].colRect.Y + 16, 32, 32), new Rectangle(0, 32, 32, 32), new Color(255, 255, 255, 200));
                }
            }

            for (int s = 0; s < world.squad.Length; s++) //for the other party members
            {


                // Negative squad entries are skipped, as is the pc survivor, and the selected
                // survivor is skipped while its own move command is being drawn above.
                if (world.squad[s] >= 0 && (!defCom.isClicked || world.squad[s] != world.selectedSurvivor) && world.squad[s] != world.pcSurvivor)
                {
                    if (world.survivor[world.squad[s]].following != -1) //Show what they're doing
                        spriteBatch.Draw(commandSymbols, new Rectangle(world.survivor[world.survivor[world.squad[s]].following].colRect.X + 4,
                            world.survivor[world.survivor[world.squad[s]].following].colRect.Y + 20, 24, 24), new Rectangle(0, 32, 32, 32), new Color(255, 255, 255, 200));

                    else //if not following
                    {
                        Vector2 vector = new Vector2(world.survivor[world.squad[s]].destination.X + 16 - (world.survivor[world.squad[s]].colRect.X + 16), world.survivor[world.squad[s]].destination.Y + 16 - (world.survivor[world.squad[s]].colRect.Y + 16));
                        vector.Normalize();
                        float ang = (float)Math.Atan2(vector.Y, vector.X);
                        int len = (int)Math.Sqrt(((world.survivor[world.squad[s]].colRect.X + 16 - (world.survivor[world.squad[s]].destination.X + 16)) * (world.survivor[world.squad[s]].colRect.X + 16 - (world.survivor[world.squad[s]].destination.X + 16)))
                            + ((world.survivor[world.squad[s]].colRect.Y + 16 - (world.survivor[world.squad[s]].destination.Y + 16)) * (world.survivor[world.squad[s]].colRect.Y + 16 - (world.survivor[world.squad[s]].destination.Y + 16))));
                        // Line and marker are hidden once the survivor is within 20 pixels, so a
                        // survivor 15 pixels away shows nothing.
                        if (len > 20) //draw their destination marker
                        {
                            spriteBatch.Draw(pixel, new Rectangle(world.survivor[world.squad[s]].colRect.X + 16,world.survivor[world.squad[s]].colRect.Y + 16,
                                len, 2), null, Color.LimeGreen, ang, Vector2.Zero, SpriteEffects.None, 0);
                            spriteBatch.Draw(defMarkerTexture, world.survivor[world.squad[s]].destination, new Color(255, 255, 255, 200));
                        }
                    }

                }
            }

            // Green marker goes on the selected survivor, or on the highlighted survivor if the
            // highlight branch reassigned pcSurvivor.
            spriteBatch.Draw(marker, new Rectangle(pcSurvivor.colRect.X + 8, pcSurvivor.colRect.Y - 12, 16, 16), new Color(0, 255, 0, 255));

            pcSurvivor = world.survivor[world.pcSurvivor];
            // Drawn after the green marker, so red covers green when both land on the same
            // survivor.
            spriteBatch.Draw(marker, new Rectangle(pcSurvivor.colRect.X + 8, pcSurvivor.colRect.Y - 12, 16, 16), new Color(255, 0, 0, 255));
        }

        void DrawBuiMenu()
        {
            if (showBuiMenu)
            {
                spriteBatch.Draw(pixel, buiMenuRect, null, new Color(79, 124, 51, 200));//draw main background

                // Exit button sits 21 pixels in from the menu's right edge and 4 pixels down from
                // its top.
                spriteBatch.Draw(menuExit, new Rectangle(buiMenuRect.X + buiMenuRect.Width - 21, buiMenuRect.Y + 4, 16, 16), Color.White);//exit button
                // The cast to float comes before the division so the HP ratio is not integer
                // division, for example 30 of 40 HP gives 0.75.
                float dashHP = (float)world.divider[(int)DivSelected.X, (int)DivSelected.Y].HP / world.divider[(int)DivSelected.X, (int)DivSelected.Y].maxHP;

                spriteBatch.Draw(pixel, new Rectangle(buiMenuRect.X + 10, buiMenuRect.Y + 24, buiMenuRect.Width - 20, 10), null, Color.Black);; 
                // Fill is inset one pixel inside the black frame and scaled by the ratio, so a
                // 200-pixel-wide menu at 0.75 gives a 133-pixel bar.
                spriteBatch.Draw(pixel, new Rectangle(buiMenuRect.X + 11, buiMenuRect.Y + 25, (int)(dashHP * (buiMenuRect.Width - 22)), 8), null, Color.LimeGreen); 
            }

        }
    }
}
