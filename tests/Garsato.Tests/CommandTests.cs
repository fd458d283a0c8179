using System;
using System.Linq;
using Garsato;
using Microsoft.Xna.Framework;
using Xunit;

namespace Garsato.Tests
{
    public class CommandTests
    {
        static readonly GameTime Frame = new GameTime(TimeSpan.FromSeconds(1), TimeSpan.FromMilliseconds(16));

        static Point Find(World world, Func<Divider, bool> match)
        {
            for (int x = 0; x < World.worldWidth; x++)
                for (int y = 0; y < World.worldHeight; y++)
                    if (match(world.divider[x, y]))
                        return new Point(x, y);
            throw new InvalidOperationException("the generated world has no such divider");
        }

        [Fact]
        public void BuildMenuRepairMakesABrokenWindowWholeAndSolid()
        {
            using (var run = new GameRun())
            {
                Point p = Find(run.World, d => d is Window);
                Divider window = run.World.divider[p.X, p.Y];
                window.Damage(window.maxHP);
                Assert.True(window.broken);

                run.Call("ChangeState", Game1.GameState.Play);
                run.Call("ChangeState", Game1.GameState.CommandMode);
                var bui = run.Get<Game1.Button>("buiCom");
                bui.isClicked = true;
                run.Set("buiCom", bui);
                run.Set("showBuiMenu", true);
                run.Set("DivSelected", new Vector2(p.X, p.Y));
                Rectangle menu = run.Get<Rectangle>("buiMenuRect");
                run.Mouse(menu.X + 30, menu.Y + 50, left: true);
                run.Call("DoHUD", Frame, run.World.survivor[run.World.pcSurvivor]);

                Assert.False(window.broken);
                Assert.Equal(25, window.HP);
                Assert.Equal(128, window.colRect.Height);
            }
        }
    }
}
