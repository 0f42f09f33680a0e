using Norvonor.LPEngine.Actions;
using Norvonor.LPEngine.Cameras;
using Norvonor.LPEngine.Example;
using Norvonor.LPEngine.Options;
using Norvonor.LPEngine.Players;
using Norvonor.LPEngine.Sounds;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Norvonor.LPEngine.Tests
{
    public class MusicAndSoundTests : World
    {
        private static readonly AudioClip THEME = UnityHost.MakeAudioClip("theme", 10f);

        private static T Action<T>(params (string field, object value)[] fields) where T : Component
        {
            T action = null;
            Spawn(typeof(T).Name, go => action = Add<T>(go, fields));
            return action;
        }

        private static MusicObject Music(string key, AudioClip clip) => Action<MusicObject>(("_key", key), ("_clip", clip));

        private static AudioSource Source(string key) => (AudioSource)Get(GameManager.MUSIC.GetMusicObject(key), "_source");

        private static void Load(string scene, System.Action build, LoadSceneMode mode = LoadSceneMode.Additive)
        {
            UnityHost.RegisterScene(scene, build);
            SceneManager.LoadScene(scene, mode);
            UnityHost.Step();
        }

        [Fact]
        public void KeyedMusicPlaysCrossfadesAndStops()
        {
            Boot();
            Load("Level", () => { Music("day", THEME); Music("night", THEME); });
            var beep = UnityHost.MakeAudioClip("beep", 0.5f);
            var followUp = Action<PlayOneShotSoundAction>(("_clip", beep), ("_type", BaseSoundManager.OneShotAudioType.UI));
            Action<PlayMusicAction>(("_key", "day"), ("_startingVolume", 0.8f)).DoAction();
            Action<PlayMusicAction>(("_key", "night"), ("_startingVolume", 0f)).DoAction();
            var day = Source("day");
            Assert.True(day.isPlaying);
            Assert.Equal(0.8f, day.volume, 3);

            Action<SetMusicVolumeAction>(("_key", "day"), ("_level", 0f), ("_destroyOnComplete", true), ("_onVolumeSetComplete", (BaseAction)followUp)).DoAction();
            Action<SetMusicVolumeAction>(("_key", "night"), ("_level", 1f)).DoAction();
            Run(0.5f);
            Assert.InRange(day.volume, 0.3f, 0.5f);
            Assert.InRange(Source("night").volume, 0.4f, 0.6f);
            Run(0.6f);
            Assert.Null(GameManager.MUSIC.GetMusicObject("day"));
            Assert.False(day.isPlaying);
            Assert.Equal(1f, Source("night").volume);
            Assert.Equal(new[] { beep }, UnityHost.PlayingOneShots(BaseSoundManager.Instance.GetOneShotAudioSource(BaseSoundManager.OneShotAudioType.UI)));

            var night = Source("night");
            Action<StopMusicAction>(("_key", "night")).DoAction();
            UnityHost.Step();
            Assert.Null(GameManager.MUSIC.GetMusicObject("night"));
            Assert.False(night.isPlaying);
            Assert.Empty(UnityHost.LoggedExceptions);
        }
    
        [Fact]
        public void MusicAndAmbienceMultiplyWithTheMasterAndOverrideLevels()
        {
            var radio = UnityHost.MakeAudioClip("radio", 30f);
            UnityHost.RegisterScene(BootScene.SCENE_NAME, () =>
            {
                BootScene.Build();
                UnityHost.SetField(Get(Object.FindObjectOfType<MusicManager>(), "_overrideMusicObject"), "_clip", radio);
            });
            SceneManager.LoadScene(BootScene.SCENE_NAME);
            Frames(5);
            OptionsManager.Instance.SetOptionValue(OptionsManager.OptionKey.MusicVolume, 0.5f);
            OptionsManager.Instance.SetOptionValue(OptionsManager.OptionKey.AmbientVolume, 0.5f);
            AudioSource wind = null;
            Load("Level", () => { Music("day", THEME); wind = Ambient(0.6f); });
            Action<PlayMusicAction>(("_key", "day"), ("_startingVolume", 0.8f)).DoAction();
            Action<SetAmbientVolumeAction>(("_useActiveScene", false), ("_sceneName", "Level"), ("_duration", 0f)).DoAction();
            UnityHost.Step();
            var day = Source("day");
            Assert.Equal(0.4f, day.volume, 3);
            Assert.Equal(0.3f, wind.volume, 3);

            var overrideSource = (AudioSource)Get(Get(GameManager.MUSIC, "_overrideMusicObject"), "_source");
            Action<SetOverrideMusicEnabledAction>(("_overrideMusicEnabled", true)).DoAction();
            Run(0.25f);
            Assert.InRange(day.volume, 0.1f, 0.3f);
            Run(0.35f);
            Assert.True(overrideSource.isPlaying);
            Assert.Same(radio, overrideSource.clip);
            Assert.Equal(0.5f, overrideSource.volume, 3);
            Assert.Equal(0f, day.volume, 3);
            Assert.Equal(0f, wind.volume, 3);

            Action<SetOverrideMusicEnabledAction>(("_overrideMusicEnabled", false)).DoAction();
            Run(0.6f);
            Assert.Equal(0f, overrideSource.volume, 3);
            Assert.Equal(0.4f, day.volume, 3);
            Assert.Equal(0.3f, wind.volume, 3);
        }

        [Fact]
        public void ADuplicateKeyIsRefusedAndTheTrackOutlivesReloads()
        {
            Boot();
            System.Action level = () => Music("theme", THEME);
            Load("Level", level, LoadSceneMode.Single);
            Action<PlayMusicAction>(("_key", "theme")).DoAction();
            var first = GameManager.MUSIC.GetMusicObject("theme");
            var source = Source("theme");
            MusicObject second = null;
            Load("Level", () => second = Music("theme", THEME), LoadSceneMode.Single);
            UnityHost.Step();
            Assert.Same(first, GameManager.MUSIC.GetMusicObject("theme"));
            Assert.False(second.gameObject.activeSelf);
            Assert.True(source.isPlaying);

            Action<ClearAllMusicAction>(("fadeDuration", 0.5f)).DoAction();
            Run(0.6f);
            Assert.True(first == null);
            Assert.Null(GameManager.MUSIC.GetMusicObject("theme"));
            Load("Level", level, LoadSceneMode.Single);
            Assert.Same(source, Source("theme"));
        }

        [Fact]
        public void TheEndActionFiresEachTimeTheClipEnds()
        {
            Boot();
            var chime = UnityHost.MakeAudioClip("chime", 0.5f);
            var channel = BaseSoundManager.Instance.GetOneShotAudioSource(BaseSoundManager.OneShotAudioType.Music);
            Load("Level", () => Action<MusicObjectWithEndAction>(("_key", "loop"), ("_clip", UnityHost.MakeAudioClip("loop", 3f)), ("_doLoop", true),
                ("_onClipEndedAction", (BaseAction)Action<PlayOneShotSoundAction>(("_clip", chime), ("_type", BaseSoundManager.OneShotAudioType.Music)))));
            Action<PlayMusicAction>(("_key", "loop")).DoAction();
            Run(2.9f);
            Assert.Empty(UnityHost.PlayingOneShots(channel));
            Run(0.3f);
            Assert.Single(UnityHost.PlayingOneShots(channel));
            Run(2.6f);
            Assert.Empty(UnityHost.PlayingOneShots(channel));
            Run(0.3f);
            Assert.Single(UnityHost.PlayingOneShots(channel));
        }

        [Fact]
        public void RandomOneShotsNeverRepeatTheLastClipNorOverlap()
        {
            Boot();
            var clips = new[] { UnityHost.MakeAudioClip("a", 0.2f), UnityHost.MakeAudioClip("b", 0.2f), UnityHost.MakeAudioClip("c", 0.2f) };
            var random = Action<PlayRandomOneShotAction>(("_randomClips", clips), ("_allowOverlap", false));
            var channel = BaseSoundManager.Instance.GetOneShotAudioSource(BaseSoundManager.OneShotAudioType.Ambient);
            AudioClip last = null;
            for (var i = 0; i < 20; i++)
            {
                random.DoAction();
                random.DoAction();
                var heard = UnityHost.PlayingOneShots(channel);
                Assert.Single(heard);
                Assert.NotSame(last, heard[0]);
                last = heard[0];
                Run(0.25f);
            }
            OptionsManager.Instance.SetOptionValue(OptionsManager.OptionKey.UiVolume, 0.3f);
            OptionsManager.Instance.SetOptionValue(OptionsManager.OptionKey.AmbientVolume, 0.6f);
            Assert.Equal(0.3f, BaseSoundManager.Instance.GetOneShotAudioSource(BaseSoundManager.OneShotAudioType.UI).volume, 3);
            Assert.Equal(0.6f, channel.volume, 3);
        }

        [Fact]
        public void AmbientGroupsFadePerSceneUnderTheMasterLevel()
        {
            Boot();
            OptionsManager.Instance.SetOptionValue(OptionsManager.OptionKey.AmbientVolume, 0.5f);
            AudioSource a = null, b = null, birds = null;
            SetAmbientVolumeAction fadeA = null;
            Load("A", () => { a = Ambient(0.8f); fadeA = Action<SetAmbientVolumeAction>(("_duration", 1f)); });
            Load("B", () => b = Ambient(0.8f));
            Spawn("Birds", go => { birds = go.AddComponent<AudioSource>(); birds.volume = 0.6f; go.AddComponent<AmbientAudioMasterLevelListener>(); });
            Assert.Equal(0f, a.volume);
            Assert.Equal(0.3f, birds.volume, 3);

            fadeA.DoAction();
            Run(0.5f);
            Assert.InRange(a.volume, 0.15f, 0.25f);
            Run(0.6f);
            Assert.Equal(0.4f, a.volume, 3);
            Assert.Equal(0f, b.volume);
            Action<SetAmbientVolumeAction>(("_useActiveScene", false), ("_sceneName", "B"), ("_duration", 0f)).DoAction();
            UnityHost.Step();
            Assert.Equal(0.4f, b.volume, 3);

            OptionsManager.Instance.SetOptionValue(OptionsManager.OptionKey.AmbientVolume, 1f);
            Assert.Equal(0.8f, a.volume, 3);
            Assert.Equal(0.6f, birds.volume, 3);
            AmbientAudioManager.Instance.ClearAllAmbientAudio(0.5f);
            Run(0.6f);
            Assert.True(a == null && b == null);
        }

        [Fact]
        public void TheListenerFollowsThePlayerOrTheCameraOfAnEmptyPlayer()
        {
            Boot();
            PlayerRig.Floor();
            var player = PlayerRig.Build(new Vector3(5f, 0f, 5f)).Player.transform;
            Load("Level", () => Music("theme", THEME));
            var spline = Action<Curves.BezierSpline>(("_points", new[] { Vector3.zero, new Vector3(10f, 0f, 0f), new Vector3(20f, 0f, 0f), new Vector3(30f, 0f, 0f) }));
            var closest = Action<Curves.ClosestPointOnSplineObject>(("_spline", spline));
            Add<SplineBasedAudioSource>(closest.gameObject, ("_splineControl", closest));
            Frames(2);
            var listener = GameManager.AUDIO_LISTENER.transform;
            Assert.Equal(player.position, listener.position);
            Assert.Equal(5f, closest.transform.position.x, 1);

            Action<LockMusicObjectToListenerAction>(("_key", "theme")).DoAction();
            var theme = GameManager.MUSIC.GetMusicObject("theme").transform;
            player.GetComponent<CharacterController>().Move(new Vector3(3f, 0f, 0f));
            Frames(2);
            Assert.Equal(listener.position, theme.parent.position);
            Assert.Equal(8f, closest.transform.position.x, 1);

            PlayerAndCameraSingleton empty = null;
            Camera camera = null;
            EmptyPlayer emptyPlayer = null;
            Spawn("EmptyRig", go =>
            {
                camera = Spawn("Camera", c => c.transform.localPosition = new Vector3(0f, 3f, -4f), go.transform).AddComponent<Camera>();
                emptyPlayer = Spawn("Empty", p => { }, go.transform).AddComponent<EmptyPlayer>();
                empty = Add<PlayerAndCameraSingleton>(go, ("_basePlayer", (BasePlayer)emptyPlayer),
                    ("_baseCameraController", (BaseCameraController)Add<EmptyCameraController>(camera.gameObject, ("_camera", camera))));
            });
            Action<SetActivePlayerAndCamera>(("_playerAndCam", (BasePlayerAndCameraSingleton)empty)).DoAction();
            Frames(2);
            Assert.Equal(camera.transform.position, listener.position);
            Assert.NotEqual(emptyPlayer.transform.position, listener.position);
        }

        [Fact]
        public void ListenerVolumeStepsAndFadesUnderTheMasterLevel()
        {
            Boot();
            Run(1.1f);
            OptionsManager.Instance.SetOptionValue(OptionsManager.OptionKey.MasterVolume, 0.5f);
            Assert.Equal(0.5f, AudioListener.volume, 3);
            Action<Utilities.DebugMasterVolume>(("_audioListenerController", GameManager.AUDIO_LISTENER));
            UnityHost.PressKey(KeyCode.KeypadMinus);
            Frames(3);
            UnityHost.ReleaseKey(KeyCode.KeypadMinus);
            UnityHost.Step();
            Assert.Equal(0.45f, AudioListener.volume, 3);

            GameManager.AUDIO_LISTENER.TransitionVolume(0f, 1f);
            UnityHost.Step();
            Assert.InRange(AudioListener.volume, 0.43f, 0.45f);
            Run(0.5f);
            Assert.InRange(AudioListener.volume, 0.2f, 0.25f);
            Run(0.6f);
            Assert.Equal(0f, AudioListener.volume);
        }

        private static AudioSource Ambient(float volume)
        {
            AudioSource source = null;
            Spawn("Wind", go =>
            {
                source = go.AddComponent<AudioSource>();
                source.volume = volume;
                source.clip = THEME;
                source.loop = true;
                go.AddComponent<AmbientAudioObject>();
            });
            return source;
        }
}
}
