/*
 * Checks bonuses, special blocks and their timers in the game scene through the PlayTests helpers,
 * which put a ball in play, make the paddle catch bonuses and make the ball hit blocks;
 * Host.RunSeconds then moves the timers on. Results are read from HUD.Instance score and life,
 * from ball and paddle components found by tag, and from which objects remain.
 */
using System.Linq;
using System.Reflection;
using EngineHost;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class BonusTests
    {
        /// <summary>
        /// Looked up by tag on each call, since bonuses add and remove balls; empty once bonusDeath
        /// has run.
        /// </summary>
        static BallController[] Balls()
        {
            return PlayTests.Tagged("Ball").Select(b => b.GetComponent<BallController>()).ToArray();
        }

        static PlayerController Paddle()
        {
            return PlayTests.Tagged("Player")[0].GetComponent<PlayerController>();
        }

        /// <summary>
        /// Returns the score just after the catch, so callers compare it with the score before.
        /// </summary>
        static int Score(BonusType type)
        {
            PlayTests.Catch(type);
            return HUD.Instance.Score;
        }

        [Fact]
        public void ACaughtBonusWorksUntilItsTimerEnds()
        {
            Scenes.Start();
            GameObject ball = PlayTests.Ball(0, 1);
            PlayTests.Hit(ball, PlayTests.Tagged("Block")[2]);
            PlayTests.Catch(PlayTests.Tagged("Bonus")[0]);
            // The bonus from block 2 gives 300 and a big paddle that lasts between 9.8 and 10.1 s.
            Assert.Equal(300, HUD.Instance.Score);
            Assert.Equal(PaddleSizeType.Big, Paddle().paddleSize);
            Host.RunSeconds(9.8f);
            Assert.Equal(PaddleSizeType.Big, Paddle().paddleSize);
            Host.RunSeconds(0.3f);
            Assert.Equal(PaddleSizeType.Normal, Paddle().paddleSize);
            PlayTests.Catch(BonusType.bonusSmallPad);
            PlayTests.Catch(BonusType.bonusRocket);
            PlayTests.Win(ball);
            Assert.False(Paddle().shootRocket);
            Scenes.NoErrors();
        }

        [Fact]
        public void EveryBonusDoesWhatItSays()
        {
            Scenes.Start();
            PlayTests.Ball(0, 0);
            PlayTests.Catch(BonusType.bonus3xBall);
            PlayTests.Catch(BonusType.bonusBall);
            // The two ball bonuses together take one ball to five.
            Assert.Equal(5, Balls().Length);
            PlayTests.Catch(BonusType.bonusBigBall);
            Assert.All(Balls(), b => Assert.Equal(0.5f, b.transform.localScale.x));
            PlayTests.Catch(BonusType.bonusSmallBall);
            PlayTests.Catch(BonusType.bonusSmallBall);
            // Two small-ball catches from 0.5 end at 0.25; 0.35 is the size a ball returns to.
            Assert.All(Balls(), b => Assert.Equal(0.25f, b.transform.localScale.x));
            PlayTests.Catch(BonusType.bonusFastBall);
            Assert.All(Balls(), b => Assert.Equal(BallSpeedType.Fast, b.ballSpeed));
            Assert.All(Balls(), b => Assert.True(b.GetComponent<Rigidbody2D>().velocity.magnitude >= 7.5f - 1e-3f));
            PlayTests.Catch(BonusType.bonusSlowBall);
            PlayTests.Catch(BonusType.bonusSlowBall);
            Assert.All(Balls(), b => Assert.Equal(BallSpeedType.Slow, b.ballSpeed));
            PlayTests.Catch(BonusType.bonusLowGravity);
            Assert.All(Balls(), b => Assert.Equal(-1f, b.GetComponent<Rigidbody2D>().gravityScale));
            PlayTests.Catch(BonusType.bonusHighGravity);
            Assert.All(Balls(), b => Assert.Equal(1f, b.GetComponent<Rigidbody2D>().gravityScale));
            PlayTests.Catch(BonusType.bonusAcidBall);
            Assert.All(Balls(), b => Assert.Equal(BallType.Acid, b.ballType));
            GameObject block = PlayTests.Tagged("Block")[1];
            Host.Trigger(Balls()[0].gameObject, block);
            Host.Frame();
            Assert.True(block == null);

            PlayTests.Catch(BonusType.bonusSmallPad);
            Assert.Equal(PaddleSizeType.Small, Paddle().paddleSize);
            PlayTests.Catch(BonusType.bonusSwapDirections);
            Host.MousePosition = new Vector3(416, 100, 0);
            Host.RunFrames(3);
            // With directions swapped, mouse x 416 puts the paddle at x −1.
            Assert.Equal(-1f, Paddle().transform.position.x, 2);
            PlayTests.Catch(BonusType.bonusShield);
            PlayTests.Catch(BonusType.bonusSpark);
            PlayTests.Catch(BonusType.bonusCrazyRay);
            PlayTests.Catch(BonusType.bonusCrazyRay);
            Assert.NotNull(GameObject.Find("Shield(Clone)"));
            Assert.NotNull(GameObject.Find("LineSpark(Clone)"));
            // A second crazy ray while one is active still leaves a single CrazyRay.
            Assert.Single(Object.FindObjectsOfType<CrazyRay>());

            int score = HUD.Instance.Score;
            Assert.Equal(score + 1200, Score(BonusType.bonusStar));
            Assert.Equal(score + 900, Score(BonusType.bonusBadStar));
            PlayTests.Catch(BonusType.bonusRandom);
            PlayTests.Catch(BonusType.bonusLife);
            int life = HUD.Instance.Life;
            PlayTests.Catch(BonusType.bonusLife);
            Assert.Equal(life + 1, HUD.Instance.Life);
            // Death undoes exactly one extra life and removes every ball.
            PlayTests.Catch(BonusType.bonusDeath);
            Assert.Equal(life, HUD.Instance.Life);
            Assert.Empty(Balls());
            Scenes.NoErrors();
        }

        [Fact]
        public void ScoreMultipliersHoldUntilTheirTimersEnd()
        {
            Scenes.Start();
            GameObject ball = PlayTests.Ball(0, 0);
            GameObject[] blocks = PlayTests.Tagged("Block");
            // 2x at 0 s and 3x at 5 s; per-hit gains then shrink as the timers end: 600, then 300
            // at 10.1 s, then 100 for two hits at 15.1 s.
            Assert.Equal(200, Score(BonusType.bonus2xScore));
            PlayTests.Hit(ball, blocks[0]);
            Assert.Equal(400, HUD.Instance.Score);
            Host.RunSeconds(5f);
            Assert.Equal(800, Score(BonusType.bonus3xScore));
            PlayTests.Hit(ball, blocks[3]);
            Assert.Equal(1400, HUD.Instance.Score);
            Host.RunSeconds(5.1f);
            PlayTests.Hit(ball, blocks[2]);
            Assert.Equal(1700, HUD.Instance.Score);
            Host.RunSeconds(5f);
            PlayTests.Hit(ball, blocks[1]);
            PlayTests.Hit(ball, blocks[1]);
            Assert.Equal(1800, HUD.Instance.Score);
            Scenes.NoErrors();
        }

        [Fact]
        public void AReplacedBallBonusDoesNotUndoItsSuccessor()
        {
            Scenes.Start();
            PlayTests.Ball(0, 0);
            PlayTests.Catch(BonusType.bonusWeakBall);
            Assert.Equal(BallType.Weak, Balls()[0].ballType);
            // Weak at 0 s, acid at 5 s: at 11 s the weak timer has ended without undoing acid, and
            // by 15.5 s acid's own timer has.
            Host.RunSeconds(5f);
            PlayTests.Catch(BonusType.bonusAcidBall);
            Host.RunSeconds(6f);
            Assert.Equal(BallType.Acid, Balls()[0].ballType);
            Host.RunSeconds(4.5f);
            Assert.Equal(BallType.Normal, Balls()[0].ballType);
            Scenes.NoErrors();
        }

        [Fact]
        public void TheSameTimedBonusCaughtTwiceEndsWhereItBegan()
        {
            Scenes.Start();
            PlayTests.Ball(0, 0);
            PlayTests.Catch(BonusType.bonusFastBall);
            PlayTests.Catch(BonusType.bonusBigBall);
            Host.RunSeconds(5f);
            PlayTests.Catch(BonusType.bonusFastBall);
            PlayTests.Catch(BonusType.bonusBigBall);
            // At 11 s the first timers have ended without undoing the second catches; by 15.5 s
            // speed and the 0.35 size are back to normal.
            Host.RunSeconds(6f);
            Assert.Equal(BallSpeedType.Fast, Balls()[0].ballSpeed);
            Host.RunSeconds(4.5f);
            Assert.Equal(BallSpeedType.Normal, Balls()[0].ballSpeed);
            Assert.Equal(0.35f, Balls()[0].transform.localScale.x);
            Scenes.NoErrors();
        }

        [Fact]
        public void AThunderBlockSparksAtThreeOtherBlocksAndDestroysThem()
        {
            Scenes.Start();
            GameObject ball = PlayTests.Ball(0, 0);
            GameObject thunder = Object.Instantiate(Scenes.ThunderBlockPrefab, new Vector3(0, 1, 0), Quaternion.identity);
            Host.Frame();
            PlayTests.Hit(ball, thunder);
            // One thunder hit makes three sparks; after 1 s a single block is left and the score
            // is 400.
            Assert.Equal(3, Object.FindObjectsOfType<Spark>().Length);
            Host.RunSeconds(1f);
            Assert.Single(PlayTests.Tagged("Block"));
            Assert.Equal(400, HUD.Instance.Score);
            Scenes.NoErrors();
        }

        [Fact]
        public void HellSparkRocketsAndElectricBallDestroyBlocks()
        {
            Scenes.Start();
            GameObject ball = PlayTests.Ball(0, 0);
            GameObject[] blocks = PlayTests.Tagged("Block");
            PlayTests.Catch(BonusType.bonusHellSpark);
            // During the hell spark the ball stops and the paddle stays at 0 whatever the mouse;
            // once it ends the ball moves and the paddle reaches 2.2.
            Assert.Equal(Vector2.zero, ball.GetComponent<Rigidbody2D>().velocity);
            Host.MousePosition = new Vector3(600, 100, 0);
            Host.RunFrames(3);
            Assert.Equal(0f, Paddle().transform.position.x);
            Host.Trigger(Scenes.Find<HellSparkController>().gameObject, blocks[1]);
            Host.Frame();
            Assert.True(blocks[1] == null);
            Host.RunSeconds(2.5f);
            Assert.Null(Scenes.Find<HellSparkController>());
            Assert.NotEqual(Vector2.zero, ball.GetComponent<Rigidbody2D>().velocity);
            Assert.Equal(2.2f, Paddle().transform.position.x, 2);

            PlayTests.Catch(BonusType.bonusRocket);
            Host.RunSeconds(0.9f);
            RocketController rocket = Scenes.Find<RocketController>();
            // The rocket flies straight up at 8 and is destroyed together with the block it
            // strikes.
            Assert.Equal(new Vector2(0, 8), rocket.GetComponent<Rigidbody2D>().velocity);
            Host.Collide(rocket.gameObject, blocks[3], blocks[3].transform.position);
            Host.Frame();
            Assert.True(blocks[3] == null && rocket == null);

            PlayTests.Catch(BonusType.bonusElectricBall);
            Host.RunSeconds(1.5f);
            Assert.Single(PlayTests.Tagged("Block"));
            Scenes.NoErrors();
        }

        [Fact]
        public void SpecialBlocksPushSpinAndLayOut()
        {
            Scenes.Start();
            GameObject ball = PlayTests.Ball(0, 0);
            BlockRoration spin = null;
            Host.Build(() =>
            {
                GameObject anti = new GameObject("Antigravity");
                anti.transform.position = ball.transform.position + new Vector3(-0.5f, 0, 0);
                anti.AddComponent<BlockAntigravity>();
                GameObject b = Object.Instantiate(Scenes.BlockPrefab, new Vector3(0, 1, 0), Quaternion.identity);
                b.GetComponent<BlockController>().block.hitToDestroy = 3;
                spin = b.AddComponent<BlockRoration>();
                spin.Target = b.GetComponent<BlockController>().mainImg.gameObject;
                BlockMaker maker = new GameObject("Maker").AddComponent<BlockMaker>();
                maker.transform.position = new Vector3(0, -10, 0);
                maker.bc = Scenes.BlockPrefab.GetComponent<BlockController>();
                maker.block = new Block();
                maker.amplitude = new Vector2(2, 1);
                maker.angleStart = new Vector2(0, 90);
                maker.cnt = 4;
            });
            Host.RunFrames(2);
            // The antigravity block 0.5 left of the ball pushes it right.
            Assert.True(ball.GetComponent<Rigidbody2D>().velocity.x > 0.03f);

            Transform target = spin.Target.transform;
            float z = target.localEulerAngles.z;
            Host.Frame();
            Assert.Equal(2f, target.localEulerAngles.z - z, 3);
            PlayTests.Hit(ball, spin.gameObject);
            z = target.localEulerAngles.z;
            Host.Frame();
            // The block's image turns 2° per frame, and 1° after one hit.
            Assert.Equal(1f, target.localEulerAngles.z - z, 3);

            GameObject[] made = PlayTests.Tagged("Block").Where(g => g.transform.position.y < -8).ToArray();
            // Four blocks on an ellipse of half-widths 2 and 1 round the maker at y −10; heights
            // are sorted on both sides, so only their set counts.
            Assert.Equal(new[] { -2f, 0f, 0f, 2f }, made.Select(g => (float)System.Math.Round(g.transform.position.x)));
            Assert.Equal(new[] { -10f, -9f, -11f, -10f }.OrderBy(y => y), made.Select(g => (float)System.Math.Round(g.transform.position.y)).OrderBy(y => y));
            Assert.Contains(made, g => g.GetComponent<BlockController>().block.col.Equals(Color.blue));
            Scenes.NoErrors();
        }

        [Fact]
        public void EffectsAndBoundariesFollowWhatTheyTouch()
        {
            Scenes.Start();
            PlayTests.Ball(0, 0);
            GameObject block = PlayTests.Tagged("Block")[0];
            GameObject bonus = BonusController.CreateBonus(BonusType.bonusStar, Vector3.zero);
            FireEffect fire = null;
            BlockFire grow = null;
            GameObject wall = null, top = null;
            Host.Build(() =>
            {
                GameObject f = Scenes.Child(block, "Fire");
                fire = f.AddComponent<FireEffect>();
                fire.obj = f.AddComponent<ParticleSystem>();
                grow = new GameObject("BlockFire").AddComponent<BlockFire>();
                grow.fireEffect = Scenes.Effect;
                wall = new GameObject("BonusWall");
                wall.AddComponent<BoxCollider2D>().isTrigger = true;
                wall.AddComponent<BoundaryFormBonus>().force = new Vector2(100, 0);
                top = new GameObject("Top");
                top.transform.position = new Vector3(0, 5, 0);
                top.AddComponent<Rigidbody2D>();
                top.AddComponent<BoxCollider2D>().size = new Vector2(4, 0.2f);
                top.AddComponent<LineRenderer>();
                top.AddComponent<BoundaryLine>().pos = 2;
            });
            Host.Frame();
            Assert.Equal(new Color(0.9f, 0.2f, 0.2f, 1), fire.obj.startColor);
            // Top edge of the 4 by 0.2 collider at y 5: x ±4/2, y 5 + 0.2/2 = 5.1.
            Assert.Equal(new Vector3(-2, 5.1f, 0), top.GetComponent<LineRenderer>().GetPosition(0));
            Assert.Equal(new Vector3(2, 5.1f, 0), top.GetComponent<LineRenderer>().GetPosition(1));
            float vx = bonus.GetComponent<Rigidbody2D>().velocity.x;
            Host.Trigger(wall, bonus);
            // A trigger with force (100, 0) raises the bonus's vx by 2.
            Assert.Equal(vx + 2f, bonus.GetComponent<Rigidbody2D>().velocity.x, 3);

            Host.RunSeconds(0.3f);
            // The fire grows to between 0.5 and 0.8 by 0.3 s and is gone by 0.8 s.
            Assert.InRange(grow.transform.localScale.x, 0.5f, 0.8f);
            Host.RunSeconds(0.5f);
            Assert.True(grow == null);
            Scenes.NoErrors();
        }

        [Fact]
        public void BonusesComeAfterTimeAndAfterTenSecondsWithoutAction()
        {
            Scenes.Start();
            PlayTests.Ball(0, 0);
            GameController gc = GameController.instance;
            // The game measures both spans on the clock; move its marks back rather than wait.
            BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
            // Setting the start back 35.5 s means the game sees 35.5 to 36.6 s of play during the
            // next 1.1 s; a star must appear there.
            typeof(GameController).GetField("gameStart", flags).SetValue(gc, System.DateTime.Now.AddSeconds(-35.5));
            Host.RunSeconds(1.1f);
            Assert.Contains(PlayTests.Tagged("Bonus"), b => b.GetComponent<BonusController>().bt == BonusType.bonusStar);
            int bonuses = PlayTests.Tagged("Bonus").Length;

            // 37.5 to 38.6 s brings no further timed bonus, which gives the baseline for the idle
            // check.
            typeof(GameController).GetField("gameStart", flags).SetValue(gc, System.DateTime.Now.AddSeconds(-37.5));
            Host.RunSeconds(1.1f);
            Assert.Equal(bonuses, PlayTests.Tagged("Bonus").Length);
            // A last action 11 s ago passes the ten-second span, so more bonuses must follow
            // within 1.1 s.
            typeof(GameController).GetField("lastActionTime", flags).SetValue(gc, System.DateTime.Now.AddSeconds(-11));
            Host.RunSeconds(1.1f);
            Assert.True(PlayTests.Tagged("Bonus").Length > bonuses);
            Scenes.NoErrors();
        }
    }
}
