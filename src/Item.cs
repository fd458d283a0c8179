/*
 * Models a pickup both as inventory data (type, id, name, tooltip, spawn chance, stack quantity)
 * and as a body that falls and bounces in the world. Move shifts pos by velocity and then adds
 * gravity. CheckCollision resolves the result against one divider, then one cell, then the world
 * floor, each time using an estimated previous position to tell which face was crossed. A landing
 * halves and reverses vertical speed, keeps 70% of sideways speed and sets stopped once both
 * components are under 3. HealthItem supplies fixed presets chosen by level.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;

namespace Garsato
{
    //Item class, holds static item data and overrides to increase object usage
    public class Item
    {
        //item identifier(health, armour, access code...)
        //position of the item
        //if its stopped(velocity is 0,0)
        //velocity of the object
        public World.ItemType itemType;
        public Rectangle pos;
        public bool stopped;
        public Vector2 velocity;

        //icon source frame
        public Rectangle iconFrame;

        //time alive(used to determine when de-spawn occurs)
        public TimeSpan timeAlive;

        //item name
        //item tooltip
        //item tooltip size
        //item spawn chance
        //item id(used to determine item type and effects)
        public string name = "";
        public string tt = "default";
        public Vector2 ttSize = new Vector2(100, 20);
        public double chance;
        public int itemID;

        //item quantity
        public int quantity = 1;

        //default item
        public Item()
        {
            itemType = World.ItemType.None;

            pos = new Rectangle(0, 0, 64, 64);
            iconFrame = pos;

            itemID = 0;
        }

        //full item spec, pass in stats to create unique item
        public Item(string nam, World.ItemType type, int id, Rectangle icon, string tte, Vector2 tts, double rare, int quant)
        {
            pos = new Rectangle(0, 0, 48, 48);
            itemType = type;
            itemID = id;
            quantity = quant;

            iconFrame = icon;

            // Starts at minus 0.1 seconds rather than zero; the two copying constructors do the
            // same, while the parameterless one leaves it at zero.
            timeAlive = TimeSpan.FromSeconds(-0.1);

            name = nam;
            tt = tte;
            ttSize = tts;
            chance = rare;
        }

        //copy an equal item
        public Item(Item it)
        {
            // The copy gets a fresh 48x48 rectangle at the origin and zero velocity instead of the
            // source's position and motion. stopped is cleared, so the copy falls again once
            // placed.
            pos = new Rectangle(0, 0, 48, 48);
            itemType = it.itemType;
            itemID = it.itemID;
            quantity = it.quantity;
            iconFrame = it.iconFrame;
            name = it.name;
            tt = it.tt;
            ttSize = it.ttSize;
            chance = it.chance;
            timeAlive = TimeSpan.FromSeconds(-0.1);
            stopped = false;
        }

        //pass an item and a quantity to create a new item(for item stacking)
        public Item(Item it, int quant)
        {
            // Same as the copy constructor except that quantity comes from quant, so a stack can
            // be split into items of chosen sizes.
            pos = new Rectangle(0, 0, 48, 48);
            itemType = it.itemType;
            itemID = it.itemID;
            quantity = quant;
            iconFrame = it.iconFrame;
            name = it.name;
            tt = it.tt;
            ttSize = it.ttSize;
            chance = it.chance;
            timeAlive = TimeSpan.FromSeconds(-0.1);
            stopped = false;
        }

        //move the item(adds velocity and gravity to position)
        public void Move()
        {
            // The casts truncate toward zero, so a velocity of (2.9, -1.6) moves 2 pixels right
            // and 1 up. A speed below 1 in magnitude produces no movement on that axis.
            pos.X += (int)velocity.X;
            pos.Y += (int)velocity.Y;

            // Gravity is added after moving, so it first affects position on the next call.
            velocity.Y += World.Gravity;
        }

        //checks to see if item collides with terrain
        public void CheckCollision(Cell cell, Divider div)
        {
            //setting prev pos(fixes collisions sometimes missing)
            Rectangle prevPos = pos;

            // The previous position is estimated by stepping back one velocity. Because Move has
            // already added gravity, the step back on Y includes that extra gravity.
            prevPos.X -= (int)velocity.X;
            prevPos.Y -= (int)velocity.Y;

            //if the divider exists
            if (div.divType != World.DivType.None)
            {
                //divider collision
                if (pos.Bottom > div.colRect.Top && pos.Top < div.colRect.Bottom)
                {
                    if (prevPos.Right <= div.colRect.Left && pos.Right > div.colRect.Left)
                    {
                        pos.X = div.colRect.X - pos.Width;
                        // The item is placed flush against the face and bounces back at half
                        // speed: moving right at 10 gives a velocity.X of -5.
                        velocity.X = -velocity.X * 0.5f;
                    }
                    else
                        if (prevPos.Left >= div.colRect.Right && pos.Left < div.colRect.Right)
                        {
                            pos.X = div.colRect.Right;
                            velocity.X = -velocity.X * 0.5f;
                        }
                }
                if (pos.Right > div.colRect.Left && pos.Left < div.colRect.Right)
                {
                    if (prevPos.Bottom <= div.colRect.Top && pos.Bottom > div.colRect.Top)
                    {
                        // Landing on top: with a falling speed of 4 and a sideways speed of 2,
                        // velocity becomes (1.4, -2). Both are under 3, so stopped is set; at a
                        // falling speed of 8, Y becomes -4 and the item keeps bouncing.
                        pos.Y = div.colRect.Top - pos.Height;
                        velocity.Y = -velocity.Y * 0.5f;
                        velocity.X *= 0.7f;

                        if (velocity.X < 3 && velocity.X > -3 && velocity.Y < 3 && velocity.Y > -3)
                        {
                            stopped = true;
                        }
                    }
                    else
                        if (prevPos.Top >= div.colRect.Bottom && pos.Top < div.colRect.Bottom)
                        {
                            pos.Y = div.colRect.Bottom;
                            // Hitting the underside reverses vertical speed in full instead of
                            // halving it, and it never sets stopped.
                            velocity.Y = -velocity.Y;
                            velocity.X *= 0.7f;
                        }
                }

                //divider handle collision
                Rectangle divHandle = new Rectangle(div.pos.X, div.pos.Y, 16, 32);
                if (pos.Bottom > divHandle.Top && pos.Top < divHandle.Bottom)
                {
                    if (prevPos.Right <= divHandle.Left && pos.Right > divHandle.Left)
                    {
                        pos.X = divHandle.X - pos.Width;
                        velocity.X = -velocity.X * 0.5f;
                    }
                    else
                        if (prevPos.Left >= divHandle.Right && pos.Left < divHandle.Right)
                        {
                            pos.X = divHandle.Right;
                            velocity.X = -velocity.X * 0.5f;
                        }
                }
                if (pos.Right > divHandle.Left && pos.Left < divHandle.Right)
                {
                    if (prevPos.Bottom <= divHandle.Top && pos.Bottom > divHandle.Top)
                    {
                        pos.Y = divHandle.Top - pos.Height;
                        velocity.Y = -velocity.Y * 0.5f;
                        velocity.X *= 0.7f;

                        if (velocity.X < 3 && velocity.X > -3 && velocity.Y < 3 && velocity.Y > -3)
                        {
                            stopped = true;
                        }
                    }
                    else
                        if (prevPos.Top >= divHandle.Bottom && pos.Top < divHandle.Bottom)
                        {
                            pos.Y = divHandle.Bottom;
                            velocity.Y = -velocity.Y;
                            velocity.X *= 0.7f;
                        }
                }
            }

            //if the cell is blocked
            if (cell.blocked)
            {
                //cell collisions
                if (pos.Right > cell.pos.Left && pos.Left < cell.pos.Right)
                {
                    // The landing line is 8 pixels above the cell's bottom edge, not at its top,
                    // so the item comes to rest with its bottom at cell.pos.Bottom - 8.
                    if (prevPos.Bottom <= cell.pos.Bottom - 8 && pos.Bottom > cell.pos.Bottom - 8)
                    {
                        pos.Y = cell.pos.Bottom - pos.Height - 8;
                        velocity.Y = -velocity.Y * 0.5f;
                        velocity.X *= 0.7f;

                        if (velocity.X < 3 && velocity.X > -3 && velocity.Y < 3 && velocity.Y > -3)
                        {
                            stopped = true;
                        }
                    }
                    else
                        if (prevPos.Top >= cell.pos.Bottom && pos.Top < cell.pos.Bottom)
                        {
                            pos.Y = cell.pos.Bottom;
                            velocity.Y = -velocity.Y;
                            velocity.X *= 0.7f;
                        }
                }
            }

            //world collision(bottom)
            if (pos.Y >= 6400 - pos.Height)
            {
                pos.Y = 6400 - pos.Height - 8;
                velocity.Y = -velocity.Y * 0.5f;
                velocity.X *= 0.7f;

                if (velocity.X < 3 && velocity.X > -3 && velocity.Y < 3 && velocity.Y > -3)
                {
                    stopped = true;
                }
            }
        }
    }

    //Health item class, inherited from item but for health items
    public class HealthItem : Item
    {
        public World.GunType gunType;

        //blank health item
        public HealthItem()
        {
            itemType = World.ItemType.None;
        }

        //passing in a level(lower = better)
        //same for weapons essentially sets stats
        public HealthItem(int level)
        {
            // Levels 1 to 4 select Bandage, Pills, Med-Kit and Syringe, with itemID equal to level
            // minus 1 and spawn chances of 50, 40, 20 and 10. Any other level keeps Item's
            // defaults (empty name, tooltip "default", itemID 0, 64x64 icon) but still becomes a
            // Health item.
            if (level == 1)
            {
                iconFrame = new Rectangle(0, 32, 32, 32);

                name = "Bandage";
                tt = "10 HP";
                ttSize = new Vector2(100, 50);

                chance = 50;

                itemID = 0;
            }
            else
                if (level == 2)
                {
                    iconFrame = new Rectangle(32, 32, 32, 32);
                    name = "Pills";
                    tt = "25 HP";
                    ttSize = new Vector2(100, 50);
                    chance = 40;

                    itemID = 1;
                }
                else
                    if (level == 3)
                    {
                        iconFrame = new Rectangle(64, 32, 32, 32);
                        name = "Med-Kit";
                        tt = "50 HP";
                        ttSize = new Vector2(100, 50);
                        chance = 20;

                        itemID = 2;
                    }
                    else
                        if (level == 4)
                        {
                            iconFrame = new Rectangle(96, 32, 32, 32);
                            name = "Syringe";
                            tt = "100 HP";
                            ttSize = new Vector2(100, 50);
                            chance = 10;

                            itemID = 3;
                        }

            itemType = World.ItemType.Health;
        }
    }
}
