/*
 * Audio tests built on HeldWorld, whose Make spawns one component on its own object with its
 * fields set before it wakes, and whose Load registers a scene builder, loads that scene
 * (additively by default) and steps one frame. The tests check keyed music objects, fades and
 * chained completion actions, and how music, ambient and one-shot levels multiply with the option
 * levels. They also cover the override track that silences other music, duplicate music keys
 * across reloads, end-of-clip actions, random one-shots, per-scene ambient fades, where the audio
 * listener follows, and the master volume.
 */
using Norvonor.LPEngine.Actions;
using Norvonor.LPEngine.Cameras;
using Norvonor.LPEngine.Example;
using Norvonor.LPEngine.Options;
using Norvonor.LPEngine.Players;
using Norvonor.LPEngine.Sounds;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Key = Norvonor.LPEngine.Options.OptionsManager.OptionKey;
using Shot = Norvonor.LPEngine.Sounds.BaseSoundManager.OneShotAudioType;

namespace Norvonor.LPEngine.Tests
{
    /// <summary>A world whose tests hold scene objects made in code: one component on an object of its own, set up
    /// before it wakes (used by the audio, transition, light and tutorial tests), and named scenes.</summary>
    public abstract class HeldWorld : World
    {
        /// <summary>
        /// Spawn's callback runs while the object is being made, so fields set here are in place
        /// before the component wakes.
        /// </summary>
        protected static T Make<T>(params (string field, object value)[] fields) where T : Component
        {
            T component = null;
            Spawn(typeof(T).Name, go => component = Add<T>(go, fields));
            return component;
        }

        protected static void Load(string scene, System.Action build, LoadSceneMode mode = LoadSceneMode.Additive)
        {
            UnityHost.RegisterScene(scene, build);
            SceneManager.LoadScene(scene, mode);
            // The step lets the loaded scene's objects run their first frame.
            UnityHost.Step();
        }

        /// <summary>
        /// Changes an option level at once; the tests read source volumes right after this call.
        /// </summary>
        protected static void Option(Key key, float value) => OptionsManager.Instance.SetOptionValue(key, value);
    }

    public class MusicAndSoundTests : HeldWorld
    {
        /// <summary>
        /// A shared 10-second clip, long enough to keep playing through every test that uses it.
        /// </summary>
        private static readonly AudioClip THEME = UnityHost.MakeAudioClip("theme", 10f);

        private static MusicObject Music(string key) => Make<MusicObject>(("_key", key), ("_clip", THEME));

        /// <summary>
        /// Reads the private source of the music object found under the key.
        /// </summary>
        private static AudioSource Source(string key) => (AudioSource)Get(GameManager.MUSIC.GetMusicObject(key), "_source");

        private static AudioSource Channel(Shot type) => BaseSoundManager.Instance.GetOneShotAudioSource(type);

        private static AudioSource Ambient(float volume)
        {
            AudioSource source = null;
            Spawn("Wind", go =>
            {
                source = go.AddComponent<AudioSource>();
                // The volume is set before AmbientAudioObject is added, so the component sees this
                // base level when it starts.
                source.volume = volume;
                go.AddComponent<AmbientAudioObject>();
            });
            return source;
        }

