namespace Blue
{
    using System;
    using System.Threading;
 
    #region HighscoreHelper
    /// <summary>
    /// Static helper that queues score submissions and leaderboard fetches for a single background
    /// worker loop, so the game thread never waits on the network.
    /// </summary>
    internal static class HighscoreHelper
    {
        // use functions: HighscoreHelper.SubmitHighscore() and HighscoreHelper.Initialize();
        #region settings
        public static string Name = Environment.MachineName.Substring(0,1).ToUpper() + Environment.MachineName.Substring(1).ToLower();

        /// <summary>
        /// msg and msg2 hold the text of response lines 8 and 9 past their first five characters;
        /// both stay empty until a fetch gets more than ten lines.
        /// </summary>
        public static string msg = "";
        public static string msg2 = "";

        /// <summary>
        /// Slots 0-2 hold server-wide stats and 5-8 the player's own; the rest are never written
        /// here and stay null.
        /// </summary>
        public static string[] stats = new string[10]; // server stats

        private const string hsURL = "http://scores.example/highscores/hs2.php";
        public static string[] highscores = new string[20];
        private const string gameName = "blue";
        private const int version = 0;
        #endregion

        #region core
        /// <summary>
        /// Submit a highscore, i.e. score, time in milliseconds and optionally mode integer + scoretag string + playertag string
        /// </summary>
        /// <param name="score"></param>
        /// <param name="time"></param>
        /// <param name="mode"></param>
        /// <param name="scoretag"></param>
        /// <param name="playertag"></param>
        public static void SubmitHighscore(int score, TimeSpan time, int mode = 0, string scoretag = null, string playertag = null)
        {
            // The fields are written before the flag is raised, so the worker sees the new values
            // once it sees submitScore set.
            _score = score;
            _mode = mode;
            // Truncated to whole milliseconds; a run of 12.3456 s is sent as 12345.
            _time = (int)time.TotalMilliseconds;
            _scoretag = scoretag;
            _playertag = playertag;
            submitScore = true;
        }

        /// <summary>
        /// Initalize web highscore
        /// </summary>
        public static void Initialize()
        {
            // Handler must be attached before RunWorkerAsync; calling Initialize twice throws
            // because the worker is already busy.
            bw.DoWork += new System.ComponentModel.DoWorkEventHandler(updWorker);
            // A failed request ends updWorker with its exception; the error is written out and the
            // worker starts again, without repeating the failed submit or fetch.
            bw.RunWorkerCompleted += (sender, e) =>
            {
                System.Diagnostics.Debug.WriteLine(e.Error);
                bw.RunWorkerAsync();
            };
            bw.RunWorkerAsync();

            // Setting the flag here gets the first leaderboard fetched on the worker's next pass,
            // about 150 ms later at most.
            fetchScores = true; // fetch highscores shortly after program start

            // Placeholders so the leaderboard draws before the first fetch; rows beyond the
            // returned count keep them.
            for (int i = 0; i < highscores.Length; i++) highscores[i] = "...";
        }

        /// <summary>
        /// Formats a millisecond count, dropping leading zero units: 3723450 becomes
        /// "01:02:03.45s", 5120 becomes "05.12s". Returns "" when the text is not a number.
        /// </summary>
        private static string MillsecondsToTime(string msString)
        {
            long ms;
            if (Int64.TryParse(msString, out ms))
            {
                TimeSpan time = TimeSpan.FromMilliseconds(ms);
                return (time.Days > 0 ? time.Days + "d " : "") +
                    (!(time.Days <= 0 && time.Hours <= 0) ? time.Hours.ToString("00") + ":" : "") +
                    (!(time.Days <= 0 && time.Hours <= 0 && time.Minutes <= 0) ? time.Minutes.ToString("00") + ":" : "") +
                    time.Seconds.ToString("00") + "." + (time.Milliseconds / 10).ToString("00") + "s";
            }
            return "";
        }
        #endregion

        #region private
        private static int _score, _mode, _time;
        private static string _scoretag, _playertag;
        public static bool submitScore { get; private set; }
        public static bool fetchScores { get; private set; }
        static System.ComponentModel.BackgroundWorker bw = new System.ComponentModel.BackgroundWorker();

