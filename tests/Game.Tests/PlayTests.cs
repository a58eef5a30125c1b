/*
 * Gameplay tests, together with the helpers that PauseAndEndTests also uses to play. A level is
 * started through Scenes.Play and a tap, and play is simulated through the host's collision,
 * trigger, input and time calls. Each helper runs a frame afterwards, so the game's handlers have
 * run before anything is asserted. Objects are always looked up by tag and sorted left to right,
 * which gives tests fixed indexes. The facts cover one level's layout, the paddle's limits, block
 * cracking and scoring, the range of lives and the reset on the last loss, saved progress and
 * posted state, and how a missing or repeated level file is handled.
 */
using System.Linq;
using BackendStandIn;
using EngineHost;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class PlayTests
    {
        // Plays the level and taps; returns the ball that comes 1.8 s later.
        internal static GameObject Ball(int world, int level)
        {
            // The pointer is placed before the scene loads, so the paddle starts under the same
            // screen x as the tap that follows.
            Host.MousePosition = new Vector3(320, 100, 0);
            Scenes.Play(world, level);
            Host.Tap(new Vector3(320, 100, 0));
            // Two seconds cover the delay before the ball is created; if none came, indexing the
            // empty array throws IndexOutOfRangeException.
            Host.RunSeconds(2f);
            return Tagged("Ball")[0];
        }

        internal static GameObject[] Tagged(string tag)
        {
            // FindGameObjectsWithTag has no defined order, so sorting by x gives stable indexes:
            // blocks[0] is the leftmost block, at x -1.5.
            return GameObject.FindGameObjectsWithTag(tag).OrderBy(g => g.transform.position.x).ToArray();
        }

        internal static void Hit(GameObject ball, GameObject block)
        {
            // A full contact, entry then exit at the block's position, followed by a frame so the
            // game has reacted to the hit.
            Host.Collide(ball, block, block.transform.position);
            Host.EndCollide(ball, block, block.transform.position);
            Host.Frame();
        }

        internal static void Catch(GameObject bonus)
        {
            // The bonus enters the trigger of the leftmost Player-tagged object, as if the paddle
            // had caught it.
            Host.Trigger(bonus, Tagged("Player")[0]);
            Host.Frame();
        }

        internal static GameObject Catch(BonusType type)
        {
            // Makes a bonus of the given type at the origin instead of waiting for one to fall.
            GameObject b = BonusController.CreateBonus(type, Vector3.zero);
            Catch(b);
            return b;
        }

        // Hits every block until it breaks and catches what falls.
        internal static void Win(GameObject ball)
        {
            // Blocks are listed once, so objects made during the loop are not hit. A destroyed
            // block equals null through Unity's overloaded comparison, which ends its while loop,
            // so every listed block must break after some number of hits.
            foreach (GameObject block in Tagged("Block"))
                while (block != null) Hit(ball, block);
            // Bonuses released while the blocks were breaking are caught afterwards, from left to
            // right.
            foreach (GameObject bonus in Tagged("Bonus")) Catch(bonus);
        }

        [Fact]
        public void PlayingALevel()
        {
            Scenes.Start();
            // Hard is set before the scene loads; the ball speed checked at the end, 5 × 1.3 =
            // 6.5, is measured at this difficulty.
            GameController.gameDifficulty = GameController.GameDifficultyType.Hard;
            Host.MousePosition = new Vector3(320, 100, 0);
            Scenes.Play(0, 0);
            Assert.NotNull(Scenes.Find<BackgroundColor>().GetComponent<Renderer>().sharedMaterial.mainTexture);
            GameObject[] blocks = Tagged("Block");
            // Level 0 of world 0 holds four blocks one unit apart, centred on x 0.
            Assert.Equal(new[] { -1.5f, -0.5f, 0.5f, 1.5f }, blocks.Select(b => b.transform.position.x));
            Assert.Equal(new Color(0.9f, 0.2f, 0.2f, 1), blocks[0].GetComponent<BlockController>().block.col);

            Host.Tap(new Vector3(320, 100, 0));
            // No ball at 1.7 s after the tap but one at 1.9 s pins the spawn delay between those
            // two times.
            Host.RunSeconds(1.7f);
            Assert.Empty(Tagged("Ball"));
            Host.RunSeconds(0.2f);
            GameObject ball = Tagged("Ball")[0];
            // Speed is read as soon as the ball appears, before any hit can change it.
            float speed = ball.GetComponent<Rigidbody2D>().velocity.magnitude;

            GameObject paddle = Tagged("Player")[0];
            // Screen x 416 must put the paddle at world x 1, and screen 0 lands on the paddle's
            // lower boundary of -2.2 set in Scenes.Paddle.
            Host.MousePosition = new Vector3(416, 100, 0);
            Host.RunFrames(3);
            Assert.Equal(1f, paddle.transform.position.x, 2);
            Host.MousePosition = new Vector3(0, 100, 0);
            Host.RunFrames(3);
            Assert.Equal(-2.2f, paddle.transform.position.x, 2);
            // A tap at screen 320 is made with a zero frame step, then the step is set to a
            // sixtieth of a second. Over the next three frames the paddle stays at -2.2, so the
            // tap does not move it.
            Host.FrameStep = 0;
            Host.Tap(new Vector3(320, 100, 0));
            Host.FrameStep = 1f / 60f;
            Host.RunFrames(3);
            Assert.Equal(-2.2f, paddle.transform.position.x, 2);

            // The first hit only cracks a block and scores nothing; the second destroys it for its
            // 100 points, shown as 000 100.
            Hit(ball, blocks[1]);
            Assert.Equal("Cracked", blocks[1].GetComponent<BlockController>().mainImg.sprite.name);
            Assert.Equal("000 000", HUD.Instance.textScore.text);
            Hit(ball, blocks[1]);
            // Assert.True with == is used rather than Assert.Null, because a destroyed Unity
            // object equals null only through Unity's overloaded operator.
            Assert.True(blocks[1] == null);
            Assert.Equal("000 100", HUD.Instance.textScore.text);
            Hit(ball, blocks[2]);
            // After one hit on blocks[2], exactly one bonus is falling.
            Assert.Single(Tagged("Bonus"));

            Win(ball);
            // Clearing level 0 opens the game-over menu in its win state and unlocks level 1 of
            // world 0.
            Assert.True(GameController.instance.mGameOver.isWin);
            Assert.True(GameController.instance.mGameOver.gameObject.activeSelf);
            Assert.Equal(1, GameController.UnlockedLevel(0));
            Assert.Equal(5f * 1.3f, speed, 3);
            Scenes.NoErrors();
        }

        [Fact]
        public void LivesStayWithinZeroAndTwelveAndTheLastLossResetsTheGame()
        {
            Scenes.Start();
            // A saved lastLevelNum of 1 is in place before the final loss, which must leave the
            // static lastLevelNum at -1.
            PlayerPrefs.SetInt("lastLevelNum", 1);
            Ball(0, 0);
            GameObject bottom = Scenes.Find<BoundaryBottom>().gameObject;
            // With a bonusBall caught first, the first ball through the bottom takes the HUD to 03
            // without vibrating. The next one takes it to 02 with one vibration and a camera
            // shake, leaves no ball and shows the info menu.
            Catch(BonusType.bonusBall);
            Host.Trigger(bottom, Tagged("Ball")[0]);
            Host.Frame();
            Assert.Equal("03", HUD.Instance.textLife.text);
            Assert.Equal(0, Handheld.VibrateCount);
            Host.Trigger(bottom, Tagged("Ball")[0]);
            Host.Frame();
            Assert.Equal("02", HUD.Instance.textLife.text);
            Assert.True(CamShake.Instance.shake > 0);
            Assert.Equal(1, Handheld.VibrateCount);
            Assert.Empty(Tagged("Ball"));
            Assert.True(GameController.instance.mInfo.gameObject.activeSelf);
            // No ball comes back on its own within three seconds; a tap starts one, which arrives
            // within two seconds.
            Host.RunSeconds(3f);
            Assert.Empty(Tagged("Ball"));
            Host.Tap(new Vector3(320, 100, 0));
            Host.RunSeconds(2f);
            Assert.Single(Tagged("Ball"));

            // Twelve life bonuses and then thirteen death bonuses push past both ends; the HUD
            // stops at 12 and at 00.
            for (int i = 0; i < 12; i++) Catch(BonusType.bonusLife);
            Assert.Equal("12", HUD.Instance.textLife.text);
            for (int i = 0; i < 13; i++) Catch(BonusType.bonusDeath);
            Assert.Equal("00", HUD.Instance.textLife.text);
            // Reaching zero lives shows Again and resets lastLevelNum to -1, life to 3 and score
            // to 0.
            Assert.True(GameController.instance.mGameOver.buttonAgain.gameObject.activeSelf);
            Assert.Equal(-1, GameController.lastLevelNum);
            Assert.Equal(3, GameController.life);
            Assert.Equal(0, GameController.score);
            Scenes.NoErrors();
        }

        [Fact]
        public void AWinUnlocksTheNextLevelSavesProgressAndPostsTheGameState()
        {
            Scenes.Start();
            // Start unmapped the backend and cleared the Facebook user file, so both are set up
            // here before the login and the win.
            BackendStore store = Scenes.Backend();
            Scenes.FacebookUser(0);
            GameObject ball = Ball(0, 1);
            FacebookController.Instance.FBLogin();
            Host.RunSeconds(30f);
            Win(ball);
            Assert.Equal(2, GameController.UnlockedLevel(0));
            Assert.Equal(2, PlayerPrefs.GetInt("lastLevelNum"));
            Assert.Equal(0, PlayerPrefs.GetInt("lastWorldNum"));
            Assert.Equal(3, PlayerPrefs.GetInt("lastLife"));
            // The state posted on the win is stored under user id 100, the one FacebookUser
            // writes, and records the next level, 2.
            Assert.Contains("\"levelNum\":2", store.GetState("100"));
            Assert.Contains(Host.Log, l => l.Contains("CB: didDisplayInterstitial"));
            Scenes.NoErrors();
        }

        [Fact]
        public void WinningAnEarlierLevelAgainKeepsTheLevelsReached()
        {
            Scenes.Start();
            // A one-world level list, registered after Start, whose third entry reuses Level01.
            Host.RegisterResource("Levels/AllLevels", new TextAsset("<AllLevelsXML><worlds><GameWorld><name>Spring</name><path>World01</path>"
                + "<maxLevel>3</maxLevel><levels><string>Level01</string><string>Level02</string><string>Level01</string></levels></GameWorld></worlds></AllLevelsXML>"));
            Win(Ball(0, 1));
            Assert.Equal(2, GameController.UnlockedLevel(0));
            Win(Ball(0, 0));
            // Winning the earlier level 0 afterwards must leave the unlocked level at 2, not lower
            // it to 1.
            Assert.Equal(2, GameController.UnlockedLevel(0));
            Scenes.NoErrors();
        }

        [Fact]
        public void AMissingLevelFileIsLoggedAndTheGameGoesOn()
        {
            Scenes.Start();
            // A world whose only level names a file that is never registered.
            Host.RegisterResource("Levels/AllLevels", new TextAsset("<AllLevelsXML><worlds><GameWorld><name>Spring</name>"
                + "<path>World01</path><maxLevel>1</maxLevel><levels><string>Gone</string></levels></GameWorld></worlds></AllLevelsXML>"));
            GameObject ball = Ball(0, 0);
            // The load error is logged and the level has no blocks, yet a ball still arrives and
            // no script throws.
            Assert.Contains(Host.Log, l => l.Contains("XML LEVEL ERROR"));
            Assert.Empty(Tagged("Block"));
            Assert.NotNull(ball);
            Scenes.NoErrors();
        }
    }
}
