/*
 * Extends Item with firearm stats: fire rate, damage, knockback, clip, accuracy, reload time,
 * laser sight and gun type. The stat constructor and the copy constructor both mark the item as a
 * Gun with quantity 1 and an empty clip, and both build a multi-line tooltip from the stats. The
 * blank constructor marks the item None.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;

namespace Garsato
{
    //Derived from item class to create gunitem class
    public class Gun : Item
    {
        public double fireRate;
        public int damage;

        public int knockback;

        public bool laserSight;

        public int clip;
        public int clipSize;

        public double accuracy;

        public World.GunType gunType;

        public double reloadSpeed;

        //Blank Gun
        public Gun()
        {
            itemType = World.ItemType.None;
        }

        //User Definable Gun
        public Gun(string nam, double rate, int dam, int kb, int clipS, double acc, double rel, bool ls, World.GunType type, Rectangle icon, double rar, int id)
        {
            // Item's parameterless constructor runs before this body, so pos keeps its 64x64 size
            // and timeAlive stays zero, unlike Item's other constructors, which use 48x48 and
            // minus 0.1 seconds.
            gunType = type;

            iconFrame = icon;

            fireRate = rate;

            damage = dam;

            knockback = kb;

            laserSight = ls;

            clip = 0;
            clipSize = clipS;

            accuracy = acc;

            reloadSpeed = rel;

            itemID = id;

            name = nam;

            // Concatenation prints the enum name of gunType and each number in its default format,
            // one stat per CRLF-separated line.
            tt = " Type: " + gunType + "\r\n Damage: " + damage + "\r\n Fire Rate: " + fireRate + "/s" + "\r\n Clip Size: " + clipSize + "\r\n Accuracy: " + accuracy + "\r\n Reload Speed: " + reloadSpeed + "s";
            ttSize = new Vector2(150, 120);

            itemType = World.ItemType.Gun;

            chance = rar;
            quantity = 1;
        }

        //Copy Constructor
        public Gun(Gun gun)
        {
            gunType = gun.gunType;

            iconFrame = gun.iconFrame;

            fireRate = gun.fireRate;

            damage = gun.damage;

            knockback = gun.knockback;

            laserSight = gun.laserSight;

            // The clip is reset rather than copied, so a copy of a loaded gun starts with no
            // rounds.
            clip = 0;
            clipSize = gun.clipSize;

            accuracy = gun.accuracy;

            reloadSpeed = gun.reloadSpeed;

            itemID = gun.itemID;

            name = gun.name;

            tt = " Type: " + gunType + "\r\n Damage: " + damage + "\r\n Fire Rate: " + fireRate + "/s" + "\r\n Clip Size: " + clipSize + "\r\n Accuracy: " + accuracy + "\r\n Reload Speed: " + reloadSpeed + "s";
            ttSize = new Vector2(150, 120);

            itemType = World.ItemType.Gun;

            chance = gun.chance;
            quantity = 1;
        }
    }
}
