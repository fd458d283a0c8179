using System;
using System.IO;
using System.Reflection;
using Garsato;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Garsato.Tests
{
    /// <summary>
    /// Starts Game1 as Program does and runs its first frame in a fresh working folder, then
    /// reaches the game's own fields and methods the way its Update reads them.
    /// </summary>
    public sealed class GameRun : IDisposable
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        readonly string home = Directory.GetCurrentDirectory();
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "garsato-" + Guid.NewGuid().ToString("N"));
        public readonly Game1 Game;

        public GameRun()
        {
            Directory.CreateDirectory(Folder);
            Directory.SetCurrentDirectory(Folder);
            Game = new Game1();
            Game.RunOneFrame();
        }

        public World World => Get<World>("world");
        public Survivor Player => World.survivor[World.pcSurvivor];
        public int W => Get<Viewport>("viewport").Width;
        public int H => Get<Viewport>("viewport").Height;

        public T Get<T>(string name) => (T)typeof(Game1).GetField(name, All).GetValue(Game);

        public void Set(string name, object value) => typeof(Game1).GetField(name, All).SetValue(Game, value);

        public object Call(string name, params object[] args)
        {
            try { return typeof(Game1).GetMethod(name, All).Invoke(Game, args); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        /// <summary>A frame of the given length, one second into the game.</summary>
        public static GameTime Time(double seconds) => new GameTime(TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(seconds));

        /// <summary>Runs one of Game1's per-state update methods, such as "UpdateMainMenu".</summary>
        public void Update(string method, int times = 1, double seconds = 0.016)
        {
            for (int i = 0; i < times; i++)
                Call(method, Time(seconds));
        }

        /// <summary>Draws one frame through Game1.Draw for the current state.</summary>
        public void Draw() => Call("Draw", Time(0.016));

        /// <summary>Puts the mouse at a world position, as UpdatePlay leaves it for the next frame.</summary>
        public void Aim(int x, int y) => Set("mousePos", new Rectangle(x, y, 1, 1));

        public static void Put(Entity e, int x, int y)
        {
            e.pos = new Vector2(x, y);
            e.colRect.X = x;
            e.colRect.Y = y;
        }

        public void Mouse(int x, int y, bool left = false, bool right = false) =>
            Set("ms", new MouseState(x, y, 0, left ? ButtonState.Pressed : ButtonState.Released, ButtonState.Released,
                right ? ButtonState.Pressed : ButtonState.Released, ButtonState.Released, ButtonState.Released));

        /// <summary>Moves this frame's keys to lastKeys and holds the given ones down.</summary>
        public void Keys(params Keys[] keys)
        {
            Set("lastKeys", Get<KeyboardState>("keyboard"));
            Set("keyboard", new KeyboardState(keys));
        }

        /// <summary>Clicks (press, update, release, update) with the mouse at (x, y).</summary>
        public void Click(string method, int x, int y, bool right = false)
        {
            Mouse(x, y, !right, right);
            Update(method);
            Mouse(x, y);
            Update(method);
        }

        public void Dispose()
        {
            Game.Dispose();
            // Disposing a game shuts MonoGame's audio down for the process; let the next game
            // or World start it again, as a new process would.
            typeof(Microsoft.Xna.Framework.Audio.SoundEffect).GetField("_systemState", BindingFlags.Static | BindingFlags.NonPublic)
                .SetValue(null, 0);
            Directory.SetCurrentDirectory(home);
            Directory.Delete(Folder, true);
        }
    }
}