        [Fact]
        public void KeyedMusicPlaysCrossfadesAndStops()
        {
            Boot();
            Load("Level", () => { Music("day"); Music("night"); });
            var beep = UnityHost.MakeAudioClip("beep", 0.5f);
            Make<PlayMusicAction>(("_key", "day"), ("_startingVolume", 0.8f)).DoAction();
            Make<PlayMusicAction>(("_key", "night"), ("_startingVolume", 0f)).DoAction();
            var day = Source("day");
            Assert.True(day.isPlaying);
            // The day track starts at its starting volume, 0.8, with the music option left
            // unchanged.
            Assert.Equal(0.8f, day.volume, 3);

            Make<SetMusicVolumeAction>(("_key", "day"), ("_level", 0f), ("_destroyOnComplete", true),
                ("_onVolumeSetComplete", (BaseAction)Make<PlayOneShotSoundAction>(("_clip", beep), ("_type", Shot.UI)))).DoAction();
            Make<SetMusicVolumeAction>(("_key", "night")).DoAction();
            Run(0.5f);
            // Both ranges fit fades of about one second: after 0.5 seconds day has gone from 0.8
            // halfway down toward 0, and night halfway from 0 to its default level of 1.
            Assert.InRange(day.volume, 0.3f, 0.5f);
            Assert.InRange(Source("night").volume, 0.4f, 0.6f);
            Run(0.6f);
            // Because of destroyOnComplete, the day object is removed once its fade ends, and the
            // chained beep plays on the UI channel.
            Assert.Null(GameManager.MUSIC.GetMusicObject("day"));
            Assert.False(day.isPlaying);
            Assert.Equal(1f, Source("night").volume);
            Assert.Equal(new[] { beep }, UnityHost.PlayingOneShots(Channel(Shot.UI)));

            Make<SetMusicVolumeAction>(("_key", "night"), ("_level", 0.5f),
                ("_onVolumeSetComplete", (BaseAction)Make<SetMusicVolumeAction>(("_key", "night"), ("_level", 0f)))).DoAction();
            Run(1.5f);
            // Night reaches 0.5 after about one second, and the chained fade to 0 has run for half
            // a second more, giving roughly 0.25.
            Assert.InRange(Source("night").volume, 0.2f, 0.3f);

            var night = Source("night");
            Make<StopMusicAction>(("_key", "night")).DoAction();
            Assert.Null(GameManager.MUSIC.GetMusicObject("night"));
            Assert.False(night.isPlaying);
            Load("Dusk", () => Music("dusk"));
            Make<PlayMusicAction>(("_key", "dusk"), ("_startingVolume", 0.2f)).DoAction();
            Make<SetMusicVolumeAction>(("_key", "dusk")).DoAction();
            Run(0.5f);
            Option(Key.MusicVolume, 0.5f);
            // The volume is read right after the option change, with no frame run in between.
            Assert.InRange(Source("dusk").volume, 0.5f, 0.7f);
            Assert.Empty(UnityHost.LoggedExceptions);
        }

        [Fact]
        public void MusicAndAmbienceMultiplyWithTheMasterAndOverrideLevels()
        {
            Boot();
            // Reads the clip of the music manager's private override object, to check later that
            // this is the clip the override plays.
            var radio = (AudioClip)Get(Get(GameManager.MUSIC, "_overrideMusicObject"), "_clip");
            Option(Key.MusicVolume, 0.5f);
            Option(Key.AmbientVolume, 0.5f);
            AudioSource wind = null;
            Load("Level", () => { Music("day"); wind = Ambient(0.6f); });
            Make<PlayMusicAction>(("_key", "day"), ("_startingVolume", 0.8f)).DoAction();
            Make<SetAmbientVolumeAction>(("_useActiveScene", false), ("_sceneName", "Level"), ("_duration", 0f)).DoAction();
            UnityHost.Step();
            var day = Source("day");
            // 0.4 is the starting volume 0.8 times the music option 0.5, and 0.3 is the wind's
            // base 0.6 times the ambient option 0.5.
            Assert.Equal(0.4f, day.volume, 3);
            Assert.Equal(0.3f, wind.volume, 3);

            var radioSource = (AudioSource)Get(Get(GameManager.MUSIC, "_overrideMusicObject"), "_source");
            Make<SetOverrideMusicEnabledAction>(("_overrideMusicEnabled", true)).DoAction();
            Run(0.25f);
            Assert.InRange(day.volume, 0.1f, 0.3f);
            Run(0.35f);
            Assert.True(radioSource.isPlaying && radioSource.clip == radio);
            // With the override on, the radio plays at the music option level, 0.5, while both the
            // day music and the ambient wind are silenced.
            Assert.Equal((0.5f, 0f, 0f), (radioSource.volume, day.volume, wind.volume));

            Make<SetOverrideMusicEnabledAction>().DoAction();
            Run(0.6f);
            // Turning the override off restores the earlier levels.
            Assert.Equal((0f, 0.4f, 0.3f), (radioSource.volume, day.volume, wind.volume));
        }

        [Fact]
        public void ADuplicateKeyIsRefusedAndTheTrackOutlivesReloads()
        {
            Boot();
            Load("Level", () => Music("theme"), LoadSceneMode.Single);
            Make<PlayMusicAction>(("_key", "theme")).DoAction();
            var first = GameManager.MUSIC.GetMusicObject("theme");
            var source = Source("theme");
            MusicObject second = null;
            // Reloading in Single mode builds a second object with the same key; the first is
            // expected to survive, and the second is deactivated.
            Load("Level", () => second = Music("theme"), LoadSceneMode.Single);
            UnityHost.Step();
            Assert.Same(first, GameManager.MUSIC.GetMusicObject("theme"));
            Assert.False(second.gameObject.activeSelf);
            Assert.True(source.isPlaying);

            // "fadeDuration" is the action's field name as it stands, without a leading
            // underscore.
            Make<ClearAllMusicAction>(("fadeDuration", 0.5f)).DoAction();
            Run(0.6f);
            // Unity's == reports a destroyed object as null, while Assert.Null would only check
            // the C# reference.
            Assert.True(first == null);
            Load("Level", () => Music("theme"), LoadSceneMode.Single);
            // After the clear, a newly loaded "theme" object is expected to play through the same
            // source as before.
            Assert.Same(source, Source("theme"));
        }

