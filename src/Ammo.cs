/*
 * Builds ammunition items. The parameterless form marks the item as ItemType.None. The gun-type
 * form first fills in per-gun values for Pistol, ARifle, Shotgun or Sniper: an icon cell from a
 * single row of 32-pixel cells, a name, a tooltip size, a chance and an item ID. It then tags the
 * item as Ammo.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Garsato
{
    public class Ammo : Item
    {
        public World.GunType gunType;

        public Ammo()
        {
            itemType = World.ItemType.None;
        }
        public Ammo(World.GunType t)
        {
            gunType = t;
            if (gunType == World.GunType.Pistol)
            {
                // Icons sit in one row at X = 32 × itemID, so Sniper (itemID 3) reads the cell at
                // X = 96.
                iconFrame = new Rectangle(0, 0, 32, 32);
                name = "Pistol Ammo";
                tt = "";
                ttSize = new Vector2(100, 25);
                chance = 75;
                itemID = 0;
            }
            else if (gunType == World.GunType.ARifle)
            {
                iconFrame = new Rectangle(32, 0, 32, 32);
                name = "Rifle Ammo";
                tt = "";
                ttSize = new Vector2(100, 25);
                chance = 75;
                itemID = 1;
            }
            else if (gunType == World.GunType.Shotgun)
            {
                iconFrame = new Rectangle(64, 0, 32, 32);
                name = "Shotgun Ammo";
                tt = "";
                ttSize = new Vector2(110, 25);
                chance = 50;
                itemID = 2;
            }
            else if (gunType == World.GunType.Sniper)
            {
                iconFrame = new Rectangle(96, 0, 32, 32);
                name = "Sniper Ammo";
                tt = "";
                ttSize = new Vector2(110, 25);
                chance = 50;
                itemID = 3;
            }

            // This runs after the branches, so a gun type matching none of them still yields an
            // Ammo item, but with none of the per-gun fields above set by this constructor.
            itemType = World.ItemType.Ammo;
        }
    }
}
