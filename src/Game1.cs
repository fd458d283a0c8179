#region Using Statements

using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

#endregion

namespace Garsato
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;

        GraphicsDevice device;
        GraphicsAdapter adapter;
        Viewport viewport;
        Rectangle screenBounds;

        string versionNumber = "(Alpha 0_0_0_5)";
        bool devMode = false;
        bool leftPressed;
        bool rightPressed;
        int drawOffsetX;
        int drawOffsetY;

        TimeSpan elapsedTimeFPS = TimeSpan.Zero; //FPS stuff I suppose. I seem to remember doing something with this in the past...
        int frameCount = 0;
        int frameRate = 0;

        Rectangle mousePos = new Rectangle(0, 0, 1, 1);

        Random rand = new Random();
        GameState gameState = GameState.MainMenu; 
        
        GameState lastGameState = GameState.MainMenu; // this is to track the last game state prior to accessing the options menu

        bool overlayActive = false;
        string overlayText = "";

        int saveSelected = 0;
        SaveProfile[] profile = new SaveProfile[5];

        Camera2d cam; // camera class thing

        SpriteFont segoeFont; // font for text

        World world; // the game world! holds all the map info plus more!

        //Game Spritesheet Textures
        Texture2D divInterior, houseInterior, houseExterior, houseProps, houseContainers, officeInterior, officeExterior, officeProps, officeContainers,
        safeHouseInterior, safeHouseExterior, groundTexture, grassTexture, skyGradient, starMap, skyline, cloudTexture, treesbackground, pixel/*tiny1x1 white pixels*/, squadBG, squadMenuTex, menuExit;

        //Sprite animation textures
        Texture2D charSprite, zombSprite, bulletTexture;

        //Off-map non-animating textures
        Texture2D gunTextures, meleeTextures, itemTexture, tempTexture;

        //HUD textures
        Texture2D crosshair, debugOutline, marker, commandSymbols, whiteCircle, defMarkerTexture;//other

        //path selection textures
        Texture2D titleText, startText, optionsText, pauseText, resumeText, exitText, saveText;

        //Inventory textures
        Texture2D itemSlotTexture, itemSlotHL;

        Vector2 MenuDragOffset = Vector2.Zero; // the offset between pause menu position and mouse drag hold point
        
        KeyboardState lastKeys = new KeyboardState(); // variable to track keyboard last frame
        KeyboardState keyboard = Keyboard.GetState(); // the key state this frame

        MouseState ms = Mouse.GetState(); // the mouse state this frame

        bool ctrlDown = false; // has control been released since callmode has been pressed? this is for commandmode

        Color hlCol = new Color(0, 0, 0, 0); // colour shifting used in the main menu
        
        Cloud[] cloud; // clouds array!

        //information for drawing squad command symbols
        Rectangle defMarker = new Rectangle(0, 0, 32, 64);

        //Squad command variables
        bool itemDrag = false;
        Item dragee;
        int drageeSlot;
        bool debugOverlay = false;
        public Button defCom, buiCom, conCom;
        bool showCommands = false;
        bool mouseOnMenu = false;
        bool menuDrag = false;
        bool quickCommand = false; //this is for opening the defend (or build, or container) command rings while holding the trigger button.
        Menu menuSelected;
        bool showSqMenu = false; // should I show that shit bro?
        Rectangle sqMenuRect = new Rectangle(512, 550, 512, 256); // the rectangle for the squad menu
        bool squadDrag = false;
        int squadSelected = 0;
        bool showBuiMenu = false; // should I show that shit bro?
        Rectangle buiMenuRect = new Rectangle(512, 550, 300, 400); // the rectangle for the build menu
        Vector2 DivSelected = Vector2.Zero; // the index of the walls that are going to get set to 'blueprint'
        bool globalInside = false; // debug thing
        bool showInventory = false;
        invSlot hoverSlot; // the inventory slot currently hovered over by the mouse.
        invSlot originSlot; // the inventory slot at which a drag operation started
        invSlot destinationSlot; // the inventory slot at which a drag operation stopped
        Rectangle invRect = new Rectangle(512, 200, 220, 400);

        Rectangle startButton;
        Rectangle exitButton;
        Rectangle buttonHighlight;

        DisplayMode[] screenResOption; //list of viable resolutions
        int squadCount = 0;
        int dispModes = 0;
        int currentRes = 0;

        #region Start Game etc

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            graphics.PreferredBackBufferWidth = 1024; // Start screen width
            graphics.PreferredBackBufferHeight = 768;
        }

        protected override void Initialize()
        {
            device = graphics.GraphicsDevice;
            adapter = graphics.GraphicsDevice.Adapter;
            viewport = graphics.GraphicsDevice.Viewport;
            screenBounds = new Rectangle(0, 0, viewport.Width, viewport.Height);

            world = new World();
            screenResOption = new DisplayMode[adapter.SupportedDisplayModes.Count()];

            foreach (DisplayMode dispMode in adapter.SupportedDisplayModes)
            {
                if (dispMode.Width > 1000)
                {
                    // Only modes wider than 1000 pixels are kept, packed from index 0, so unused
                    // entries past dispModes stay null. The array has a slot for every mode the
                    // adapter reports.
                    screenResOption[dispModes] = dispMode;
                    dispModes++;
                }
            }

            LoadSettings();

            base.Initialize();
        }

        protected override void LoadContent() // This is my least favourite part.
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);

            // The camera limits come from the map size in 128-pixel cells. For example, a 100 by
            // 20 cell map on a 1024 by 768 screen gives limits of 12800 - 1024 = 11776 across and
            // 2560 - 640 = 1920 down. The extra 128 lets the view reach one cell below the map.
            cam = new Camera2d(new Vector2(world.cell.GetLength(0) * World.cellSize - viewport.Width, world.cell.GetLength(1) * World.cellSize - (viewport.Height - World.cellSize)));

            // This starts the camera centred across on the first survivor and 64 pixels short of
            // the bottom edge of the map. It relies on world already being built in Initialize and
            // holding at least one survivor.
            cam.pos = new Vector2(world.survivor[0].colRect.X - viewport.Width / 2, world.cell.GetLength(1) * World.cellSize - screenBounds.Height + 64);

            segoeFont = Content.Load<SpriteFont>("SegoeFont"); // font for typing in the console

            // map sprites

            houseInterior = Content.Load<Texture2D>("HouseTexture3");
            houseExterior = Content.Load<Texture2D>("HouseExterior");
            groundTexture = Content.Load<Texture2D>("groundCell");
            divInterior = Content.Load<Texture2D>("Walls");
            officeInterior = Content.Load<Texture2D>("OfficeCells");
            officeExterior = Content.Load<Texture2D>("OfficeExterior");
            safeHouseInterior = Content.Load<Texture2D>("OfficeCells");
            safeHouseExterior = Content.Load<Texture2D>("SafeHouseExterior");
            skyGradient = Content.Load<Texture2D>("skyGrad");
            starMap = Content.Load<Texture2D>("starMap");
            treesbackground = Content.Load<Texture2D>("trees");
            skyline = Content.Load<Texture2D>("skyline");
            cloudTexture = Content.Load<Texture2D>("clouds");

            debugOutline = Content.Load<Texture2D>("DebugOutline"); // HUD stuff
            crosshair = Content.Load<Texture2D>("CrossHair");
            marker = Content.Load<Texture2D>("TargetMarker");
            commandSymbols = Content.Load<Texture2D>("CommandSymbols");
            whiteCircle = Content.Load<Texture2D>("BubbleWhite");
            defMarkerTexture = Content.Load<Texture2D>("DefComSym");

            pixel = Content.Load<Texture2D>("Pixel");
            squadBG = Content.Load<Texture2D>("SqBG"); // square squad backdrop thing
            squadMenuTex = Content.Load<Texture2D>("squadMenu");
            menuExit = Content.Load<Texture2D>("menuExit");

            //Title menu banner
            titleText = Content.Load<Texture2D>("TitleBanner");
            startText = Content.Load<Texture2D>("start");
            optionsText = Content.Load<Texture2D>("options");
            pauseText = Content.Load<Texture2D>("pause");
            resumeText = Content.Load<Texture2D>("resume");
            exitText = Content.Load<Texture2D>("exit");
            saveText = Content.Load<Texture2D>("SaveText");

            itemTexture = Content.Load<Texture2D>("ItemTextures"); // the item textures used for the inventory slots and item pick ups

            itemSlotTexture = Content.Load<Texture2D>("HUDBox"); // inventory slot textures
            itemSlotHL = Content.Load<Texture2D>("HUDBoxHL");

            houseContainers = Content.Load<Texture2D>("HouseContainers");
            houseProps = Content.Load<Texture2D>("HouseProps");
            officeContainers = Content.Load<Texture2D>("OfficeContainers");
            officeProps = Content.Load<Texture2D>("OfficeProps");

            //These textures are bigplayermodels totally possible. All of them.
            charSprite = Content.Load<Texture2D>("SurvGridNew");
            gunTextures = Content.Load<Texture2D>("Guns");
            meleeTextures = Content.Load<Texture2D>("Melee");
            zombSprite = Content.Load<Texture2D>("ZombieGridNew");
            bulletTexture = Content.Load<Texture2D>("bullet");


            // defCom, buiCom and conCom are public fields set member by member without new, which
            // only compiles if Button is a value type.
            defCom.pos = new Rectangle(0, 0, 32, 32);
            defCom.frame = new Rectangle(32, 0, 32, 32);

            buiCom.pos = new Rectangle(0, 0, 32, 32);
            buiCom.frame = new Rectangle(32, 32, 32, 32);

            conCom.pos = new Rectangle(0, 0, 32, 32);
            conCom.frame = new Rectangle(0, 0, 32, 32);

            cloud = new Cloud[50]; // instantiate all of the clouds here for use in the main menu title screen
            for (int i = 0; i < cloud.Length; i++)
            {
                // Cloud is filled in place by index, so it must be a value type here too. Clouds
                // start up to 500 pixels past the right edge, with a speed between -0.6 and -0.1,
                // so they drift left.
                cloud[i].pos = new Vector2(rand.Next(0, screenBounds.Width + 500), rand.Next(0, 500));
                // rand.Next(0, 2) returns 0 or 1, which picks one of the two 128-pixel rows of the
                // cloud sheet.
                cloud[i].frame = new Rectangle(0, 128 * rand.Next(0, 2), 256, 128);
                cloud[i].speed = -0.6 + rand.NextDouble() / 2;
                cloud[i].isAlive = true;
            }

            dragee = new Item(); // I S T E D  I T E M
            

            #region setting menu element CONSTANTS here
            // The squad menu is centred across the screen and starts halfway down. The inventory
            // is centred on both axes, for example (1024 - 220) / 2 = 402 across on a 1024-wide
            // screen.
            sqMenuRect.X = screenBounds.Width / 2 - sqMenuRect.Width / 2;
            sqMenuRect.Y = screenBounds.Height / 2;

            invRect.X = screenBounds.Width / 2 - invRect.Width / 2;
            invRect.Y = screenBounds.Height / 2 - invRect.Height / 2;


            startButton = new Rectangle(viewport.Width / 2 - 100, viewport.Height / 2 - 100, 200, 100); // Start button on the main menu
            exitButton = new Rectangle(viewport.Width / 2 - 100, viewport.Height / 2 + 100, 200, 100); // Exit button on the main menu
            #endregion
        }

        void LoadSettings()
        {
            bool fileExist = File.Exists("Settings/settings.ini");
            if (fileExist)
            {
                StreamReader reader = new StreamReader("Settings/settings.ini");
                string line = "";

                float valueFloat = 0.0f;
                int valueWidth = 1024;
                int valueHeight = 768;

                while (!reader.EndOfStream)
                {
                    // The file is read one character at a time until '=' so the key builds up in
                    // line. The value is then read with ReadLine, which consumes the rest of that
                    // row, and line is cleared for the next key. A row without '=' runs into the
                    // next row's key, so that key never matches.
                    char letter = (char)reader.Read();
                    if (letter != '=')
                    {
                        line += letter;
                        continue;
                    }

                    switch (line)
                    {
                        case "SFX_VOLUME":
                            // Convert.ToSingle uses the current culture, so a value like 0.5
                            // written with a dot can fail to parse where a comma is the decimal
                            // separator.
                            valueFloat = Convert.ToSingle(reader.ReadLine());
                            world.SFX_Volume = valueFloat;
                            break;
                        case "MUSIC_VOLUME":
                            valueFloat = Convert.ToSingle(reader.ReadLine());
                            world.Music_Volume = valueFloat;
                            break;
                        case "SCREEN_RES_WIDTH":
                            valueWidth = Convert.ToInt32(reader.ReadLine());
                            break;
                        case "SCREEN_RES_HEIGHT":
                            valueHeight = Convert.ToInt32(reader.ReadLine());
                            break;
                        case  "FULLSCREEN":
                            // Only the exact text True turns fullscreen on; any other value,
                            // including true in lower case, gives a window.
                            bool full = reader.ReadLine() == "True";
                            if (full) graphics.IsFullScreen = true; // fullscreen
                            else graphics.IsFullScreen = false; // window
                            break;
                    }
                    line = "";
                }

                // apply scrren resolution
                for (int i = 0; i < screenResOption.Length; i++)
                {
                    if (screenResOption[i] != null)
                    {
                        if (screenResOption[i].Width == valueWidth && screenResOption[i].Height == valueHeight)
                        {
                            currentRes = i;
                            graphics.PreferredBackBufferWidth = screenResOption[i].Width;
                            graphics.PreferredBackBufferHeight = screenResOption[i].Height;
                        }
                        else
                        {
                            graphics.PreferredBackBufferWidth = valueWidth;
                            graphics.PreferredBackBufferHeight = valueHeight;
                        }
                    }
                }

                // The viewport and screenBounds are re-read after ApplyChanges because the back
                // buffer size may have changed. Initialize captured the viewport before
                // LoadSettings, and LoadContent runs afterwards, so the menu rectangles are
                // centred on the applied size.
                graphics.ApplyChanges();

                viewport = graphics.GraphicsDevice.Viewport;
                screenBounds = new Rectangle(0, 0, viewport.Width, viewport.Height);
                reader.Close();
            }
        }

        void SaveGame(string savePath)
        {
            FileStream data;
            SaveProfile save = new SaveProfile();
            // create NEW profile save
            Directory.CreateDirectory("Saves/" + savePath);
            if (File.Exists("Saves/" + savePath + "/" + savePath + "_Profile.sav"))
            {
                // Truncate empties an existing file so a shorter save leaves no old XML behind.
                // OpenOrCreate is only reached when the file is missing, so it always creates a
                // new one.
                data = new FileStream("Saves/" + savePath + "/" + savePath + "_Profile.sav", FileMode.Truncate);
            }
            else
            {
                data = new FileStream("Saves/" + savePath + "/" + savePath + "_Profile.sav", FileMode.OpenOrCreate);
            }
            
            XmlSerializer sr = new XmlSerializer(typeof(SaveProfile), new Type[] { typeof(Player) });

            // Entries of -1 in world.squad mark empty squad places, and those slots of saveSquad
            // are left unset. Each other entry is an index into world.survivor. saveSquad must be
            // at least as long as world.squad.
            for(int i = 0; i < world.squad.Length; i++)
            {
                if (world.squad[i] != -1)
                {
                    save.saveSquad[i] = world.survivor[world.squad[i]];
                }
            }

            save.sq = world.squad;
            save.zKills = world.zKills;

            sr.Serialize(data, save);
            data.Close();

            // create world save
            SaveFile saveFile = new SaveFile();

            Directory.CreateDirectory("Saves/" + savePath);
            if (File.Exists("Saves/" + savePath + "/" + savePath + "_World.sav"))
            {
                data = new FileStream("Saves/" + savePath + "/" + savePath + "_World.sav", FileMode.Truncate);
            }
            else
            {
                data = new FileStream("Saves/" + savePath + "/" + savePath + "_World.sav", FileMode.OpenOrCreate);
            }
            
            XmlSerializer writer = new XmlSerializer(typeof(SaveFile),
                            new Type[] { typeof(Wall), typeof(Window), typeof(Door), typeof(Player) });

            int index = 0;
            // Cells and dividers are flattened column by column, x outer and y inner, so index = x
            // * height + y. LoadGame reads them back in the same order, and a change to either
            // loop would scramble the map. This assumes saveCell and saveDiv hold at least width
            // times height entries.
            for (int x = 0; x < world.cell.GetLength(0); x++)
            {
                for (int y = 0; y < world.cell.GetLength(1); y++)
                {
                    saveFile.saveCell[index] = world.cell[x,y];
                    saveFile.saveDiv[index] = world.divider[x,y];
                    index++;
                }
            }

            saveFile.saveBuildings = world.building;
            saveFile.saveCont = world.container;
            saveFile.saveProp = world.prop;
            saveFile.saveSurv = world.survivor;

            writer.Serialize(data, saveFile);
            data.Close();
        }

        void LoadProfiles()
        {
            StreamReader reader;
            XmlSerializer read = new XmlSerializer(typeof(SaveProfile), new Type[] { typeof(Player) });

            for (int i = 0; i < profile.Length; i++)
            {
                // Slots are numbered from 1 on disk, Save1 to Save5, while profile[] runs from 0
                // to 4. A slot without a profile file keeps whatever profile[i] already held.
                if (File.Exists("Saves/Save" + (i + 1) + "/Save" + (i + 1) + "_Profile.sav"))
                {
                    reader = new StreamReader("Saves/Save" + (i + 1) + "/Save" + (i + 1) + "_Profile.sav");
                    profile[i] = (SaveProfile)read.Deserialize(reader);
                    reader.Close();
                }
            }
        }

        void LoadGame(string loadPath)
        {
            if (File.Exists("Saves/" + loadPath + "/" + loadPath + "_Profile.sav"))
            {
                if (File.Exists("Saves/" + loadPath + "/" + loadPath + "_World.sav"))
                {
                    SaveFile loadFile;

                    XmlSerializer read = new XmlSerializer(typeof(SaveFile),
                                    new Type[] { typeof(Wall), typeof(Window), typeof(Door), typeof(Player) });

                    StreamReader reader = new StreamReader("Saves/" + loadPath + "/" + loadPath + "_World.sav");
                    loadFile = (SaveFile)read.Deserialize(reader);

                    int index = 0;
                    for (int x = 0; x < world.cell.GetLength(0); x++)
                    {
                        for (int y = 0; y < world.cell.GetLength(1); y++)
                        {
                            world.cell[x,y] = loadFile.saveCell[index];
                            world.divider[x, y] = loadFile.saveDiv[index];
                            index++;
                        }
                    }

                    world.building = loadFile.saveBuildings;
                    world.container = loadFile.saveCont;
                    world.prop = loadFile.saveProp;
                    world.survivor = loadFile.saveSurv;

                    reader.Close();

                    // call load profile
                    SaveProfile loadProf;

                    read = new XmlSerializer(typeof(SaveProfile), new Type[] { typeof(Player) });

                    reader = new StreamReader("Saves/" + loadPath + "/" + loadPath + "_Profile.sav");

                    loadProf = (SaveProfile)read.Deserialize(reader);

                    // Before the saved squad is copied in, the survivors in the current squad are
                    // released from formation and marked not rescued, so members left out of the
                    // loaded squad do not stay attached.
                    for (int i = 0; i < world.squad.Length; i++)
                    {
                        if (world.squad[i] != -1)
                        {
                            // These indexes come from the squad in memory, which at this point may
                            // point into the survivor array just loaded from the world file.
                            world.survivor[world.squad[i]].inFormation = false;
                            world.survivor[world.squad[i]].squadPosition = -1;
                            world.survivor[world.squad[i]].rescued = false;
                        }
                    }

                    world.squad = loadProf.sq;
                    world.zKills = loadProf.zKills;

                    for (int i = 0; i < world.squad.Length; i++)
                    {
                        // Squad members are overwritten with their copies from the profile at the
                        // indexes stored with it. A profile index beyond the current survivor
                        // array throws.
                        if (world.squad[i] != -1) world.survivor[world.squad[i]] = loadProf.saveSquad[i];
                    }

                    reader.Close();
                }
                else
                {
                    SaveProfile loadProf;

                    XmlSerializer read = new XmlSerializer(typeof(SaveProfile), new Type[] { typeof(Player) });

                    StreamReader reader = new StreamReader("Saves/" + loadPath + "/" + loadPath + "_Profile.sav");

                    loadProf = (SaveProfile)read.Deserialize(reader);

                    for (int i = 0; i < world.squad.Length; i++)
                    {
                        if (world.squad[i] != -1)
                        {
                            world.survivor[world.squad[i]].inFormation = false;
                            world.survivor[world.squad[i]].squadPosition = -1;
                            world.survivor[world.squad[i]].rescued = false;
                        }
                    }

                    world.squad = loadProf.sq;
                    world.zKills = loadProf.zKills;

                    for (int i = 0; i < world.squad.Length; i++)
                    {
                        if (world.squad[i] != -1) world.survivor[world.squad[i]] = loadProf.saveSquad[i];
                    }

                    reader.Close();
                }

                // The camera centres on the first survivor and is then clamped by CheckLimits so
                // it does not show past the map edges.
                cam.pos.X = world.survivor[0].colRect.X - screenBounds.Width / 2;
                cam.pos.Y = world.survivor[0].colRect.Y - screenBounds.Height / 2;
                cam.CheckLimits();
            }
            else world = new World();

            // Settings are applied again after every load, which may reset the display mode and
            // the volumes held by world.
            LoadSettings();
        }
        #endregion

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// game-specific content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            FPS(gameTime); // stuff for calculating FPS
            keyboard = Keyboard.GetState(); // place where keys are polled!

            if (IsActive)
            {
                world.PlayMusic(true);
                // The mouse is only polled while the window is active, so clicks outside the game
                // are ignored and ms keeps its last value.
                ms = Mouse.GetState();
            }
            else 
            {
                world.PlayMusic(false);
                // Losing window focus pauses play and command mode so the game does not run on
                // unattended; the menu screens keep going.
                if (gameState == GameState.Play || gameState == GameState.CommandMode) ChangeState(GameState.Pause);
            }

            switch(gameState)
            {
                case GameState.Play:
                    UpdatePlay(gameTime);
                    break;
                case GameState.Pause:
                    UpdatePause(gameTime);
                    break;
                case GameState.MainMenu:
                    UpdateMainMenu(gameTime);
                    break;
                case GameState.LoadSave:
                    UpdateLoadSave(gameTime);
                    break;
                case GameState.Options:
                    UpdateOptions(gameTime);
                    break;
                case GameState.CommandMode:
                    UpdateCommandMode(gameTime);
                    break;
            }

            // Timed messages count down in every state, including the menus.
            if (world.smDispTime > TimeSpan.Zero)
            {
                world.DoMessage(gameTime);
            }

            // This must stay after every state update, since those compare keyboard against
            // lastKeys to detect presses made this frame.
            lastKeys = keyboard; // this is the last thing to do in the update method! This tracks the last keyboard state

            frameCount++;
            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime) // this is the central drawing method that calls different ones depending on gameState
        {
            GraphicsDevice.Clear(Color.CornflowerBlue); // erase everything on the screen

            switch (gameState) // which state am I in?
            {
                case GameState.Play:
                    DrawPlay();
                    DrawHUD();
                    break;
                case GameState.Pause:
                    // The HUD is drawn before the pause menu so the menu sits on top of it.
                    DrawHUD();

                    DrawPause();
                    break;
                case GameState.MainMenu:
                    DrawMainMenu();
                    break;
                case GameState.LoadSave:
                    DrawLoadSave();
                    break;
                case GameState.Options:
                    DrawOptions();
                    break;
                case GameState.CommandMode:
                    DrawCommandMode();
                    DrawHUD();
                    break;
            }

            if (devMode) DrawDebugInfo();
            // The mouse cursor is drawn last so it stays above every screen and the debug text.
            DrawMouse();
            base.Draw(gameTime);
        }
    }
}
