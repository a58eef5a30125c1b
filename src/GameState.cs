/*
 * Serializable snapshot of a game session, loaded from or posted to the server; ImportToGame
 * copies life, score, level, world and difficulty into GameController's static fields and passes
 * hi_score to GlobalHelper.SetHiScore.
 */
using System;

[Serializable]
public class GameState
{
    public DateTime time;

    public int levelNum = -1;
    public int worldNum = 0;
    public int life = 1;
    public int score = 0;
    public int hi_score=0;

    public GameController.GameDifficultyType gameDifficulty = GameController.GameDifficultyType.Normal;

    public void ImportToGame()
    {
        GameController.lastLife = life;
        GameController.lastScore = score;
        GameController.lastLevelNum = levelNum;
        GameController.lastWorldNum = worldNum;
        GameController.lastGameDifficulty = gameDifficulty;

        GlobalHelper.SetHiScore(hi_score);
    }
}
