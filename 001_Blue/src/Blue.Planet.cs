/*
 * Controls a pair of planet sprites held at opposite ends of a tether through a fixed centre. Left
 * and Right input spin the pair, and JumpHold and Down lengthen or shorten the tether. Collide
 * tests both planets against live asteroids, and a hit calls Die. Die submits the score on the
 * first hit only, spawns a PlanetExplosion, and sets the hit planet drifting away under a burned
 * overlay.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Blue
{
    class Planet : Sprite
    {
        const float planetRadius = 16;
        public bool Alive = true;
        float rotVel;
        Vector2 vel;
        float rotation;
        float radius = 50;

        /// <summary>
        /// This field hides Sprite.Position. Update forces it to (130,130) every frame, so vel has
        /// no lasting effect.
        /// </summary>
        Vector2 Position;
        Level level;

        /// <summary>
        /// This sprite is static, so it is created once and shared by every Planet. It is drawn
        /// over whichever planet was hit.
        /// </summary>
        static Sprite burned;
        Sprite p1, p2, burnedPlanet;
        Vector2 burnedVel;

        List<Sprite> planets = new List<Sprite>();

        public Planet(Level level)
        {
            this.level = level;
            p1 = new Sprite();
            p2 = new Sprite();

            p1.SourceRec = new Rectangle(65, 1, 32, 32);
            p2.SourceRec = new Rectangle(98, 1, 32, 32);

            p1.Origin = p2.Origin = new Vector2(planetRadius, planetRadius);

            Position = new Vector2(50, 50);

            planets.Add(p1);
            planets.Add(p2);

            if (burned == null)
            {
                burned = new Sprite();
                burned.SourceRec = new Rectangle(169, 1, 32, 32);
                burned.Origin = p1.Origin;
            }
        }

        public override void Update()
        {
            // A rotation of 0 gives dir = (0,1), which puts p1 below the centre and p2 above it.
            var dir = new Vector2((float)Math.Sin(rotation), (float)Math.Cos(rotation));

            if (burnedPlanet == null)
            {
                p1.Position = Position + dir * radius;
                p2.Position = Position + dir * (-radius);

                p1.Rotation = p2.Rotation = rotation;

                Position += vel;

                // When the pair is not alive but no planet has been hit, it keeps turning by 0.01
                // rad per frame.
                if (!Alive) rotation += .01f;
            }
            else
                burnedPlanet.Position += burnedVel;

            Position = new Vector2(Engine.GameRes.Y / 2, Engine.GameRes.Y / 2);

            var accel = .005f;
            var roll = 1.5f;
            var rotationLimit = .05f;
            // Run cuts the acceleration to about 0.0017 for finer turning. With no input, the spin
            // decays by 8% per frame, and it is capped at 0.05 rad per frame.
            if (Input.Run) accel /= 3;
            if (Input.Right) rotVel -= accel;
            else if (Input.Left) rotVel += accel;
            else rotVel *= .92f;

            if (Input.JumpHold) radius += roll;
            if (Input.Down) radius -= roll;

            rotVel = MathHelper.Clamp(rotVel, -rotationLimit, rotationLimit);

            rotation += rotVel;
            // The tether length is held between 16 and 90, so the planets never come closer to the
            // centre than their own radius.
            radius = MathHelper.Clamp(radius, planetRadius, 90);

            foreach (var p in planets)
                p.Update();

            base.Update();
        }

        public override void Draw(SpriteBatch sb)
        {
            // The tether is the 1×1 pixel stretched to 2 by 2·radius around its centre. It is
            // rotated by -rotation so it lines up with dir.
            if (Alive)
                sb.Draw(Engine.Pixel, Position, null, Color.White, -rotation, new Vector2(.5f, .5f),
                     new Vector2(2, radius * 2), SpriteEffects.None, 0);


            foreach (var p in planets)
                p.Draw(sb);


            if (burnedPlanet != null)
            {
                burned.Position = burnedPlanet.Position;
                burned.Rotation = burnedPlanet.Rotation;
                burned.Draw(sb);
            }
            base.Draw(sb);
        }

        public void Die(Sprite planet, Asteroid asteroid)
        {
            burnedPlanet = planet;
            // Only the first hit submits a score, because Alive becomes false at the end of Die.
            if (Alive)
            {
                HighscoreHelper.SubmitHighscore(Interface.storyID, level.Time);
            }

            var exp = new PlanetExplosion(level, planet, asteroid);
            planet.Rotation = exp.Rotation + MathHelper.Pi;
            // burnedVel points opposite to the vector from the pair's centre to the explosion and
            // moves 1.5 pixels per frame.
            burnedVel = exp.Position - Position;
            burnedVel.Normalize();
            burnedVel *= -1.5f;
            Alive = false;
        }

        public void Collide(List<Asteroid> asteroids)
        {
            // The check compares squared distances to skip the square root. A hit means closer
            // than 21 pixels, or 441 squared.
            var rad = (float)Math.Pow(planetRadius + 5, 2);
            foreach (var planet in planets)
            {
                foreach (var asteroid in asteroids)
                {
                    // PlanetExplosion marks the asteroid dead, so the same asteroid cannot trigger
                    // Die a second time.
                    if (!asteroid.Alive) continue;
                    var dist = Vector2.DistanceSquared(asteroid.Position, planet.Position);
                    if (dist < rad)
                        Die(planet, asteroid);
                }
            }
        }
    }
}