        [Fact]
        public void TheEndActionFiresEachTimeTheClipEnds()
        {
            Boot();
            var chime = Make<PlayOneShotSoundAction>(("_clip", UnityHost.MakeAudioClip("chime", 0.5f)), ("_type", Shot.Music));
            var gong = Make<PlayOneShotSoundAction>(("_clip", UnityHost.MakeAudioClip("gong", 9f)), ("_type", Shot.UI));
            Load("Level", () =>
            {
                Make<MusicObjectWithEndAction>(("_key", "loop"), ("_clip", UnityHost.MakeAudioClip("loop", 3f)), ("_doLoop", true),
                    ("_onClipEndedAction", (BaseAction)chime));
                Make<MusicObjectWithEndAction>(("_key", "once"), ("_clip", UnityHost.MakeAudioClip("once", 3f)), ("_onClipEndedAction", (BaseAction)gong));
            });
            Make<PlayMusicAction>(("_key", "loop")).DoAction();
            Make<PlayMusicAction>(("_key", "once")).DoAction();
            // The steps add up to 2.9, 3.2, 5.8 and 6.1 seconds. At 3.2 both 3-second clips have
            // ended and fired their actions. By 5.8 the 0.5-second chime has stopped, but the
            // 9-second gong is still playing. At 6.1 the looping clip ends again and plays a new
            // chime, while the gong count stays at 1 because the non-looping clip does not fire
            // again.
            foreach (var (seconds, playing, once) in new[] { (2.9f, 0, 0), (0.3f, 1, 1), (2.6f, 0, 1), (0.3f, 1, 1) })
            {
                Run(seconds);
                Assert.Equal((playing, once), (UnityHost.PlayingOneShots(Channel(Shot.Music)).Length, UnityHost.PlayingOneShots(Channel(Shot.UI)).Length));
            }
        }

        [Fact]
        public void RandomOneShotsNeverRepeatTheLastClipNorOverlapAndChannelsFollowTheirLevels()
        {
            Boot();
            var clips = new[] { UnityHost.MakeAudioClip("a", 0.2f), UnityHost.MakeAudioClip("b", 0.2f), UnityHost.MakeAudioClip("c", 0.2f) };
            var random = Make<PlayRandomOneShotAction>(("_randomClips", clips), ("_allowOverlap", false));
            AudioClip last = null;
            for (var i = 0; i < 20; i++)
            {
                random.DoAction();
                // With overlap not allowed, the second call in the same frame must not add a clip,
                // so exactly one is heard.
                random.DoAction();
                var heard = UnityHost.PlayingOneShots(Channel(Shot.Ambient));
                Assert.Single(heard);
                // The first argument is read before the assignment, so the previous clip is
                // compared with the new one.
                Assert.NotSame(last, last = heard[0]);
                // Waiting 0.25 seconds lets each 0.2-second clip finish before the next round.
                Run(0.25f);
            }
            Option(Key.UiVolume, 0.3f);
            Option(Key.AmbientVolume, 0.6f);
            Assert.Equal((0.3f, 0.6f), (Channel(Shot.UI).volume, Channel(Shot.Ambient).volume));
        }

        [Fact]
        public void AmbientGroupsFadePerSceneUnderTheMasterLevel()
        {
            Boot();
            Option(Key.AmbientVolume, 0.5f);
            AudioSource a = null, b = null, birds = null;
            SetAmbientVolumeAction fadeA = null;
            Load("A", () => { a = Ambient(0.8f); fadeA = Make<SetAmbientVolumeAction>(("_duration", 1f)); });
            Load("B", () => b = Ambient(0.8f));
            Spawn("Birds", go => { birds = go.AddComponent<AudioSource>(); birds.volume = 0.6f; go.AddComponent<AmbientAudioMasterLevelListener>(); });
            // Ambient audio in a loaded scene starts silent until a fade runs, while the
            // master-level listener applies 0.6 times 0.5, which is 0.3, at once.
            Assert.Equal((0f, 0.3f), (a.volume, birds.volume));

            fadeA.DoAction();
            Run(0.5f);
            // Halfway through the one-second fade, a is near 0.8 × 0.5 × 0.5 = 0.2.
            Assert.InRange(a.volume, 0.15f, 0.25f);
            Run(0.6f);
            // The fade in scene A leaves scene B's group untouched, so b stays silent.
            Assert.Equal((0.4f, 0f), (a.volume, b.volume));
            Make<SetAmbientVolumeAction>(("_useActiveScene", false), ("_sceneName", "B"), ("_duration", 0f)).DoAction();
            UnityHost.Step();
            Option(Key.AmbientVolume, 1f);
            // At an option level of 1, each source returns to its own base volume.
            Assert.Equal((0.8f, 0.8f, 0.6f), (a.volume, b.volume, birds.volume));
            AmbientAudioManager.Instance.ClearAllAmbientAudio(0.5f);
            Run(0.6f);
            // Clearing fades all ambient audio out and destroys the sources, which Unity's == then
            // reports as null.
            Assert.True(a == null && b == null);
        }

