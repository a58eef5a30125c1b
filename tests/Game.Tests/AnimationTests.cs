/*
 * Checks the game's animation, audio, camera-fit and text-wave components frame by frame under
 * EngineHost. Make creates a GameObject with one component inside Host.Build, the test sets its
 * fields, then runs frames and compares transforms with Near, which accepts a distance under 0.01.
 * Expected values are built from Host.FrameStep, so they follow whatever step the host uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EngineHost;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class AnimationTests
    {
        static T Make<T>(string name) where T : Component
        {
            T c = null;
            // The test relies on Build running the lambda before returning; otherwise c would
            // still be null.
            Host.Build(() => c = new GameObject(name).AddComponent<T>());
            return c;
        }

        static void Near(Vector3 expected, Vector3 actual)
        {
            Assert.True(Vector3.Distance(expected, actual) < 0.01f, "expected " + expected + " got " + actual);
        }

        [Fact]
        public void MusicLoopsPlaysSwitchesAndStopsAcrossScenesAndSoundPitchIsRandomised()
        {
            Scenes.Start();
            Scenes.Boot();
            Host.Frame();
            MusicManager mm = MusicManager.Instance;
            AudioSource music = mm.GetComponent<AudioSource>();
            Assert.True(music.loop);
            mm.PlayMusicMenu();
            Assert.True(music.isPlaying);
            Scenes.Open(Scenes.GameScene);
            // Checks both that Instance still refers to the same manager and that the scene change
            // did not destroy it, since == null is true for a destroyed Unity object.
            Assert.True(MusicManager.Instance == mm && mm != null);
            mm.PlayMusicGame();
            Assert.Equal(new[] { "MusicMenu", "MusicGame" }, music.Played.Select(c => c.name));
            mm.StopMusic();
            Assert.False(music.isPlaying);

            AudioSource sound = null;
            Host.Build(() =>
            {
                GameObject go = new GameObject("Sound");
                sound = go.AddComponent<AudioSource>();
                sound.clip = new AudioClip { name = "Hit" };
                RandomizeSound rs = go.AddComponent<RandomizeSound>();
                rs.minPitch = 1.5f;
                rs.maxPitch = 2f;
            });
            Host.Frame();
            Assert.InRange(sound.pitch, 1.5f, 2f);
            Assert.True(sound.isPlaying);
            Scenes.NoErrors();
        }

        [Fact]
        public void TransformsSwingPulseTurnShakeAndDrift()
        {
            Scenes.Start();
            float dt = Host.FrameStep;
            AnimRotation swing = Make<AnimRotation>("Swing");
            swing.transform.localEulerAngles = new Vector3(0, 0, 10);
            swing.Speed = new Vector3(0, 0, 90);
            swing.AngelMinMax = new Vector3(0, 0, 20);
            AnimSize pulse = Make<AnimSize>("Pulse");
            pulse.Speed = new Vector3(90, 90, 0);
            pulse.AngelMinMax = new Vector3(0.5f, 0.25f, 0);
            Host.Build(() => new GameObject("Player") { tag = "Player" }.transform.position = new Vector3(3, 0, 0));
            AutoRoration turn = Make<AutoRoration>("Turret");
            turn.RotateSpeed = 5;
            Done_RandomRotator spin = Make<Done_RandomRotator>("Rock");
            spin.speed = 60;
            TextMove text = Make<TextMove>("Text");
            text.speed = new Vector3(0, 2, 0);
            text.destroyTime = 1.5f;
            TextMove accel = Make<TextMove>("Accel");
            accel.speed = new Vector3(0, 1, 0);
            accel.accelerate = new Vector3(0, 0.25f, 0);
            accel.isAccelerate = true;

            Host.Frame();
            Assert.Equal(0, accel.transform.position.y);
            Host.Frame();
            // The first frame leaves the accelerating text at 0; the second moves it exactly
            // 0.25·dt.
            Assert.Equal(0.25f * dt, accel.transform.position.y, 5);
            Host.RunFrames(59);
            // a quarter of the wave after one second at 90 degrees per second
            Near(new Vector3(0, 0, 30), swing.transform.localEulerAngles);
            // Over 61 frames: swing z 10 + 20·sin 90° = 30, pulse scale 1 + (0.5, 0.25)·sin 90° =
            // (1.5, 1.25, 1), and the turret faces the Player at x 3.
            Near(new Vector3(1.5f, 1.25f, 1), pulse.transform.localScale);
            Near(Vector3.right, turn.transform.rotation * Vector3.forward);
            Quaternion expected = Quaternion.identity;
            // Each of the 61 frames turns the rock 60·dt degrees about world y (left factor) and
            // about its own x (right factor); comparing forward and up fixes the whole rotation.
            for (int i = 0; i < 61; i++) expected = Quaternion.Euler(0, 60 * dt, 0) * expected * Quaternion.Euler(60 * dt, 0, 0);
            Near(expected * Vector3.forward, spin.transform.rotation * Vector3.forward);
            Near(expected * Vector3.up, spin.transform.rotation * Vector3.up);
            Near(new Vector3(0, 2 * 61 * dt, 0), text.transform.position);
            float y = accel.transform.position.y;
            Host.Frame();
            Assert.Equal(dt, accel.transform.position.y - y, 4);
            Host.RunSeconds(0.6f);
            Assert.True(text == null);

            Camera cam = Make<Camera>("Main Camera");
            cam.transform.position = new Vector3(0, 1, -10);
            CamShake shake = cam.gameObject.AddComponent<CamShake>();
            shake.shake = 0.5f;
            Host.Frame();
            // Shake 0.5 must move the camera by 0.0001 to 0.7 in one frame and put it back exactly
            // after 0.6 s.
            Assert.InRange(Vector3.Distance(new Vector3(0, 1, -10), cam.transform.position), 0.0001f, 0.7f);
            Host.RunSeconds(0.6f);
            Assert.Equal(new Vector3(0, 1, -10), cam.transform.position);
            Scenes.NoErrors();
        }

        [Fact]
        public void CameraFitsTheDesignAreaToTheScreenAndTextWaves()
        {
            Scenes.Start();
            // AutoScaleCam must keep half height ≥ 5 and half width ≥ 5·640/960 ≈ 3.33; on
            // 640-wide screens width binds, so 640×1280 gives size 5·1280/960 ≈ 6.67, and 640×960
            // gives 5.
            foreach (int[] screen in new[] { new[] { 640, 960 }, new[] { 640, 1280 }, new[] { 1280, 960 } })
            {
                Host.ScreenWidth = screen[0];
                Host.ScreenHeight = screen[1];
                Camera cam = Make<Camera>("Camera");
                cam.gameObject.AddComponent<AutoScaleCam>();
                Host.Frame();
                float w = cam.orthographicSize * screen[0] / screen[1];
                Assert.True(cam.orthographicSize >= 5f - 1e-4f && w >= 5f * 640 / 960 - 1e-4f);
                if (screen[0] == 640) Assert.Equal(5f * screen[1] / 960, cam.orthographicSize, 3);
            }

            SineWaveDeformer wave = Make<Text>("Label").gameObject.AddComponent<SineWaveDeformer>();
            Vector3[] quad = { new Vector3(0, 0, 0), new Vector3(0, 10, 0), new Vector3(10, 10, 0), new Vector3(10, 0, 0) };
            VertexHelper vh = new VertexHelper();
            foreach (Vector3 v in quad) vh.AddVert(v, new Color32(255, 255, 255, 255), Vector2.zero);
            wave.ModifyMesh(vh);
            List<UIVertex> moved = new List<UIVertex>();
            vh.GetUIVertexStream(moved);
            for (int i = 0; i < 4; i++)
            {
                // Bottom vertices (y 0) move up and top ones down: i 0 gives 2·sin 2 ≈ 1.82, i 1
                // gives −2·sin(π/2 + 2) ≈ 0.83.
                float side = quad[i].y == 0 ? 1 : -1;
                float dy = 2f * side * (float)Math.Sin(i * Math.PI / 2 + 2);
                Near(quad[i] + new Vector3(0, dy, 0), moved[i].position);
            }

            // Disabled, the effect must leave its input alone, so a second pass over the moved
            // vertices changes nothing.
            wave.enabled = false;
            wave.ModifyMesh(vh);
            List<UIVertex> still = new List<UIVertex>();
            vh.GetUIVertexStream(still);
            Assert.Equal(moved.Select(v => v.position), still.Select(v => v.position));
            Scenes.NoErrors();
        }
    }
}
