/*
 * Runs the game loop and holds the state other classes share through static fields: the running
 * instance, the current level, the batch, the fonts, the spritesheet and the particle system. The
 * constructor sets up the window, the high-score helper and the bloom component, and LoadContent
 * loads the assets and starts the music. Each Update creates or replaces the level when needed,
 * advances the level, the UI and the particles, and handles the F10, M and Space keys.
 * Input.Update is called only after every key check of the frame. Draw renders the world and then
 * the UI into a fixed low-resolution target, which is scaled onto the window with black bars.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using System.Windows.Forms;
using Microsoft.Xna.Framework.Audio;

namespace Blue
{
    class Engine : Game
    {
        /// <summary>
        /// S is the single running instance, set in the constructor, and the static PlaySound
        /// reaches sfxVolume through it.
        /// </summary>
        public static Engine S;

        /// <summary>
        /// This is the internal render size. The world and the UI are both drawn at 512×260 and
        /// only scaled at the end of Draw.
        /// </summary>
        public static Point GameRes = new Point(512, 260);

        public static Random Rnd = new Random();

        public static GraphicsDeviceManager gdm;
        public static SpriteBatch sb;
        Form form;
        public static Texture2D Pixel, Spritesheet;
        public static SpriteFont font1, font2;
        SoundEffectInstance music;
        public static Particle2DSystem particles;
        RenderTarget2D target;
        Interface ui;
        BloomComponent bloom;

        public static Level level;

        public Engine()
        {
            gdm = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Data";

            S = this;
            Window.AllowUserResizing = true;
            IsMouseVisible = true;

            gdm.GraphicsProfile = GraphicsProfile.HiDef;
            gdm.PreferMultiSampling = true;
            gdm.SynchronizeWithVerticalRetrace = false;

            var ptr = Window.Handle;
            // The underlying WinForms form is kept so that ToggleFullscreen can change its border
            // and location.
            form = (Form)Control.FromHandle(ptr);

            ui = new Interface();
            HighscoreHelper.Initialize();

            bloom = new BloomComponent(this);
            // target is still null at this point, so LoadContent assigns it again once the render
            // target has been created.
            bloom.sceneRenderTarget = target;
            Components.Add(bloom);
            bloom.Settings = new BloomSettings(null, .5f, 2, 1, 1, 1, 1);
        }

        protected override void Initialize()
        {
            sb = new SpriteBatch(GraphicsDevice);

            Pixel = new Texture2D(gdm.GraphicsDevice, 1,1);
            Pixel.SetData(new[] { Color.White });

            base.Initialize();
            // The call comes after base.Initialize so the device exists. Because the window is not
            // borderless yet, this first toggle switches into borderless fullscreen.
            ToggleFullscreen();
        }

        protected override void LoadContent()
        {
            target = new RenderTarget2D(gdm.GraphicsDevice, GameRes.X, GameRes.Y);
            bloom.sceneRenderTarget = target;

            Data.LoadAll(Content);
            Spritesheet = Data.Texture["sheet1"];
            font1 = Data.Font["font1"];
            font2 = Data.Font["font2"];
            particles = new Particle2DSystem("pixel");
            particles.LoadContent(Content);
            Data.LoadAll(Content);

            music = Data.Sfx["song1"].CreateInstance();
            music.Play();
        }

        protected override void Update(GameTime gameTime)
        {
            // level is null only on the first frame. Marking the new player not alive while its
            // time is still near zero makes Interface show the title screen instead of gameplay.
            if (level == null || Input.KeyPressed(Keys.F4))
            {
                // As with Space below, the old level gives back its emitters.
                level?.Dispose();
                level = new Level(Rnd.Next());
                level.player.Alive = false;
            }

            var delta = (float)gameTime.ElapsedGameTime.TotalSeconds;
            level.Update(delta);
            ui.Update();

            if (Input.KeyPressed(Keys.F10)) ToggleFullscreen();

            // Space disposes the old level and starts a new seed. Unlike the first-frame path, the
            // new player is not marked dead here.
            if (Input.KeyPressed(Keys.Space))
            {
                level.Dispose();
                level = new Level(Rnd.Next());
                PlaySound("explosion2");
            }

            if (Input.KeyPressed(Keys.M)) mute = !mute;
            // The music is stopped rather than paused, so unmuting creates a new instance that
            // starts the song from the beginning. The same branch also restarts the song whenever
            // it ends while unmuted.
            if (mute && music.State == SoundState.Playing) music.Stop();
            if (!mute && music.State != SoundState.Playing)
            {
                music.Dispose();
                music = Data.Sfx["song1"].CreateInstance();
                music.Play();
            }

            particles.Update(delta);
            Input.Update();
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            gdm.GraphicsDevice.SetRenderTarget(target);
            base.GraphicsDevice.Clear(new Color(19,21,26));

            var matrix = Matrix.Identity;
            // The camera is applied as a translation by -CamPos, so world coordinates are shifted
            // before being drawn into the target.
            if (level != null)
                matrix = Matrix.CreateTranslation(new Vector3(-level.CamPos, 0));
            // Immediate mode draws in call order, and point sampling keeps the low-resolution
            // pixels crisp.
            sb.Begin( SpriteSortMode.Immediate,
    BlendState.AlphaBlend,
    SamplerState.PointClamp,
    DepthStencilState.Default,
    RasterizerState.CullNone
    , null,
                                    matrix
                );
            particles.Draw(sb);
            if (level != null)
                level.Draw(sb);
            sb.End();
            // The second batch has no matrix, so the UI is drawn in target-space coordinates and
            // ignores the camera.
            sb.Begin(SpriteSortMode.Immediate,
    BlendState.AlphaBlend,
    SamplerState.PointClamp,
    DepthStencilState.Default,
    RasterizerState.CullNone);
            ui.Draw(sb);
            sb.End();

            gdm.GraphicsDevice.SetRenderTarget(null);
            var w = (float)gdm.GraphicsDevice.Viewport.Width;
            var h = (float)gdm.GraphicsDevice.Viewport.Height;
            // For example, a 1920×1080 window has a ratio of about 1.78, and resRatio is about
            // 1.97, so the first branch fills the width. The height becomes 1920/1.97 ≈ 975, and
            // the image is drawn at y = 540 - 487.5, which truncates to 52.
            var resRatio = (float)GameRes.X / GameRes.Y;
            var curRatio = w / h;
            gdm.GraphicsDevice.Clear(Color.Black);
            sb.Begin(
                SpriteSortMode.Immediate,
    BlendState.AlphaBlend,
    SamplerState.PointClamp,
    DepthStencilState.Default,
    RasterizerState.CullNone
                );
            if (resRatio >= curRatio) sb.Draw(target, new Rectangle(0, (int)(h / 2 - w / resRatio / 2), (int)w, (int)(w / resRatio)), Color.White);
            else sb.Draw(target, new Rectangle((int)(w / 2 - h * resRatio / 2), 0, (int)(h * resRatio), (int)h), Color.White);
            sb.End();
            base.Draw(gameTime);
        }

        bool mute = false;

        /// <summary>
        /// An unknown sound name is silently ignored. Every call creates a new instance at the
        /// current sfxVolume, so the same sound can overlap itself.
        /// </summary>
        public static void PlaySound(string name)
        {
            SoundEffect sfx;
            if (Data.Sfx.TryGetValue(name, out sfx))
            {
                var inst = sfx.CreateInstance();
                inst.Volume = S.sfxVolume;
                inst.Play();
            }
        }

        public float sfxVolume = .2f;

        /// <summary>
        /// If the form has a border, this switches to a borderless back buffer the size of the
        /// primary monitor at (0,0). Otherwise it restores a sizable 512×260 window.
        /// </summary>
        public void ToggleFullscreen()
        {
            var w = SystemInformation.PrimaryMonitorSize.Width;
            var h = SystemInformation.PrimaryMonitorSize.Height;
            if (form.FormBorderStyle != FormBorderStyle.None)
            {
                form.FormBorderStyle = FormBorderStyle.None;
                form.Location = new System.Drawing.Point(0, 0);
                gdm.PreferredBackBufferWidth = w;
                gdm.PreferredBackBufferHeight = h;
                gdm.ApplyChanges();
            }
            else
            {
                // The window is centred on the monitor. On a 1920×1080 screen it is placed at
                // (960-256, 540-130) = (704, 410).
                form.Location = new System.Drawing.Point(w / 2 - GameRes.X / 2, h / 2 - GameRes.Y / 2);
                form.FormBorderStyle = FormBorderStyle.Sizable;
                gdm.PreferredBackBufferWidth = GameRes.X;
                gdm.PreferredBackBufferHeight = GameRes.Y;
                gdm.ApplyChanges();
            }
        }

    }
}
