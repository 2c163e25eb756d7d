using System.Collections.Generic;

namespace Dancing
{
    /// <summary>
    /// A named list of highscores, best first.
    /// </summary>
    public class HighScoreList : List<Highscore>
    {
        public string Name;
    }
}
