/*
 * Draws the screen-space overlay and advances the title-screen story. What it shows depends on the
 * current level: while the player is alive, only a running timer appears. When the player is not
 * alive and the level time is under 500 ms, the title screen appears with the story line, the
 * player name and the helper messages. Otherwise the game-over screen appears, with global stats
 * and highscores read from HighscoreHelper. Every string passes through textShadowed, which fakes
 * an outline by drawing eight offset copies in shadColor beneath the main text.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Blue
{
    class Interface
    {
        /// <summary>
        /// storyID indexes the story line currently shown. It is static because Planet.Die passes
        /// it to SubmitHighscore along with the survival time.
        /// </summary>
        public static int storyID;
        int storyCounter;

        public void Update()
        {
            // No null check is needed here because Engine.Update creates a level before calling
            // this. The story advances only while the title-screen condition holds.
            if (!Engine.level.player.Alive && Engine.level.Time < TimeSpan.FromMilliseconds(500))
            {
                storyCounter++;
                // storyCounter counts Update calls, so each line stays up for 121 frames. The blip
                // plays only for existing, non-empty lines, while storyID keeps growing past the
                // end, after which Draw shows no story text.
                if (storyCounter > 120)
                {
                    if (storyID < story.Length && story[storyID].Length > 0) Engine.PlaySound("blip");
                    storyID++;
                    storyCounter = 0;
                }
            }
        }
        string[] story = new string[] {
            "In a near galaxy",
            "ours actually",
            "but the far far future",
            "the sun burned out",
            "don't worry we had lots of nuclear power by then",
            "anyway, we got bored",
            "and set out to find another place in the universe to hang out",
            "turns out ther are huge asterioids floating around",
            "so we built a nanotube elevator bridge spring thingy",
            "with it we can move quickly to avoid asteroids",
            "and connected it to mars",
            "its real tech I promise",
            "check it out on wikipedia",
            "john carmack invented it",
        };

        static Color shadColor = new Color(190, 190, 190);
        public void Draw(SpriteBatch sb)
        {
            if (Engine.level != null)
            {
                var black = Color.Black;
                int centerX = Engine.GameRes.X / 2;
                // With GameRes.X at 512, the columns sit at centerX 256, leftX 128, rightX 256 and
                // rightX2 384.
                int leftX = centerX - centerX / 2;
                int rightX = centerX;
                int rightX2 = centerX + centerX / 2;

                if (!Engine.level.player.Alive)
                {
                    if (Engine.level.Time > TimeSpan.FromMilliseconds(500))
                    {
                        textShadowed(sb, "GAME OVER", new Vector2(centerX, 20), Color.Red, 4, true, Engine.font2);
                        textShadowed(sb, "Press space to try again", new Vector2(centerX, 75), black, 1, true, Engine.font2);
                        textShadowed(sb, "You survived for " + Engine.level.Time.TotalSeconds.ToString("0.00") + " seconds!", new Vector2(centerX, 98), black, 2, true);
                        textShadowed(sb, "- Global Stats -", new Vector2(leftX, 130), black, 1, true);

                        // The "fetching" text appears only while the first slot is still empty and
                        // fetching is enabled. Otherwise every non-null entry is listed 10 pixels
                        // apart starting at y 140.
                        if (HighscoreHelper.stats[0] == null && HighscoreHelper.fetchScores)
                            textShadowed(sb, "fetching stats", new Vector2(leftX, 150), black, 1, true);
                        else
                        {
                            for (int i = 0; i < HighscoreHelper.stats.Length; i++)
                            {
                                string stat = HighscoreHelper.stats[i];
                                if (stat != null)
                                    textShadowed(sb, stat, new Vector2(leftX, 140 + i * 10), black, 1, true);
                            }
                        }

                        textShadowed(sb, "- Highscores -", new Vector2(rightX, 130), black, 1, true);

                        if (HighscoreHelper.highscores[0] == null && HighscoreHelper.fetchScores)
                            textShadowed(sb, "fetching highscores", new Vector2(rightX, 150), black, 1, true);
                        else
                        {
                            for (int i = 0; i < HighscoreHelper.highscores.Length; i++)
                            {
                                string score = HighscoreHelper.highscores[i];
                                if (score != null)
                                    textShadowed(sb, score, new Vector2(i < 10 ? rightX : rightX2, 140 + i % 10 * 10), black, 1, true);
                            }
                        }
                    }
                    else
                    {
                        int yOffset = -2;
                        // Each coloured stripe is followed by a white stripe 2 pixels up and to
                        // the left, so the colour shows as an edge. Each stripe is 512 - 76 = 436
                        // pixels wide.
                        sb.Draw(Engine.Pixel, new Rectangle(40, yOffset + 50, Engine.GameRes.X - 76, 6), Color.Red);
                        sb.Draw(Engine.Pixel, new Rectangle(38, yOffset + 48, Engine.GameRes.X - 76, 6), Color.White);
                        sb.Draw(Engine.Pixel, new Rectangle(40, yOffset + 60, Engine.GameRes.X - 76, 6), Color.Green);
                        sb.Draw(Engine.Pixel, new Rectangle(38, yOffset + 58, Engine.GameRes.X - 76, 6), Color.White);
                        sb.Draw(Engine.Pixel, new Rectangle(40, yOffset + 70, Engine.GameRes.X - 76, 6), Color.Blue);
                        sb.Draw(Engine.Pixel, new Rectangle(38, yOffset + 68, Engine.GameRes.X - 76, 6), Color.White);
                        // shadColor is static and switches to white only for the title text. It is
                        // restored to grey right after, so the rest of the screen keeps the grey
                        // outline.
                        shadColor = Color.White;

                        textShadowed(sb, "Interstellar", new Vector2(centerX, 20), black, 4, true, Engine.font2);
                        shadColor = new Color(190, 190, 190);
                        textShadowed(sb, "name: " + HighscoreHelper.Name, new Vector2(centerX, 210), black, 1, true);
                        textShadowed(sb, HighscoreHelper.msg, new Vector2(centerX, 12), new Color(110, 26, 7), 1, true, Engine.font2);
                        textShadowed(sb, HighscoreHelper.msg2, new Vector2(centerX, 230), new Color(110, 26, 7), 1, true, Engine.font2);
                        // The bounds check matters because Update keeps incrementing storyID after
                        // the last line.
                        if (storyID < story.Length) textShadowed(sb, story[storyID], new Vector2(centerX, 140), new Color(110, 26, 7), 1, true, Engine.font2);

                        textShadowed(sb, "Press space to play", new Vector2(centerX, 170), black, 1, true, Engine.font2);
                        textShadowed(sb, "F10: Fullscreen\nM: Music", new Vector2(20, 220), black);

                        textShadowed(sb, "version 1.0", new Vector2(446, 200), black);
                        textShadowed(sb, "prirotra.example", new Vector2(445, 210), black);
                        textShadowed(sb, "made in about 6 hours", new Vector2(400, 220), black);
                        textShadowed(sb, "for Ludum Dare 30", new Vector2(415, 230), black);
                    }
                }
                else
                {
                    textShadowed(sb, "Time: " + Engine.level.Time.TotalSeconds.ToString("0.00"), new Vector2(centerX, 24), black, 2, true);
                }
            }
        }

        /// <summary>
        /// Centring uses half the measured width as the origin, so only the horizontal position is
        /// centred. The outline offsets equal the scale, so scale 4 gives a 4-pixel outline. When
        /// no font is passed, font1 is used.
        /// </summary>
        private static void textShadowed(SpriteBatch sb, string str, Vector2 pos, Color color, float scale = 1, bool center = false, SpriteFont font = null)
        {
            if (font == null) font = Engine.font1;

            var origin = Vector2.Zero;

            if (center) origin = new Vector2(font.MeasureString(str).X / 2, 0);
            Color col = shadColor;
            sb.DrawString(font, str, pos + new Vector2(-scale, -scale), col, 0, origin, scale, SpriteEffects.None, 1);
            sb.DrawString(font, str, pos + new Vector2(scale, -scale), col, 0, origin, scale, SpriteEffects.None, 1);
            sb.DrawString(font, str, pos + new Vector2(-scale, scale), col, 0, origin, scale, SpriteEffects.None, 1);
            sb.DrawString(font, str, pos + new Vector2(scale, scale), col, 0, origin, scale, SpriteEffects.None, 1);

            sb.DrawString(font, str, pos + new Vector2(-scale, 0), col, 0, origin, scale, SpriteEffects.None, 1);
            sb.DrawString(font, str, pos + new Vector2(scale, 0), col, 0, origin, scale, SpriteEffects.None, 1);
            sb.DrawString(font, str, pos + new Vector2(0, -scale), col, 0, origin, scale, SpriteEffects.None, 1);
            sb.DrawString(font, str, pos + new Vector2(0, scale), col, 0, origin, scale, SpriteEffects.None, 1);

            // The main text is drawn last so it appears on top of the eight outline copies in the
            // immediate-mode batch.
            sb.DrawString(font, str, pos, color, 0, origin, scale, SpriteEffects.None, 1);
        }
    }
}
