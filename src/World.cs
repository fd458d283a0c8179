/*
 * Builds the complete starting state of the game world in the constructor of this partial class.
 * It allocates fixed-size pools for entities and effects, and fills the weapon, ammo and health
 * definition tables. It starts the audio and lays out a 500 by 50 cell grid whose bottom row is
 * the only ground. It then places buildings left to right with a single safe house in the middle
 * band, and spawns the player and one companion there. Order matters: definition tables must exist
 * before inventories use them, and spawnPoint must be set by the building loop before any survivor
 * is created.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Garsato
{
    [Serializable()]
    public partial class World
    {
        #region Constructor

        /// <summary>
        /// Field initializers such as rand, squad and sharedItems run before this body, so they can
        /// be used freely below.
        /// </summary>
        public World()
        {
            // Grid arrays are indexed [column, row], so x runs up to worldWidth and y up to
            // worldHeight.
            cell = new Cell[worldWidth, worldHeight];
            divider = new Divider[worldWidth, worldHeight];
            building = new Building[100];
            bullet = new Bullet[100];
            particle = new Particle[1000];
            item = new Item[1000];
            container = new Container[100];
            prop = new Prop[100];

            // The definition tables are filled here, before the inventories further down copy
            // entries from them.
            gun = new Gun[100];
            CreateGuns();
            melee = new Melee[10];
            CreateMeleeWeapons();
            ammo = new Ammo[4];
            CreateAmmo();
            health = new HealthItem[4];
            CreateHealthItems();

            // The content paths are relative and resolve against the working directory at runtime.
            audioEngine = new AudioEngine("Content\\ZombieGameAudio.xgs");
            soundBank = new SoundBank(audioEngine, "Content\\Sound Bank.xsb");
            waveBank = new WaveBank(audioEngine, "Content\\Wave Bank.xwb");

            // The engine is updated once before the first cue is started.
            audioEngine.Update();
            soundBank.PlayCue("FirstTrack");

            survivor = new Survivor[100];
            zombie = new Zombie[200];

            // begin creating the cells
            for (int x = 0; x < worldWidth; x++)
            {
                for (int y = 0; y < worldHeight; y++)
                {
                    // Cells take pixel coordinates, so cell[3, 49] sits at (384, 6272) with
                    // cellSize 128.
                    cell[x, y] = new Cell((x) * cellSize, (y) * cellSize);
                    // Row 49 is worldHeight - 1, the bottom row, which is the only row turned into
                    // ground.
                    if (y == 49)
                    {
                        cell[x, y].Change(CellType.Ground, Material.Ground);
                        if (rand.Next(0, 2) == 0)
                            cell[x, y].insideFrame = new Rectangle(cellSize, 0, cellSize, cellSize);
                        else
                            cell[x, y].insideFrame = new Rectangle(384, 384, cellSize, cellSize);
                    }
                    // Dividers take cell indices rather than pixels, unlike cells.
                    divider[x, y] = new Divider(x, y, Material.None);
                }
            }
            for (int i = 0; i < survivor.Length; i++)
                survivor[i] = new Survivor();
            for (int i = 0; i < zombie.Length; i++)
                zombie[i] = new Zombie();
            for (int i = 0; i < item.Length; i++) // main item db
                item[i] = new Item();
            for (int i = 0; i < container.Length; i++)
                container[i] = new Container();
            for (int i = 0; i < prop.Length; i++)
                prop[i] = new Prop();

            for (int i = 0; i < particle.Length; i++)
                particle[i] = new Particle();

            for (int i = 0; i < building.Length; i++)
                building[i].part = new List<Vector2>();
            // A value of -1 marks an empty squad slot; the slots for the player and the companion
            // are filled further down.
            for (int i = 0; i < squad.Length; i++)
                squad[i] = -1;
            for (int i = 0; i < sharedItems.Length; i++)
                sharedItems[i] = new Item();

            int buildX = 5;
            // Concrete walls at columns 1 and 499 close off both ends of the ground row.
            divider[1, 49] = new Wall(1, 49, Material.Concrete);
            divider[499, 49] = new Wall(499, 49, Material.Concrete);
            cell[0, 49].insideFrame = new Rectangle(cellSize, cellSize, cellSize, cellSize);
            cell[499, 49].insideFrame = new Rectangle(cellSize, cellSize, cellSize, cellSize);
            bool isSurvHouse = false;
            // Building indices start at 2, and CreateBuilding's return value becomes the next x,
            // so each building is placed after the previous one's returned x plus a random gap.
            for (int i = 2; i < 100; i++)
            {
                // worldWidth / 3 is 166 in integer division, so columns below 166 and above 334
                // get offices, and the band between them gets houses.
                if (buildX < (worldWidth / 3))
                    buildX = CreateBuilding(buildX + rand.Next(2, 10), i, BuildingTheme.Office);
                else if (buildX > 334)
                    buildX = CreateBuilding(buildX + rand.Next(2, 10), i, BuildingTheme.Office);
                else if (buildX >= 250 && !isSurvHouse)
                {
                    // Ten extra columns are skipped before the safe house and again after it; for
                    // example, buildX 260 becomes 270 before the random gap of 2 to 9 is added.
                    buildX += 10;
                    buildX = CreateBuilding(buildX + rand.Next(2, 10), i, BuildingTheme.SafeHouse);
                    // The spawn point is the horizontal centre of building i in pixels, on the
                    // ground row; for example, O = 300 and W = 6 give x = 303 * 128 = 38784.
                    this.spawnPoint = new Vector2((building[i].O + building[i].W / 2) * cellSize, 49 * cellSize);

                    buildX += 10;

                    isSurvHouse = true;
                }
                else
                    buildX = CreateBuilding(buildX + rand.Next(2, 15), i, BuildingTheme.House);
            }

            // Item bar
            this.sharedItems[0] = new Item(ammo[0], 250);
            // Actual player
            survivor[0] = new Player((int)spawnPoint.X, (int)spawnPoint.Y);
            // The last two inventory slots hold the gun and the melee weapon; slots 9 and 11 hold
            // a spare melee weapon and pistol ammo.
            survivor[0].inv[survivor[0].inv.Length - 2] = new Item(gun[0], 1);
            survivor[0].inv[survivor[0].inv.Length - 1] = new Item(melee[1], 1);
            survivor[0].inv[9] = new Item(melee[3], 1);
            survivor[0].inv[11] = new Item(ammo[0], 10);
            // SetWeapons is called after the inventory is filled, so it sees the items placed
            // above.
            this.SetWeapons(survivor[0]);
            survivor[0].rescued = true;
            // The player takes squad position 4, which leaves the lower positions for companions.
            survivor[0].squadPosition = 4;
            survivor[0].inFormation = true;
            this.squad[0] = 0;
            // The loop runs only for i = 1, creating one companion 10 pixels to the right of the
            // spawn point.
            for (int i = 1; i <= 1; i++)
            {
                //  PCs
                survivor[i] = new Survivor((int)spawnPoint.X + i * 10, (int)spawnPoint.Y, rand.Next(0, 5), rand.Next(0, 5), rand.Next(0, 2));

                survivor[i].inv[survivor[i].inv.Length - 2] = new Item(gun[0], 1);
                survivor[i].inv[survivor[i].inv.Length - 1] = new Item(melee[1], 1);
                survivor[i].inv[7] = new Item(ammo[0], 10);
                this.SetWeapons(survivor[i]);
                // The check keeps squad[i] within the five-slot array; the companion gets squad
                // position i - 1, which is 0.
                if (i < this.squad.Length)
                {
                    survivor[i].rescued = true;
                    survivor[i].squadPosition = i - 1;
                    this.squad[i] = i;
                    survivor[i].inFormation = true;
                }
                // spawnSurvivor is called once per loop pass, after the companion is set up.
                spawnSurvivor();
            }
        }
        #endregion

        #region Item definitions

        /// <summary>
        /// Every slot first gets a default Gun, so the 92 slots from 8 to 99 that are not defined
        /// below still hold objects rather than null.
        /// </summary>
        public void CreateGuns()
        {

            // create all of the guns
            for (int i = 0; i < gun.Length; i++)
                gun[i] = new Gun();

            // In each definition below, the final argument equals the array index of that entry.
            gun[0] = new Gun("Basic Pistol", 5, 10, 4, 10, 0.01, 1, false, GunType.Pistol, new Rectangle(64, 0, 64, 64), 6, 0);
            gun[1] = new Gun("Basic Rifle", 5, 10, 4, 30, 0.05, 2, false, GunType.ARifle, new Rectangle(0, 0, 64, 64), 5, 1);
            gun[2] = new Gun("Basic Shotgun", 1, 9, 10, 2, 0.1, 1, false, GunType.Shotgun, new Rectangle(128, 0, 64, 64), 5, 2);
            gun[3] = new Gun("Basic Sniper Rifle", 2, 20, 2, 5, 0.001, 2, true, GunType.Sniper, new Rectangle(192, 0, 64, 64), 4, 3);

            gun[4] = new Gun("Forest Pistol", 5, 15, 4, 10, 0.01, 1, false, GunType.Pistol, new Rectangle(64, 128, 64, 64), 5, 4);
            gun[5] = new Gun("Forest Rifle", 10, 10, 2, 50, 0.05, 2, false, GunType.ARifle, new Rectangle(0, 128, 64, 64), 4, 5);
            gun[6] = new Gun("Forest Shotgun", 2, 6, 10, 2, 0.1, 1, false, GunType.Shotgun, new Rectangle(128, 128, 64, 64), 4, 6);
            gun[7] = new Gun("Forest Sniper Rifle", 5, 20, 2, 5, 0.001, 2, true, GunType.Sniper, new Rectangle(192, 128, 64, 64), 3, 7);
        }
        /// <summary>
        /// Same pattern as the guns: ten default slots, of which only indices 0 to 3 are replaced
        /// with real weapons.
        /// </summary>
        public void CreateMeleeWeapons()
        {
            // create all of the melees
            for (int i = 0; i < melee.Length; i++)
                melee[i] = new Melee();

            melee[0] = new Melee("Baseball Bat", 25, 0.2f, 0.6f, 10, new Rectangle(0, 0, 32, 64), new Rectangle(0, 0, 64, 64), 10, 0);
            melee[1] = new Melee("Axe", 25, 0.2f, 0.4f, 5, new Rectangle(0, 0, 32, 64), new Rectangle(64, 0, 64, 64), 10, 1);
            melee[2] = new Melee("Golf Club", 25, 0.15f, 0.2f, 2, new Rectangle(0, 0, 32, 64), new Rectangle(128, 0, 64, 64), 10, 2);
            melee[3] = new Melee("Hammer", 25, 0.2f, 0.2f, 2, new Rectangle(0, 0, 32, 64), new Rectangle(192, 0, 64, 64), 10, 3);
        }
        /// <summary>
        /// The table holds one ammo type per GunType, in the order Pistol, ARifle, Shotgun, Sniper;
        /// the default loop is fully overwritten because the array length is 4.
        /// </summary>
        public void CreateAmmo()
        {
            // create all of the ammos
            for (int i = 0; i < ammo.Length; i++)
                ammo[i] = new Ammo();
            ammo[0] = new Ammo(GunType.Pistol);
            ammo[1] = new Ammo(GunType.ARifle);
            ammo[2] = new Ammo(GunType.Shotgun);
            ammo[3] = new Ammo(GunType.Sniper);
        }
        /// <summary>
        /// Four health items are created with the arguments 1 to 4, and each replaces the default
        /// object placed in its slot just before.
        /// </summary>
        public void CreateHealthItems()
        {
            for (int i = 0; i < this.health.Length; i++)
                health[i] = new HealthItem();
            health[0] = new HealthItem(1);
            health[1] = new HealthItem(2);
            health[2] = new HealthItem(3);
            health[3] = new HealthItem(4);
        }
        #endregion

        public const float Friction = 0.5f;
        public const float Gravity = 0.5f;
        /// <summary>
        /// Pixel positions are cell indices times cellSize, so the world spans 64000 by 6400
        /// pixels.
        /// </summary>
        public const int cellSize = 128;
        public const int worldWidth = 500;
        public const int worldHeight = 50;
        AudioListener audioListener = new AudioListener();
        AudioEmitter audioEmitter = new AudioEmitter();

        public bool isActive = false;

        AudioEngine audioEngine;
        SoundBank soundBank;
        WaveBank waveBank;
        WaveBank musicBank;
        // to change volume, cue music and use apply3D
        Cue baseCue;
        public float SFX_Volume = 100;
        public float Music_Volume = 30;

        public Cell[,] cell;
        public Divider[,] divider;
        public TimeSpan elapsedTOD = TimeSpan.FromSeconds(1);
        /// <summary>
        /// The clock starts at hour 12, which matches the initial "PM" value of daytime.
        /// </summary>
        public TimeSpan inGameTime = TimeSpan.FromHours(12);
        public int days = 0;
        public int hours = 0, minutes = 0;
        public string daytime = "PM";
        public float timeSpeed = 1.0f;
        public Color darkness = new Color(0, 0, 0, 0);
        public Color transitionDarkness = new Color(0, 0, 0, 0);
        public TimeSpan sleepTime = TimeSpan.Zero;
        public bool slept = false;
        public string systemMessage = "";
        public TimeSpan smDispTime = TimeSpan.Zero;
        public Color smColor = new Color(255, 255, 255, 0);

        public Survivor[] survivor;
        public Zombie[] zombie;
        public Item[] item;
        public Container[] container;
        public Prop[] prop;
        public Particle[] particle;
        public bool survHighlight;
        /// <summary>
        /// This value is kept only if the building loop never creates a safe house.
        /// </summary>
        public Vector2 spawnPoint = new Vector2(5.0f, 1.0f);

        public int zombieCount = 0;
        public Item[] sharedItems = new Item[5];
        public int oldestItem = 0, oldestCont = 0, oldestProp = 0;
        public int particleCount = 0;
        public int pcSurvivor = 0;
        public int selectedSurvivor = 0;
        public int highlightedSurvivor = 0;
        public bool pControl = true;
        public int survivorsAlive = 0;
        public Vector2 highlightDivider = Vector2.Zero;
        public int highlightContainer = -1;
        public int highlightProp = -1;
        public Color hlObjCol = new Color(100, 100, 100, 150);
        /// <summary>
        /// squad holds survivor indices, with five slots that are initialised to -1 in the
        /// constructor.
        /// </summary>
        public int[] squad = new int[5];
        private Vector2 squadOrigin = Vector2.Zero;
        public Ray ray;
        public Rectangle rayBounds;

        public Rectangle visionRange = new Rectangle(0, 0, 1000, 1000);

        /// <summary>
        /// This shared generator drives the ground frames, the building gaps and the companion's
        /// random constructor arguments.
        /// </summary>
        Random rand = new Random();
        
        public int zombiesPerSpawn = 0;
        public int maxZombiesPerSpawn = 0;
        public int zAlive = 0;
        public int zKills = 0;
        public TimeSpan zSpawnTime = TimeSpan.FromSeconds(120);

        public Building[] building;
        public Bullet[] bullet;
        private Gun[] gun;
        private Melee[] melee;
        public Ammo[] ammo;
        public HealthItem[] health;

        public Rectangle screenBounds;
    }
}
