using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Garsato
{
    /// <summary>
    /// Scrolling view that follows a point at a fixed speed and stays within map limits.
    /// </summary>
    public class Camera2d
    {
        // Camera2d class manages the view transformation and can be used for scrolling and following a sprite

        public float zoom; // Camera Zoom
        public Matrix transform; // Matrix Transform
        public Vector2 pos; // Camera Position
        public float speed;
        public Vector2 limits;
        protected float rotation; // Camera Rotation

        public Camera2d(Vector2 limit)
        {
            zoom = 1.0f;
            rotation = 0.0f;
            speed = 100f;
            limits = limit;
            pos = Vector2.Zero;
        }

        // property that won't allow the zoom property to be zero or less & prevent a crash
        public float Zoom
        {
            get { return zoom; }
            set { zoom = value; if (zoom < 0.1f) zoom = 0.1f; } // Negative zoom will flip image
        }

        public float Rotation
        {
            get { return rotation; }
            set { rotation = value; }
        }

        // moves the camera in a (x,y) distance
        public void Move(Vector2 amount)
        {
            pos += amount;
        }

        // method to switch between customized camera position
        public Vector2 Pos
        {
            get { return pos; }
            set { pos = value; }
        }

        /// <summary>
        /// Moves up to speed pixels on each axis per call and snaps once within speed, so it never
        /// overshoots.
        /// </summary>
        public void Follow(Vector2 destination)
        {
            if (pos.X - destination.X > -speed && pos.X - destination.X < speed)
            {
                pos.X = destination.X;
            }
            else if (pos.X > destination.X)
            {
                pos.X -= speed;
            }
            else if (pos.X < destination.X)
            {
                pos.X += speed;
            }

            if (pos.Y - destination.Y > -speed && pos.Y - destination.Y < speed)
            {
                pos.Y = destination.Y;
            }
            else if (pos.Y > destination.Y)
            {
                pos.Y -= speed;
            }
            else if (pos.Y < destination.Y)
            {
                pos.Y += speed;
            }
        }

        /// <summary>
        /// Keeps X between 0 and limits.X and Y at 0 or more; there is no upper Y limit, and zoom
        /// is capped at 1.5.
        /// </summary>
        public void CheckLimits()
        {
            if (pos.X > limits.X)
            {
                pos.X = limits.X;
            }
            if (pos.X < 0)
            {
                pos.X = 0;
            }
            if (pos.Y < 0)
            {
                pos.Y = 0;
            }

            if (zoom > 1.5f)
            {
                zoom = 1.5f;
            }
        }

        // the method that produces the actual camera effect
        public Matrix get_transformation(GraphicsDevice graphicsDevice)
        {
            // The final zero translation has no effect, so pos is the top-left of the view, not
            // its centre.
            transform =
              Matrix.CreateTranslation(new Vector3(-pos.X, -pos.Y, 0)) *
                                         Matrix.CreateRotationZ(Rotation) *
                                         Matrix.CreateScale(new Vector3(Zoom, Zoom, 1)) *
                                         Matrix.CreateTranslation(new Vector3(0, 0, 0));
            // moves back to origin then rotates at camera position then moves to camera position then offsets to camera center
            return transform;
        }
    }
}
