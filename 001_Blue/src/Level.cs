/*
 * Runs one round of a side-scrolling dodge game with a player Planet, leftward-drifting Asteroids
 * and background Stars. Each Update advances the stars, spawns an extra asteroid on a frame
 * counter while the player lives, moves the player and the asteroids, then tests collisions. Draw
 * paints stars, then asteroids, then the player on top. Stars and asteroids are recycled by
 * respawning off the right side once they leave the left. Each Asteroid adds a particle emitter to
 * the shared engine list, and Dispose removes them again.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Tools;

namespace Blue
{
	class Level
	{
		public DateTime endTime;
		/// <summary>
		/// While the player lives the clock runs live; after death it freezes at endTime, which
		/// Update refreshes on each frame the player is still alive.
		/// </summary>
		public TimeSpan Time
		{
			get
			{
				if (player.Alive)
					return DateTime.Now - startTime;
				else
					return endTime - startTime;
			}
		}
		public DateTime startTime = DateTime.Now;		
		public Vector2 CamPos;		
		public List<Sprite> sprites = new List<Sprite>();
		public List<Asteroid> asteroids = new List<Asteroid>();
		public Planet player;
		/// <summary>
		/// Frames between asteroid spawns: it drops by one per spawn from 100 to a floor of 50, so
		/// spawns grow more frequent.
		/// </summary>
		int countTarg = 100;
		int counter = 0;		

		public Level(int seed)
		{
			player = new Planet(this);
			for (int i = 0; i < 10; i++)
			{
				asteroids.Add(new Asteroid());
			}
			for (int i = 0; i < 50; i++)
			{
				sprites.Add(new Star());
			}
		}

		public void Update(float deltaSec)
		{
			for (int i = sprites.Count-1; i >= 0; i--)
				sprites[i].Update();

			if (player.Alive)
			{
				counter++;
				if (counter >= countTarg)
				{
					counter = 0;
					if (countTarg > 50) countTarg--;
					asteroids.Add(new Asteroid());
				}
				endTime = DateTime.Now;
			}


			player.Update();
			foreach (var item in asteroids)
			{
				item.Update();
			}
			// Runs after every position has moved, so collisions use this frame's positions.
			player.Collide(asteroids);
		}

		public void Draw(SpriteBatch sb)
		{
			foreach (var item in sprites)
				item.Draw(sb);
			foreach (var item in asteroids)
			{
				item.Draw(sb);
			}
			player.Draw(sb);
		}

		public void Dispose()
		{
			foreach (var item in asteroids)
			{
				item.Dispose();
			}
			for (int i = sprites.Count-1; i >= 0; i--)
				sprites[i].Dispose();
		}
	}

	class Star : Sprite
	{
		/// <summary>
		/// Leftward speed per Update call, rerolled between 0.05 and 0.8 on each respawn.
		/// </summary>
		float vel;
		public Star()
		{
			Tex = Engine.Pixel;
			SourceRec = new Rectangle(0, 0, 1, 1);
			Spawn();
			// Spawn puts the star at the right edge, so this overrides the position to scatter
			// stars across the whole screen at the start.
			Position = new Vector2(Randomize.Float(0, Engine.GameRes.X), Randomize.Float(0, Engine.GameRes.Y));
		}
		public override void Update()
		{
			base.Update();
			Position.X -= vel;
			if (Position.X < 0) Spawn();
		}
		public void Spawn()
		{
			Position = new Vector2(Engine.GameRes.X, Randomize.Float(10, Engine.GameRes.Y - 10));
			vel =  Randomize.Float(0.05f,0.8F);
		}
	}

	class Asteroid : Sprite
	{
		float rotVel;
		public Vector2 vel;
		Emitter2D emitter;
		string chatText;
		public bool Alive = true;
		bool blip = false;

		public Asteroid()
		{
			// Picks one of four 16x16 tiles; each axis shifts by 16 when NextDouble exceeds 0.4.
			SourceRec = new Rectangle(133, 2, 16, 16);
			if (Engine.Rnd.NextDouble() > 0.4f)
				SourceRec.X += 16;
			if (Engine.Rnd.NextDouble() > 0.4f)
				SourceRec.Y += 16;
			Rotation = (float)(Engine.Rnd.NextDouble() * MathHelper.TwoPi);
			Origin = new Vector2(8, 8);
			emitter = new Emitter2D()
		 {
			 Color = new Color(52, 38, 31),
			 VelocityMin = new Vector2(0.01f, -0.01f),
			 VelocityMax = new Vector2(0.3f, 0.01f),
			 LifeTimeMin = .5f,
			 LifeTimeMax = 1.5f,
		 };
			emitter.Define(Vector2.Zero, Origin.X);
			Engine.particles.Emitters.Add(emitter);
			vel = new Vector2(-1, 0);
			Spawn();
		}

		public override void Update()
		{
			// Set before the move, so the particles trail one frame behind the sprite.
			emitter.EmitterPosition = Position;
			Position += vel;
			Rotation += rotVel;
			if (Position.X < -20) Spawn();
			base.Update();
		}

		public override void Draw(SpriteBatch sb)
		{
			// Text appears only once the sprite is in the left half, and blip makes the sound play
			// once per spawn.
			if (chatText != null && Position.X < Engine.GameRes.X/2)
			{
				sb.DrawString(Engine.font1, chatText, Position + new Vector2(-Engine.font1.MeasureString(chatText).X / 2, -24), Color.LightYellow);
				if (!blip)
				{
					blip = true;
					Engine.PlaySound("blip");
				}
			}
			base.Draw(sb);
		}

		public override void Dispose()
		{
			Engine.particles.Emitters.Remove(emitter);
		}

		public void Spawn()
		{
			// Spin in the range -0.15 to 0.15 per update.
			rotVel = (float)(Engine.Rnd.NextDouble() * .3 - .15F);
			// Placed between one and two screen widths to the right, so entries are staggered.
			Position = new Vector2(Randomize.Float(Engine.GameRes.X, Engine.GameRes.X * 2), Randomize.Float(10, Engine.GameRes.Y - 10));
			blip = false;
			if (Randomize.Float() > .99f)
			{
				SourceRec = new Rectangle(206, 1, 32, 16);
				chatText = Randomize.FromArray(new string[]
				{
					"Sup?",
					"Howdy hoow",
					"wasaaaap",
					"Greetings",
					"Houston, is that you?"
				});
				rotVel = 0;
				Rotation = 0;
			}
			else if (Randomize.Float() > .99f)
			{
				SourceRec = new Rectangle(209, 21, 28, 18);
				chatText = Randomize.FromArray(new string[]
				{
					"%!¤(%¤?",
					"We come in peace",
					"pew pew",
					"stick out your thumb if you want a ride",
					"beep boop",
					"magarglewarbel",
					"%!¤ &¤# #&)?"
				});
				rotVel = 0;
				Rotation = 0;
			}
			// Only a ship turns back into the plain asteroid; an asteroid keeps the variant that
			// the constructor chose.
			else if (chatText != null)
			{
				chatText = null;
				SourceRec = new Rectangle(133, 2, 16, 16);
			}
		}		
	}
}
