/*
 * Runs a pooled 2D particle effect. Update lets every emitter spawn through SpawnParticle, then
 * ages and moves the live particles, pushing expired ones onto a stack that SpawnParticle reuses
 * before allocating. A spawned particle is reset and configured by its emitter, then passed to
 * OnInitializeParticle. Draw renders all particles with one texture at slowly rising depths.
 * Emitter2D picks spawn points from a rectangle, circle edge, line or point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

#region Particle2D System

internal delegate void Emitter2DEvent(Emitter2D e);
internal delegate void Particle2DEvent(Particle2D p);

class Particle2DSystem
{
    public Particle2DEvent OnUpdateParticle;
    public Particle2DEvent OnInitializeParticle;
    public Emitter2DEvent OnUpdateEmitter;

    string texturePath;
    Texture2D texture;

    List<Particle2D> particles = new List<Particle2D>();
    Stack<Particle2D> pool = new Stack<Particle2D>();

    float drawDepth;

    public string TexturePath
    {
        get { return texturePath; }
        private set { texturePath = value; }
    }
    public Texture2D Texture
    {
        get { return texture; }
        private set { texture = value; }
    }
    public int ActiveParticles { get { return particles.Count; } }
    public float DrawDepth
    {
        get { return drawDepth; }
        set { drawDepth = value; }
    }
    public List<Emitter2D> Emitters = new List<Emitter2D>();

    public Particle2DSystem(string textureName)
    {
        TexturePath= textureName;
        DrawDepth = 0.5f;
    }

    public void LoadContent(ContentManager content)
    {
        Texture = content.Load<Texture2D>(TexturePath);
    }

    public void Update(float elapsedTime)
    {
        // emitters
        foreach (Emitter2D emitter in Emitters)
        {
            if (OnUpdateEmitter != null)
                OnUpdateEmitter(emitter);

            emitter.Update(elapsedTime, this);
        }

        // particles
        for (int i = particles.Count - 1; i >= 0; i--)
        {
            // Walking backward keeps the unvisited indices valid when RemoveAt runs; particles the
            // emitters just spawned sit at the end and get their first update this same frame.
            Particle2D p = particles[i];

            p.Update(elapsedTime, this);

            // A particle whose LifeTime is no more than its first elapsedTime is recycled before
            // it is ever drawn.
            if (p.Life >= p.LifeTime)
            {
                pool.Push(p);
                particles.RemoveAt(i);
            }
        }
    }

    public void Draw(SpriteBatch sb)
    {
        // Each particle's Draw raises DrawDepth by 0.000001 and uses the raised value, so three
        // particles at 0.5 draw at 0.500001, 0.500002 and 0.500003; restoring it stops the depth
        // creeping each frame.
        float temp = DrawDepth;
        // particles
        foreach (Particle2D p in particles)
            p.Draw(sb, this);
        DrawDepth = temp;
    }

    public virtual Particle2D SpawnParticle(Emitter2D emitter)
    {
        Particle2D p;

        // new particle
        if (pool.Count > 0)
            p = pool.Pop();
        else
            p = new Particle2D();

        particles.Add(p);

        // configure
        emitter.InitializeParticle(p);

        // Emitter is set after InitializeParticle and the hook runs last, so OnInitializeParticle
        // can override anything the emitter chose.
        p.Emitter = emitter;
        if (OnInitializeParticle != null)
            OnInitializeParticle(p);

        return p;
    }
}

public class Pool<T> : Stack<T>
    where T : new()
{
    // Pool to keep track of unused drawables
    // to avoid the garbage collector to trash mid-game

    #region constructors
    public Pool()
        : base()
    { }

    public Pool(int size)
    {
        for (int i = 0; i < size; i++)
        {
            Push(new T());
        }
    }
    #endregion

    #region methods

    public T Fetch()
    {
        if (this.Count > 0)
            return this.Pop();
        return new T();
    }
    #endregion
}

class Particle2D
{
    public Color Color = Color.White;
    public Vector2 Scale = Vector2.One;
    public Emitter2D Emitter;

    public Rectangle? TexSource;
    public Vector2 Position;
    public Vector2 Offset;
    public Vector2 Velocity;
    public float Rotation;
    public float Life;
    public float LifeTime;

    public object Tag;

    public virtual void Update(float elapsedTime, Particle2DSystem sys)
    {
        // Velocity is added once per call regardless of elapsedTime, so it is in units per update,
        // while Life advances in the units of elapsedTime.
        Position += Velocity;
        Life += elapsedTime;

        // update callback
        if (sys.OnUpdateParticle != null)
            sys.OnUpdateParticle(this);
    }

    public virtual void Draw(SpriteBatch sb, Particle2DSystem sys)
    {
        // The position is truncated to whole pixels; the depth argument raises the system's
        // DrawDepth and passes the raised value.
        sb.Draw(sys.Texture,
            new Vector2((int)Position.X, (int)Position.Y),
            TexSource,
            Color,
            Rotation,
            Offset,
            Scale,
            SpriteEffects.None,
            sys.DrawDepth += 0.000001f);
    }
}

class Emitter2D
{
    public enum EmitterType
    {
        Rectangle,
        Point,
        Circle,
        Line,
    }

    public static Pool<Emitter2D> Pool = new Pool<Emitter2D>();

    public EmitterType Type { get; private set; }

    public float SpawnPerSecond = 10;
    public bool SpawnEnable = true;

    public float LifeTimeMin = 1;
    public float LifeTimeMax = 2;

    public Rectangle? TexSource;
    public WeightedList<Rectangle> TexSources;

    public Vector2 VelocityMin = new Vector2(-1, -1);
    public Vector2 VelocityMax = new Vector2(1, 1);

    public Color Color = Color.White;

    public Vector2 EmitterPosition;
    /// <summary>
    /// Read by type: width and height for Rectangle, the radius twice for Circle, the offset from
    /// the first end to the second for Line; Point ignores it.
    /// </summary>
    public Vector2 EmitterArgs;

    public object Tag;

    public float EnableTime;
    public float DisableTime;
    float spawnDebt;

    public void Define(float x, float y, float width, float height)
    {
        EmitterPosition = new Vector2(x, y);
        EmitterArgs = new Vector2(width, height);
        Type = EmitterType.Rectangle;
    }
    public void Define(Vector2 point)
    {
        EmitterPosition = point;
        Type = EmitterType.Point;
    }
    public void Define(Vector2 circle, float radius)
    {
        EmitterPosition = circle;
        EmitterArgs = new Vector2(radius, radius);
        Type = EmitterType.Circle;
    }
    public void Define(Vector2 lineA, Vector2 lineB)
    {
        EmitterPosition = lineA;
        EmitterArgs = lineB - lineA;
        Type = EmitterType.Line;
    }

    public Vector2 GetSpawnPosition()
    {
        switch (Type)
        {
            case EmitterType.Rectangle:
                {
                    
                    return new Vector2(
                        EmitterPosition.X + Tools.Randomize.Float(EmitterArgs.X),
                        EmitterPosition.Y + Tools.Randomize.Float(EmitterArgs.Y));
                }

            case EmitterType.Circle:
                {
                    // The point always lies on the circle's edge, never inside; sine drives X and
                    // cosine Y, so an angle of 0 gives (x, y + radius).
                    float r = Tools.Randomize.Float(MathHelper.TwoPi);
                    return new Vector2(
                        EmitterPosition.X + (float)Math.Sin(r) * EmitterArgs.X,
                        EmitterPosition.Y + (float)Math.Cos(r) * EmitterArgs.Y);
                }

            case EmitterType.Line:
                {
                    // The point is EmitterPosition plus r times the offset, so r = 0.5 gives the
                    // midpoint of the two ends.
                    float r = Tools.Randomize.Float();
                    return new Vector2(
                        EmitterPosition.X + r * EmitterArgs.X,
                        EmitterPosition.Y + r * EmitterArgs.Y);
                }

            default:
                {
                    return EmitterPosition;
                }
        }
    }

    public void Update(float elapsedSec, Particle2DSystem sys)
    {
        if (SpawnEnable)
        {
            EnableTime += elapsedSec;
            DisableTime = 0;

            // At 10 per second and 0.016 s updates the debt grows by 0.16; on the seventh update
            // it reaches 1.12, one particle spawns and 0.12 carries over.
            spawnDebt += SpawnPerSecond * elapsedSec;
            int spawn = (int)spawnDebt;

            if (spawn > 0)
            {
                spawnDebt -= spawn;
                for (int i = 0; i < spawn; i++)
                {
                    sys.SpawnParticle(this);
                }
            }
        }
        else
        {
            EnableTime = 0;
            DisableTime += elapsedSec;
        }
    }

    public void InitializeParticle(Particle2D p)
    {
        p.Position = GetSpawnPosition();

        p.Life = 0;
        // Math.Max keeps the upper bound from falling below the lower: LifeTimeMin 2 with
        // LifeTimeMax 1 asks for a value between 2 and 2.
        p.LifeTime = Tools.Randomize.Float(LifeTimeMin, Math.Max(LifeTimeMin, LifeTimeMax));
        p.Rotation = 0;
        // A pooled particle may carry the scale, offset and tag that a hook gave it before.
        p.Scale = Vector2.One;
        p.Offset = Vector2.Zero;
        p.Tag = null;
        p.Velocity = new Vector2(
            Tools.Randomize.Float(VelocityMin.X, VelocityMax.X),
            Tools.Randomize.Float(VelocityMin.Y, VelocityMax.Y));

        p.Color = Color;
        // When TexSources is set, a weighted random rectangle from it replaces the single
        // TexSource.
        if (TexSources == null)
            p.TexSource = TexSource;
        else
            p.TexSource = TexSources.RandomElement();
    }
}

#endregion
