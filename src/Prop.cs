/*
 * Defines furniture placed in buildings: Prop for fixed pieces, and Container, which adds an item
 * array, for pieces that hold items. The typed constructors choose hard-coded stats by prop type
 * in a switch: a 128x128 rectangle at the given position, an identical collision rectangle, a
 * frame in a sprite sheet, the building theme, the material and hit points. The parameterless
 * constructors build zero-size placeholders with isAlive false. Container fills each slot with a
 * blank Item of type None, and CheckContents recomputes isEmpty by scanning the slots.
 */
using System;

using Microsoft.Xna.Framework;

namespace Garsato
{
    public class Prop
    {
        //Holds static data for a prop
        public Rectangle pos;
        public Rectangle colRect;
        public Rectangle spriteFrame;
        public World.PropType pType;
        public World.BuildingTheme bType;
        public World.Material mat;
        public int HP;
        public bool isAlive;
        /// <summary>
        /// timeAlive starts at zero for every prop, whereas most Item constructors start it at
        /// minus 0.1 seconds.
        /// </summary>
        public TimeSpan timeAlive = TimeSpan.Zero;

        //neutral prop
        public Prop()
        {
            // Zero-size rectangles and isAlive false make a placeholder; every handled type in the
            // typed constructors sets isAlive true instead.
            pos = new Rectangle(0, 0, 0, 0);
            colRect = pos;
            spriteFrame = pos;

            HP = 0;

            isAlive = false;
        }

        //indoor prop(pass in prop type and position)
        public Prop(World.PropType pt, Vector2 position)
        {
            // Each case sets pos to 128x128 at the given position (coordinates truncated to int),
            // makes colRect identical and picks a 128x128 sprite frame. House pieces get 100 HP
            // and Office pieces 200, and every piece here is Wood. An unhandled type leaves every
            // field at its default, with isAlive false and pType at the enum's zero value.
            switch (pt)
            {
                //House Props
                case World.PropType.Couch:
                    pos = new Rectangle((int)position.X, (int)position.Y, 128, 128);
                    colRect = new Rectangle(pos.X, pos.Y, 128, 128);
                    spriteFrame = new Rectangle(0, 0, 128, 128);
                    pType = pt;
                    bType = World.BuildingTheme.House;
                    mat = World.Material.Wood;
                    HP = 100;
                    isAlive = true;
                    break;
                case World.PropType.Bed:
                    pos = new Rectangle((int)position.X, (int)position.Y, 128, 128);
                    colRect = new Rectangle(pos.X, pos.Y, 128, 128);
                    spriteFrame = new Rectangle(0, 128, 128, 128);
                    pType = pt;
                    bType = World.BuildingTheme.House;
                    mat = World.Material.Wood;
                    HP = 100;
                    isAlive = true;
                    break;
                case World.PropType.DiningTable:
                    pos = new Rectangle((int)position.X, (int)position.Y, 128, 128);
                    colRect = new Rectangle(pos.X, pos.Y, 128, 128);
                    spriteFrame = new Rectangle(128, 128, 128, 128);
                    pType = pt;
                    bType = World.BuildingTheme.House;
                    mat = World.Material.Wood;
                    HP = 100;
                    isAlive = true;
                    break;
                case World.PropType.Fridge:
                    pos = new Rectangle((int)position.X, (int)position.Y, 128, 128);
                    colRect = new Rectangle(pos.X, pos.Y, 128, 128);
                    spriteFrame = new Rectangle(256, 128, 128, 128);
                    pType = pt;
                    bType = World.BuildingTheme.House;
                    mat = World.Material.Wood;
                    HP = 100;
                    isAlive = true;
                    break;
                case World.PropType.TV:
                    pos = new Rectangle((int)position.X, (int)position.Y, 128, 128);
                    colRect = new Rectangle(pos.X, pos.Y, 128, 128);
                    spriteFrame = new Rectangle(384, 128, 128, 128);
                    pType = pt;
                    bType = World.BuildingTheme.House;
                    mat = World.Material.Wood;
                    HP = 100;
                    isAlive = true;
                    break;

                //Office Props
                case World.PropType.Toilet:
                    pos = new Rectangle((int)position.X, (int)position.Y, 128, 128);
                    colRect = new Rectangle(pos.X, pos.Y, 128, 128);
                    spriteFrame = new Rectangle(256, 0, 128, 128);
                    pType = pt;
                    bType = World.BuildingTheme.Office;
                    mat = World.Material.Wood;
                    HP = 200;
                    isAlive = true;
                    break;
                case World.PropType.Sink:
                    pos = new Rectangle((int)position.X, (int)position.Y, 128, 128);
                    colRect = new Rectangle(pos.X, pos.Y, 128, 128);
                    spriteFrame = new Rectangle(384, 0, 128, 128);
                    pType = pt;
                    bType = World.BuildingTheme.Office;
                    mat = World.Material.Wood;
                    HP = 200;
                    isAlive = true;
                    break;
                case World.PropType.WaterCooler:
                    pos = new Rectangle((int)position.X, (int)position.Y, 128, 128);
                    colRect = new Rectangle(pos.X, pos.Y, 128, 128);
                    spriteFrame = new Rectangle(0, 0, 128, 128);
                    pType = pt;
                    bType = World.BuildingTheme.Office;
                    mat = World.Material.Wood;
                    HP = 200;
                    isAlive = true;
                    break;
            }
        }
    }
    /// <summary>
    /// Adds an item array to Prop. Each slot is filled with a blank Item, so a handled container
    /// never holds a null slot and starts out empty.
    /// </summary>
    public class Container : Prop
    {
        //Contains container specific data
        public bool isEmpty = true;