        [Fact]
        public void TheListenerFollowsThePlayerOrTheCameraOfAnEmptyPlayer()
        {
            Boot();
            PlayerRig.Floor();
            // The player stands at (5, 0, 5), and the listener is expected to sit exactly on the
            // player.
            var player = PlayerRig.Build(new Vector3(5f, 0f, 5f)).Player.transform;
            Load("Level", () => Music("theme"));
            var spline = Make<Curves.BezierSpline>(("_points", new[] { Vector3.zero, Vector3.right * 10f, Vector3.right * 20f, Vector3.right * 30f }));
            var source = Make<Curves.ClosestPointOnSplineObject>(("_spline", spline)).transform;
            Add<SplineBasedAudioSource>(source.gameObject, ("_splineControl", source.GetComponent<Curves.ClosestPointOnSplineObject>()));
            Frames(2);
            var listener = GameManager.AUDIO_LISTENER.transform;
            Assert.Equal(player.position, listener.position);
            // The spline runs along the x axis from 0 to 30, so the closest point to a player at x
            // = 5 is at x 5.
            Assert.Equal(5f, source.position.x, 1);

            Make<LockMusicObjectToListenerAction>(("_key", "theme")).DoAction();
            player.GetComponent<CharacterController>().Move(new Vector3(3f, 0f, 0f));
            Frames(2);
            Assert.Equal(listener.position, GameManager.MUSIC.GetMusicObject("theme").transform.parent.position);
            // Moving the player 3 units along x carries the listener, the locked music object and
            // the closest spline point to x 8.
            Assert.Equal(8f, source.position.x, 1);

            PlayerAndCameraSingleton empty = null;
            Camera camera = null;
            Spawn("EmptyRig", go =>
            {
                // The camera sits at local (0, 3, -4), away from the empty player, so the two
                // positions can be told apart.
                camera = Spawn("Camera", c => c.transform.localPosition = new Vector3(0f, 3f, -4f), go.transform).AddComponent<Camera>();
                empty = Add<PlayerAndCameraSingleton>(go, ("_basePlayer", (BasePlayer)Spawn("Empty", p => { }, go.transform).AddComponent<EmptyPlayer>()),
                    ("_baseCameraController", (BaseCameraController)Add<EmptyCameraController>(camera.gameObject, ("_camera", camera))));
            });
            Make<SetActivePlayerAndCamera>(("_playerAndCam", (BasePlayerAndCameraSingleton)empty)).DoAction();
            Frames(2);
            Assert.Equal(camera.transform.position, listener.position);
            // With an empty player active, the listener follows the camera instead of the player.
            Assert.NotEqual(empty.Player.transform.position, listener.position);
        }

        [Fact]
        public void ListenerVolumeStepsAndFadesUnderTheMasterLevel()
        {
            Boot();
            Run(1.1f);
            Option(Key.MasterVolume, 0.5f);
            Assert.Equal(0.5f, AudioListener.volume, 3);
            Make<Utilities.DebugMasterVolume>(("_audioListenerController", GameManager.AUDIO_LISTENER));
            UnityHost.PressKey(KeyCode.KeypadMinus);
            Frames(3);
            UnityHost.ReleaseKey(KeyCode.KeypadMinus);
            UnityHost.Step();
            // Holding keypad minus for three frames lowers the volume by a single step, from 0.5
            // to 0.45.
            Assert.Equal(0.45f, AudioListener.volume, 3);

            GameManager.AUDIO_LISTENER.TransitionVolume(0f, 1f);
            Run(0.5f);
            // Halfway through a one-second transition from 0.45 to 0, the volume is near 0.225.
            Assert.InRange(AudioListener.volume, 0.2f, 0.25f);
            Run(0.6f);
            Assert.Equal(0f, AudioListener.volume);
        }
    }
}
