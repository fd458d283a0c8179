/*
 * Draws the world's containers and props with SpriteBatch, choosing the house or office sheet from
 * each object's building theme, then redraws at most one highlighted object tinted with
 * world.hlObjCol. Order matters: containers go first, props are drawn over them, and the highlight
 * comes last so it sits on top of the plain copy. Objects whose isAlive is false are skipped, and
 * themes other than House and Office draw nothing. The spriteBatch calls rely on the caller having
 * already begun the batch.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Garsato
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Game1 : Game
    {
        /// <summary>
        /// Only reads world.container, world.prop and the two highlight indices; it changes no
        /// state.
        /// </summary>
        private void DrawProps()
        {
            for (int i = 0; i < world.container.Length; i++)
            {
                if (world.container[i].isAlive)
                {
                    switch (world.container[i].bType)
                    {
                        case World.BuildingTheme.House:
                            // An empty container uses the frame 128 pixels to the right in the
                            // same sheet, at the same size; for example, a frame at X 32 is read
                            // from X 160.
                            if (world.container[i].isEmpty)
                            {
                                spriteBatch.Draw(houseContainers, world.container[i].pos, new Rectangle(world.container[i].spriteFrame.X + 128, world.container[i].spriteFrame.Y, world.container[i].spriteFrame.Width, world.container[i].spriteFrame.Height), Color.White);
                            }
                            else
                            {
                                spriteBatch.Draw(houseContainers, world.container[i].pos, world.container[i].spriteFrame, Color.White);
                            }
                            break;
                        case World.BuildingTheme.Office:
                            if (world.container[i].isEmpty)
                            {
                                spriteBatch.Draw(officeContainers, world.container[i].pos, new Rectangle(world.container[i].spriteFrame.X + 128, world.container[i].spriteFrame.Y, world.container[i].spriteFrame.Width, world.container[i].spriteFrame.Height), Color.White);
                            }
                            else
                            {
                                spriteBatch.Draw(officeContainers, world.container[i].pos, world.container[i].spriteFrame, Color.White);
                            }
                            break;

                    }
                }
            }

            // Props are drawn after every container, so they overlap any container beneath them.
            for (int i = 0; i < world.prop.Length; i++)
            {
                if (world.prop[i].isAlive)
                {
                    switch (world.prop[i].bType)
                    {
                        case World.BuildingTheme.House:
                            spriteBatch.Draw(houseProps, world.prop[i].pos, world.prop[i].spriteFrame, Color.White);
                            break;

                        case World.BuildingTheme.Office:
                            spriteBatch.Draw(officeProps, world.prop[i].pos, world.prop[i].spriteFrame, Color.White);
                            break;
                    }
                }
            }

            // An index of -1 means nothing is highlighted. A highlighted container takes priority
            // over a highlighted prop, so both never show together. The index is used directly, so
            // it must lie within the array's range.
            if (world.highlightContainer != -1)
            {
                if (world.container[world.highlightContainer].isAlive)
                {
                    switch (world.container[world.highlightContainer].bType)
                    {
                        case World.BuildingTheme.House:
                            // Only filled containers get the tinted overlay; empty ones stay
                            // unhighlighted.
                            if (!world.container[world.highlightContainer].isEmpty)
                            {
                                // The tinted copy is drawn over the untinted one from the first
                                // loop, using the unshifted frame.
                                spriteBatch.Draw(houseContainers, world.container[world.highlightContainer].pos, world.container[world.highlightContainer].spriteFrame, world.hlObjCol);
                            }
                            break;
                        case World.BuildingTheme.Office:
                            if (!world.container[world.highlightContainer].isEmpty)
                            {
                                spriteBatch.Draw(officeContainers, world.container[world.highlightContainer].pos, world.container[world.highlightContainer].spriteFrame, world.hlObjCol);
                            }
                            break;

                    }
                }
            }
            else if (world.highlightProp != -1)
            {
                if (world.prop[world.highlightProp].isAlive)
                {
                    // Only beds show a highlight; any other prop type picked by highlightProp
                    // keeps its plain draw.
                    if (world.prop[world.highlightProp].pType == World.PropType.Bed)
                    {
                        switch (world.prop[world.highlightProp].bType)
                        {
                            case World.BuildingTheme.House:
                                spriteBatch.Draw(houseProps, world.prop[world.highlightProp].pos, world.prop[world.highlightProp].spriteFrame, world.hlObjCol);
                                break;

                            case World.BuildingTheme.Office:
                                spriteBatch.Draw(officeProps, world.prop[world.highlightProp].pos, world.prop[world.highlightProp].spriteFrame, world.hlObjCol);
                                break;
                        }
                    }
                }
            }
        }
    }
}
