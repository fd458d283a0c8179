using System;

using Microsoft.Xna.Framework;

namespace Garsato
{
    /// <summary>
    /// A 128x128 terrain tile, with collision, prop links and the data bots need.
    /// </summary>
    public class Cell
    {
        //stores details about a cell(data about terrain)
        public World.Material cellMat;
        public World.CellType cellType;
        public Rectangle pos;

        //textures
        public Rectangle insideFrame;
        public Rectangle outsideFrame;

        //building ID used for bot finding
        public int buildingID;

        //if the cell is blcoked(for collision)
        public bool blocked;

        //if theres a ladder in or underneath this cell
        public bool ladderBelow;
        public bool ladder;

        //if the cell is safe for bots
        public bool safe;

        //used to determine how long bots will stay in the safe cell
        public TimeSpan spawnTime;

        //prop and container data
        public World.PropType cpt;
        /// <summary>
        /// -1 means no container or prop is linked to this cell.
        /// </summary>
        public int contNum = -1;
        public int propNum = -1;

        /// <summary>
        /// Leaves pos empty and the indices at -1; use the (x, y) constructor for real cells.
        /// </summary>
        public Cell()
        {

        }

        //each cell has a cellType and a cell material
        public Cell(int x, int y)
        {
            cellType = World.CellType.None;
            cellMat = World.Material.None;
            buildingID = 0;
            // x and y are pixel coordinates, unlike Divider, which takes grid indices.
            pos = new Rectangle(x, y, World.cellSize, World.cellSize);
            insideFrame = new Rectangle(0, 0, World.cellSize, World.cellSize);
            outsideFrame = insideFrame;

            cpt = World.PropType.None;
        }

        //change a cell
        public void Change(World.CellType cType, World.Material cMat)
        {
            cellType = cType;

            switch (cType)
            {
                //for resetting cell
                case World.CellType.None:
                    // None, Ground and Pavement all share frame (384,384); only blocking and
                    // material tell them apart.
                    insideFrame.X = 384;
                    insideFrame.Y = 384;
                    outsideFrame = insideFrame;
                    blocked = false;
                    cellMat = World.Material.None;
                    break;

                //for changing into a ground cell(terrain)
                case World.CellType.Ground:
                    insideFrame.X = 384;
                    insideFrame.Y = 384;
                    outsideFrame = insideFrame;
                    blocked = true;
                    cellMat = World.Material.Ground;
                    break;

                //for changing into a pavement cell(street)
                case World.CellType.Pavement:
                    insideFrame.X = 384;
                    insideFrame.Y = 384;
                    outsideFrame = insideFrame;
                    blocked = true;
                    cellMat = World.Material.Ground;
                    break;

                // Roof keeps the old outside frame, and Wall changes no frames at all; cMat is
                // applied only for these two types.
                case World.CellType.Roof:
                    //change roof tile frame
                    insideFrame.X = 384;
                    insideFrame.Y = 384;

                    blocked = true;
                    cellMat = cMat;
                    break;
                case World.CellType.Wall:
                    //change wall accordingly
                    blocked = true;
                    cellMat = cMat;
                    break;
            }
        }
    }
}
