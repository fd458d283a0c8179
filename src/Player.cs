/*
 * Creates the player's survivor at a pixel position with a 32×64 collision box and no gun, and
 * fills every inventory slot with an empty Item.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace Garsato
{
    public class Player : Survivor
    {
        public Player()
        {

        }
        public Player(int x, int y)
        {
            
            charType = World.CharType.Player;
            colRect = new Rectangle(x, y, 32, 64);
            pos = new Vector2(x, y);
            destination = new Vector2(colRect.X, colRect.Y);
            gun = null; 
            // The implicit base Survivor() constructor runs first and sets isAlive to false; this
            // line overrides it.
            isAlive = true;
            for(int i = 0; i < inv.Count(); i++)
            {
                inv[i] = new Item();
            }
        }
    }
}
