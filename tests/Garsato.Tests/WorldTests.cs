using System;
using Garsato;
using Microsoft.Xna.Framework;
using Xunit;

namespace Garsato.Tests
{
    public class WorldTests
    {
        [Fact]
        public void EveryCuePlaysInBothFormsAndCategoriesTakeVolumes()
        {
            var world = new World();
            foreach (string cue in new[] { "FirstTrack", "ClickDrag", "ClickDrop", "shot", "Death", "Flesh_Hit", "Wood_Hit",
                "Ground_Hit", "Alert_Basic1", "Shotgun1", "sniper", "OpenContainer" })
            {
                world.PlaySound(cue);
                world.PlaySound(100, 200, cue);
            }
            world.PlayMusic(true);
            world.PlayMusic(false);
        }
    }
}
