/*
 * Holds a melee weapon's stats as an Item. The full constructor takes name, damage, attack
 * duration, swing rate, knockback, hit box, icon, chance and ID. The copy constructor duplicates
 * another weapon's fields with quantity reset to one. offset is moved by Survivor.Animate during
 * and outside a swing.
 */
using Microsoft.Xna.Framework;

namespace Garsato
{
    public class Melee : Item
    {
        public float attackTime;
        public float swingRate;
        public int damage;
        public int knockback;
        public Rectangle hitBox;
        /// <summary>
        /// Each instance gets its own zero offset, and the copy constructor doesn't copy it.
        /// </summary>
        public Vector2 offset = new Vector2(0, 0);

        public Melee()
        {
            itemType = World.ItemType.None;
        }
        public Melee(string nam, int dam, float atSp, float atRt, int kb, Rectangle hb, Rectangle icon, int rar, int id)
        {
            name = nam;
            itemType = World.ItemType.Melee;
            iconFrame = icon;
            chance = rar;
            itemID = id;
            quantity = 1;
            damage = dam;
            // attackTime is the swing length in seconds; Survivor.Animate divides the elapsed
            // meleeTime by it to get swing progress.
            attackTime = atSp;
            swingRate = atRt;
            knockback = kb;
            hitBox = hb;
            tt = "Melee Weapon";
            ttSize = new Vector2(150, 40);
        }
        public Melee(Melee mel)
        {
            name = mel.name;
            itemType = World.ItemType.Melee;
            iconFrame = mel.iconFrame;
            chance = mel.chance;
            itemID = mel.itemID;
            quantity = 1;
            damage = mel.damage;
            attackTime = mel.attackTime;
            swingRate = mel.swingRate;
            knockback = mel.knockback;
            hitBox = mel.hitBox;
            tt = mel.tt;
            ttSize = mel.ttSize;

        }
    }
}
