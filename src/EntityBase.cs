using System;
using Microsoft.Xna.Framework;

namespace Vectorius
{
	/// <summary>
	/// Base for moving objects; alive marks whether the object is in use.
	/// </summary>
	public class EntityBase
	{
		public Vector2 position;
		public Vector2 direction;

		public float speed;

		/// <summary>
		/// Any value of zero or below disables the speed cap.
		/// </summary>
		public float max_speed=-1;

		public Vector2 movement;

		public Vector3 friction = Vector3.Zero;


		public float rotation;

		public float bounce=.8f;

		public float min_speed;

		public float size; // radius
		public bool alive;


		public Global global;


		public EntityBase()
		{



			alive = false;
		}


		public virtual void Create( Vector2 pos, Vector2 dir, float spd, float rot, float sz )
		{
			position.X = pos.X;
			position.Y = pos.Y;
			direction.X = dir.X;
			direction.Y = dir.Y;
			speed = spd;
			// Direction is taken as given, so a non-unit dir scales the movement as well.
			movement = speed * direction;
			rotation = rot;
			size = sz;



			alive = true;
		}


		public void AddMotion( Vector2 motion )
		{
			movement.X += motion.X;
			movement.Y += motion.Y;
			// A zero-length movement leaves direction unchanged, avoiding a divide by zero.
			speed = movement.Length ();
			if (speed > 0) {
				direction.X = movement.X / speed;
				direction.Y = movement.Y / speed;
			}
		}



		public void UpdateMotionComplex()
		{
			//update motion based off complex friction

			// Update Movement
			speed = movement.Length();
			direction = movement;


			if (speed > 0) {
				direction.X = movement.X / speed;
				direction.Y = movement.Y / speed;
			} else {
				direction.X = 0;
				direction.Y = 0;
			}

			// X = constant, Y = linear coeff, Z = quadratic coeff;


			// Facts of life: Get slower


			// Start with constant drag
			// Technincally Drag coefficient is super defined and this is not how it is done but i am going to pretend they are all one piece
			speed = Math.Max (0, speed - friction.X - friction.Y*speed - friction.Z*speed*speed);


			// The cap runs before the floor, so min_speed wins if it exceeds max_speed.
			if (max_speed >0 && speed > max_speed) {
				speed = max_speed;
			}
			// A positive min_speed with zero direction still yields zero movement.
			if (speed < min_speed) {
				speed = min_speed;
			}

			// Recompose movement
			movement.X = direction.X * speed;
			movement.Y = direction.Y * speed;

			// Apply movement to get new position
			position.X += movement.X;
			position.Y += movement.Y;

		}


		public void UpdateMotionSimple()
		{

			// Apply movement to get new position
			position.X += movement.X;
			position.Y += movement.Y;
		}













		/// <summary>
		/// With size 10 the allowed range is X 74..1206 and Y 46..674.
		/// </summary>
		public bool CollideWithBorders()
		{
			//border is 64 px left and right, 36 px top and bottom

			bool collided = false;


			// The radius is added so the object's edge, not its centre, touches the border.
			float left_border = 64+size;
			float right_border = 1280-left_border;

			float top_border = 36+size;
			float bottom_border = 720-top_border;



			bool x_flipped = false;
			float x_dir=0;
			// LEFT AND RIGHT
			if (position.X < left_border) {
				x_flipped = true;
				x_dir = 1;
			} else if (position.X > right_border) {
				x_flipped = true;
				x_dir = -1;
			}

			if (x_flipped) {
				// Velocity is reversed and scaled by bounce, so 0.8 keeps 80% of the speed.
				movement.X *= -1*bounce;
				// A one-pixel nudge inward; a deep overlap can take several frames to clear.
				position.X += x_dir;
			}

			collided = x_flipped;



			bool y_flipped = false;
			float y_dir = 0;
			// TOP AND BOTTOM
			if (position.Y < top_border) {
				y_flipped = true;
				y_dir = 1;
			} else if (position.Y > bottom_border) {
				y_flipped = true;
				y_dir = -1;
			}

			if (y_flipped) {
				movement.Y *= -1*bounce;
				position.Y += y_dir;

			}

			// Reports true if either axis bounced this call.
			collided = y_flipped? true:collided;


			return collided;
		}


	}
}