        /// <summary>
        /// Runs for the life of the process, polling both flags every 150 ms; an exception in a
        /// request ends the loop, and Initialize starts it again.
        /// </summary>
        static void updWorker(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            while (true)
            {
                // submit

                if (submitScore)
                {
                    // Cleared before the request, so a submit made while it is in flight is sent on
                    // the next pass.
                    submitScore = false;

                    // Values are put into the query unescaped, so a name or tag containing '&',
                    // '=' or spaces changes the request.
                    string res = Helpers.GetWebResponse(hsURL +
                        "?insertscore=" + gameName +
                        "&name=" + Name +
                        "&score=" + _score +
                        "&time=" + _time +
                        "&version=" + version +
                        "&mode=" + _mode +
                        "&overwrite=slower" +
                        "&line=newline" +
                        (String.IsNullOrEmpty(_scoretag) ? "" : "&scoretag=" + _scoretag) +
                        (String.IsNullOrEmpty(_playertag) ? "" : "&playertag=" + _playertag));

                    fetchScores = true; // fetch scores right after score submission
                }

                // fetch

                if (fetchScores)
                {
                    // Cleared first, so a fetch that fails is not repeated on every pass.
                    fetchScores = false;

                    // The stats and highscore parsing below depends on this fixed line layout:
                    // stats in lines 0-9, the row count on line 11 and comma-separated rows from
                    // line 12.
                    string response = Helpers.GetWebResponse(hsURL + "?gethighscore=" + gameName + "&line=newline" + "&sort=slowest");

                    // Throws if the response has fewer than twelve lines or a row has fewer than
                    // five fields, which ends this run of the worker.
                    string[] lines = response.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                    // update stats
                    if (lines.Length > 10)
                        for (int i = 0; i < 10; i++)
                        {
                            string[] ret = lines[i].Split(' ');
                            if (i == 2)
                                stats[1] = "Total Plays: " + ret[1];
                            if (i == 3)
                                stats[2] = "Total Playtime: " + MillsecondsToTime(ret[1]);
                            if (i == 5)
                                stats[0] = "Unique Players: " + ret[1];
                            if (i == 8 && lines[8].Length > 5)
                                msg = lines[8].Substring(5);
                            if (i == 9 && lines[9].Length > 5)
                                msg2 = lines[9].Substring(5);
                        }

                    // update highscores
                    int rowCount = Convert.ToInt32(lines[11].Split(' ')[1]);
                    for (int i = 0; i < 10; i++)
                    {
                        if (i >= rowCount)
                            break;
                        string[] r = lines[12 + i].Split(',');
                        // Field 4 is a time in ms shown in seconds; 12345 displays as "12.35 s".
                        highscores[i] = r[0] + ": " + r[1] + "   " + (Convert.ToInt32(r[4]) / 1000f).ToString("0.00 s");
                    }

                    // update player stats
                    response = Helpers.GetWebResponse(hsURL + "?getplayerstats=" + gameName + "&name=" + Name + "&line=newline");
                    lines = response.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                    stats[5] = "- Your Stats -";
                    // The length check guards the fixed indices below; a shorter reply leaves the
                    // previous player stats in place.
                    if (lines.Length >= 11)
                        for (int i = 0; i < lines.Length; i++)
                        {
                            string[] ret = lines[i].Split(' ');
                            if (i == 3)
                                stats[6] = "Total plays: " + ret[1];
                            if (i == 4)
                                stats[7] = "Total playtime: " + MillsecondsToTime(ret[1]);
                            if (i == 6)
                            {
                                // Parsed with the current culture, so the server's date format has
                                // to match the machine's locale.
                                DateTime firstSeen = DateTime.Parse(ret[1] + " " + ret[2]);
                                TimeSpan diff = DateTime.Now - firstSeen;
                                // Under a day shows minutes, e.g. 90 minutes as "90 minutes ago";
                                // otherwise whole days.
                                stats[8] = "First played: " + (diff.Days == 0 ? diff.TotalMinutes.ToString("0") + " minutes ago" : diff.Days + " days ago");
                            }
                        }
                }
                // Polling interval; it bounds how soon a submit or fetch request is picked up.
                Thread.Sleep(150);
            }
        }
        #endregion
    }
    #endregion
}
