/*
 * A short explosion effect placed midway between a planet and the asteroid that hit it. On
 * creation it kills the asteroid, pushes it away from the planet, plays a sound, and registers
 * itself in level.sprites and its emitter in the shared particle system. Dispose removes both of
 * these.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace Blue
{
    class PlanetExplosion : Sprite
    {
        float expPhase;
        Emitter2D expEmitter;
        Level level;

        public PlanetExplosion(Level level, Sprite planet, Asteroid asteroid)
        {
            asteroid.Alive = false;
            this.level = level;
            expEmitter = new Emitter2D { SpawnEnable = false, SpawnPerSecond = 600, Color = Color.Yellow };
            // This rotation orients the flash along the line from the planet to the asteroid.
            Rotation = (float)-Math.Atan2(asteroid.Position.X - planet.Position.X, asteroid.Position.Y - planet.Position.Y);
            Position = (asteroid.Position + planet.Position) / 2;
            expEmitter.EmitterPosition = Position;

            Engine.PlaySound("explosion1");

            asteroid.vel = planet.Position - Position;
            asteroid.vel.Normalize();
            asteroid.vel *= 2;

            SourceRec = new Rectangle(134, 41, 97, 15);
            Origin = new Vector2(48, 7);
            level.sprites.Add(this);
            Engine.particles.Emitters.Add(expEmitter);
        }

        public override void Update()
        {
            // expPhase grows by 0.05 per update. The emitter runs for the first six updates, the
            // flash scales up, it fades once past 1, and it removes itself after about 40 updates.
            if (expPhase > 2) Dispose();
            expEmitter.SpawnEnable = expPhase < .3f;
            expPhase += .05f;
            Scale = new Vector2(expPhase, expPhase);
            if (expPhase > 1) Color = new Color(1 - (expPhase - 1), 1 - (expPhase - 1), 1 - (expPhase - 1), 1 - (expPhase - 1));
            else Color = Color.White;
        }

        public override void Dispose()
        {
            Engine.particles.Emitters.Remove(expEmitter);
            level.sprites.Remove(this);
        }
    }
}