        public Item[] inv;

        //neutral container
        public Container()
        {
            // These repeat what Prop's parameterless constructor has already set. inv gets a
            // single blank slot, so CheckContents can run on a placeholder and returns true.
            pos = new Rectangle(0, 0, 0, 0);
            colRect = pos;
            spriteFrame = pos;

            HP = 0;

            isEmpty = true;

            isAlive = false;

            inv = new Item[1];

            for (int i = 0; i < inv.Length; i++)
            {
                inv[i] = new Item();
            }
        }

        //passing into indoor container
        public Container(World.PropType pt, Vector2 position)
        {
            // Prop's parameterless constructor runs first, so a type not handled here keeps
            // zero-size rectangles, isAlive false and a null inv.
            switch (pt)
            {
                //House Props
                case World.PropType.Boxes:

                    // Boxes take Ground as their material, 100 HP and three slots.
                    pos = new Rectangle((int)position.X, (int)position.Y, 128, 128);
                    colRect = new Rectangle(pos.X, pos.Y, 128, 128);
                    spriteFrame = new Rectangle(0, 0, 128, 128);
                    pType = pt;
                    bType = World.BuildingTheme.House;
                    mat = World.Material.Ground;
                    HP = 100;
                    isAlive = true;

                    inv = new Item[3];

                    for (int i = 0; i < inv.Length; i++)
                    {
                        inv[i] = new Item();
                    }

                    break;

                // Dresser is the only type with five slots; like every container type except
                // Boxes, it has 200 HP.
                case World.PropType.Dresser:

                    pos = new Rectangle((int)position.X, (int)position.Y, 128, 128);
                    colRect = new Rectangle(pos.X, pos.Y, 128, 128);
                    spriteFrame = new Rectangle(256, 0, 128, 128);
                    pType = pt;
                    bType = World.BuildingTheme.House;
                    mat = World.Material.Wood;
                    HP = 200;
                    isAlive = true;

                    inv = new Item[5];

                    for (int i = 0; i < inv.Length; i++)
                    {
                        inv[i] = new Item();
                    }
                    break;

                case World.PropType.MedCabinet:

                    pos = new Rectangle((int)position.X, (int)position.Y, 128, 128);
                    colRect = new Rectangle(pos.X, pos.Y, 128, 128);
                    spriteFrame = new Rectangle(0, 256, 128, 128);
                    pType = pt;
                    bType = World.BuildingTheme.House;
                    mat = World.Material.Metal;
                    HP = 200;
                    isAlive = true;

                    inv = new Item[3];

                    for (int i = 0; i < inv.Length; i++)
                    {
                        inv[i] = new Item();
                    }
                    break;

                //Office Props
                case World.PropType.FilingCabinet:

                    pos = new Rectangle((int)position.X, (int)position.Y, 128, 128);
                    colRect = new Rectangle(pos.X, pos.Y, 128, 128);
                    spriteFrame = new Rectangle(0, 0, 128, 128);
                    pType = pt;
                    bType = World.BuildingTheme.Office;
                    mat = World.Material.Metal;
                    HP = 200;
                    isAlive = true;

                    inv = new Item[3];

                    for (int i = 0; i < inv.Length; i++)
                    {
                        inv[i] = new Item();
                    }
                    break;

                case World.PropType.Desk:

                    pos = new Rectangle((int)position.X, (int)position.Y, 128, 128);
                    colRect = new Rectangle(pos.X, pos.Y, 128, 128);
                    spriteFrame = new Rectangle(256, 0, 128, 128);
                    pType = pt;
                    bType = World.BuildingTheme.Office;
                    mat = World.Material.Metal;
                    HP = 200;
                    isAlive = true;

                    inv = new Item[3];

                    for (int i = 0; i < inv.Length; i++)
                    {
                        inv[i] = new Item();
                    }
                    break;

                case World.PropType.FirstAid:

                    pos = new Rectangle((int)position.X, (int)position.Y, 128, 128);
                    colRect = new Rectangle(pos.X, pos.Y, 128, 128);
                    spriteFrame = new Rectangle(0, 128, 128, 128);
                    pType = pt;
                    bType = World.BuildingTheme.Office;
                    mat = World.Material.Metal;
                    HP = 200;
                    isAlive = true;

                    inv = new Item[3];

                    for (int i = 0; i < inv.Length; i++)
                    {
                        inv[i] = new Item();
                    }
                    break;
            }
        }

        //checks if the container is empty
        public bool CheckContents()
        {
            // isEmpty is reset before the scan, so a container emptied since the last check
            // reports true. The loop checks every slot without stopping early, and the result is
            // both stored and returned.
            isEmpty = true;

            for (int i = 0; i < inv.Length; i++)
            {
                // A slot counts as filled when its item's type is anything other than None,
                // regardless of quantity. A slot holding a quantity-0 item of a real type still
                // makes the container non-empty.
                if (inv[i].itemType != World.ItemType.None)
                {
                    isEmpty = false;
                }
            }

            return isEmpty;
        }
    }
}
